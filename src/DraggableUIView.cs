using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating panel over the program's canvas: its tabs above its content, with a filler, a
/// resize button and the arrow that points at its menu.
/// </summary>
public class DraggableUIView
{
	public RectTransform draggableRect;
	public RectTransform tabPanelRect;
	public RectTransform contentPanelRect;
	public BoundChecker boundChecker;

	/// <summary>
	/// Keeps a panel inside the canvas.
	/// </summary>
	public class BoundChecker
	{
		readonly RectTransform rect;
		public Vector2 canvasSize { get; private set; }

		public BoundChecker(RectTransform rect)
		{
			this.rect = rect;
		}

		public void Initialized()
		{
			canvasSize = ((RectTransform)rect.parent).sizeDelta;
		}
	}

	public static DraggableUIView Create(string name, DraggableUI.LayoutGroupType layout)
	{
		DraggableUIView view = new DraggableUIView();
		GameObject panel = new GameObject(name, typeof(RectTransform), typeof(Image));
		panel.transform.SetParent(CameraController.self.newCanvasGr.transform, false);
		view.draggableRect = (RectTransform)panel.transform;
		view.tabPanelRect = Part(panel, "Tabs", typeof(HorizontalLayoutGroup));
		view.contentPanelRect = Part(panel, "ContentPanel", layout == DraggableUI.LayoutGroupType.VERTICAL ? typeof(VerticalLayoutGroup) : typeof(HorizontalLayoutGroup));
		Part(panel, "Filler");
		Part(panel, "ResizeButton", typeof(APEXButton));
		Part(panel, "DropArrowPanel", typeof(Image));
		view.boundChecker = new BoundChecker(view.draggableRect);
		return view;
	}

	static RectTransform Part(GameObject panel, string name, params System.Type[] components)
	{
		GameObject part = new GameObject(name, typeof(RectTransform));
		part.transform.SetParent(panel.transform, false);
		foreach (System.Type component in components)
			part.AddComponent(component);
		return (RectTransform)part.transform;
	}
}

/// <summary>
/// Lays out the parts of a floating panel.
/// </summary>
public static class DraggableUI
{
	public enum LayoutGroupType
	{
		VERTICAL,
		HORIZONTAL
	}

	public static void SetUpVerticalLayoutGroup(DraggableUIView view, RectOffset padding)
	{
		view.contentPanelRect.GetComponent<HorizontalOrVerticalLayoutGroup>().padding = padding;
	}

	public static void SetUpTabHorizontalLayout(DraggableUIView view, RectOffset padding, int spacing)
	{
		HorizontalLayoutGroup tabs = view.tabPanelRect.GetComponent<HorizontalLayoutGroup>();
		tabs.padding = padding;
		tabs.spacing = spacing;
	}

	/// <summary>
	/// Places the panel's top-left corner at the position, measured from the top-left corner of
	/// the panel's parent.
	/// </summary>
	public static void SetSizeAndPosition(DraggableUIView view, Vector2 position, Vector2 size)
	{
		RectTransform parent = (RectTransform)view.draggableRect.parent;
		view.draggableRect.pivot = new Vector2(0f, 1f);
		view.draggableRect.anchoredPosition = position + new Vector2(-parent.pivot.x * parent.sizeDelta.x, (1f - parent.pivot.y) * parent.sizeDelta.y);
		view.draggableRect.sizeDelta = size;
	}

	public static void ShowFiller(DraggableUIView view, bool show)
	{
		view.draggableRect.Find("Filler").gameObject.SetActive(show);
	}

	public static void ShowResizeButton(DraggableUIView view, bool show)
	{
		view.draggableRect.Find("ResizeButton").gameObject.SetActive(show);
	}
}
