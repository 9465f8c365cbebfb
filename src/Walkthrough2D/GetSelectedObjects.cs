using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Where a click starts, finds what it touches: of what can be picked under the pointer, the
    /// one added last, so that handles win over what they act on. A click, not a drag, then
    /// selects that alone, or adds it while the multi-select key is held; a click on nothing
    /// clears the selection.
    /// </summary>
    public class GetSelectedObjects : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            InputState input = structure.input;
            if (input.clickStart)
            {
                structure.touched = input.wasClickStartOverUI ? null : Touched(structure, input.clickCurrentWorldPosition);
            }
            if (!input.clickEnd || input.didDrag || input.clickCycleOverUI)
                return;
            Selectable picked = structure.touched;
            if (!input.onMultiSelectKey)
                structure.selectedObjects.RemoveAll(s => s != picked);
            if (picked != null && !structure.selectedObjects.Contains(picked))
                structure.selectedObjects.Add(picked);
        }

        static Selectable Touched(W2DStructure structure, Vector3 point)
        {
            structure.selectables.RemoveAll(s => s.entity == null);
            for (int i = structure.selectables.Count - 1; i >= 0; i--)
            {
                Selectable selectable = structure.selectables[i];
                if (selectable.touchable != null)
                {
                    if (selectable.touchable.IsTouched(point))
                        return selectable;
                    continue;
                }
                foreach (Collider collider in selectable.entity.core.gameObject.GetComponentsInChildren<Collider>())
                {
                    Bounds bounds = collider.bounds;
                    if (point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z)
                        return selectable;
                }
            }
            return null;
        }
    }
}
