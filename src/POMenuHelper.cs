using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panels that a tab of a floating panel shows.
/// </summary>
public enum POType
{
	NONE,
	PREVIEWSETUP,
	ROOMLABEL
}

/// <summary>
/// A toggle of the interface, shown with or without its transition.
/// </summary>
public class APEXToggle : APEXButton
{
	public bool skipTransition { get; private set; }

	public void SkipTransition(bool skip)
	{
		skipTransition = skip;
	}
}

/// <summary>
/// A tab of a floating panel: its toggle among the tabs and its own "Content" in the panel's
/// content, under a page of the tab's name shown while the tab is chosen. Choosing it empties the
/// page, unless it is shown already, and tells the panel which tab it is.
/// </summary>
public class POMenuHelper
{
	public APEXToggle apexToggle;
	public GameObject page;
	Text label;

	public static POMenuHelper Create(RectTransform contentPanel, RectTransform tabs, POType type, Action<POType> onSelect, string label)
	{
		POMenuHelper tab = new POMenuHelper();
		GameObject toggle = new GameObject(label, typeof(RectTransform), typeof(Image));
		toggle.transform.SetParent(tabs, false);
		tab.apexToggle = toggle.AddComponent<APEXToggle>();
		GameObject text = new GameObject("Text", typeof(RectTransform));
		text.transform.SetParent(toggle.transform, false);
		tab.label = text.AddComponent<Text>();
		tab.label.text = label;
		tab.page = new GameObject(label, typeof(RectTransform));
		tab.page.transform.SetParent(contentPanel, false);
		tab.page.SetActive(false);
		GameObject content = new GameObject("Content", typeof(RectTransform), typeof(VerticalLayoutGroup));
		content.transform.SetParent(tab.page.transform, false);
		tab.apexToggle.onClick.AddListener(() =>
		{
			// A tab chosen again is filled afresh: what its builder put in the page before goes.
			if (!tab.page.activeSelf)
			{
				foreach (Transform item in content.transform)
					UnityEngine.Object.Destroy(item.gameObject);
			}
			foreach (Transform other in contentPanel)
				other.gameObject.SetActive(other.gameObject == tab.page);
			onSelect(type);
		});
		return tab;
	}

	public void ShowText(bool show)
	{
		label.gameObject.SetActive(show);
	}

	public void SetIconPosition(Vector2 position, Vector2 pivot, Zios.ANCHORS anchor)
	{
		RectTransform icon = (RectTransform)label.transform;
		UIHelper.ChangeAnchor(icon, anchor, pivot);
		icon.anchoredPosition = position;
	}
}
