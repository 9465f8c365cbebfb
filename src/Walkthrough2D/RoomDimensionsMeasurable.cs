/*
 * Keeps the two on-screen labels of a room's horizontal and vertical dimension lines in the
 * sketch's dimension group. Create makes both labels, and Destroy takes them back out of the
 * group. Refresh moves them to follow the lines, or removes the room's dimensions when both lines
 * are gone.
 */
using UnityEngine;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// The labels of a room's two dimension lines.
    /// </summary>
    public class RoomDimensionsMeasurable : WalkthroughMeasurable
    {
        readonly SketchStructure sketcher;
        readonly RoomDimensions dimensions;
        Dimension2D horizontal;
        Dimension2D vertical;

        public RoomDimensionsMeasurable(SketchStructure sketcher, RoomDimensions dimensions)
        {
            this.sketcher = sketcher;
            this.dimensions = dimensions;
        }

        DimensionMetaData Data(LineWidget line)
        {
            Camera camera = sketcher.camera.unityCamera;
            // The label sits at the screen point of the line's middle and carries the angle
            // Utils.Angle gives between world right and the line's direction.
            return new DimensionMetaData(camera.WorldToScreenPoint((line.start + line.end) / 2f), line.start, line.end,
                Utils.Angle(Vector3.right, line.end - line.start), this, camera, DimensionState.NORMAL);
        }

        public void Create()
        {
            // Create must run before Refresh, which uses both labels.
            horizontal = Dimension2D.Create(Data(dimensions.horizontalLineWidget), sketcher.dimensionGroup);
            vertical = Dimension2D.Create(Data(dimensions.verticalLineWidget), sketcher.dimensionGroup);
        }

        /// <summary>
        /// Once both lines are gone, the room's dimensions go, and with them the labels.
        /// </summary>
        public void Refresh()
        {
            // The whole dimensions object is destroyed, and this refresh stops there.
            if (dimensions.horizontalLineWidget == null && dimensions.verticalLineWidget == null)
            {
                Object.Destroy(dimensions.entity.gameObject);
                return;
            }
            if (dimensions.horizontalLineWidget != null)
                horizontal.Refresh(Data(dimensions.horizontalLineWidget));
            if (dimensions.verticalLineWidget != null)
                vertical.Refresh(Data(dimensions.verticalLineWidget));
        }

        public void Destroy()
        {
            // Both labels are made together, so checking one is enough. Clearing them below makes
            // a second Destroy do nothing.
            if (horizontal == null)
                return;
            sketcher.dimensionGroup.DestroyObject(horizontal);
            sketcher.dimensionGroup.DestroyObject(vertical);
            horizontal = vertical = null;
        }
    }
}
