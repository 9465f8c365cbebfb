namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Stairs of the building as the sketch picks them.
    /// </summary>
    public class Stairs2D : BaseComponent
    {
        public Stairs stairs3D;

        public static Stairs2D Create(Stairs stairs)
        {
            Stairs2D view = BaseEntity.Create<Stairs2D>("Stairs2D_" + stairs.name);
            view.stairs3D = stairs;
            // The stairs' own collider is what the pointer picks.
            view.entity.core.SetCore(stairs.gameObject);
            return view;
        }
    }
}
