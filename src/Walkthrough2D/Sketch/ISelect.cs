namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// What becomes of an object of the sketch when it is selected (Show) and deselected (Hide).
    /// </summary>
    public interface ISelect
    {
        bool isSelected { get; }

        void Show();

        void Hide();
    }
}
