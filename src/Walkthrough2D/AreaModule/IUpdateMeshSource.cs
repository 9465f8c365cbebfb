namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// Where an area mesh to refresh comes from.
    /// </summary>
    public interface IUpdateMeshSource
    {
        bool IsValid();

        AreaMesh Get();
    }

    /// <summary>
    /// The area mesh of a wall vector's side, read when it is needed, since the sides are made
    /// again after edits.
    /// </summary>
    public sealed class WallVecSource : IUpdateMeshSource
    {
        readonly WallVec wallVec;

        public WallVecSource(WallVec wallVec)
        {
            this.wallVec = wallVec;
        }

        public bool IsValid()
        {
            return wallVec != null && wallVec.wallSide != null && wallVec.wallSide.areaMesh != null;
        }

        public AreaMesh Get()
        {
            return wallVec.wallSide.areaMesh;
        }
    }

    /// <summary>
    /// An area mesh given as it is.
    /// </summary>
    public sealed class DefaultSource : IUpdateMeshSource
    {
        readonly AreaMesh mesh;

        public DefaultSource(AreaMesh mesh, HasChangedInternalRooms roomChange)
        {
            this.mesh = mesh;
        }

        public bool IsValid()
        {
            return mesh != null;
        }

        public AreaMesh Get()
        {
            return mesh;
        }
    }
}
