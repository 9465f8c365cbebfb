namespace Walkthrough2D
{
    /// <summary>
    /// An object of the building as the scene trackers see it.
    /// </summary>
    public class SceneElement
    {
        readonly object source;

        public SceneElement(BaseObject source)
        {
            this.source = source;
        }

        public SceneElement(AreaModule.OpeningSide source)
        {
            this.source = source;
        }

        public bool IsOpeningSide
        {
            get { return source is AreaModule.OpeningSide; }
        }

        public AreaModule.OpeningSide openingSide
        {
            get { return source as AreaModule.OpeningSide; }
        }

        public bool IsOpening
        {
            get { return source is Opening; }
        }

        public Opening opening
        {
            get { return source as Opening; }
        }

        public bool IsWall
        {
            get { return source is Wall; }
        }

        public Wall wall
        {
            get { return source as Wall; }
        }

        public ArchRoom floor
        {
            get { return source as ArchRoom; }
        }

        /// <summary>
        /// Whether the sketch shows the element as a ghost of another storey.
        /// </summary>
        public bool IsGhosted { get; private set; }

        public void SetIsGhosted(bool ghosted)
        {
            IsGhosted = ghosted;
        }
    }
}
