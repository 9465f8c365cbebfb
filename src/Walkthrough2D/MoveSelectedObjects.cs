/*
 * Runs each update of a 2D view to drag the touched object. The first dragged update picks the
 * movable and starts it from the click's starting point. Later updates move it, and the update
 * where the click ends stops it and forgets it.
 */
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// Dragging moves what the drag started on, when it can be moved, from where the drag
    /// started.
    /// </summary>
    public class MoveSelectedObjects : IUpdateWalkthrough2D
    {
        Sketch.IMovable moving;

        public void Update(W2DStructure structure)
        {
            InputState input = structure.input;
            // Drags that began over the interface never move anything.
            if (!input.didDrag || input.wasClickStartOverUI)
                return;
            if (moving == null)
            {
                if (structure.touched == null || structure.touched.move == null)
                    return;
                moving = structure.touched.move;
                // The start comes from the click's starting screen position, so the object follows
                // the pointer from where the drag began rather than from the first dragged frame.
                Vector3 start = structure.GetWorldClickPosition(input.clickStartScreenPosition);
                moving.initialWorldClickPosition = start;
                moving.OnInitialMove(start - moving.center, structure);
            }
            if (!input.clickEnd)
            {
                moving.Move(input.clickCurrentWorldPosition, structure);
                return;
            }
            // On the final update Move is not called; OnStop gets the last position instead.
            moving.OnStop(input.clickCurrentWorldPosition, structure);
            moving = null;
        }
    }
}
