using UnityEngine;

public static class MmCamera
{
    /// <summary>
    /// The bounds of the meshes shown under the root.
    /// </summary>
    public static Bounds GetStructureBounds(Transform root)
    {
        return root.gameObject.GetMeshBounds();
    }
}
