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
            BaseEntity entity = BaseEntity.Create();
            entity.name = "Stairs2D_" + stairs.name;
            Stairs2D view = entity.AddComponent<Stairs2D>();
            view.stairs3D = stairs;
            // The stairs' own collider is what the pointer picks.
            entity.core.SetCore(stairs.gameObject);
            return view;
        }
    }
}
