/*
 * Finds the child that holds a Light and the child named LightGeom when the component starts. It
 * then switches the light on only when its storey is the camera's current storey. TurnOn toggles
 * the light object and tints the geometry's material to the light colour, to white, or to black.
 */
using UnityEngine;

public class Downlight : MonoBehaviour
{
    private GameObject mLightGeom;
    private GameObject mLightObj;


    // Use this for initialization
    void Start()
    {
        // Find child
        foreach (Transform child in transform)
        {
            // Both checks run for every direct child, so if several children carry a Light the
            // last one found is used.
            if (child.gameObject.GetComponent<Light>() != null)
            {
                mLightObj = child.gameObject;
            }

            if (child.gameObject.name == "LightGeom")
            {
                mLightGeom = child.gameObject;
            }
        }

        Storey storey = CameraController.self.GetStorey(gameObject);
        TurnOn(storey == CameraController.self.currentStorey);
    }

    public void TurnOn(bool on)
    {
        if (mLightObj != null)
        {
            mLightObj.SetActive(on);
        }

        if (mLightGeom != null)
        {
            MeshRenderer meshRend = mLightGeom.GetComponent<MeshRenderer>();
            // When on, the geometry takes the light's colour, or white if there is no light child.
            // When off it turns black.
            if(on)
            {
                if(mLightObj != null)
                {
                    Light light = mLightObj.GetComponent<Light>();
                    // Reading .material gives this renderer its own material instance, so the tint
                    // does not spread to other lights that share the asset.
                    meshRend.material.color = light.color;
                }
                else
                {
                    meshRend.material.color = Color.white;
                }
            }
            else
            {
                meshRend.material.color = Color.black;
            }
        }
    }

    // This will be called to toggle the mesh renderer used in 2D mode (this is now only for the base to prevent repositioning)
    public void ToggleMeshRenderer(bool isEnabled)
    {
        // Only direct children are affected; the root object and deeper descendants keep their
        // renderer state.
        foreach (Transform child in transform)
        {
            MeshRenderer meshRend = child.GetComponent<MeshRenderer>();

            if (meshRend != null)
            {
                meshRend.enabled = isEnabled;
            }
        }
    }

}
