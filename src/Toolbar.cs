/*
 * Builds and runs a top toolbar of dropdown menus for a Unity UI. Init clears both anchors, themes
 * the shared button prefabs, then creates each dropdown through MenuHelper and fills it with items
 * whose actions call into CameraController and other controllers. The instance sits in the static
 * self field and the menus in static fields, so the static floor-button and room-list helpers and
 * the nested listeners reach them without a reference. Init also derives width-ratio thresholds
 * from the per-menu width constants, and collapsing picks a band from the screen-to-reference
 * width ratio and shrinks that many menus, in the order of the menus array. Update needs Init to
 * have run, and nested listeners open and close the settings, Bluetooth, note and place-object
 * panels.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;
using UIAnchor = Zios.ANCHORS;

public class Toolbar : MonoBehaviour {
    /// <summary>
    /// Height in canvas units of each of the Add Floor and Manage Floor buttons; AddFloorButtons
    /// uses it both for their size and to work out how far to push the level dropdown.
    /// </summary>
    [HideInInspector]
    public int menuItemHeight = 70;
    /// <summary>
    /// Set in both Awake and Start; the static helpers below and the nested listeners dereference
    /// it without a null check, so they need a live instance.
    /// </summary>
    public static Toolbar self = null;

    /// <summary>
    /// Parent of the Site, Level, Room, Build, Photos, Mode and Place Objects dropdowns; Init
    /// destroys all its children before rebuilding.
    /// </summary>
    public Transform leftAnchor;
    /// <summary>
    /// Parent of the Notes, Bluetooth and Settings dropdowns (and Moasure, User and the brand when
    /// those are created).
    /// </summary>
    public Transform rightAnchor;
    public CanvasGroup canvasGroup;

    /// <summary>
    /// Expanded widths of each toolbar field in canvas units; the ones listed in menuSize feed the
    /// collapse thresholds computed in Init.
    /// </summary>
    public const int siteFieldWidth = 360;
    public const int levelFieldWidth = 250;
    public const int roomFieldWidth = 260;
    public const int modeFieldWidth = 250;
    public const int userFieldWidth = 80;
    public const int placeObjectsFieldWidth = 250;
    public const int roomNoteFieldWidth= 250;
    public const int undoRedoFieldWidth = 70;
    public const int settingsFieldWidth = 300;
    /// <summary>
    /// Width given to a menu shown in collapsed form, and the per-slot width both the collapse
    /// thresholds and the anchor offsets are built from.
    /// </summary>
    public const int collapsedWidth = 60;
    public const int logoFieldWidth = 300;
    /// <summary>
    /// Width passed to MenuHelper.CreateDropdown for every dropdown built here, and the default
    /// width of the floor buttons.
    /// </summary>
    public const int subMenuWidth = 180;
    /// <summary>
    /// Reference toolbar width; thresholds are widths divided by this, and the screen ratio is
    /// Screen.width divided by this times the canvas scale.
    /// </summary>
    public const float totalWidth = 2070f;

    /// <summary>
    /// Not assigned anywhere in this class.
    /// </summary>
    [HideInInspector]
    public MenuHelper activeMenu;
    [HideInInspector]
    public int toolBarHeight;
    [HideInInspector]
    public bool needUpdateRoom = false;
    /// <summary>
    /// Gap in canvas units used when stacking the floor buttons under the level dropdown; stays 0
    /// unless set from outside.
    /// </summary>
    [HideInInspector]
    public int menuSpacing;

    /// <summary>
    /// Base item font size; the Site menu header uses it plus 4.
    /// </summary>
    [HideInInspector]
    public static int fontSize = 24;

    /// <summary>
    /// Static so the static helpers and nested listeners can reach the menus; Init nulls most of
    /// them before recreating, but not userMenu or placeObjectsMenu.
    /// </summary>
    public static MenuHelper siteMenu;
    public static MenuHelper levelMenu;
    public static MenuHelper roomMenu;
    public static MenuHelper modeMenu;
    public static MenuHelper placeObjectsMenu;
    public static MenuHelper userMenu;
    public static MenuHelper settingMenu;
    public static MenuHelper bluetoothMenu;
    public static MenuHelper buildMenu;
    public static MenuHelper photosMenu;
    public static MenuHelper moasureMenu;
    public static MenuHelper roomNoteMenu;
    public TextExtension txtSceneName
    {
        // Null until Init finds the SceneNamePanel/SceneName child.
        get { return _txtSceneName; }
    }

    /// <summary>
    /// Brand instance created by CreateBrand, kept static alongside the menus.
    /// </summary>
    public static GameObject userToolbar;

    private SettingsObjectListener settingsObjectListener;
    private BluetoothObjectListener bluetoothObjectListener;
    private POMenuListener poListener;
    private MoasureObjectListener moasureObjectListener;
    private RoomNoteObjectListener roomNoteObjectListener;

    /// <summary>
    /// Resources path of the brand prefab loaded by CreateBrand.
    /// </summary>
    private const string BRAND_TOOLBAR_NAME = "UI_v2/CompanyBrand";
    private GameObject companyBrandPrefab;

    /// <summary>
    /// Holds the two floor buttons made by AddFloorButtons so RemoveFloorButton can destroy them.
    /// </summary>
    private List<GameObject> floorButtons = new List<GameObject>();

    /// <summary>
    /// Menus in collapse order: index k in CollapseMenu collapses the first k entries. menuSize is
    /// parallel to it, and collapsedSize has one more entry than menuSize.
    /// </summary>
    private MenuHelper[] menus;
    private int[] menuSize;
    private float[] collapsedSize;
    /// <summary>
    /// Band chosen by CollapseToolbar or InitializeCollapsedToolbar; -1 means no band, so nothing
    /// is collapsed.
    /// </summary>
    private int currentIndex = -1;
    /// <summary>
    /// Band last applied through CollapseMenu; comparing it with currentIndex keeps the labels from
    /// being reset on every call.
    /// </summary>
    private int menuIndex;

    private CameraController controller;
    private bool _isInitialized = false;
    /// <summary>
    /// Guards AddFloorButtons against adding the floor buttons twice; Init clears it on each call.
    /// </summary>
    private bool _isFloorButtonCreated = false;
    /// <summary>
    /// The site-menu item whose icon and label toggle between Minimise and Maximise.
    /// </summary>
    private GameObject _windowSizeButton;

    /// <summary>
    /// Scene Name Text
    /// </summary>
    private TextExtension _txtSceneName;

    /// <summary>
    /// Floor Name Text
    /// </summary>
    private TextExtension _textFloorName;

    /// <summary>
    /// Set by AddFloorButtons; null until then, so SetAddAndManageFloorState and
    /// UpdateLevelMenuButtonSize depend on that call.
    /// </summary>
    private RectTransform addFloorRect;
    private RectTransform manageFloorRect;

    private BottomUIController _bottomUI;
    /// <summary>
    /// Looked up with FindObjectOfType the first time it is read and cached; it searches again
    /// while the result is still null.
    /// </summary>
    private BottomUIController BottomUI
    {
        get
        {
            if (_bottomUI == null)
            {
                _bottomUI = FindObjectOfType<BottomUIController>();
            }

            return _bottomUI;
        }
    }

    #region ScenePanel

    /// <summary>
    /// Sets the add and manage floor state.
    /// </summary>
    /// <param name="state">If set to <c>true</c> state.</param>
    public void SetAddAndManageFloorState(bool state)
    {
        // Both rects come from AddFloorButtons, so this throws if the floor buttons were never
        // created.
        addFloorRect.GetComponentInChildren<APEXButton>().interactable = state;
        manageFloorRect.GetComponentInChildren<APEXButton>().interactable = state;
    }

    void Awake()
    {
        // Assigned this early so other components can use Toolbar.self in their own Start.
        self = this;
    }

    void Start()
    {
        self = this;

        //Set the pos for correct layout. In Unity 2018.3 Anchors are set differently.
        transform.parent.gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// set scene name in the text
    /// </summary>
    /// <param name="name"></param>
    public void SetSceneName(string name)
    {
        // _txtSceneName and sceneNameRect are both set during Init, so before Init the text and
        // width measuring are skipped; the floor name is still refreshed.
        if (_txtSceneName != null)
        {
            _txtSceneName.SetText(name, _txtSceneName.GetComponent<RectTransform>());
            // Measures the preferred width of the new name with the panel's current size;
            // UpdateSceneNameRect uses that width to decide whether the panel must avoid the
            // anchors.
            TextGenerator generator = _txtSceneName.cachedTextGenerator;
            TextGenerationSettings setting = _txtSceneName.GetGenerationSettings(sceneNameRect.sizeDelta);
            sceneNameTextWidth = generator.GetPreferredWidth(name, setting);
        }

        SetFloorName();
    }

    /// <summary>
    /// Set floor name in the text.
    /// </summary>
    /// <param name="name">Name.</param>
    public void SetFloorName(string name = null)
    {
        // Needs both the floor label and a current storey; otherwise nothing changes. With no name
        // given, the current storey's name is shown after a "- " prefix, e.g. "- Ground".
        if (_textFloorName != null && CameraController.self.currentStorey != null)
        {
            string floorName = name != null ? name : CameraController.self.currentStorey.name;
            _textFloorName.text = "- " + floorName;
        }
    }

    #endregion

    public void InitializeCollapsedToolbar()
    {
        // Forces the band to -1, which expands every menu, unless the last applied band was
        // already -1.
        currentIndex = -1;
        if (currentIndex != menuIndex)
        {
            CollapseMenu(currentIndex);
            menuIndex = currentIndex;
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // Runs every frame and reads roomMenu, which only Init assigns, so Init must have been
        // called before the first Update.
        UpdateMenuDropdownSize();
        UpdateSceneNameRect();
        roomMenu.VoidButtonsUpdate();

        // Escape can leave fullscreen without going through ChangeWindowSize, so the
        // Minimise/Maximise item is refreshed here.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UpdateButtonIcon();
        }
    }

    public void CollapseToolbarPersistent()
    {
    }

    /// <summary>
    /// Maps the width ratio onto the thresholds from Init. At canvas scale 1 and a 1920-wide
    /// screen, ratio = 1920 / 2070 ≈ 0.928, which lies in (0.942, 0.850], band 1, so the brand slot
    /// and Place Objects collapse. A ratio above 1.0 gives -1 and expands all. A canvas scale of 0
    /// makes the ratio infinite and returns early. A zero screen width, or NaN, fails every
    /// comparison and also gives -1.
    /// </summary>
    void CollapseToolbar(bool persistent = false)
    {
        float ratio = Screen.width / (totalWidth * UIHelper.canvasScaleFactor);
        if (float.IsInfinity(ratio))
        {
            return;
        }

        if (ratio <= collapsedSize[0] && ratio > collapsedSize[1])
        {
            currentIndex = 0;
        }
        else if (ratio <= collapsedSize[1] && ratio > collapsedSize[2])
        {
            currentIndex = 1;
        }
        else if (ratio <= collapsedSize[2] && ratio > collapsedSize[3])
        {
            currentIndex = 2;
        }
        else if (ratio <= collapsedSize[3] && ratio > collapsedSize[4])
        {
            currentIndex = 3;
        }
        else if (ratio <= collapsedSize[4] && ratio > collapsedSize[5])
        {
            currentIndex = 4;
        }
        else if (ratio <= collapsedSize[5] && ratio > 0)
        {
            currentIndex = 5;
        }
        else
        {
            currentIndex = -1;
        }

        // persistent reapplies the band even when it has not changed.
        if (currentIndex != menuIndex || persistent)
        {
            CollapseMenu(currentIndex);
            menuIndex = currentIndex;
        }
    }

    /// <summary>
    /// Init the specified persistent.
    /// </summary>
    /// <param name="persistent">If set to <c>true</c> persistent.</param>
    public void Init(bool persistent = false)
    {
        // Cleared before the early return, so even a skipped Init lets the next AddFloorButtons
        // build the floor buttons again.
        _isFloorButtonCreated = false;
        // Without persistent only the first call builds; CloseAllMenus relies on this and calls
        // Init every time.
        if (_isInitialized && !persistent)
        {
            return;
        }
        _isInitialized = true;

        if (controller == null)
        {
            controller = CameraController.self;
        }

        //clean old
        foreach (Transform child in leftAnchor)
        {
            // Destroy takes effect at the end of the frame, so these children still exist and
            // still count in the anchors' childCount until then.
            Destroy(child.gameObject);
        }
        foreach (Transform child in rightAnchor)
        {
            Destroy(child.gameObject);
        }

        // re initialize menu holders
        roomNoteMenu = null;
        // userMenu and placeObjectsMenu are not in this list; placeObjectsMenu is reassigned
        // below, while userMenu survives Init, so CreateUserMenu's null guard would skip it.
        moasureMenu = null;
        bluetoothMenu = null;
        roomMenu = null;
        levelMenu = null;
        modeMenu = null;
        siteMenu = null;
        settingMenu = null;
        photosMenu = null;
        buildMenu = null;

        // Height of this toolbar's rect, used to place the notes panel below the toolbar.
        toolBarHeight = (int)(transform.GetComponent<RectTransform>().sizeDelta.y);

        if (_txtSceneName == null)
        {
            _txtSceneName = transform.Find("SceneNamePanel/SceneName").GetComponent<TextExtension>();
        }

        if (_textFloorName == null)
        {
            _textFloorName = transform.Find("SceneNamePanel/FloorName").GetComponent<TextExtension>();
        }

        // The anchor offsets are measured here, before the menus below are added, from whatever
        // children the anchors hold at this moment.
        InitializeSceneNamePanel();
        // Must come before the Create calls, since it themes the prefabs those menus build their
        // items from.
        BindToolbarColors();

        // create toolbar
        CreateSiteMenu();
        // Each Create call assigns a static menu field that the menus array below reads, so the
        // array has to be built after them.
        CreateLevelMenu();
        CreateRoomMenu();
        CreateBuildMenu();
        CreatePlaceObjectsMenu();
        CreatePhotosMenu();
        CreateModeMenu();
        CreateRoomNoteMenu();
        CreateBluetoothMenu();
        CreateSettingMenu();
        CreateUndoRedo();

        // Listed in the order menus collapse as the screen narrows: Place Objects goes first,
        // Photos last.
        menus = null;
        //add the menus in the order of collapsing puirity
        menus = new MenuHelper[]
        {
            placeObjectsMenu,
            modeMenu,
            siteMenu,
            levelMenu,
            roomMenu,
            roomNoteMenu,
            settingMenu,
            buildMenu,
            photosMenu
        };

        menuSize = null;
        // Widths parallel to menus; entry 6 uses undoRedoFieldWidth for the Settings slot.
        menuSize = new int[]{
            placeObjectsFieldWidth,
            modeFieldWidth,
            siteFieldWidth,
            levelFieldWidth,
            roomFieldWidth,
            roomNoteFieldWidth,
            undoRedoFieldWidth,
            collapsedWidth,
            collapsedWidth
        };

        collapsedSize = null;
        // collapsedSize[i] is the width ratio at or below which band i starts, i from 0 to
        // menuSize.Length.
        collapsedSize = new float[menuSize.Length + 1];

        // Band i has i collapsed slots plus the user field plus the expanded widths from
        // menuSize[i-1] on. For i = 1, y = 80 + 60 + (250+250+360+250+260+250+70+60+60) = 1950,
        // ratio ≈ 0.942. For i = 2, y = 80 + 120 + 1560 = 1760, ratio ≈ 0.850. Band 0 is the full
        // reference width, ratio 1.0.
        for (int i = 0; i < menuSize.Length + 1; ++i)
        {
            float collapsedSlotsWidth = collapsedWidth * i;
            float x = i == 0 ? totalWidth : userFieldWidth + collapsedSlotsWidth;
            float y = 0;

            y += x;

            if (i > 0)
            {
                for (int j = i - 1; j < menuSize.Length; ++j)
                {
                    y += menuSize[j];
                }
            }

            // Ratios fall as i grows, which the if-chain in CollapseToolbar depends on.
            collapsedSize[i] = GetSize(y);

            // Each pass collapses one more menu; the last pass, with index 9, collapses all of
            // them, so after Init every menu shows collapsed.
            CollapseMenu(i);
        }

        // A value no band can have, so the next CollapseToolbar call always applies its band.
        menuIndex = menuSize.Length + 1;
        currentIndex = -1;
    }

    #region ScenePanel Method

    private void InitializeSceneNamePanel()
    {
        // Offsets are childCount × (collapsed width + spacing or right padding); e.g. 4 left
        // children with spacing 10 give 4 × (60 + 10) = 280.
        HorizontalLayoutGroup left = leftAnchor.GetComponent<HorizontalLayoutGroup>();
        HorizontalLayoutGroup right = rightAnchor.GetComponent<HorizontalLayoutGroup>();

        //this is used to always keep in center, on changing toolbar size 
        leftAnchorOffset = (leftAnchor.childCount) * (collapsedWidth + (int)(left.spacing));
        rightAnchorOffset = (rightAnchor.childCount) * (collapsedWidth + right.padding.right);

        sceneNameRect = _txtSceneName.transform.parent.GetComponent<RectTransform>();
    }

    private int leftAnchorOffset;
    private int rightAnchorOffset;
    private float sceneNameTextWidth = 0;
    private bool changeSceneNameRect = false;
    private RectTransform sceneNameRect;

    private void UpdateSceneNameRect()
    {
        //resize scenename panel anyway to whole area when size between leftanchor and rightanchor less than screen width
        if (sceneNameRect == null)
        {
            return;
        }

        // Scales the anchors plus the name width into screen pixels and compares with half the
        // screen. At scale 1 with offsets 280 and 120 and a 300-wide name, 700 ≤ 960 on a 1920
        // screen, so the panel keeps the full area.
        float size = (leftAnchorOffset + rightAnchorOffset + sceneNameTextWidth) * UIHelper.canvasScaleFactor;
        if (size > Screen.width / 2)
        {
            ChangeSceneNameRect(true);
        }
        else
        {
            ChangeSceneNameRect(false);
        }
    }

    /// <summary>
    /// Touches the rect only when the state flips, so calling it every frame from Update does no
    /// repeated layout work.
    /// </summary>
    private void ChangeSceneNameRect(bool change)
    {
        if (change && !changeSceneNameRect)
        {
            // Insets the panel by the anchor offsets so the name sits between the left and right
            // menus.
            sceneNameRect.offsetMin = new Vector2(leftAnchorOffset, sceneNameRect.offsetMin.y);
            sceneNameRect.offsetMax = new Vector2(-rightAnchorOffset, sceneNameRect.offsetMax.y);
            changeSceneNameRect = true;
        }
        else if (!change && changeSceneNameRect)
        {
            sceneNameRect.offsetMin = Vector2.zero;
            sceneNameRect.offsetMax = Vector2.zero;
            changeSceneNameRect = false;
        }
    }
    #endregion

    /// <summary>
    /// Colours the toolbar background and the scene and floor labels, then themes the two button
    /// prefabs menus are built from.
    /// </summary>
    void BindToolbarColors()
    {
        GetComponent<Image>().color = UITheme.toolbar_bg_color.color;

        ApplyTextTheme.ApplyB1(txtSceneName);
        ApplyTextTheme.ApplyB1(_textFloorName);

        BindDropdownButtonColor();
        BindMenuItemColor();
    }

    /// <summary>
    /// Bind the color of the menu item.
    /// </summary>
    /// <param name="apexButton">Apex button.</param>
    private void BindMenuItemColor(APEXButton apexButton = null)
    {
        // Without an argument the theme goes onto the shared menu-item prefab from
        // CameraController.prefabMenuItem.
        GameObject menuItem = controller.prefabMenuItem;
        APEXButton menuItemButton = apexButton ?? menuItem.GetComponent<APEXButton>();

        //Text
        ApplyTextTheme.ApplyH3(menuItemButton.GetComponentInChildren<TextExtension>());

        //Background Color
        ColorBlock backgroundColorBlock = ColorBlock.defaultColorBlock;
        // Four colour blocks: the button background, and separate blocks for the label, the icon
        // and the item background that the APEXButton Attach calls bind.
        backgroundColorBlock.normalColor = UITheme.btn_bg_normal_color.color;
        // Chained assignment: pressed and selected share the focus colour.
        backgroundColorBlock.pressedColor =
        backgroundColorBlock.selectedColor = UITheme.btn_bg_focus_color.color;
        backgroundColorBlock.highlightedColor = UITheme.btn_bg_focus_color.color;
        backgroundColorBlock.disabledColor = UITheme.btn_bg_disabled_color.color;

        //Text Color
        ColorBlock textColorBlock = ColorBlock.defaultColorBlock;
        textColorBlock.normalColor = UITheme.sub_nav_text.color;
        textColorBlock.highlightedColor =
        textColorBlock.selectedColor = UITheme.sub_nav_text_focus.color;
        textColorBlock.pressedColor = UITheme.sub_nav_text_focus.color;
        textColorBlock.disabledColor = UITheme.sub_nav_text_disabled.color;

        //Icon Color
        ColorBlock iconColorBlock = ColorBlock.defaultColorBlock;
        iconColorBlock.normalColor = UITheme.sub_nav_icon.color;
        iconColorBlock.highlightedColor =
        iconColorBlock.selectedColor = UITheme.sub_nav_icon_focus.color;
        iconColorBlock.pressedColor = UITheme.sub_nav_icon_focus.color;
        iconColorBlock.disabledColor = UITheme.sub_nav_icon_disabled.color;

        //Item BG Color
        ColorBlock itemColorBlock = ColorBlock.defaultColorBlock;
        itemColorBlock.normalColor = UITheme.sub_nav_bg.color;
        itemColorBlock.highlightedColor =
        itemColorBlock.selectedColor = UITheme.sub_nav_bg_focus.color;
        itemColorBlock.pressedColor = UITheme.sub_nav_bg_focus.color;
        itemColorBlock.disabledColor = UITheme.sub_nav_bg_disabled.color;

        //Initialize
        APEXButton.AttachIconContent(menuItemButton, iconColorBlock);
        APEXButton.AttachTextContent(menuItemButton, textColorBlock);
        APEXButton.AttachSubContent(menuItemButton, itemColorBlock);
        menuItemButton.colors = backgroundColorBlock;
        menuItemButton.ForceStateUpdate();
    }

    /// <summary>
    /// Themes the shared dropdown-button prefab. Its text block sets no disabled colour, so that
    /// state keeps the ColorBlock default.
    /// </summary>
    void BindDropdownButtonColor()
    {
        GameObject dropDownButtonPrefab = controller.prefabDropdownButton;
        APEXButton dropDownButtonController = dropDownButtonPrefab.GetComponent<APEXButton>();

        //Background Color
        ColorBlock backgroundColorBlock = ColorBlock.defaultColorBlock;
        backgroundColorBlock.normalColor = UITheme.btn_bg_normal_color.color;
        backgroundColorBlock.pressedColor =
        backgroundColorBlock.selectedColor = UITheme.btn_bg_focus_color.color;
        backgroundColorBlock.highlightedColor = UITheme.btn_bg_focus_color.color;
        backgroundColorBlock.disabledColor = UITheme.btn_bg_disabled_color.color;

        //Text Color
        ColorBlock textColorBlock = ColorBlock.defaultColorBlock;
        textColorBlock.normalColor = UIThemeBindExtension.Get_TOOLBAR_DropdownTextNormal();
        textColorBlock.highlightedColor =
        textColorBlock.selectedColor = UIThemeBindExtension.Get_TOOLBAR_DropdownTextFocus();
        // Pressed text reuses the focus colour just assigned to selected.
        textColorBlock.pressedColor = textColorBlock.selectedColor;

        //Icon Color
        ColorBlock iconColorBlock = ColorBlock.defaultColorBlock;
        iconColorBlock.normalColor = UITheme.icon_normal_color.color;
        iconColorBlock.highlightedColor =
        iconColorBlock.selectedColor = UITheme.icon_hover_color.color;
        iconColorBlock.pressedColor = UITheme.icon_hover_color.color;
        iconColorBlock.disabledColor = UITheme.icon_disable_color.color;

        //Initialize
        APEXButton.AttachIconContent(dropDownButtonController, iconColorBlock);
        APEXButton.AttachTextContent(dropDownButtonController, textColorBlock);
        dropDownButtonController.colors = backgroundColorBlock;
        dropDownButtonController.ForceStateUpdate();
    }

    /// <summary>
    /// The Settings dropdown has no items; opening it goes through SettingsObjectListener, which
    /// opens the settings panel.
    /// </summary>
    void CreateSettingMenu()
    {
        settingMenu = MenuHelper.CreateDropdown("Settings", null, subMenuWidth, rightAnchor, MenuHelper.MenuType.SETTINGS);
        settingsObjectListener = new SettingsObjectListener();
        settingMenu.SetListener(settingsObjectListener);
        settingMenu.ShowArrow(false);
    }

    /// <summary>
    /// Placed on the right anchor with its label shown at collapsed width; opening it tries a
    /// device connection through BluetoothObjectListener.
    /// </summary>
    void CreateBluetoothMenu()
    {
        int menuItemWidth = collapsedWidth;
        bluetoothMenu = MenuHelper.CreateDropdown("Bluetooth", null, subMenuWidth, rightAnchor, MenuHelper.MenuType.BLUETOOTH);
        bluetoothObjectListener = new BluetoothObjectListener();
        bluetoothMenu.SetListener(bluetoothObjectListener);
        bluetoothMenu.ShowArrow(false);
        bluetoothMenu.ShowLabel(true, menuItemWidth);
    }

    /// <summary>
    /// Builds the Moasure dropdown on the right anchor with a listener whose open and close do
    /// nothing.
    /// </summary>
    void CreateMoasureMenu()
    {
        int menuItemWidth = collapsedWidth;
        moasureMenu = MenuHelper.CreateDropdown("Moasure", null, subMenuWidth, rightAnchor, MenuHelper.MenuType.MOASURE);
        moasureObjectListener = new MoasureObjectListener();
        moasureMenu.SetListener(moasureObjectListener);
        moasureMenu.ShowArrow(false);
        moasureMenu.ShowLabel(true, menuItemWidth);
    }

    /// <summary>
    /// Build and Photos are created disabled; both are the last slots in the collapse order.
    /// </summary>
    void CreateBuildMenu()
    {
        buildMenu = MenuHelper.CreateDropdown("Build", null, subMenuWidth, leftAnchor, MenuHelper.MenuType.BUILD);
        buildMenu.Enable(false);
    }

    void CreatePhotosMenu()
    {
        photosMenu = MenuHelper.CreateDropdown("Photos", null, subMenuWidth, leftAnchor, MenuHelper.MenuType.PHOTO);
        photosMenu.Enable(false);
    }

    void CreateSiteMenu()
    {
        //(bool) decide whether we license build or not
        bool isLicensed = true;

        // Header items use bold text at fontSize + 4.
        siteMenu = MenuHelper.CreateDropdown("Site", null, subMenuWidth, leftAnchor, MenuHelper.MenuType.SITE);
        siteMenu.SetDropDownItemProperty(true, false, fontSize + 4, FontStyle.Bold);

        siteMenu.AddItem("New", UITheme.newIcon.sprite, new UnityAction(controller.newSceneController.OnNewSceneClicked));

        siteMenu.AddItem("Open", UITheme.open.sprite, new UnityAction(controller.BrowseToLoadScene));

        // The Edit Address item starts hidden; the address controller keeps the reference and
        // decides when to show it.
        AddressPropertyController address = MainSystem.addressProperty;
        MenuHelper.ItemView addressItemView = siteMenu.AddItem("Edit Address", UITheme.icon_edit.sprite, address.ShowEditAddress);

        addressItemView.gameobject.SetActive(false);
        address.SetMenuEditReference(addressItemView.gameobject);

        // Outside WebGL the menu gets Save and Save As. With isLicensed true, Open Local and
        // Export are skipped and the login entry is added further down.
        if (Application.platform != RuntimePlatform.WebGLPlayer)
        {
            if (!isLicensed)
            {
                siteMenu.AddItem("Open Local", UITheme.open.sprite, new UnityAction(controller.loadSceneController.OpenLocalCommand));
            }
            siteMenu.AddItem("Save", UITheme.save.sprite, new UnityAction(controller.saveSceneController.OnClickSave));
            siteMenu.AddItem("Save As", UITheme.save.sprite, new UnityAction(controller.saveSceneController.OnClickSaveAs));
            if (!isLicensed)
            {
                siteMenu.AddItem("Export", UITheme.export.sprite, new UnityAction(() =>
                {
                    controller.CapturePreviewMode(true, true);
                }));
            }
        }

        Canvas c = transform.root.GetComponent<Canvas>();
        MultiplayerConnectViewModel.SetupMultiplayerMenuItem(siteMenu, c);

        // The starting label matches the current fullscreen state; UpdateButtonIcon keeps it in
        // step later.
        if (Screen.fullScreen)
        {
            _windowSizeButton = siteMenu.AddItem("Minimise", UITheme.minimise.sprite, new UnityAction(() =>
            {
                ChangeWindowSize();
            })).gameobject;
        }
        else
        {
            _windowSizeButton = siteMenu.AddItem("Maximise", UITheme.maximise.sprite, new UnityAction(() =>
            {
                ChangeWindowSize();
            })).gameobject;
        }

        // Unsubscribing first keeps a rebuilt menu from registering the handler twice on the
        // static event.
        WindowsHelper.onWindowSizeChange -= UpdateButtonIcon;
        WindowsHelper.onWindowSizeChange += UpdateButtonIcon;
        if (isLicensed)
        {
            MainSystem.login.CreateButtonEntry(siteMenu);
        }
        siteMenu.AddItem("Exit", UITheme.close_icon_small.sprite, new UnityAction(() => { WindowsHelper.self.QuitWindow(); }));
        // Applies the font size to the items added above and marks the labels for truncation.
        siteMenu.SetMenuItemProperty(fontSize);
        siteMenu.updateTruncation = true;
    }

    public void EnableSiteMenu(bool enable)
    {
        // Includes inactive children, so the hidden Edit Address item is enabled or disabled with
        // the rest.
        var buttons = siteMenu.menuScroll.content.GetComponentsInChildren<APEXButton>(true);
        var state = enable ? APEXSelectState.Normal : APEXSelectState.Disabled;
        for (int i=0; i<buttons.Length; i++)
        {
            buttons[i].ForceStateUpdate(state);
            buttons[i].interactable = enable;
        }
    }

    /// <summary>
    /// Fills the list of levels, then appends the Add Floor and Manage Floor buttons below it.
    /// </summary>
    void CreateLevelMenu()
    {
        levelMenu = MenuHelper.CreateDropdown("Level", null, subMenuWidth, leftAnchor, MenuHelper.MenuType.LEVEL);
        levelMenu.SetDropDownItemProperty(true, true, fontSize, FontStyle.Normal);
        levelMenu.PopulateLevelsMenu();
        AddFloorButtons();
    }

    /// <summary>
    /// DestroyImmediate removes the buttons at once; _isFloorButtonCreated is left as it is.
    /// </summary>
    public static void RemoveFloorButton()
    {
        if (self.floorButtons.Count > 0)
        {
            for (int i = 0; i < self.floorButtons.Count; i++)
            {
                GameObject.DestroyImmediate(self.floorButtons[i]);
            }
        }

        self.floorButtons.Clear();
    }

    /// <summary>
    /// Static, working through self; returns if the buttons already exist.
    /// </summary>
    public static void AddFloorButtons()
    {
        if (self._isFloorButtonCreated)
        {
            return;
        }

        // Each action goes through self.controller, which Init sets.
        GameObject addFloorButton = levelMenu.AddItem("Add Floor", UITheme.Icons.addfloor.sprite, new UnityAction(() =>
        {
            self.controller.addFloorController.OpenAddFloorScreen();
        })).gameobject;
        APEXButton addFloorController = addFloorButton.GetComponent<APEXButton>();

        GameObject manageFloorButton = levelMenu.AddItem("Manage Floor", UITheme.Icons.manage_floors.sprite, new UnityAction(() =>
        {
            self.controller.manageFloorController.OpenManageFloorScreen();
        })).gameobject;

        APEXButton manageFloorController = manageFloorButton.GetComponent<APEXButton>();
        self.floorButtons.Add(addFloorButton);
        self.floorButtons.Add(manageFloorButton);

        // Default button size; UpdateLevelMenuButtonSize later resizes to the menu's own
        // subMenuWidth.
        Vector2 buttonSize = new Vector2(subMenuWidth, self.menuItemHeight);

        levelMenu.SetMenuItemBorder(addFloorButton, true);
        levelMenu.SetMenuItemBorder(manageFloorButton, true);
        levelMenu.SetMenuItemProperty(fontSize);
        levelMenu.updateTruncation = true;

        //Store the reference to pushback data
        addFloorButton.transform.SetParent(levelMenu.dropDownMenuGO.transform);
        // Reparented out of the item list onto the dropdown itself so they sit below it instead of
        // scrolling with the levels.
        manageFloorButton.transform.SetParent(levelMenu.dropDownMenuGO.transform);
        self.addFloorRect = addFloorButton.GetComponent<RectTransform>();
        self.manageFloorRect = manageFloorButton.GetComponent<RectTransform>();

        // Bottom-centre anchor with top pivot, so anchored y measures the buttons' top edge
        // downward from the dropdown's bottom.
        UIHelper.ChangeAnchor(self.addFloorRect,   UIAnchor.BOTTOMCENTER, new Vector2(0.5f, 1));
        UIHelper.ChangeAnchor(self.manageFloorRect, UIAnchor.BOTTOMCENTER, new Vector2(0.5f, 1));

        //Set the DropDown Position
        float distanceToPush = self.menuItemHeight * 2 + self.menuSpacing;
        // distanceToPush is two button heights plus one gap. With height 70 and spacing 10 it is
        // 150, and the dropdown is raised by 160.
        Vector2 defaultPosition = levelMenu.dropDownMenuGO.GetComponent<RectTransform>().anchoredPosition;
        levelMenu.SetAnchorPosition(new Vector2(defaultPosition.x, defaultPosition.y + distanceToPush + self.menuSpacing));

        //Set the position of the button
        self.addFloorRect.anchoredPosition = Vector2.up * -self.menuSpacing;
        // With those numbers Add Floor's top sits at -10 (spanning to -80) and Manage Floor's at
        // 70 - 160 = -90 (to -160), so they stack under the list with a 10-unit gap between.
        self.manageFloorRect.anchoredPosition = Vector2.up * (self.menuItemHeight - (distanceToPush + self.menuSpacing));
        self.addFloorRect.sizeDelta = buttonSize;
        self.manageFloorRect.sizeDelta = buttonSize;

        self._isFloorButtonCreated = true;
    }

    public static void UpdateLevelMenuButtonSize()
    {
        if(self.addFloorRect != null)
        {
            // Uses the level menu's current subMenuWidth and does nothing before the floor buttons
            // exist.
            Vector2 buttonSize = new Vector2(levelMenu.subMenuWidth, self.menuItemHeight);
            self.addFloorRect.sizeDelta = buttonSize;
            self.manageFloorRect.sizeDelta = buttonSize;
        }
    }

    /// <summary>
    /// The room list is not filled here, only flagged; UpdateRoomMenu fills it when the menu can be
    /// used.
    /// </summary>
    void CreateRoomMenu()
    {
        roomMenu = MenuHelper.CreateDropdown("Room", null, subMenuWidth, leftAnchor,MenuHelper.MenuType.ROOM);
        NeedRoomUpdate();
    }


    /// <summary>
    /// Marks the room list as out of date; nothing is rebuilt until UpdateRoomMenu runs.
    /// </summary>
    public static void NeedRoomUpdate()
    {
        self.needUpdateRoom = true;
    }

    public static void UpdateRoomMenu()
    {
        // While the menu is not interactable the flag stays set, so a later call retries. Once
        // rebuilt, the current room is selected and the flag cleared.
        if (self.needUpdateRoom && roomMenu.isInteractable)
        {
            roomMenu.SetDropDownItemProperty(true, true, fontSize, FontStyle.Normal);
            roomMenu.PopulateRoomsMenu();
            roomMenu.SetSelectedRoom(CameraController.self.currentRoom);
            roomMenu.updateTruncation = true;
            self.needUpdateRoom = false;
        }
    }

    /// <summary>
    /// The dropdown label starts as the walk mode name. Each item turns the other modes off before
    /// switching, so only one stays active.
    /// </summary>
    void CreateModeMenu()
    {
        modeMenu = MenuHelper.CreateDropdown(MenuHelper.walkModeName, null, subMenuWidth, leftAnchor, MenuHelper.MenuType.MODE);
        modeMenu.SetDropDownItemProperty(true, false, fontSize, FontStyle.Normal);

        // Preview leaves the notes menu as it is, while every other mode item below disables it.
        modeMenu.AddItem(MenuHelper.previewModeName, UITheme.Icons.preview.sprite, new UnityAction(() =>
        {
            controller.SetAreaActive(false);
            controller.SetSketchActive(false);

            // We need to deactivate walkthrough first in case we're
            // coming from a multiplayer session.
            if (controller.modeStatus == ModeStatus.WALKTHROUGH)
            {
                controller.OnWalkthroughMode();
            }
            // Preview is turned on a frame later, after the walkthrough exit above.
            Utils.CallMethodNextFrame(() => {
                controller.SetPreviewActive(true);
            });
        }));

        modeMenu.AddItem(MenuHelper.areaModeName, UITheme.Icons.area_mode.sprite, new UnityAction(() =>
        {
            roomNoteMenu.Enable(false);
            controller.SetPreviewActive(false);
            controller.SetSketchActive(false);
            controller.SetAreaActive(true);
        }));

        modeMenu.AddItem(MenuHelper.sketchModeName, UITheme.Icons.sketch.sprite, new UnityAction(() =>
        {
            roomNoteMenu.Enable(false);
            controller.SetAreaActive(false);
            controller.SetPreviewActive(false);
            controller.SetSketchActive(true);
        }));

        modeMenu.AddItem(MenuHelper.aerialModeName, UITheme.Icons.aerialview.sprite, new UnityAction(() =>
        {
            roomNoteMenu.Enable(false);
            // In sketch mode an empty storey gets a notice instead of switching; the same check
            // guards walk mode.
            if (controller.currentStorey.IsEmpty() && controller.sketchMode)
            {
                NotificationController.ShowWithInfoIcon("Story is empty. Draw a wall first.");
            }
            else
            {
                controller.SetAreaActive(false);
                controller.SetPreviewActive(false);
                controller.SetSketchActive(false);
                BottomUI.CloseFromAerialState();
                controller.AerialMode();
            }
        }));

        modeMenu.AddItem(MenuHelper.walkModeName, UITheme.Icons.walkmode.sprite, new UnityAction(() =>
        {
            roomNoteMenu.Enable(false);
            if (controller.currentStorey.IsEmpty() && controller.sketchMode)
            {
                NotificationController.ShowWithInfoIcon("Story is empty. Draw a wall first.");
            }
            else
            {
                controller.SetAreaActive(false);
                controller.SetPreviewActive(false);
                controller.SetSketchActive(false);
                // Walkthrough starts on the next frame, after the other modes are turned off.
                Utils.CallMethodNextFrame(controller.WalkthroughMode);
            }
        }));

        modeMenu.AddItem(MenuHelper.vrModeName, UITheme.Icons.vr.sprite, new UnityAction(() =>
        {
            roomNoteMenu.Enable(false);
            controller.SetVR(true);
        }));

        // Syncs the dropdown with the controller's current mode after all items exist.
        modeMenu.SetMode();
        modeMenu.SetMenuItemProperty(fontSize);
        modeMenu.updateTruncation = true;
    }

    void CreateRoomNoteMenu()
    {
        int menuItemWidth = collapsedWidth;
        roomNoteMenu= MenuHelper.CreateDropdown("Notes", null, subMenuWidth, rightAnchor, MenuHelper.MenuType.ROOM_NOTE);
        roomNoteObjectListener = new RoomNoteObjectListener();
        roomNoteMenu.SetListener(roomNoteObjectListener);
        roomNoteMenu.ShowLabel(true, menuItemWidth);
        // Starts disabled.
        roomNoteMenu.Enable(false);
    }

    #region Room Note Object Listener
    /// <summary>
    /// Builds and shows a draggable notes panel with two tabs: preset notes from user preferences
    /// and custom notes the user adds and edits. Derives from UnityEngine.Object but is created
    /// with new.
    /// </summary>
    public class RoomNoteObjectListener : Object, MenuHelper.IDropdownMenuListener
    {
        public static int noteIncrement = 1;

        private DraggableUIView draggableView;
        private POMenuHelper roomLabelMenu;
        private POMenuHelper previewSetupMenu;
        private Transform cachedChild;

        /// <summary>
        /// Recomputed from the canvas size the first time the panel is built.
        /// </summary>
        private Vector2 startPosition = Vector2.one;
        /// <summary>
        /// Panel size 400 × 600; the offsets keep it 20 from the right edge and 75 below the
        /// toolbar.
        /// </summary>
        private Vector2 startSize = new Vector2(400, 600);
        private float leftOffset = 20;
        private float bottomOffset = 75;
        private POType currentType = POType.NONE;
        /// <summary>
        /// Picks which way PortalNotesContentPanel builds preset notes: from user preferences when
        /// true, or from SetBaseStructure.portalNoteCollections when false.
        /// </summary>
        private bool portalNoteLoad = true;
        public void OnOpen()
        {
            NotePanel();
        }

        /// <summary>
        /// Only hides the panel; its rows stay for the next open.
        /// </summary>
        public void OnClose()
        {
            if (draggableView != null)
            {
                draggableView.draggableRect.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The panel and its tabs are built only once, on the first open; later opens only
        /// reactivate it.
        /// </summary>
        void NotePanel()
        {
            if (draggableView == null)
            {
                // With a 1920 × 1080 canvas and a toolbar height of 70, x = 1920 - 420 = 1500 and
                // y = 600 + 70 + 75 - 1080 = -335.
                startPosition = new Vector2(UIHelper.canvasScalerWidth - (startSize.x + leftOffset), startSize.y + Toolbar.self.toolBarHeight + bottomOffset - UIHelper.canvasScalerHeight);

                draggableView = DraggableUIView.Create("RoomNotePanel", DraggableUI.LayoutGroupType.VERTICAL);
                draggableView.boundChecker.Initialized();
                DraggableUI.SetUpVerticalLayoutGroup(draggableView, new RectOffset(30, 30, 10, 10));
                DraggableUI.SetUpTabHorizontalLayout(draggableView, new RectOffset(0, 0, 0, 0), 5);
                DraggableUI.SetSizeAndPosition(draggableView, startPosition, startSize);
                DraggableUI.ShowFiller(draggableView, false);
                DraggableUI.ShowResizeButton(draggableView, false);

                // Both tabs share the content and tab panels and report clicks to ToggleTabMenu
                // with their POType.
                previewSetupMenu = POMenuHelper.Create(draggableView.contentPanelRect, draggableView.tabPanelRect, POType.PREVIEWSETUP, ToggleTabMenu, "Notes");
                previewSetupMenu.apexToggle.SkipTransition(true);
                previewSetupMenu.ShowText(true);
                previewSetupMenu.SetIconPosition(new Vector2(20, 0), new Vector2(0, 0.5f), UIAnchor.MIDLEFT);

                roomLabelMenu = POMenuHelper.Create(draggableView.contentPanelRect, draggableView.tabPanelRect, POType.ROOMLABEL, ToggleTabMenu, "Custom Notes");
                roomLabelMenu.apexToggle.SkipTransition(true);
                roomLabelMenu.ShowText(true);
                roomLabelMenu.SetIconPosition(new Vector2(20, 0), new Vector2(0, 0.5f), UIAnchor.MIDLEFT);

                //remove portal note to custom note transition
                GameObject.Find("DropArrowPanel").SetActive(false);
            }
            // Runs on every open, including the one that built the panel.
            draggableView.draggableRect.gameObject.SetActive(true);
        }

        void ToggleTabMenu(POType type)
        {
            // Clicking the active tab again does nothing, so its content is not built twice.
            if (currentType == type)
            {
                return;
            }

            if (type == POType.PREVIEWSETUP)
            {
                PortalNotesContentPanel();
            }
            else if (type == POType.ROOMLABEL)
            {
                CustomNotesContentPanel();
            }

            currentType = type;
        }
    
        void CustomNotesContentPanel()
        {
            // Searches every descendant for objects named Content; each one gets an Add Note
            // button and a heading, and cachedChild ends up as the last one found.
            foreach (Transform child in draggableView.draggableRect.transform.GetComponentsInChildren<Transform>())
            {
                Transform root = child.transform;
                if (root.gameObject.name == "Content")
                {
                    cachedChild = root;

                    Walkthrough2D.RoomLabelSetting.CreateAddNoteButton("Add Note", root, ShowNote);
                    Walkthrough2D.RoomLabelSetting.CreateLabel("Note List", root);
                    root.GetComponent<VerticalLayoutGroup>();
                }
            }

            // Rebuilds a row for each custom note in CameraController.customNotesButtons, under
            // cachedChild.
            if (CameraController.self.customNotesButtons != null)
            {
                foreach (CustomNotesButtonObject activeNotes in CameraController.self.customNotesButtons)
                {
                    Transform newNotesTrans = null;
                    // The lambdas capture the variable, not its null value, so they see the row
                    // assigned on this same line by the time they run.
                    newNotesTrans = Walkthrough2D.RoomLabelSetting.CreateButtonNotes(activeNotes.panelText.text, cachedChild, () => DeleteNote(newNotesTrans, activeNotes), () => CustomNotesInputField(newNotesTrans, activeNotes.editField)).transform;
                    newNotesTrans.gameObject.AddComponent<Drag>();
                    // The emptied page takes the old row away: the note keeps its edit field and
                    // shows its name in the new row.
                    activeNotes.editField.transform.SetParent(null);
                    // Pointing the entry at the new row's Text lets a later confirm in
                    // CustomNotesInputField update the row now shown.
                    activeNotes.panelText = newNotesTrans.Find("Text").GetComponent<Text>();
                }
            }
        }

        /// <summary>
        /// Adds a heading, then one section per sketch-note type with a row for each note. Rows
        /// here pass null for the list entry and edit field, so delete only removes the row and
        /// edit does nothing.
        /// </summary>
        void PortalNotesContentPanel()
        {
            Transform[] childArray = draggableView.draggableRect.transform.GetComponentsInChildren<Transform>();

            if (portalNoteLoad)
            {
                foreach (Transform child in childArray)
                {
                    Transform root = child.transform;
                    if (root.gameObject.name == "Content")
                    {
                        cachedChild = root;
                        // Shared with Drag through a static field so dragged notes know the panel
                        // they came from.
                        Drag.cachedChild = root;
                        Walkthrough2D.RoomLabelSetting.CreateLabel("Note List", root);
                        foreach (SketchNote sketchNote in MainSystem.userPrefs.sketchNotes)
                        {
                            Walkthrough2D.RoomLabelSetting.CreateLabel(sketchNote.type, root);
                            foreach (string note in sketchNote.notes)
                            {
                                Transform newNotesTrans = null;
                                newNotesTrans = Walkthrough2D.RoomLabelSetting.CreateButtonPortalNotes(note, cachedChild, () => DeleteNote(newNotesTrans, null), () => CustomNotesInputField(newNotesTrans, null)).transform;
                                // The handler carries the note's text, colours and type for a drag
                                // out of the panel.
                                PortalNoteDragHandler handler = newNotesTrans.gameObject.AddComponent<PortalNoteDragHandler>();
                                handler.note = note;
                                handler.noteColour = sketchNote.textColour;
                                handler.noteBackgroundColor = sketchNote.bgColor;
                                handler.noteType = sketchNote.type;
                            }
                        }
                    }
                }
            }
            else
            {
                foreach (Transform child in childArray)
                {
                    Transform root = child.transform;
                    if (root.gameObject.name == "Content")
                    {
                        cachedChild = root;
                        Walkthrough2D.RoomLabelSetting.CreateLabel("Note List", root);
                        VerticalLayoutGroup layout = root.GetComponent<VerticalLayoutGroup>();
                    }
                }
                foreach (SketchNote sketchNote in MainSystem.userPrefs.sketchNotes)
                {
                    Walkthrough2D.RoomLabelSetting.CreateLabel(sketchNote.type, cachedChild);
                    // Each saved collection whose noteContent equals this type gets a row, and its
                    // Drag is tied to the collection's object.
                    if (SetBaseStructure.portalNoteCollections != null)
                    {
                        foreach (NoteCollection noteCollection in SetBaseStructure.portalNoteCollections)
                        {
                            if (noteCollection.noteContent == sketchNote.type)
                            {
                                Transform newNotesTrans = null;
                                newNotesTrans = Walkthrough2D.RoomLabelSetting.CreateButtonPortalNotes(noteCollection.noteName, cachedChild, () => DeleteNote(newNotesTrans, null), () => CustomNotesInputField(newNotesTrans, null)).transform;
                                Drag drag = newNotesTrans.gameObject.AddComponent<Drag>();
                                drag.SetNoteParent(noteCollection.obj);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a "New Note" row with its own edit-field instance and records it in
        /// CameraController.customNotesButtons so it survives a rebuild of the custom tab.
        /// </summary>
        void ShowNote()
        {
            string noteName = "New Note";
            Transform newNotesTrans = null;
            var obj = new GameObject(noteName);
            Text panelText = null;
            CustomNotesButtonObject lastItem = null;

            // Each note gets its own edit field from the Resources prefab.
            GameObject editCustomNotes = Instantiate(Resources.Load("UI/EditCustomNotesPrefab", typeof(GameObject))) as GameObject;
            NoteReferences.notePanelTransform = cachedChild;
            // lastItem is still null here but is captured by the delete lambda, which reads it
            // after the assignment below.
            newNotesTrans = Walkthrough2D.RoomLabelSetting.CreateButtonNotes(noteName, cachedChild, () => DeleteNote(newNotesTrans, lastItem), () => CustomNotesInputField(newNotesTrans, editCustomNotes)).transform;
            newNotesTrans.gameObject.AddComponent<Drag>();

            // If more than one child is named Text, the last one found is kept.
            foreach (Transform roots in newNotesTrans.GetComponentsInChildren<Transform>())
            {
                if (roots.name == "Text")
                {
                    panelText = roots.GetComponent<Text>();
                }
            }

            CameraController.self.customNotesButtons.Add(new CustomNotesButtonObject { panelText = panelText, editField = editCustomNotes });
            // The entry just added, so deleting this row removes exactly that entry.
            lastItem = CameraController.self.customNotesButtons[CameraController.self.customNotesButtons.Count - 1];
        }

        public void DeleteNote(Transform transform, CustomNotesButtonObject deleteFromCustomNotesList)
        {
            // A null or missing entry leaves the list as it is; the row is destroyed either way.
            CameraController.self.customNotesButtons.Remove(deleteFromCustomNotesList);
            GameObject.Destroy(transform.gameObject);
        }

        public static void CustomNotesInputField(Transform newNotesTrans, GameObject editCustomNotes)
        {
            // A preset note has no edit field.
            if (editCustomNotes == null)
            {
                return;
            }
            // Re-shows an edit field hidden by an earlier confirm or exit.
            if (!editCustomNotes.activeInHierarchy)
            {
                editCustomNotes.SetActive(true);
            }

            InputField noteInputField = editCustomNotes.GetComponent<InputField>();
            Text noteText = null;

            // Parents the edit field under the row's Text so it overlays the label; with several
            // Text children the last one wins.
            foreach (Transform roots in newNotesTrans.GetComponentsInChildren<Transform>())
            {
                if (roots.name == "Text")
                {
                    editCustomNotes.transform.SetParent(roots);
                    noteText = roots.GetComponent<Text>();
                }
            }

            RectTransform rectTransform = editCustomNotes.GetComponent<RectTransform>();
            // Fixed 170 × 30 box at 98 % scale, centred on the label.
            rectTransform.localScale = new Vector3(0.98f, 0.98f, 0.98f);
            rectTransform.anchoredPosition = Vector2.zero;
            rectTransform.sizeDelta = new Vector2(170, 30);

            APEXButton confirmButton = UIHelper.FindObject<APEXButton>(editCustomNotes.transform, "ConfirmButton");
            APEXButton exitButton = UIHelper.FindObject<APEXButton>(editCustomNotes.transform, "ExitButton");

            // Each open replaces the listeners of the last one.
            confirmButton.onClick.RemoveAllListeners();
            // Without clearing, earlier confirm handlers would fire as well.
            exitButton.onClick.RemoveAllListeners();
            // Confirm copies the typed text onto the row label and hides the field.
            confirmButton.onClick.AddListener(() =>
            {
                noteText.text = noteInputField.text;
                editCustomNotes.SetActive(false);
            });

            exitButton.onClick.AddListener(() =>
            {
                editCustomNotes.SetActive(false);
            });
        }
    }
    #endregion // Room Note Panel

    /// <summary>
    /// Opening and closing go through POMenuListener, which shows and hides the place-objects
    /// controller.
    /// </summary>
    void CreatePlaceObjectsMenu()
    {
        placeObjectsMenu = MenuHelper.CreateDropdown("Place Objects", null, subMenuWidth, leftAnchor, MenuHelper.MenuType.PLACE_OBJECT);
        placeObjectsMenu.SetDropDownItemProperty(true, true, fontSize, FontStyle.Normal);

        poListener = new POMenuListener();
        placeObjectsMenu.SetListener(poListener);

        // Starts on tab 0 with a dropdown height of 0.
        controller.poController.SetCurrentTab(0);
        placeObjectsMenu.SetDropdownHeight(0);
    }

    void CreateBrand()
    {
        // The prefab is loaded and instantiated only once; the logo image is rebound on every
        // call.
        if (companyBrandPrefab == null)
        {
            companyBrandPrefab = Resources.Load<GameObject>(BRAND_TOOLBAR_NAME);
            userToolbar = Instantiate(companyBrandPrefab);
            userToolbar.name = "Brand";
            userToolbar.transform.SetParent(rightAnchor, false);
        }

        // Binds the logo to the Image on the brand's first child.
        UIThemeBindExtension.BindToolbarLogo(userToolbar.transform.GetChild(0).gameObject.GetComponent<Image>());
    }
    void CreateUndoRedo()
    {
        // Creates the undo manager singleton only when none exists.
        if (UndoManager.instance != null)
        {
            return;
        }
        UndoManager.CreateSingletonInstance();
    }

    void CreateUserMenu()
    {
        // Built once; a second call returns without changes.
        if (userMenu != null)
        {
            return;
        }

        userMenu = MenuHelper.CreateDropdown("", null, subMenuWidth, rightAnchor, MenuHelper.MenuType.USER);

        Vector2 iconSize = Vector2.one * 30;
        userMenu.SetIconSize(iconSize);
        userMenu.SetAnchor(true);
        userMenu.ShowDropDownDivider(true);
        userMenu.SetMenuItemWidth(300);

        // A single item that loads the settings scene, with its icon sized to 30 × 30 like the
        // menu icon.
        GameObject settingsButton = userMenu.AddItem("Settings", null, new UnityAction(() =>
        {
            controller.LoadSettingScene();
        })).gameobject;
        userMenu.SetMenuItemProperty(fontSize);

        userMenu.BindMenuItemIcon(settingsButton);
        userMenu.SetMenuItemIconSize(settingsButton, iconSize);
    }


    void CollapsedBrand(bool collapse)
    {
    }

    /// <summary>
    /// Turns a width in canvas units into a fraction of the reference width, e.g. 1760 / 2070 ≈
    /// 0.850.
    /// </summary>
    float GetSize(float size)
    {
        return size / totalWidth;
    }
    
    public void CloseAllMenus(MenuHelper exceptThisMenu=null)
    {
        // Builds the toolbar on first use; afterwards Init returns early but still clears the
        // floor-button flag.
        Init();

        // Copied into a list, so a null menus array just means nothing is closed.
        List<MenuHelper> list = new List<MenuHelper>();
        if(menus!=null)
            list.AddRange(menus);

        foreach (MenuHelper menu in list)
        {
            if (menu != exceptThisMenu)
            {
                menu.Close();
            }
        }
    }

    /// <summary>
    /// Slot 0 is the brand and slots 1 to menus.Length map to menus[slot - 1]; slots up to index
    /// collapse. For index 2 the brand, Place Objects and Mode collapse; for -1 none do.
    /// </summary>
    public void CollapseMenu(int index)
    {
        for (int i = 0; i < menus.Length + 1; ++i)
        {
            var itemIsCollapse = (i < index + 1) ? true : false;

            if (i == 0)
            {
                CollapsedBrand(itemIsCollapse);
            }
            else
            {
                // Collapsed menus get collapsedWidth; the others get their width from menuSize.
                int width = itemIsCollapse ? collapsedWidth : menuSize[i - 1];
                menus[i - 1].ShowLabel(itemIsCollapse, width);
            }
        }
    }

    void UpdateMenuDropdownSize()
    {
        if (menus == null)
        {
            return;
        }

        for (int i = 0; i < menus.Length; ++i)
        {
            MenuHelper menu = menus[i];
            // Only an open menu is resized, and only in frames when UIHelper reports a height
            // change.
            if (menu.IsSelected && UIHelper.IsHeightChange)
            {
                menu.SetMenuItemProperty(fontSize);
            }
        }
    }

    public void CloseAllMenusExcept(MenuHelper exceptThisMenu)
    {
        CloseAllMenus(exceptThisMenu);
    }

    public bool IsSelected
    {
        get
        {
            // Checks six of the menus; the notes, Bluetooth, Build and Photos dropdowns are not
            // included.
            if (siteMenu.IsSelected || levelMenu.IsSelected || roomMenu.IsSelected || modeMenu.IsSelected || placeObjectsMenu.IsSelected || settingMenu.IsSelected)
            {
                return true;
            }

            return false;
        }
    }

    void OnDestroy()
    {
        // Unsubscribes from the static event so it does not call into a destroyed toolbar.
        WindowsHelper.onWindowSizeChange -= UpdateButtonIcon;
        Object.Destroy(settingsObjectListener);
    }

    void ChangeWindowSize()
    {
        // The label is refreshed from the fullscreen state before the window is minimised.
        UpdateButtonIcon();
        WindowsHelper.self.MinimizeWindow();
    }

    void UpdateButtonIcon()
    {
        // Relies on the item prefab's child paths for the icon and the label.
        Image i = _windowSizeButton.transform.Find("HLGMenuItem/LEIcon/ImgIcon").GetComponent<Image>();
        TextExtension t = _windowSizeButton.transform.Find("HLGMenuItem/LEName/TxtName").GetComponent<TextExtension>();

        if (Screen.fullScreen)
        {
            i.sprite = UITheme.Icons.minimise.sprite;
            t.text = "Minimise";
        }
        else
        {
            i.sprite = UITheme.Icons.maximise.sprite;
            t.text = "Maximise";
        }
    }

    class BluetoothObjectListener : Object, MenuHelper.IDropdownMenuListener
    {
        CameraController controller = CameraController.self;

        public void OnOpen()
        {
            // Tries to connect when the menu opens: the icon turns blue on success and red on
            // failure.
            if (controller.leica.Connect())
            {
                Toolbar.bluetoothMenu.apexButton.SetIconColor(Color.blue);
                Toolbar.bluetoothMenu.ForceButtonPressed(Toolbar.bluetoothMenu.apexButton.gameObject, false);
            }
            else
            {
                Toolbar.bluetoothMenu.apexButton.SetIconColor(Color.red);
            }

            Debug.LogError("Bluetooth Object Listener OnOpen was called.");
        }

        /// <summary>
        /// Closing always disconnects and sets the icon back to red.
        /// </summary>
        public void OnClose()
        {
            controller.leica.Disconnect();
            Toolbar.bluetoothMenu.apexButton.SetIconColor(Color.red);

            Debug.LogError("Bluetooth Object Listener OnCLose was called.");
        }
    }

    /// <summary>
    /// Ties the Settings dropdown to the settings panel on CameraController.
    /// </summary>
    class SettingsObjectListener : Object, MenuHelper.IDropdownMenuListener
    {
        CameraController controller = CameraController.self;

        public void OnOpen()
        {
            controller.settings.Open();
        }

        public void OnClose()
        {
            controller.settings.Close();
        }
    }

    class MoasureObjectListener : Object, MenuHelper.IDropdownMenuListener
    {
        CameraController controller = CameraController.self;

        public void OnOpen()
        {

        }

        public void OnClose()
        {

        }
    }

    /// <summary>
    /// Data record for a saved preset note; PortalNotesContentPanel reads noteName, noteContent and
    /// obj.
    /// </summary>
    public class NoteCollection
    {
        public string noteName;
        public Transform transNewNote;
        public GameObject obj;
        public GameObject editField;
        public Text panelText;
        public string noteContent;
    }

    #region "Place Object Listener"
    /// <summary>
    /// Plain class, not a UnityEngine.Object; shows and hides the place-objects controller with the
    /// dropdown.
    /// </summary>
    class POMenuListener : MenuHelper.IDropdownMenuListener
    {
        CameraController controller = CameraController.self;

        public void OnOpen()
        {
            controller.poController.Show();
        }

        public void OnClose()
        {
            controller.poController.Hide();
        }
    }
    #endregion

}
