namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// A set of area meshes, and their total area in square metres.
    /// </summary>
    public class AreaGroupStrategy
    {
        public AreaMesh[] allMeshes { get; protected set; } = new AreaMesh[0];

        public float totalArea
        {
            get
            {
                float sum = 0f;
                foreach (AreaMesh mesh in allMeshes)
                    sum += mesh.area;
                return sum;
            }
        }
    }
}
