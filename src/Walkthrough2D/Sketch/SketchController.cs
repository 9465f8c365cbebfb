using UnityEngine;

namespace Walkthrough2D.Sketch
{
    /// <summary>
    /// The sketch: the plan of the current storey to draw on, seen from above.
    /// </summary>
    public class SketchController : W2DController<SketchStructure>
    {
        readonly HandleGhostStoreys ghostStoreys = new HandleGhostStoreys();
        readonly UpdateHelpLines helpLines = new UpdateHelpLines();
        readonly DrawLowHeadHeight lowHeadHeight = new DrawLowHeadHeight();

        protected override void InitializeStructure()
        {
            base.InitializeStructure();
            structure.controller = this;
        }

        protected override IGenerateWalkthrough2D[] OnAdditionalGenerators()
        {
            return new IGenerateWalkthrough2D[]{
                new GenerateReference(),
                new CreateHolders("Sketch-Holder"),
                new CreateCamera("Sketch-Camera", new string[]{"Sketch"}),
                new SetupSketchCamera(),
                new CreateRoomLabels(),
                new CreateDoorRepresentations(),
                new CreateWindowRepresentations(),
                new CreateEmptyOpeningRepresentation(),
                lowHeadHeight,
                new SetGhostStoreys(),
                ghostStoreys,
                helpLines,
                new SetSelectables(),
                new CreateNotes(),
            };
        }

        protected override IUpdateWalkthrough2D[] OnAdditionalRunners()
        {
            return new IUpdateWalkthrough2D[]{
                new SetInputState(),
                new OverrideClickOverUI(),
                new CloseOpenedToolbarMenu(),
                new UpdateDeselectObjectsFlags(),
                new GetSelectedObjects(),
                new SelectAndDeselectObjects(),
                new MoveSelectedObjects(),
                ghostStoreys,
                new UpdateForRoomChanges(),
                new RefreshOpeningReferences(),
                lowHeadHeight,
                new GenerateRoomDimensions(),
                helpLines,
            };
        }

        string droppedOpening;
        PlacedObject droppable;

        public bool isActive
        {
            get { return structure.isActive; }
        }

        /// <summary>
        /// A door or window of the catalogue is being dragged onto the sketch.
        /// </summary>
        public void SetCreateOpeningSystems(string path)
        {
            droppedOpening = path;
        }

        /// <summary>
        /// Stairs, or another object, of the catalogue follow the pointer over the sketch.
        /// </summary>
        public void GenerateStairDroppable(string path)
        {
            droppable = PlacedObject.Create(path, structure.target);
        }

        public void GenerateObject2DDroppable(string path)
        {
            droppable = PlacedObject.Create(path, structure.target);
        }

        void LateUpdate()
        {
            if (droppable != null)
                droppable.PlaceAt(GetWorldPositionFromScreenPosition(Input.mousePosition));
        }

        /// <summary>
        /// Places what was dragged where the pointer is: an object on the floor, a door or window
        /// in the nearest wall, centred on the point of the wall nearest the pointer.
        /// </summary>
        public void DropDroppable()
        {
            Vector3 point = GetWorldPositionFromScreenPosition(Input.mousePosition);
            if (droppable != null)
            {
                droppable.PlaceAt(point);
                droppable = null;
                return;
            }
            if (droppedOpening == null)
                return;
            Opening opening = CameraController.self.openingHandler.CreateFromPath(droppedOpening);
            droppedOpening = null;
            float width = opening.ArcWidth();
            structure.input.clickStartScreenPosition = Input.mousePosition;
            new SetCreatedOpeningWall().Generate(structure);
            float along = opening.wall.GetDistanceFromWorldPt(point);
            opening.startDist = along - width / 2f;
            opening.endDist = along + width / 2f;
            opening.Place();
        }

        public Vector3 GetWorldPositionFromScreenPosition(Vector3 screenPosition)
        {
            return structure.GetWorldClickPosition(screenPosition);
        }

        /// <summary>
        /// The wall of the view whose centre line passes nearest the point, seen from above; null
        /// when the view has no walls.
        /// </summary>
        public Wall GetNearestWallFromWallReferenceList(Vector3 position)
        {
            Wall nearest = null;
            float best = float.MaxValue;
            foreach (WallReference reference in structure.walls)
            {
                Wall wall = reference.wall;
                Vector3 local = wall.storey.transform.InverseTransformPoint(position);
                Vector3 closest = wall.PointAt(Mathf.Clamp(Utils.Ratio(local, wall.offsetStartPt, wall.offsetEndPt), 0f, 1f) * wall.length);
                float distance = (Utils.To2D(closest) - Utils.To2D(local)).magnitude;
                if (distance < best)
                {
                    best = distance;
                    nearest = wall;
                }
            }
            return nearest;
        }
    }
}
