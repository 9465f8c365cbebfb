namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// A piece of area of the building, and what its shape depends on.
    /// </summary>
    public class AreaMesh
    {
        public object areaDependency;
    }
}
