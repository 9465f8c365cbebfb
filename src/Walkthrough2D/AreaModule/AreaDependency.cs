namespace Walkthrough2D.AreaModule
{
    /// <summary>
    /// What an area mesh's shape comes from, and the storey that it lies on.
    /// </summary>
    public class AreaDependency
    {
        protected readonly AreaMesh mesh;

        protected AreaDependency()
        {
        }

        public AreaDependency(AreaMesh mesh)
        {
            this.mesh = mesh;
        }

        /// <summary>
        /// The storey of the mesh's room, wall or opening; null for a mesh of none.
        /// </summary>
        public virtual Storey GetStorey()
        {
            if (mesh.ownerRoom != null)
                return mesh.ownerRoom.storey;
            SceneElement element = mesh.sceneElement;
            if (element == null)
                return null;
            if (element.IsOpeningSide)
                return element.openingSide.opening.wall.storey;
            return element.IsWall ? element.wall.storey : null;
        }

        /// <summary>
        /// Makes the mesh's shape again after what it follows has changed: a room's floor, or an
        /// opening, put again on its wall; a wall's side is made again with its wall.
        /// </summary>
        public virtual void Rebuild()
        {
            if (mesh.ownerRoom != null)
                mesh.ownerRoom.CreateFloor();
            else if (mesh.sceneElement != null && mesh.sceneElement.IsOpeningSide)
                mesh.sceneElement.openingSide.opening.Place();
        }
    }
}
