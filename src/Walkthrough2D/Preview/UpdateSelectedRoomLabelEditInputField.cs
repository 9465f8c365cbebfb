namespace Walkthrough2D.Preview
{
    /// <summary>
    /// The side panel edits the name of the room whose label alone is selected.
    /// </summary>
    public class UpdateSelectedRoomLabelEditInputField : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            RoomLabelSetting setting = (structure as PreviewStructure).roomlabelSetting;
            if (setting == null)
                return;
            RoomLabel label = structure.selectedObjects.Count == 1 ? structure.selectedObjects[0].entity.GetComponent<RoomLabel>() : null;
            ArchRoom room = label != null ? label.room : null;
            if (room != setting.editedRoom)
                setting.EditRoomName(label);
        }
    }
}
