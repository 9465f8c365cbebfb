using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// What the user can pick in a 2D view: an entity, and what selecting it does.
    /// </summary>
    public class Selectable
    {
        public BaseEntity entity;
        public ISelect select;

        public Selectable(BaseEntity entity)
        {
            this.entity = entity;
        }
    }
}
