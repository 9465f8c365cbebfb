using System.Collections;
using TMPro;
using UnityEngine;

/// <summary>
/// Short messages shown on the interface.
/// </summary>
public static class NotificationController
{
	const float SHOWN_SECONDS = 3f;

	/// <summary>
	/// Shows the message at the top of the screen for a few seconds.
	/// </summary>
	public static void ShowWithInfoIcon(string message)
	{
		ShowNonPersistent(message, "info", Color.white);
	}

	public static void ShowNonPersistent(string message, string icon, Color color)
	{
		GameObject note = new GameObject("Notification", typeof(RectTransform));
		note.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
		note.transform.position = new Vector3(Screen.width / 2f, Screen.height * 0.9f, 0f);
		TextMeshProUGUI text = note.AddComponent<TextMeshProUGUI>();
		text.text = message;
		text.color = color;
		Object.Destroy(note, SHOWN_SECONDS);
	}
}
