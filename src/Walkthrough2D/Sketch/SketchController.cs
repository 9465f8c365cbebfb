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
                new CreateObjectReferences(),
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
            GenerateStairDroppable(path);
        }

        /// <summary>
        /// What is dragged follows the pointer, and is dropped when the button is released.
        /// </summary>
        void LateUpdate()
        {
            if (droppable != null)
                droppable.PlaceAt(GetWorldPositionFromScreenPosition(Input.mousePosition));
            if (Input.GetMouseButtonUp(0) && CameraController.self.isDragAndDroppingObject)
                CameraController.self.InformDragObjectFinished();
        }

        /// <summary>
        /// Places what was dragged where the pointer is, and shows it: an object on the floor, a
        /// door or window in the nearest wall, fitted around the point of the wall nearest the
        /// pointer. Over the interface, or with no wall for a door or window or no room for it
        /// there, nothing is placed.
        /// </summary>
        public void DropDroppable()
        {
            Vector3 point = GetWorldPositionFromScreenPosition(Input.mousePosition);
            string path = droppedOpening;
            droppedOpening = null;
            if (droppable != null)
            {
                if (CameraController.self.IsOverUI())
                    Destroy(droppable.gameObject);
                else
                    ShowDropped(droppable, point);
                droppable = null;
                return;
            }
            if (path == null || CameraController.self.IsOverUI() || GetNearestWallFromWallReferenceList(point) == null)
                return;
            OpeningHandler handler = CameraController.self.openingHandler;
            handler.CreateFromPath(path);
            structure.input.clickStartScreenPosition = Input.mousePosition;
            new SetCreatedOpeningWall().Generate(structure);
            Opening opening = handler.FitAround(point);
            if (opening == null)
                return;
            BaseComponent reference;
            if (opening.door != null)
            {
                DoorReference door = CreateDoorRepresentations.AddDoorReference(opening, structure);
                CreateDoorRepresentations.UpdateDoorReference(door, structure.camera.unityCamera);
                reference = door;
            }
            else
            {
                WindowReference window = CreateWindowRepresentations.AddWindowReference(opening, structure);
                CreateWindowRepresentations.UpdateWindowReference(window);
                reference = window;
            }
            SetSelectables.AddOpeningWidget(structure, reference, opening);
        }

        /// <summary>
        /// The object stands where it was dropped: stairs can be picked at once, another object
        /// shows its plan view.
        /// </summary>
        void ShowDropped(PlacedObject placed, Vector3 point)
        {
            placed.PlaceAt(point);
            placed.GetComponent<ObjectInfo>().OnMoved();
            Stairs stairs = placed.GetComponentInChildren<Stairs>();
            if (stairs == null)
                ObjectReference.Create(placed, structure);
            else
                SetSelectables.AddStairs(structure, stairs);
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
            return OpeningHandler.NearestWall(structure.walls.ConvertAll(reference => reference.wall), position);
        }
    }
}
