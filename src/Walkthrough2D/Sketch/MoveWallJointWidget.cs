/*
 * Moves a wall joint while its handle is dragged, with a static flag marking that a joint is
 * moving. Each move shifts the joint and its handle and redraws the references of the joint's
 * walls. It also marks their openings as modified so their 2D references are redrawn. The stop
 * applies the final position and queues the walls as recently updated for the area controller.
 */
using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Dragging a joint's handle moves the joint, and with it the walls that meet there, whose
    /// plans are drawn again with the doors, windows and openings in them.
    /// </summary>
    public class MoveWallJointWidget : IMovable
    {
        readonly WallJoint joint;
        readonly HandleWidget widget;

        public Vector3 center { get; set; }
        public Vector3 initialWorldClickPosition { get; set; }
        public bool multi { get; set; }

        public MoveWallJointWidget(WallJoint joint, HandleWidget widget)
        {
            this.joint = joint;
            this.widget = widget;
            // The centre is fixed at the joint's point when the widget is made.
            center = joint.pt;
        }

        public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure)
        {
            WallJoint.isMoving = true;
        }

        public void Move(Vector3 worldPosition, W2DStructure structure)
        {
            joint.MoveTo(worldPosition);
            widget.SetPos(joint.pt);
            // Only the references of walls meeting at this joint are updated.
            foreach (WallReference reference in structure.walls)
            {
                foreach (Wall wall in joint.walls)
                {
                    if (reference.wall == wall)
                        WallReference.UpdateWallReference(reference);
                }
            }
            foreach (Wall wall in joint.walls)
            {
                // The opening game objects added to modified3Ds are read by
                // RefreshOpeningReferences, which redraws them.
                foreach (Opening opening in wall.openings)
                    structure.modified3Ds.Add(opening.gameObject);
            }
        }

        public void OnStop(Vector3 worldPosition, W2DStructure structure)
        {
            // The last position is applied before the flag is cleared.
            Move(worldPosition, structure);
            WallJoint.isMoving = false;
            foreach (Wall wall in joint.walls)
                CameraController.self.areaController.recentUpdated.AddWall(wall);
        }
    }
}
