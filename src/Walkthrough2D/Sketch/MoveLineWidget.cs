/*
 * Moves a room's dimension line sideways while it is dragged. Each Move projects the drag onto the
 * direction across the line and asks the room for the line's new end points and walls at that
 * spot. It then updates the widget and its collider and stores the spot as the last good position.
 * OnStop saves the last good positions of both lines.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Drags a room's dimension line across its own direction: at each point the line runs again
    /// from wall to wall, and where it stops is saved.
    /// </summary>
    public class MoveLineWidget : IMovable
    {
        readonly LineWidget widget;
        readonly RoomReference room;
        readonly RoomDimensions dimensions;
        Vector3 startMiddle;

        public Vector3 center { get; set; }
        public Vector3 initialWorldClickPosition { get; set; }
        public bool multi { get; set; }

        public MoveLineWidget(LineWidget widget, RoomReference room, RoomDimensions dimensions)
        {
            this.widget = widget;
            this.room = room;
            this.dimensions = dimensions;
        }

        bool isHorizontal
        {
            // Horizontal only when the direction is exactly world right.
            get { return widget.dir == Vector3.right; }
        }

        public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure structure)
        {
            startMiddle = (widget.start + widget.end) / 2f;
            center = startMiddle;
        }

        public void Move(Vector3 worldPosition, W2DStructure structure)
        {
            // For direction right (1,0,0) this gives (0,0,1); for direction forward (0,0,1) it
            // gives (1,0,0).
            Vector3 across = new Vector3(widget.dir.z, 0f, widget.dir.x);
            // Only movement across the line counts. Take a middle at (2,0,3), direction right, and
            // a drag from (5,0,1) to (6,0,2.5): the dot is 1.5 and the probe is (2,0,4.5).
            Vector3 probe = startMiddle + across * Vector3.Dot(worldPosition - initialWorldClickPosition, across);
            List<Vector3> pts;
            List<WallVec> walls;
            // The first two points and walls returned become the line's ends.
            room.archRoom.GetDimensionLineEndPoints(out pts, out walls, probe, widget.dir);
            widget.startWall = walls[0];
            widget.endWall = walls[1];
            widget.SetPoints(pts[0], pts[1]);
            float length = (pts[1] - pts[0]).magnitude;
            // The collider is long along the line and 0.3 wide across it.
            widget.collider.size = isHorizontal ? new Vector3(length, 0.05f, 0.3f) : new Vector3(0.3f, 0.05f, length);
            center = probe;
            if (isHorizontal)
                room.archRoom.hLineLastKnownGoodPos = probe;
            else
                room.archRoom.vLineLastKnownGoodPos = probe;
        }

        public void OnStop(Vector3 worldPosition, W2DStructure structure)
        {
            // Both lines' last good positions are saved, whichever line was dragged.
            room.archRoom.hLineLastSavedPos = room.archRoom.hLineLastKnownGoodPos;
            room.archRoom.vLineLastSavedPos = room.archRoom.vLineLastKnownGoodPos;
            room.archRoom.hasLastSavedPoints = true;
        }
    }
}
