using System;
using UnityEngine;

/// <summary>
/// The part of the screen that the preview and its captures take: the whole screen. A change of
/// screen size fits it again and tells the listeners.
/// </summary>
public class AspectRatioHandler : MonoBehaviour
{
	public static int width;
	public static int height;
	public static float modifiedWidth;
	public static float modifiedHeight;
	/// <summary>
	/// The camera's height for each unit of orthographic size in the 3D preview.
	/// </summary>
	public static Vector3 orthoPespectiveRatio = new Vector3(1f, 2f, 1f);
	public static float preview3DOrthographicSize;
	/// <summary>
	/// Where the area summary sits in a capture.
	/// </summary>
	public static Vector2 screenShotUIAreaPosition;
	public static event Action OnChangeAspectRatioUpdate;
	public static event Action OnChangeAspectRatio;

	public RectTransform aspectRationRect;
	/// <summary>
	/// The scale of the interface to the screen; newScale holds it for the frame it changed in.
	/// </summary>
	public float scale = 1f;
	public float? newScale;

	int screenWidth;
	int screenHeight;

	void Awake()
	{
		OnChangeAspectRatioUpdate = null;
		OnChangeAspectRatio = null;
		aspectRationRect = transform as RectTransform;
		Fit();
	}

	/// <summary>
	/// A point of the screen as fractions of the screen's width and height.
	/// </summary>
	public static Vector2 ScreenPositionToRatio(Vector3 screenPosition)
	{
		return new Vector2(screenPosition.x / Screen.width, screenPosition.y / Screen.height);
	}

	void Update()
	{
		UIHelper.IsHeightChange = Screen.height != screenHeight;
		if (Screen.width != screenWidth || Screen.height != screenHeight)
			Fit();
	}

	void LateUpdate()
	{
		newScale = null;
		UIHelper.IsHeightChange = false;
	}

	void Fit()
	{
		screenWidth = Screen.width;
		screenHeight = Screen.height;
		width = screenWidth;
		height = screenHeight;
		modifiedWidth = width;
		modifiedHeight = height;
		scale = (float)height / screenHeight;
		newScale = scale;
		aspectRationRect.sizeDelta = new Vector2(width, height);
		if (OnChangeAspectRatioUpdate != null)
			OnChangeAspectRatioUpdate();
		if (OnChangeAspectRatio != null)
			OnChangeAspectRatio();
	}
}
