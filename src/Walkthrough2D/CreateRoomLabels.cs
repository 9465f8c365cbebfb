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
            structure.roomLabels.Add(RoomLabel.Create(room, structure));
            structure.metricLabels.Add(MetricLabel.Create(room, structure));
        }
    }
}
