using Services;
using UnityEngine;

/// <summary>
/// The program's side of the portal: the web page that can host it and the server that keeps the
/// users' preferences.
/// </summary>
public class PortalHandler : MonoBehaviour
{
	const string SKETCH_PREF_API_URL = "https://portal.example/api/SketchPreference/";

	public static PortalHandler instance;

	public bool IsPortal
	{
		get { return Application.platform == RuntimePlatform.WebGLPlayer && PortalPage.isHosting; }
	}

	public bool HasReceivedPortalUser
	{
		get { return PortalPage.hasSentUser; }
	}

	void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Sends an exported image to the portal page that hosts the program.
	/// </summary>
	public void SendExportImageToServer(string imagePath)
	{
		PortalPage.SendFile("ExportImage", System.IO.File.ReadAllBytes(imagePath));
	}

	public string GetSketchPrefAPIURL(string userId)
	{
		return SKETCH_PREF_API_URL + userId;
	}
}
