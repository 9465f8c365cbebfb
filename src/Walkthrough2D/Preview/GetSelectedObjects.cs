using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// A click, not a drag, picks what lies under the pointer: it alone, or added to the
    /// selection while the multi-select key is held. A click on nothing clears the selection.
    /// </summary>
    public class GetSelectedObjects : IUpdateWalkthrough2D
    {
        public void Update(W2DStructure structure)
        {
            InputState input = structure.input;
            if (!input.clickEnd || input.didDrag || input.clickCycleOverUI)
                return;
            if (!input.onMultiSelectKey)
                structure.selectedObjects.Clear();
            Vector3 point = input.clickCurrentWorldPosition;
            foreach (Selectable selectable in structure.selectables)
            {
                foreach (Collider collider in selectable.entity.GetComponentsInChildren<Collider>())
                {
                    Bounds bounds = collider.bounds;
                    if (point.x >= bounds.min.x && point.x <= bounds.max.x && point.z >= bounds.min.z && point.z <= bounds.max.z)
                    {
                        if (!structure.selectedObjects.Contains(selectable))
                            structure.selectedObjects.Add(selectable);
                        return;
                    }
                }
            }
        }
    }
}
