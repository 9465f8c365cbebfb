using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// Makes the sketch's rooms, walls, stairs and openings pickable: a wall shows its joints'
    /// handles when selected, stairs their rotation ring, and each opening has a handle of its
    /// own, which shows the opening's length while it is selected.
    /// </summary>
    public class SetSelectables : IGenerateWalkthrough2D
    {
        public void Generate(W2DStructure structure)
        {
            SketchStructure sketcher = structure as SketchStructure;
            foreach (RoomReference room in sketcher.rooms)
                room.AddSelectable(sketcher.selectables, sketcher.camera.unityCamera, sketcher.roomhighlightMaterial);
            foreach (WallReference wall in sketcher.walls)
            {
                GameObject view = wall.wall2D.visible.gameObject;
                view.AddComponent<MeshCollider>().sharedMesh = view.GetComponent<MeshFilter>().mesh;
                wall.entity.AddSelectable(new SelectWall(sketcher, wall));
                sketcher.selectables.Add(wall.entity.GetSelectable());
            }
            foreach (Stairs stairs in sketcher.target.GetComponentsInChildren<Stairs>())
                AddStairs(sketcher, stairs);
            foreach (DoorReference door in sketcher.doors)
                AddOpeningWidget(sketcher, door, door.opening);
            foreach (WindowReference window in sketcher.windows)
                AddOpeningWidget(sketcher, window, window.window.opening);
            foreach (EmptyOpeningReference opening in sketcher.openings)
                AddOpeningWidget(sketcher, opening, opening.opening);
        }

        /// <summary>
        /// The stairs' 2D view, under the view's holder, which selects them.
        /// </summary>
        public static void AddStairs(SketchStructure sketcher, Stairs stairs)
        {
            Stairs2D view = Stairs2D.Create(stairs);
            view.transform.SetParent(sketcher.globalHolder.transform, false);
            view.entity.AddSelectable(new SelectStairs(sketcher, view));
            sketcher.selectables.Add(view.GetSelectable());
        }

        /// <summary>
        /// A handle at the middle of the opening that selects it in the opening's place.
        /// </summary>
        public static void AddOpeningWidget(SketchStructure sketcher, BaseComponent reference, Opening opening)
        {
            HandleWidget widget = HandleWidget.Create(WidgetType.Move);
            widget.GetTransform().SetParent(sketcher.widgetHolder.transform);
            widget.SetWidgetColor(UITheme.Colors.scene_widgets.color);
            widget.AddWidgetOnStructure(sketcher);
            Wall wall = opening.wall;
            widget.SetPos(wall.storey.transform.TransformPoint(wall.PointAt((opening.startDist + opening.endDist) / 2f)));
            Selectable target = reference.entity.GetSelectable();
            widget.GetSelectable().owner = target;
            MeasureView measure = widget.entity.AddComponent<MeasureView>();
            measure.whileSelected = new OpeningMeasureable(sketcher, new RawOpening(opening));
            widget.entity.AddSelectable(new SelectOpeningWidget(sketcher, target, widget.GetSelectable(), measure));
            widget.Show(true);
        }
    }
}
