/*
 * Attaches a MeasureView to a RoomDimensions entity, reusing one if present, and gives it a new
 * RoomDimensionsMeasurable for the sketch.
 */
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    public static class RoomDimensionsExtension
    {
        public static void AddMeasureView(this RoomDimensions roomDimensions, SketchStructure sketcher) {
            (roomDimensions.entity.GetComponent<MeasureView>() ?? roomDimensions.entity.AddComponent<MeasureView>())
                .measurable = new RoomDimensionsMeasurable(sketcher, roomDimensions);
        }

    }
}
