namespace Walkthrough2D
{
    /// <summary>
    /// Shows what is measured on its entity: the labels are made when it is given, kept up each
    /// frame, and taken away when it is replaced or the entity goes.
    /// </summary>
    public class MeasureView : BaseComponent
    {
        WalkthroughMeasurable current;

        public WalkthroughMeasurable measurable
        {
            set
            {
                if (current != null)
                    current.Destroy();
                current = value;
                if (current != null)
                    current.Create();
            }
        }

        /// <summary>
        /// What is measured while the entity is selected, and taken away when it is not.
        /// </summary>
        public WalkthroughMeasurable whileSelected;

        void LateUpdate()
        {
            if (whileSelected != null && entity.GetSelectable().select.isSelected != (current == whileSelected))
                measurable = current == whileSelected ? null : whileSelected;
            if (current != null)
                current.Refresh();
        }

        void OnDestroy()
        {
            if (current != null)
                current.Destroy();
        }
    }
}
