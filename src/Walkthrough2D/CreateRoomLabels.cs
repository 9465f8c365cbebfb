/*
 * Creates a room label for each room of the view, attaches a metric and an imperial area label to
 * it, and records all three in the structure's lists.
 */
namespace Walkthrough2D
{
    /// <summary>
    /// Writes the name and the area of each room of the view.
    /// </summary>
    public class CreateRoomLabels : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            foreach (RoomReference room in structure.rooms)
            {
                CreateRoomName(room.archRoom, structure);
            }
        }

        public static void CreateRoomName(ArchRoom room, W2DStructure structure)
        {
            RoomLabel label = RoomLabel.Create(room, structure);
            // The last argument is false for the label stored as metric and true for the one
            // stored as imperial.
            label.metricLabel = MetricLabel.Create(room, structure, false);
            label.imperialLabel = MetricLabel.Create(room, structure, true);
            structure.roomLabels.Add(label);
            // Both unit labels go into metricLabels, so that list holds two entries per room.
            structure.metricLabels.Add(label.metricLabel);
            structure.metricLabels.Add(label.imperialLabel);
        }
    }
}
