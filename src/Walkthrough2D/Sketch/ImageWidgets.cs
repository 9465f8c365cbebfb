using UnityEngine;
using UnityEngine.Events;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// What the handles of a preview image do to it when dragged; each tells onStopAction when
    /// the drag ends.
    /// </summary>
    public abstract class ImageWidget : IMovable
    {
        protected readonly ImageReference image;
        protected readonly HandleWidget widget;
        public UnityAction onStopAction;

        public Vector3 center { get; set; }
        public Vector3 initialWorldClickPosition { get; set; }
        public bool multi { get; set; }

        protected ImageWidget(ImageReference image, HandleWidget widget)
        {
            this.image = image;
            this.widget = widget;
        }

        public virtual void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure)
        {
            center = image.transform.position;
        }

        public abstract void Move(Vector3 worldPosition, W2DStructure structure);

        public void OnStop(Vector3 worldPosition, W2DStructure structure)
        {
            Move(worldPosition, structure);
            if (onStopAction != null)
                onStopAction();
        }

        /// <summary>
        /// The point's direction from the image's centre, across the floor.
        /// </summary>
        protected Vector3 FromCenter(Vector3 point)
        {
            Vector3 offset = point - center;
            offset.y = 0f;
            return offset;
        }
    }

    /// <summary>
    /// Moves the image with the pointer, kept as a place on the screen.
    /// </summary>
    public class MoveWidget : ImageWidget
    {
        public MoveWidget(ImageReference image, HandleWidget widget) : base(image, widget)
        {
        }

        public override void Move(Vector3 worldPosition, W2DStructure structure)
        {
            Vector3 screen = image.previewCamera.WorldToScreenPoint(worldPosition + center - initialWorldClickPosition);
            image.ratioPos = new Vector2(screen.x / Screen.width, screen.y / Screen.height);
            image.UpdatePosition();
        }
    }

    /// <summary>
    /// Turns the image about its centre by the angle the pointer has turned.
    /// </summary>
    public class RotateWidget : ImageWidget
    {
        float startAngle;

        public RotateWidget(ImageReference image, HandleWidget widget) : base(image, widget)
        {
        }

        public override void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure)
        {
            base.OnInitialMove(offsetFromCenter, structure);
            startAngle = image.angle;
        }

        public override void Move(Vector3 worldPosition, W2DStructure structure)
        {
            image.angle = startAngle + Vector3.SignedAngle(FromCenter(initialWorldClickPosition), FromCenter(worldPosition), Vector3.up);
            image.UpdatePosition();
        }
    }

    /// <summary>
    /// Scales the image by how much nearer or farther the pointer is from its centre.
    /// </summary>
    public class ResizeWidget : ImageWidget
    {
        float startScale;

        public ResizeWidget(ImageReference image, HandleWidget widget) : base(image, widget)
        {
        }

        public override void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure)
        {
            base.OnInitialMove(offsetFromCenter, structure);
            startScale = image.scale;
        }

        public override void Move(Vector3 worldPosition, W2DStructure structure)
        {
            image.scale = startScale * FromCenter(worldPosition).magnitude / FromCenter(initialWorldClickPosition).magnitude;
            image.UpdatePosition();
        }
    }
}
