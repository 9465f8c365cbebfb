namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// An opening as seen from one side of its wall: the floor in the opening from the wall's
    /// middle to that side, and the thin strip of it at the wall's face (its plaster).
    /// </summary>
    public class OpeningSide
    {
        public Opening opening;
        public WallSide side;
        public AreaMesh areaMesh;
        public AreaMesh plasterMesh;
    }
}
