namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Shows the selection on what is selected, and takes it off the rest.
    /// </summary>
    public class SelectAndDeselectObjects : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            foreach (Selectable selectable in structure.selectables)
            {
                if (selectable.select == null)
                    continue;
                bool selected = structure.selectedObjects.Contains(selectable);
                if (selected && !selectable.select.isSelected)
                    selectable.select.Show();
                else if (!selected && selectable.select.isSelected)
                    selectable.select.Hide();
            }
        }
    }
}
