using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The door in an opening: its type from the catalogue, its leaves (the panel layout
/// Openings/DoorPanel once for each leaf, the leaves of a side each hinged on the one before) and
/// how far it is open.
/// </summary>
public class Door : MonoBehaviour
{
    public enum Type
    {
        Single,
        Double,
        Bifold,
        BifoldCentral,
        Slide,
        SlideCavity,
        Garage
    }

    const string PANEL_LAYOUT = "Openings/DoorPanel";

    public static float defaultDoorThickness = 0.04f;

    public Type type;
    public Opening opening;
    public float doorThickness = defaultDoorThickness;
    public float panelSize;
    public bool swingLeft;
    /// <summary>
    /// Whether the leaves hang on the opening's start; the leaves made here hang on its end.
    /// </summary>
    public bool hingeAtStart;
    /// <summary>
    /// How far open a sliding or garage door is shown in the plan.
    /// </summary>
    public float openSlideRatio = 0.5f;
    /// <summary>
    /// Degrees a swinging leaf is turned from closed; for sliding and garage doors, how far open
    /// from 0 to 1.
    /// </summary>
    public float openAngle;

    PanelCollection panels = new PanelCollection();

    /// <summary>
    /// Leaves of side 0 hang on the opening's end and close towards its start; leaves of side 1
    /// hang on its start.
    /// </summary>
    public static string GetPanelNamePrefix(int side)
    {
        return side == 0 ? "PanelA" : "PanelB";
    }

    bool IsSliding
    {
        get { return type == Type.Slide || type == Type.SlideCavity || type == Type.Garage; }
    }

    /// <summary>
    /// Rebuilds the leaves for the door's type and the opening's size, as many on each side as
    /// the catalogue gives, and poses them at the door's angle.
    /// </summary>
    public void CreatePanels()
    {
        for (int side = 0; side < 2; side++)
        {
            Transform old = transform.Find(GetPanelNamePrefix(side) + 1);
            if (old != null)
            {
                DestroyImmediate(old.gameObject);
            }
        }
        panels.ClearPanels();

        ArchDoorPrototype prototype = Array.Find(ArchDoorTypes.basicDoors.all, p => p.type == type);
        int[] counts = { prototype.panel1Count, prototype.panel2Count };
        panelSize = opening.ArcWidth() / (counts[0] + counts[1]);
        GameObject layout = Resources.Load<GameObject>(PANEL_LAYOUT);
        for (int side = 0; side < 2; side++)
        {
            Transform parent = transform;
            for (int k = 1; k <= counts[side]; k++)
            {
                GameObject hinge = Instantiate(layout, parent);
                hinge.name = GetPanelNamePrefix(side) + k;
                Transform leaf = hinge.transform.GetChild(0).GetChild(0);
                leaf.localPosition = new Vector3(-panelSize / 2f, 0f, 0f);
                Vector3 size = new Vector3(panelSize, opening.Height(), doorThickness);
                leaf.GetComponent<BoxCollider>().center = new Vector3(0f, size.y / 2f, 0f);
                leaf.GetComponent<BoxCollider>().size = size;
                Vector3 min = new Vector3(-size.x / 2f, 0f, -size.z / 2f), max = new Vector3(size.x / 2f, size.y, size.z / 2f);
                leaf.GetComponent<MeshFilter>().mesh = new Mesh
                {
                    vertices = new[] { min, new Vector3(max.x, min.y, min.z), new Vector3(max.x, max.y, min.z), new Vector3(min.x, max.y, min.z), new Vector3(min.x, min.y, max.z), new Vector3(max.x, min.y, max.z), max, new Vector3(min.x, max.y, max.z) },
                    triangles = new[] { 0, 2, 1, 0, 3, 2, 4, 5, 6, 4, 6, 7, 0, 4, 7, 0, 7, 3, 1, 2, 6, 1, 6, 5, 3, 7, 6, 3, 6, 2, 0, 1, 5, 0, 5, 4 },
                };
                // The leaf records its box as it stands in the door when it wakes, so the door is
                // not turned with its wall meanwhile.
                Quaternion turned = transform.rotation;
                transform.rotation = Quaternion.identity;
                hinge.SetActive(true);
                transform.rotation = turned;
                parent = hinge.transform;
            }
        }
        // The fold directions are worked out from the door, and the panels found take it after.
        panels.DoorData = this;
        panels.SetupPanels(transform);
        panels.DoorData = this;
        Pose();
    }

    /// <summary>
    /// Opens or closes the door to an angle. Unless instant, the leaves swing: the panels are set
    /// up to catch what the swing meets, and once the frame's triggers have run, the panels return
    /// to their finished state with any collision kept.
    /// </summary>
    public void SetAngleCB(float angle, bool instant)
    {
        if (!instant)
        {
            if (angle >= openAngle)
                panels.Open();
            else
                panels.Close();
            StartCoroutine(FinishSwing());
        }
        openAngle = angle;
        Pose();
    }

    IEnumerator FinishSwing()
    {
        yield return new WaitForEndOfFrame();
        panels.DoFinishedState();
    }

    /// <summary>
    /// Turns each leaf about its hinge, to the side the door swings to, with every second leaf of
    /// a bifold folding back; slides the leaves of a sliding door towards the opening's start, and
    /// lifts a garage door's.
    /// </summary>
    void Pose()
    {
        for (int side = 0; side < 2; side++)
        {
            Transform hinge = transform.Find(GetPanelNamePrefix(side) + 1);
            if (hinge != null)
            {
                // A sliding leaf slides with its hinge towards the opening's start, where the pocket is.
                float slide = IsSliding && type != Type.Garage ? openAngle * panelSize : 0f;
                hinge.localPosition = new Vector3((side == 0 ? opening.ArcWidth() : 0f) - slide, 0f, 0f);
            }
            for (int k = 1; hinge != null; k++)
            {
                float direction = (side == 0) != swingLeft ? 1f : -1f;
                if ((type == Type.Bifold || type == Type.BifoldCentral) && k % 2 == 0)
                    direction = -direction;
                Transform pivot = hinge.GetChild(0);
                float rest = side == 0 ? 0f : 180f;
                if (IsSliding)
                {
                    pivot.localRotation = Quaternion.Euler(0f, rest, 0f);
                    pivot.localPosition = type == Type.Garage ? new Vector3(0f, openAngle * opening.Height(), 0f) : Vector3.zero;
                }
                else
                {
                    pivot.localRotation = Quaternion.Euler(0f, rest + direction * openAngle, 0f);
                }
                Transform next = hinge.Find(GetPanelNamePrefix(side) + (k + 1));
                if (next != null)
                {
                    next.localPosition = pivot.localPosition + pivot.localRotation * new Vector3(-panelSize, 0f, 0f);
                }
                hinge = next;
            }
        }
    }
}
