using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A dropdown of the toolbar: its button, made from the controller's dropdown prefab under an
/// anchor, and the list of items that a click on the button opens. Opening one closes the others;
/// the listener hears each open and close.
/// </summary>
public class MenuHelper : MonoBehaviour
{
	public enum MenuType
	{
		SETTINGS, BLUETOOTH, MOASURE, BUILD, PHOTO, SITE, LEVEL, ROOM, MODE, ROOM_NOTE, PLACE_OBJECT, USER
	}

	public interface IDropdownMenuListener
	{
		void OnOpen();
		void OnClose();
	}

	/// <summary>
	/// An item of the list.
	/// </summary>
	public class ItemView
	{
		public GameObject gameobject;
	}

	public static string walkModeName = "Walk";
	public static string previewModeName = "Preview";
	public static string areaModeName = "Area";
	public static string sketchModeName = "Sketch";
	public static string aerialModeName = "Aerial";
	public static string vrModeName = "VR";

	public MenuType type;
	public APEXButton apexButton;
	public GameObject dropDownMenuGO;
	public ScrollRect menuScroll;
	public int subMenuWidth;
	public bool updateTruncation;
	public int itemFontSize;
	public FontStyle itemFontStyle;

	IDropdownMenuListener listener;
	TextExtension label;

	public bool IsSelected { get; private set; }

	public bool isInteractable
	{
		get { return apexButton.interactable; }
	}

	public static MenuHelper CreateDropdown(string label, Sprite icon, int subMenuWidth, Transform anchor, MenuType type)
	{
		GameObject button = Instantiate(CameraController.self.prefabDropdownButton, anchor, false);
		button.name = label;
		button.SetActive(true);
		MenuHelper menu = button.AddComponent<MenuHelper>();
		menu.type = type;
		menu.subMenuWidth = subMenuWidth;
		menu.apexButton = button.GetComponent<APEXButton>();
		menu.label = button.transform.Find("TxtName").GetComponent<TextExtension>();
		menu.label.text = label;
		menu.dropDownMenuGO = button.transform.Find("DropDownMenu").gameObject;
		menu.menuScroll = menu.dropDownMenuGO.GetComponent<ScrollRect>();
		menu.dropDownMenuGO.SetActive(false);
		menu.apexButton.onClick.AddListener(menu.Toggle);
		return menu;
	}

	void Toggle()
	{
		if (IsSelected)
			Close();
		else
			Open();
	}

	public void Open()
	{
		if (!isInteractable || IsSelected)
			return;
		Toolbar.self.CloseAllMenusExcept(this);
		IsSelected = true;
		// A menu with no items opens no list.
		dropDownMenuGO.SetActive(dropDownMenuGO.GetComponentInChildren<APEXButton>(true) != null);
		if (listener != null)
			listener.OnOpen();
	}

	public void Close()
	{
		if (!IsSelected)
			return;
		IsSelected = false;
		dropDownMenuGO.SetActive(false);
		if (listener != null)
			listener.OnClose();
	}

	/// <summary>
	/// An item with its icon and label; a click on it runs the action and closes the list.
	/// </summary>
	public ItemView AddItem(string label, Sprite icon, UnityAction onClick)
	{
		GameObject item = Instantiate(CameraController.self.prefabMenuItem, menuScroll.content, false);
		item.name = label;
		item.SetActive(true);
		item.transform.Find("HLGMenuItem/LEIcon/ImgIcon").GetComponent<Image>().sprite = icon;
		TextExtension text = item.transform.Find("HLGMenuItem/LEName/TxtName").GetComponent<TextExtension>();
		text.text = label;
		if (itemFontSize > 0)
			text.fontSize = itemFontSize;
		text.fontStyle = itemFontStyle;
		APEXButton button = item.GetComponent<APEXButton>();
		button.onClick.AddListener(onClick);
		button.onClick.AddListener(Close);
		return new ItemView { gameobject = item };
	}

	public void SetListener(IDropdownMenuListener listener)
	{
		this.listener = listener;
	}

	public void ShowArrow(bool show)
	{
		transform.Find("Arrow").gameObject.SetActive(show);
	}

	/// <summary>
	/// A collapsed button shows its icon alone, in the given width.
	/// </summary>
	public void ShowLabel(bool collapsed, int width)
	{
		label.gameObject.SetActive(!collapsed);
		RectTransform rect = (RectTransform)transform;
		rect.sizeDelta = new Vector2(width, rect.sizeDelta.y);
	}

	public void Enable(bool enable)
	{
		if (!enable)
			Close();
		apexButton.interactable = enable;
	}

	/// <summary>
	/// The font of the items added from now on.
	/// </summary>
	public void SetDropDownItemProperty(bool showIcon, bool showSelected, int fontSize, FontStyle fontStyle)
	{
		itemFontSize = fontSize;
		itemFontStyle = fontStyle;
	}

	public void SetMenuItemProperty(int fontSize)
	{
		foreach (TextExtension text in menuScroll.content.GetComponentsInChildren<TextExtension>(true))
		{
			text.fontSize = fontSize;
		}
	}

	/// <summary>
	/// An item for each storey of the building, from the lowest up.
	/// </summary>
	public void PopulateLevelsMenu()
	{
		ClearItems();
		for (Storey storey = Storey.lowest; storey != null; storey = storey.nextAbove)
		{
			Storey level = storey;
			AddItem(storey.name, null, () => CameraController.self.SetCurrentStorey(level));
		}
	}

	/// <summary>
	/// An item for each room of the current storey, none before a scene is open; choosing one
	/// selects it.
	/// </summary>
	public void PopulateRoomsMenu()
	{
		ClearItems();
		if (CameraController.self.currentStorey == null)
			return;
		foreach (ArchRoom room in CameraController.self.currentStorey.GetComponentsInChildren<ArchRoom>())
		{
			ArchRoom choice = room;
			AddItem(room.roomName, null, () =>
			{
				CameraController.self.currentRoom = choice;
				SetSelectedRoom(choice);
			});
		}
	}

	/// <summary>
	/// Borders the item of the room.
	/// </summary>
	public void SetSelectedRoom(ArchRoom room)
	{
		foreach (Transform item in menuScroll.content)
		{
			SetMenuItemBorder(item.gameObject, room != null && item.name == room.roomName);
		}
	}

	void ClearItems()
	{
		foreach (Transform item in menuScroll.content.Cast<Transform>().ToArray())
		{
			DestroyImmediate(item.gameObject);
		}
	}

	public void SetMenuItemBorder(GameObject item, bool show)
	{
		item.transform.Find("Border").gameObject.SetActive(show);
	}

	public void SetAnchorPosition(Vector2 position)
	{
		((RectTransform)dropDownMenuGO.transform).anchoredPosition = position;
	}

	public void SetDropdownHeight(int height)
	{
		RectTransform rect = (RectTransform)dropDownMenuGO.transform;
		rect.sizeDelta = new Vector2(rect.sizeDelta.x, height);
	}

	/// <summary>
	/// The mode button shows the mode that the program is in.
	/// </summary>
	public void SetMode()
	{
		switch ((CModes)CameraController.self.modeStatus)
		{
			case CModes.twodeeit: label.text = sketchModeName; break;
			case CModes.preview: label.text = previewModeName; break;
			case CModes.area: label.text = areaModeName; break;
			case CModes.aerial: label.text = aerialModeName; break;
			default: label.text = walkModeName; break;
		}
	}

	public void SetIconSize(Vector2 size)
	{
		((RectTransform)transform.Find("Arrow")).sizeDelta = size;
	}

	/// <summary>
	/// Opens the list from the button's right edge rather than its left.
	/// </summary>
	public void SetAnchor(bool right)
	{
		RectTransform list = (RectTransform)dropDownMenuGO.transform;
		list.pivot = new Vector2(right ? 1f : 0f, list.pivot.y);
	}

	public void ShowDropDownDivider(bool show)
	{
		dropDownMenuGO.GetComponent<Image>().enabled = show;
	}

	public void SetMenuItemWidth(int width)
	{
		subMenuWidth = width;
	}

	public void BindMenuItemIcon(GameObject item)
	{
		item.transform.Find("HLGMenuItem/LEIcon/ImgIcon").GetComponent<Image>().color = UITheme.icon_normal_color.color;
	}

	public void SetMenuItemIconSize(GameObject item, Vector2 size)
	{
		((RectTransform)item.transform.Find("HLGMenuItem/LEIcon/ImgIcon")).sizeDelta = size;
	}

	/// <summary>
	/// Shows the button as pressed, or not, whatever its menu's state.
	/// </summary>
	public void ForceButtonPressed(GameObject button, bool pressed)
	{
		button.GetComponent<APEXButton>().isPressed = pressed;
	}

	/// <summary>
	/// Brings the room items up to date once rooms have changed.
	/// </summary>
	public void VoidButtonsUpdate()
	{
		if (type == MenuType.ROOM)
			Toolbar.UpdateRoomMenu();
	}
}
