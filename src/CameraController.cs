using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Preview;

/// <summary>
/// The application's central controller, a component of Main.
/// </summary>
public class CameraController : MonoBehaviour
{
	public static CameraController self;

	/// <summary>
	/// How much Triangulator logs, for polygons of at least minPolygonSizeToLogTriangulation points.
	/// </summary>
	public ApexDebugLevel logTriangulation;
	public int minPolygonSizeToLogTriangulation;

	public const string SCENE_EXTENSION = ".plan";

	/// <summary>
	/// Scale of the 2D plan views.
	/// </summary>
	public float w2dScaleFactor = 1f;
	public bool showJointPts;
	public bool showJointHeights;

	/// <summary>
	/// The building of the open scene, its name and the storey being shown.
	/// </summary>
	public Transform building;
	public string sceneName = "Untitled";
	public Storey currentStorey;

	/// <summary>
	/// The code of the mode the program is in (CModes).
	/// </summary>
	public int modeStatus;
	const float AERIAL_HEIGHT = 20f;
	const float EYE_HEIGHT = 1.6f;
	public OnScreenKeyboard onScreenKeyboard;
	/// <summary>
	/// Whether an object of the catalogue is being dragged onto the sketch, and the one being
	/// dragged onto the 3D view.
	/// </summary>
	public bool isDragAndDroppingObject;
	public PlacedObject draggedObject;
	public SettingsController settings = new SettingsController();

	public LoadSceneController loadSceneController = new LoadSceneController();
	public SaveSceneController saveSceneController = new SaveSceneController();
	public OpeningHandler openingHandler = new OpeningHandler();
	public PostRenderController postRenderController;
	public PortalHandler portalHandler;

	/// <summary>
	/// The garage door that the plan last drew.
	/// </summary>
	public static Door door;

	/// <summary>
	/// Whether the sketch is shown.
	/// </summary>
	public bool sketchMode;
	/// <summary>
	/// The units that rooms' areas are shown in, and whether the preview is the 2D one.
	/// </summary>
	public bool showMetricMeasurement = true;
	public bool showImperialMeasurement;
	public bool is2DPreview = true;
	public AspectRatioHandler aspectRationHandler;
	/// <summary>
	/// The ring that turns placed objects, the object selected in the sketch, and the last thing
	/// that a moved object could stand in.
	/// </summary>
	public RotationWidget rotationWidget;
	/// <summary>
	/// The toolbar's prefabs, the parts that its menus start, and the notes of the scene with the
	/// buttons of the custom notes.
	/// </summary>
	public GameObject prefabMenuItem;
	public GameObject prefabDropdownButton;
	public NewSceneController newSceneController = new NewSceneController();
	public AddFloorController addFloorController = new AddFloorController();
	public ManageFloorController manageFloorController = new ManageFloorController();
	public POController poController = new POController();
	public Services.LaserMeter leica = new Services.LaserMeter();
	public ArchRoom currentRoom;
	public System.Collections.Generic.List<SketchNoteObject> sketchNoteObjects = new System.Collections.Generic.List<SketchNoteObject>();
	public System.Collections.Generic.List<CustomNotesButtonObject> customNotesButtons = new System.Collections.Generic.List<CustomNotesButtonObject>();
	public GameObject selected2DObj;
	public GameObject touchingLastGoodParent;
	/// <summary>
	/// Where each preference image sits on the preview, by name.
	/// </summary>
	public System.Collections.Generic.Dictionary<string, TransformMeta> imageReference = new System.Collections.Generic.Dictionary<string, TransformMeta>();
	public DisclaimerController disclaimerController = new DisclaimerController();
	public PreviewController preview;
	public Walkthrough2D.AreaModule.AreaController areaController;

	/// <summary>
	/// The 2D view that draws dimensions: the sketch.
	/// </summary>
	public Walkthrough2D.Sketch.SketchController w2dController
	{
		get { return MainSystem.sketch; }
	}

	/// <summary>
	/// The 3D view's camera, the camera of its dimension lines, and their scale.
	/// </summary>
	public Camera mCamera;
	public Camera camDimension;
	public float w3dScaleFactor = 1f;

	/// <summary>
	/// The interface: its canvas's raycaster, the panel of the dimension labels, the label's
	/// layout and the view that edits a dimension.
	/// </summary>
	public GraphicRaycaster newCanvasGr;
	public GameObject newCanvas;
	public GameObject dimensionsPanel;
	public GameObject prefabDimensionLabel;
	public DimensionEditHandler dimensionEditHandler;

	void Awake()
	{
		self = this;
	}

	/// <summary>
	/// The folder of the scene files, made when missing.
	/// </summary>
	public static string GetScenesFolder()
	{
		string folder = Path.Combine(Application.persistentDataPath, "Scenes");
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// The storey that an object of the building belongs to.
	/// </summary>
	public Storey GetStorey(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			Storey storey = t.GetComponent<Storey>();
			if (storey != null)
			{
				return storey;
			}
		}
		return null;
	}

	/// <summary>
	/// The wall after prev, storey by storey from the lowest: null gives the first wall, the last
	/// gives null.
	/// </summary>
	public Wall ForEachWall(Wall prev)
	{
		if (prev != null && prev.nextWall != null)
		{
			return prev.nextWall;
		}
		for (Storey s = prev == null ? Storey.lowest : prev.storey.nextAbove; s != null; s = s.nextAbove)
		{
			if (s.firstWall != null)
			{
				return s.firstWall;
			}
		}
		return null;
	}

	public Wall GetSelectedWall()
	{
		foreach (SceneElement element in SceneTrackers.selected)
		{
			if (element.IsWall)
			{
				return element.wall;
			}
		}
		return null;
	}

	/// <summary>
	/// Orders a span along a wall so that its start comes first.
	/// </summary>
	public void WallStartEndSwap(ref float s, ref float e)
	{
		if (s > e)
		{
			float t = s;
			s = e;
			e = t;
		}
	}

	/// <summary>
	/// Shows the sketch of the current storey, or leaves it.
	/// </summary>
	public void SetSketchActive(bool active, bool animated = true, bool capture = false)
	{
		sketchMode = active;
		modeStatus = (int)(active ? CModes.twodeeit : CModes.aerial);
		// Notes are made in the sketch alone.
		if (Toolbar.roomNoteMenu != null)
			Toolbar.roomNoteMenu.Enable(active);
		MainSystem.sketch.Show(currentStorey.transform, active);
		OnModeChanged();
	}

	/// <summary>
	/// Shows the preview of every storey, or leaves it.
	/// </summary>
	public void SetPreviewActive(bool active, bool animated = true, bool capture = false)
	{
		modeStatus = (int)(active ? CModes.preview : CModes.aerial);
		preview.Show(currentStorey.transform, active, animated, capture);
		OnModeChanged();
	}

	/// <summary>
	/// Lists the scene files of the scenes folder; choosing one opens it.
	/// </summary>
	public void BrowseToLoadScene()
	{
		GameObject view = new GameObject("OpenSceneView", typeof(RectTransform), typeof(Image));
		view.transform.SetParent(newCanvasGr.transform, false);
		string[] files = Directory.GetFiles(GetScenesFolder(), "*" + SCENE_EXTENSION);
		System.Array.Sort(files);
		foreach (string file in files)
		{
			GameObject item = new GameObject(Path.GetFileNameWithoutExtension(file), typeof(RectTransform), typeof(Image));
			item.transform.SetParent(view.transform, false);
			item.AddComponent<APEXButton>().onClick.AddListener(() =>
			{
				Destroy(view);
				loadSceneController.LoadScene(file);
			});
		}
	}

	/// <summary>
	/// Takes the preview's image, or exports the image of each area layer.
	/// </summary>
	public void CapturePreviewMode(bool capture, bool export)
	{
		if (export)
			preview.Export(currentStorey.transform, true, false);
		else
			preview.Capture(currentStorey.transform, true, false);
	}

	/// <summary>
	/// The headset is asked for; there is none, so the mode stays.
	/// </summary>
	public void SetVR(bool on)
	{
		if (on && !Services.Headset.IsPresent())
			NotificationController.ShowWithInfoIcon("No headset is connected.");
	}

	public void LoadSettingScene()
	{
		settings.Open();
	}

	/// <summary>
	/// The 3D view of the building from above, the main camera looking down on the current storey.
	/// </summary>
	public void AerialMode()
	{
		modeStatus = (int)CModes.aerial;
		Bounds bounds = currentStorey.gameObject.GetMeshBounds();
		mCamera.transform.position = bounds.center + new Vector3(0f, AERIAL_HEIGHT, -AERIAL_HEIGHT);
		mCamera.transform.rotation = Quaternion.Euler(45f, 0f, 0f);
		OnModeChanged();
	}

	/// <summary>
	/// The walk through the current storey, the main camera at eye height in its middle.
	/// </summary>
	public void WalkthroughMode()
	{
		modeStatus = (int)CModes.walkthrough;
		Bounds bounds = currentStorey.gameObject.GetMeshBounds();
		mCamera.transform.position = new Vector3(bounds.center.x, currentStorey.transform.position.y + EYE_HEIGHT, bounds.center.z);
		mCamera.transform.rotation = Quaternion.identity;
		OnModeChanged();
	}

	/// <summary>
	/// Leaves the walk for the aerial view, or starts it.
	/// </summary>
	public void OnWalkthroughMode()
	{
		if (modeStatus == (int)CModes.walkthrough)
			AerialMode();
		else
			WalkthroughMode();
	}

	public Walkthrough2D.Sketch.SketchController sketch
	{
		get { return MainSystem.sketch; }
	}

	/// <summary>
	/// Places the object being dragged onto the 3D view where it is, unless it is selected.
	/// </summary>
	public void DropCurrentObjectIfNotSelected()
	{
		if (draggedObject != null && draggedObject.gameObject != selected2DObj)
			draggedObject = null;
	}

	/// <summary>
	/// The door or window of the catalogue being dragged over the 3D view.
	/// </summary>
	string draggedOpening;

	/// <summary>
	/// Starts dragging an item of the catalogue over the 3D view: a door or window, to go in a
	/// wall, or an object, which follows the pointer.
	/// </summary>
	public void InformDragObject(string path)
	{
		if (OpeningHandler.IsDoorOrWindowPath(path))
			draggedOpening = path;
		else
			draggedObject = PlacedObject.Create(path, currentStorey.transform);
	}

	/// <summary>
	/// Whether an item of the catalogue dragged onto the building is still to be dropped.
	/// </summary>
	public bool isDroppingItem
	{
		get { return isDragAndDroppingObject || draggedObject != null || draggedOpening != null; }
	}

	/// <summary>
	/// What is dragged over the 3D view follows the pointer on the floor, and is dropped when
	/// the button is released, after the interface has had the release.
	/// </summary>
	void LateUpdate()
	{
		Vector3 floor;
		if (Input.GetMouseButtonUp(0) && (draggedObject != null || draggedOpening != null))
			InformDragObjectFinished();
		else if (draggedObject != null && FloorUnderPointer(out floor))
			draggedObject.PlaceAt(floor);
	}

	bool FloorUnderPointer(out Vector3 floor)
	{
		Ray ray = mCamera.ScreenPointToRay(Input.mousePosition);
		return Utils.PlaneIsectLine(out floor, Vector3.up, -currentStorey.transform.position.y, ray.origin, ray.direction);
	}

	/// <summary>
	/// The drag of a catalogue item ends: on the sketch, the sketch places it; over the 3D view,
	/// an object lands on the floor of the current storey under the pointer, and a door or window
	/// goes in the wall nearest there. Over the interface nothing is placed.
	/// </summary>
	public void InformDragObjectFinished()
	{
		if (isDragAndDroppingObject)
		{
			sketch.DropDroppable();
			isDragAndDroppingObject = false;
			return;
		}
		Vector3 floor = Vector3.zero;
		bool placed = !IsOverUI() && FloorUnderPointer(out floor);
		if (placed && draggedObject != null)
		{
			draggedObject.PlaceAt(floor);
			draggedObject.GetComponent<ObjectInfo>().OnMoved();
		}
		else if (draggedObject != null)
			Destroy(draggedObject.gameObject);
		if (placed && draggedOpening != null)
			openingHandler.CreateInNearestWall(draggedOpening, currentStorey, floor);
		draggedObject = null;
		draggedOpening = null;
	}

	/// <summary>
	/// The mode menu shows the mode the program is in.
	/// </summary>
	void OnModeChanged()
	{
		if (Toolbar.modeMenu != null)
			Toolbar.modeMenu.SetMode();
	}

	/// <summary>
	/// Shows the storey: its name in the toolbar, its rooms in the room menu, and its plan in the
	/// sketch or the area mode when one is shown.
	/// </summary>
	public void SetCurrentStorey(Storey storey)
	{
		currentStorey = storey;
		if (Toolbar.self != null && Toolbar.levelMenu != null)
		{
			Toolbar.self.SetFloorName();
			Toolbar.NeedRoomUpdate();
		}
		if (sketchMode)
			SetSketchActive(true);
		else if (modeStatus == (int)CModes.area)
			SetAreaActive(true);
	}

	/// <summary>
	/// Puts the building in place of the one there was, as the scene of that name with those notes.
	/// </summary>
	public void OpenBuilding(Transform newBuilding, System.Collections.Generic.List<Storey> storeys, string name, System.Collections.Generic.List<SketchNoteObject> notes)
	{
		if (building != null)
		{
			DestroyImmediate(building.gameObject);
		}
		building = newBuilding;
		sceneName = name;
		sketchNoteObjects = notes;
		Storey.Link(storeys);
		MainSystem.addressProperty.OnSceneOpened();
		if (Toolbar.self != null && Toolbar.levelMenu != null)
		{
			Toolbar.self.SetSceneName(name);
			Toolbar.levelMenu.PopulateLevelsMenu();
		}
		SetCurrentStorey(Storey.lowest);
		if (modeStatus == (int)CModes.preview)
			SetPreviewActive(true);
	}

	/// <summary>
	/// The 2D view being shown: the preview's (also while it captures from another mode), the
	/// area mode's or the sketch's.
	/// </summary>
	public Walkthrough2D.W2DStructure w2dStructure
	{
		get
		{
			if (modeStatus == (int)CModes.preview || preview.IsExporting || preview.isCapturePreview)
				return preview.structure;
			return modeStatus == (int)CModes.area ? areaController.structure : w2dController.structure;
		}
	}

	/// <summary>
	/// Smooths the edges of the 2D views while one is shown.
	/// </summary>
	public void Apply2DAA(bool on)
	{
	}

	/// <summary>
	/// Puts the preview's images back at their places on screen after the camera has moved.
	/// </summary>
	public void UpdateImageReferences()
	{
		foreach (ImageReference image in preview.structure.imgReference.Values)
		{
			image.UpdatePosition();
		}
	}

	/// <summary>
	/// Whether the pointer is over the interface.
	/// </summary>
	public bool IsOverUI()
	{
		return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
	}

	/// <summary>
	/// Shows the area mode's plan of the current storey, or leaves it.
	/// </summary>
	public void SetAreaActive(bool active, bool animated = true, bool capture = false)
	{
		modeStatus = (int)(active ? CModes.area : CModes.aerial);
		areaController.Show(currentStorey.transform, active);
		OnModeChanged();
	}

	/// <summary>
	/// The layers of the area mode's views that the pointer picks.
	/// </summary>
	public int AreaLayerMask
	{
		get { return LayerMask.GetMask("Sketch"); }
	}

	/// <summary>
	/// The placed object that the object is part of, or the object itself.
	/// </summary>
	public static GameObject GetMainObject(GameObject go)
	{
		ObjectInfo info = go.GetComponentInParent<ObjectInfo>();
		return info != null ? info.gameObject : go;
	}

	/// <summary>
	/// The sketch draws the changed object again.
	/// </summary>
	public void InformFor2DRefresh(GameObject go)
	{
		w2dController.structure.modified3Ds.Add(go);
	}

	/// <summary>
	/// The placed object that the object is part of, or null.
	/// </summary>
	public static ObjectInfo GetObjectInfo(GameObject go)
	{
		return go.GetComponentInParent<ObjectInfo>();
	}

	/// <summary>
	/// The opening that the object is part of, or null.
	/// </summary>
	public static Opening GetOpening(GameObject go)
	{
		return go.GetComponentInParent<Opening>();
	}
}
