using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// What the user can pick in a 2D view: an entity, what selecting and dragging it do, what
    /// the selection menu offers for it, and how it is highlighted.
    /// </summary>
    public class Selectable
    {
        public static AccordionInfo defaultAccordionInfo = new AccordionInfo();
        /// <summary>
        /// The highlight of what shows no highlight of its own.
        /// </summary>
        public static Highlight defaultHighlight = new Highlight(null, null);
        /// <summary>
        /// What tells whether a point is on the object, for what the pointer picks without a
        /// collider.
        /// </summary>
        public ITouchable touchable;

        public BaseEntity entity;
        public ISelect select;
        public IMovable move;
        public AccordionInfo accordionInfo;
        public Highlight highlight;
        /// <summary>
        /// For a handle, the selectable it acts on, which stays selected while the handle is.
        /// </summary>
        public Selectable owner;

        public Selectable(BaseEntity entity)
        {
            this.entity = entity;
        }

        /// <summary>
        /// A renderer shown in a highlight material while its object is selected.
        /// </summary>
        public class Highlight
        {
            readonly MeshRenderer renderer;
            readonly Material material;
            Material normal;

            public Highlight(MeshRenderer renderer, Material material)
            {
                this.renderer = renderer;
                this.material = material;
            }

            public bool isHighlighted { get; private set; }

            public void Show()
            {
                if (isHighlighted || renderer == null)
                    return;
                normal = renderer.sharedMaterial;
                renderer.sharedMaterial = material;
                isHighlighted = true;
            }

            public void Hide()
            {
                if (!isHighlighted || renderer == null)
                    return;
                renderer.sharedMaterial = normal;
                isHighlighted = false;
            }
        }
    }
}
