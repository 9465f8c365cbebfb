using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

namespace Walkthrough2D
{
    /// <summary>
    /// A door in a 2D view: its plan lines (the gap in the wall, the architraves, the jambs and
    /// the line of its type) and the drawings of its leaves.
    /// </summary>
    public class DoorReference : BaseComponent
    {
        public Door door;
        public VectorLine openingView2D;
        public VectorLine architraveView2D;
        public VectorLine doorJams2D;
        public VectorLine line;
        public PanelDraw[] panels = new PanelDraw[0];
        public GameObject panelHolder;
        readonly List<VectorLine> lines = new List<VectorLine>();

        public Door.Type doorType
        {
            get { return door.type; }
        }

        public Opening opening
        {
            get { return door.opening; }
        }

        public Wall wall
        {
            get { return opening.wall; }
        }

        /// <summary>
        /// A reference to the door, under the view's door holder when there is one.
        /// </summary>
        public static DoorReference Create(Door door, W2DStructure structure)
        {
            DoorReference reference = BaseEntity.Create<DoorReference>("DoorRef_" + door.name);
            reference.door = door;
            if (structure.doorHolder != null)
                reference.transform.SetParent(structure.doorHolder.transform, false);
            return reference;
        }

        public static GameObject CreateDoorHolder(List<DoorReference> doors)
        {
            return CreateHolder("Doors", doors);
        }

        public void AddLines(VectorLine line)
        {
            lines.Add(line);
        }

        public void DestroyLines()
        {
            for (int i = 0; i < lines.Count; i++)
            {
                VectorLine l = lines[i];
                VectorLine.Destroy(ref l);
            }
            lines.Clear();
            openingView2D = architraveView2D = doorJams2D = line = null;
        }

        /// <summary>
        /// The jambs: a line across the wall at each end of the opening, drawn anew each time.
        /// </summary>
        public void DrawDoorJams(Transform parent, Camera cam)
        {
            if (doorJams2D != null)
            {
                lines.Remove(doorJams2D);
                VectorLine.Destroy(ref doorJams2D);
            }
            Vector3 start, end;
            opening.GetWorldEndPoints(out start, out end);
            Vector3 dir = (end - start).normalized;
            Vector3 across = new Vector3(-dir.z, 0f, dir.x) * wall.thickness / 2f;
            List<Vector3> points = new List<Vector3> { start + across, start - across, end + across, end - across };
            doorJams2D = new VectorLine("DoorJams", points, wall.thickness * CameraController.self.w2dScaleFactor * 0.2f);
            doorJams2D.color = MainSystem.userPrefs.defaultWallLineColour;
            doorJams2D.Draw3D();
            doorJams2D.rectTransform.SetParent(parent);
            AddLines(doorJams2D);
        }
    }
}
