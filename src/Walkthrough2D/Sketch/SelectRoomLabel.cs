namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Selection of a room's label, which stays selected beside a handle that is selected.
    /// </summary>
    public class SelectRoomLabel : ISelect
    {
        public bool isSelected { get; private set; }

        public void Show()
        {
            isSelected = true;
        }

        public void Hide()
        {
            isSelected = false;
        }
    }
}
