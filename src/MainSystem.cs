using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.AreaModule;
using Walkthrough2D.Sketch;

/// <summary>
/// The program's start, a component of Main: it makes the parts that the program reaches through
/// it, loads the preferences, and runs the scene trackers once a frame.
/// </summary>
public class MainSystem : MonoBehaviour
{
	public static UserPreference userPrefs;
	public static Login login;
	public static AreaGroupController areaGroups;
	public static SketchController sketch;
	public static AddressPropertyController addressProperty = new AddressPropertyController();

	SceneTrackerController sceneTracker;

	/// <summary>
	/// The application's controller.
	/// </summary>
	public static CameraController shared
	{
		get { return CameraController.self; }
	}

	void Awake()
	{
		SceneTrackers.Clear();
		login = new Login();
		userPrefs = new UserPreference();
		areaGroups = new AreaGroupController();
		sceneTracker = new SceneTrackerController();
		sketch = GetComponent<SketchController>();
	}

	/// <summary>
	/// The signed-in user's preferences come from the user's folder or the server; without a
	/// user, from the program's data folder.
	/// </summary>
	void Start()
	{
		userPrefs.LoadJSON();
		if (!login.API.isActiveSession)
		{
			userPrefs.GetDataOffline();
		}
		if (Toolbar.self != null)
		{
			Toolbar.self.Init();
		}
		shared.newSceneController.OnNewSceneClicked();
	}

	/// <summary>
	/// Runs before the other behaviours' Update: where the pointer is this frame.
	/// </summary>
	void Update()
	{
		ApexTouch.Update();
	}

	/// <summary>
	/// Runs before the other behaviours' LateUpdate, on the elements destroyed since the last one.
	/// </summary>
	void LateUpdate()
	{
		sceneTracker.OnPreLate();
		SceneTrackers.EndFrame();
	}
}
