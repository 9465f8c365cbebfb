using System.Collections.Generic;
using UnityEngine;

namespace Walkthrough2D
{
    /// <summary>
    /// What a 2D view of a storey holds: the storey, its camera and input, the holders of its
    /// plan objects, the references to the building's objects and labels, and the selection.
    /// </summary>
    public class W2DStructure
    {
        public bool isActive;
        public MonoBehaviour controller;
        /// <summary>
        /// The layer that the view's objects are drawn in.
        /// </summary>
        public int assignedLayer;
        public Transform target;
        public StoreyReference storey;
        public Bounds storey3DBounds;

        public W2DCamera camera;
        public W2DCamera initialCam;
        public ZoomPanState zoomPanState = new ZoomPanState();
        public InputState input = new InputState();

        public GameObject globalHolder;
        public List<GameObject> holders = new List<GameObject>();
        public GameObject roomHolder;
        public GameObject wallGhostsHolder;
        public GameObject wallHolder;
        public GameObject doorHolder;
        public GameObject windowHolder;
        public GameObject openingHolder;
        public GameObject roomLabelHolder;
        public GameObject floorNameHolder;
        public GameObject widgetHolder;
        public GameObject measurementHolder;
        public GameObject alignmentHolder;
        public GameObject dimensionArrows;
        public GameObject roomLabel3DHolder;
        public GameObject sketchNotesHolder;
        public Layers2D layers;

        public List<RoomReference> rooms = new List<RoomReference>();
        public List<WallReference> walls = new List<WallReference>();
        public List<DoorReference> doors = new List<DoorReference>();
        public List<WindowReference> windows = new List<WindowReference>();
        public List<EmptyOpeningReference> openings = new List<EmptyOpeningReference>();
        public List<RoomLabel> roomLabels = new List<RoomLabel>();
        public List<RoomLabel> roomLabels3D = new List<RoomLabel>();
        /// <summary>
        /// The plan views of the storey's stairs and placed objects.
        /// </summary>
        public List<ObjectReference> stairs = new List<ObjectReference>();
        public List<ObjectReference> object2D = new List<ObjectReference>();
        public List<MetricLabel> metricLabels = new List<MetricLabel>();

        /// <summary>
        /// Rooms made and 3D objects changed during the frame, for the runners to catch up on.
        /// </summary>
        public List<ArchRoom> addedRooms = new List<ArchRoom>();
        public HashSet<GameObject> modified3Ds = new HashSet<GameObject>();

        public List<ProceduralView> proceduralViews = new List<ProceduralView>();
        public List<Selectable> selectables = new List<Selectable>();
        public List<Selectable> selectedObjects = new List<Selectable>();
        /// <summary>
        /// What the click going on started on.
        /// </summary>
        public Selectable touched;
        public List<Sketch.Widget> widgets = new List<Sketch.Widget>();
        /// <summary>
        /// The notes on the plan by name, the user's own and the preferences' presets.
        /// </summary>
        public Dictionary<string, NoteReferences> customNoteReference = new Dictionary<string, NoteReferences>();
        public Dictionary<string, NoteReferences> portalNoteReference = new Dictionary<string, NoteReferences>();
        public Material roomhighlightMaterial = Resources.Load<Material>("Materials/RoomHighlight");

        public bool TryCast<T>(W2DStructure structure, out T result) where T : W2DStructure
        {
            result = structure as T;
            return result != null;
        }

        /// <summary>
        /// Where a screen point falls on the floor of the storey.
        /// </summary>
        public Vector3 GetWorldClickPosition(Vector3 screenPosition)
        {
            Ray ray = camera.unityCamera.ScreenPointToRay(screenPosition);
            float floor = target == null ? 0f : target.position.y;
            float distance = Mathf.Abs(ray.direction.y) < 1e-6f ? 0f : (floor - ray.origin.y) / ray.direction.y;
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// Takes down what the generators made, so the view can be built again.
        /// </summary>
        public virtual void Clear()
        {
            foreach (GameObject holder in holders)
            {
                Object.Destroy(holder);
            }
            Object.Destroy(globalHolder);
            foreach (ProceduralView view in proceduralViews)
            {
                Object.Destroy(view.entity.gameObject);
            }
            if (camera != null)
            {
                Object.Destroy(camera.unityCamera.gameObject);
                Object.Destroy(initialCam.unityCamera.gameObject);
            }
            holders.Clear();
            rooms.Clear();
            walls.Clear();
            doors.Clear();
            windows.Clear();
            openings.Clear();
            roomLabels.Clear();
            metricLabels.Clear();
            proceduralViews.Clear();
            selectables.Clear();
            selectedObjects.Clear();
            widgets.Clear();
            camera = initialCam = null;
            isActive = false;
        }
    }
}
