using System.Linq;
using Walkthrough2D.Sketch;

namespace Walkthrough2D
{
    /// <summary>
    /// Takes the selection off what no longer is selected, unless a handle of it is selected in
    /// its place, then shows it on what has become selected; the sketch's room dimensions follow
    /// a changed selection.
    /// </summary>
    public class SelectAndDeselectObjects : IUpdateWalkthrough2D
    {
        Selectable[] last = new Selectable[0];

        public void Update(W2DStructure structure)
        {
            Selectable[] picked = structure.selectedObjects.ToArray();
            // The last added first, so that a handle gives the selection back before what it acts
            // on is looked at; what was picked is shown after, whatever a hidden handle gave back.
            foreach (Selectable selectable in structure.selectables.ToArray().Reverse())
            {
                if (selectable.select == null || !selectable.select.isSelected || structure.selectedObjects.Contains(selectable))
                    continue;
                if (!structure.selectedObjects.Any(s => s != null && s.owner == selectable))
                    selectable.select.Hide();
            }
            foreach (Selectable selectable in picked)
            {
                if (selectable.select != null && !selectable.select.isSelected)
                    selectable.select.Show();
            }
            SketchStructure sketcher = structure as SketchStructure;
            if (sketcher != null && !last.SequenceEqual(structure.selectedObjects))
                sketcher.isLineWidgetDirty = true;
            last = structure.selectedObjects.ToArray();
        }
    }
}
