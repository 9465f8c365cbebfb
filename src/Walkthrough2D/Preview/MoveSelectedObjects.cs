using UnityEngine;

namespace Walkthrough2D.Preview
{
    /// <summary>
    /// Dragging moves what is selected and can be moved, from where the drag started.
    /// </summary>
    public class MoveSelectedObjects : IUpdateWalkthrough2D
    {
        bool moving;

        public void Update(W2DStructure structure)
        {
            InputState input = structure.input;
            if (!input.didDrag || input.wasClickStartOverUI)
                return;
            Vector3 start = structure.GetWorldClickPosition(input.clickStartScreenPosition);
            foreach (Selectable selectable in structure.selectedObjects)
            {
                Sketch.IMovable move = selectable.move;
                if (move == null)
                    continue;
                if (!moving)
                {
                    move.initialWorldClickPosition = start;
                    move.OnInitialMove(start - move.center, structure);
                }
                if (input.clickEnd)
                    move.OnStop(input.clickCurrentWorldPosition, structure);
                else
                    move.Move(input.clickCurrentWorldPosition, structure);
            }
            moving = !input.clickEnd;
        }
    }
}
