/*
 * Holds a room's pair of dimension line widgets. Create builds a horizontal widget along the X
 * axis and a vertical one along Z from the end points and end walls it is given. Each widget is
 * parented to the sketch's widget holder, given a thin box collider, made selectable and movable,
 * and registered in the sketch's widget list. The retain flag decides whether a rebuild keeps the
 * entry; Refresh clears it for a whole list, and Clean tears an entry down.
 */
using UnityEngine;
using System.Collections.Generic;
using Walkthrough2D.Sketch;
using Walkthrough2D;

namespace Walkthrough2D
{
    public class RoomDimensions : BaseComponent
    {
        public bool retain = false;
        public LineWidget verticalLineWidget { get; private set; }
        public LineWidget horizontalLineWidget { get; private set; }
        public HandleWidget linesHandleWidget { get; private set; }
        public RoomReference roomReference;
        public static RoomDimensions Create(RoomReference roomReference, SketchStructure sketcher, List<Vector3> hPts, List<Vector3> vPts, List<WallVec> hEndWalls, List<WallVec> vEndWalls)
        {
            var roomDimensions = BaseEntity.Create().AddComponent<RoomDimensions>();
            roomDimensions.roomReference = roomReference;

            //horizontal line widget
            roomDimensions.horizontalLineWidget = roomDimensions.CreateLineWidget(sketcher, hPts, hEndWalls, Vector3.right);
            //vertical line widget
            roomDimensions.verticalLineWidget = roomDimensions.CreateLineWidget(sketcher, vPts, vEndWalls, Vector3.forward);

            return roomDimensions;
        }

        /// <summary>
        /// Uses only the first two points and the first two end walls, so both lists need at least
        /// two entries.
        /// </summary>
        public LineWidget CreateLineWidget(SketchStructure sketcher,  List<Vector3> pts, List<WallVec> wallVecs, Vector3 dir)
        {
            var length = (pts[1] - pts[0]).magnitude;
            var parentTf = sketcher.widgetHolder.transform;
            var lineWidget = LineWidget.Create(pts[0], pts[1], dir, wallVecs[0], wallVecs[1]);
            lineWidget.go.transform.SetParent(parentTf);
            lineWidget.go.transform.localPosition = Vector3.zero;
            
            // The collider runs along the line and is 0.3 wide and 0.05 high across it; a 5-unit
            // vertical line gets size (0.3, 0.05, 5) and a 5-unit horizontal one gets (5, 0.05,
            // 0.3).
            if(dir == Vector3.forward)
                lineWidget.collider.size = new Vector3(0.3f, 0.05f, length);
            else
                lineWidget.collider.size = new Vector3(length, 0.05f, 0.3f);

            lineWidget.AddSelectableHandleOnStructure(sketcher);
            
            lineWidget.GetSelectable().accordionInfo = Selectable.defaultAccordionInfo;
            // Two behaviours are attached: one for selecting the line and one for dragging it, and
            // the dragging one also receives the room reference.
            lineWidget.entity.AddSelectable(new SelectLineWidget(this, lineWidget));
            lineWidget.entity.AddSelectable(new MoveLineWidget(lineWidget, this.roomReference, this));

            sketcher.widgets.Add(lineWidget);
            return lineWidget;
        }

        public void Clean()
        {
            if (verticalLineWidget != null)
            {
                this.verticalLineWidget.Destroy();
                Object.Destroy(this.verticalLineWidget.go);   
            }
            if (horizontalLineWidget != null)
            {
                this.horizontalLineWidget.Destroy();
                Object.Destroy(this.horizontalLineWidget.go);   
            }
            if (linesHandleWidget != null)
            {
                Object.Destroy(this.linesHandleWidget.go);   
            }
            // The room removal coroutine, delayed by 0.1, is scheduled only when both widgets
            // still exist, so removing either one first with the methods below skips it.
            if (horizontalLineWidget != null && verticalLineWidget != null)
                CameraController.self.w2dController.StartCoroutineFromMono(this.roomReference.archRoom.Remove(0.1f));
        }

        public static void Refresh(List<RoomDimensions> roomDimensions)
        {
            foreach (RoomDimensions roomDimension in roomDimensions)
            {
                roomDimension.retain = false;
            }
        }

        public void DestroyHorizontalLineWidget()
        {
            this.horizontalLineWidget.Destroy();
            // Nulling the property makes Clean skip this widget later.
            this.horizontalLineWidget = null;
        }

        public void DestroyVerticalLineWidget()
        {
            this.verticalLineWidget.Destroy();
            this.verticalLineWidget = null;
        }
    }
}
