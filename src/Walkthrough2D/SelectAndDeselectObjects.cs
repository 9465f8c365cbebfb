using System.Linq;

namespace Walkthrough2D
{
    /// <summary>
    /// Shows the selection on what has become selected, and takes it off what no longer is,
    /// unless a handle of it is selected in its place.
    /// </summary>
    public class SelectAndDeselectObjects : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            foreach (Selectable selectable in structure.selectedObjects.ToArray())
            {
                if (selectable.select != null && !selectable.select.isSelected)
                    selectable.select.Show();
            }
            // The last added first, so that a handle gives the selection back before what it acts
            // on is looked at.
            foreach (Selectable selectable in structure.selectables.ToArray().Reverse())
            {
                if (selectable.select == null || !selectable.select.isSelected || structure.selectedObjects.Contains(selectable))
                    continue;
                if (!structure.selectedObjects.Any(s => s != null && s.owner == selectable))
                    selectable.select.Hide();
            }
        }
    }
}
