namespace Walkthrough2D
{
    /// <summary>
    /// An object of the building as the scene trackers see it.
    /// </summary>
    public class SceneElement
    {
        readonly BaseObject source;

        public SceneElement(BaseObject source)
        {
            this.source = source;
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
    }
}
