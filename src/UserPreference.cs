/*
 * Loads sketch preferences from a JSON document and exposes them as typed settings plus arrays of
 * small wrapper objects. Every source (the user folder, the persistent data folder, or a web
 * request) ends in GetDataFromJSONString. That method clears all state, parses the text into
 * jNode, then runs PopulateData to read global settings and build the measurement, room, area,
 * floor, layer, logo and note arrays. A frame stamp kept in prefsLoadedFrame rejects any load
 * stamped earlier than the last accepted one. Most wrappers keep their JSON node and read it on
 * each property access, and RoomType falls back to the global defaults held by
 * MainSystem.userPrefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SimpleJSON;
using Walkthrough2D.AreaModule;

using Debug = UnityEngine.Debug;
using Math = System.Math;
using Time = UnityEngine.Time;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Profiling;

/// <summary>
/// Holds the parsed preference tree and the values derived from it; the setters are private, so
/// only a new load changes them.
/// </summary>
public class UserPreference
{
    //! these are from the preset JSON file.
    public static string JSON_FILE_NAME = "SketchPreference.json";
    /// <summary>
    /// Built by GetAreaTypes, each entry already linked to its measurement type, so it is only
    /// valid after measurementTypes is filled.
    /// </summary>
    public AreaTypePrefs[] areaTypes { get; private set; }
    public LayerPref[] layerTypes { get; private set; }
    public float lowHeadHeightDistance { get; private set; }
    public float unusableAreaThreshold { get; private set; }
    public string defaultFloorMaterial { get; private set; }
    public Color defaultFloorMaterialColor { get; private set; }
    public string defaultCeilingMaterial { get; private set; }
    public Color defaultCeilingMaterialColor { get; private set; }
    public string defaultInteriorWallMaterial { get; private set; }
    public Color defaultInteriorWallColor { get; private set; }
    public string defaultExteriorWallMaterial { get; private set; }
    public Color defaultExteriorWallColor { get; private set; }
    /// <summary>
    /// Backing value for defaultWallLineColour; it keeps whatever was loaded even while the getter
    /// returns black.
    /// </summary>
    public Color _defaultWallLineColour { get; private set; }
    /// <summary>
    /// The loaded colour is only returned while the camera is in the twodeeit mode; every other
    /// mode gets black.
    /// </summary>
    public Color defaultWallLineColour
    {
        get
        {
            if (CameraController.self.modeStatus != (int)CModes.twodeeit)
            {
                return Color.black;
            }
            return _defaultWallLineColour;
        }

        set
        {
            _defaultWallLineColour = value;
        }
    }

    public MeasurementType[] measurementTypes { get; private set; }
    public RoomType[] roomTypes { get; private set; }
    public FloorName[] floorNames { get; private set; }

    /// <summary>
    /// Clear resets jNode to null, and GetDataFromJSONString sets it before populating, so this
    /// reports whether a parsed tree is held.
    /// </summary>
    public bool hasData { get { return this.jNode != null; } }
    public LogosAndWatermark[] logos { get; private set; }

    public bool enableSyncing { get; private set; }
    public bool showNorthpointCompass { get; private set; }
    public bool showFloorNames { get; private set; }
    public bool showNetInternalArea { get; private set; }
    public bool showGrossExternalArea { get; private set; }
    public bool showGrossInternalArea { get; private set; }

    /// <summary>
    /// Clear never touches this flag, which is why the constructor sets it after calling Clear.
    /// </summary>
    public bool isLiveData { get; private set; }

    public SketchNote[] sketchNotes { get; private set; }


    private TextAsset jsonFile;
    //! json variants
    public string jsonText;
    /// <summary>
    /// Translates material names used in the preference JSON into the material names used by the
    /// scene; several keys share one target, and names not listed pass through MapMaterial
    /// unchanged.
    /// </summary>
    public static readonly Dictionary<string, string> materialMap = new Dictionary<string, string>()
    {
        { "Plain" , "0 - Wall - Interior" },
        { "Brick" , "Wall - Bricks" },
        { "Brick 1" , "Wall - Bricks" },
        { "Tiles 1" , "Floor tiles1" },
        { "Tiles 2" , "Floor tiles2" },
        { "Tiles 3" , "Floor tiles3" },
        { "Tiles 4" , "Wall - Tiles1" },
        { "Tiles 5" , "Wall - Tiles2" },
        { "Wallpaper 1" , "Wallpaper1" },
        { "Wallpaper 2" , "Wallpaper2" },
        { "Carpet 1" , "Carpet 1" },
        { "Carpet 2" , "Carpet 2" },
        { "Carpet 3" , "Carpet" },
        { "Floor boards 1" , "Floor boards" },
        { "Floor boards 2" , "Parquet" },
        { "Floor boards 3" , "Floor boards 3" },
        { "Wood - Oak" , "Floor boards 1" },
        { "Wood - Pine" , "Floor boards 2" },
        { "Wood - Brown" , "wood 5" },
        { "Wood - Dark" , "wood 6" },
        { "Wood - Unstained" , "wood 7" },
        { "Wood - White" , "1 - White" },
        { "Wood - Redwood" , "4 - RedWood" },
        { "Marble" , "Marble" },
        { "Marble 1" , "Marble" },
    };
    /// <summary>
    /// Root of the parsed document; every Get* method reads from it and returns an empty result
    /// while it is null.
    /// </summary>
    private JSONNode jNode;

    /// <summary>
    /// Clear runs first so every field starts at its default; liveData decides whether a successful
    /// load also initialises AreaPortalData.
    /// </summary>
    public UserPreference(bool liveData = true)
    {
        this.Clear();
        this.isLiveData = liveData;
    }

    /// <summary>
    /// Restores defaults: null arrays and material names, zero distances, white material colours, a
    /// black wall line, and syncing plus all show flags on.
    /// </summary>
    public void Clear()
    {
        jsonFile = null;
        jsonText = null;
        jNode = null;

        areaTypes = null;
        lowHeadHeightDistance = 0f;
        unusableAreaThreshold = 0f;
        defaultFloorMaterial = null;
        defaultFloorMaterialColor = Color.white;
        defaultCeilingMaterial = null;
        defaultCeilingMaterialColor = Color.white;
        defaultInteriorWallMaterial = null;
        defaultInteriorWallColor = Color.white;
        defaultExteriorWallMaterial = null;
        defaultExteriorWallColor = Color.white;
        // Goes through the property setter, which only stores the backing value.
        defaultWallLineColour = Color.black;
        measurementTypes = null;
        roomTypes = null;
        floorNames = null;
        sketchNotes = null;
        logos = null;
        enableSyncing = true;
        showNorthpointCompass = true;

        showFloorNames = true;
        showNetInternalArea = true;
        showGrossExternalArea = true;
        showGrossInternalArea = true;
    }

    /// <summary>
    /// Tries the user-folder file synchronously first and only falls back to the API when that
    /// fails and a session is active; force makes the coroutine skip its own persistent-data read.
    /// </summary>
    public void LoadJSON()
    {
        if (!GetDataFromLocalUser() && MainSystem.login.API.isActiveSession)
        {
            // The frame is captured before the request starts, so the response is judged against
            // any loads accepted while it was in flight.
            int requestFrame = Time.frameCount;
            MainSystem.shared.StartCoroutine(GetDataFromAPI(PortalHandler.instance.GetSketchPrefAPIURL(MainSystem.login.currentUserId.ToString()),
                requestFrame, true));
        }
    }

    // <returns>False if write failed</returns>
    private bool WriteJSON()
    {
        // Returns false when no user folder is known; otherwise the whole jsonText is written to
        // SketchPreference.json in that folder.
        string userPath = MainSystem.login.userPath;
        Debug.LogError(userPath);
        if (userPath == null)
        {
            return false;
        }

        // now write all the text.
        try
        {
            // The false argument makes the writer overwrite the file instead of appending.
            using (System.IO.TextWriter tw = new System.IO.StreamWriter(userPath + "/SketchPreference.json", false))
            {
                tw.Write(jsonText);
            }
        }
        catch (Exception)
        {
            Debug.LogError("Something went wrong on writing the SketchPreference.json");
            return false;
        }

        return true;
    }

    /// <summary>
    /// return true if able to parse the json and populate data
    /// </summary>
    /// <param name="_jsonText"></param>
    /// <returns></returns>
    public bool GetDataFromJSONString(string _jsonText, int requestFrame = -1)
    {
        if (string.IsNullOrEmpty(_jsonText))
        {
            return false;
        }

        // With no frame given, the current frame is used; a supplied frame is decremented, so a
        // result stamped at frame 100 is stored as 99 and is refused if another load already
        // recorded frame 100.
        if (requestFrame < 0)
        {
            requestFrame = Time.frameCount;
        }
        else
            requestFrame--;
        // Loads older than the last accepted one are dropped, so prefsLoadedFrame never decreases.
        if (requestFrame < prefsLoadedFrame)
        {
            return false;
        }

        try
        {
            // State is wiped before parsing, so a failed parse or populate leaves defaults or
            // partly filled data, not the previous preferences.
            this.Clear();
            this.jsonText = _jsonText;
            this.jNode = JSON.Parse(jsonText);
            PopulateData();
            if (isLiveData)
            {
                // Only live instances push their data into AreaPortalData.
                AreaPortalData.InitializeFromUserPreference();
            }
        }
        catch (Exception e)
        {
            Utils.LogError("GetDataFromJSONString() failed: " + e);
            return false;
        }

        // The stamp is recorded only after everything succeeded, so a failed load does not block
        // later ones.
        prefsLoadedFrame = requestFrame;
        return true;
    }


    /// <summary>
    /// return true if able to parse the json and populate data
    /// </summary>
    /// <param name="folder"></param>
    /// <returns></returns>
    public bool GetDataFromJSONFile(string folder)
    {
        if (string.IsNullOrEmpty(folder))
        {
            return false;
        }

        try
        {
            // A missing or unreadable file throws here and is reported as false by the catch
            // below.
            string content = System.IO.File.ReadAllText(folder + "/" + JSON_FILE_NAME);
            return GetDataFromJSONString(content);
        }
        catch (Exception e)
        {
            Utils.LogError("GetDataFromJSONFile() failed: " + e);
            return false;
        }
    }

    /// <summary>
    /// Loads from the persistent data folder; the success result is discarded.
    /// </summary>
    public void GetDataOffline()
    {
        GetDataFromJSONFile(Application.persistentDataPath);
    }

    /// <summary>
    /// Frame stamp of the last accepted load; starting at 0 lets any first load with a frame of 0
    /// or more through.
    /// </summary>
    public int prefsLoadedFrame = 0;

    public IEnumerator GetDataFromAPI(string userAPIURL, int requestFrame, bool force = false)
    {
        // load from file initially.. if available..
        // then request json file from API and reload.

        if (Application.platform != RuntimePlatform.WebGLPlayer && !force)
        {
            // Unless running on WebGL or forced, the local copy is loaded first with the current
            // frame, so settings are available before the download returns.
            GetDataFromJSONFile(Application.persistentDataPath);
        }

        PortalHandler portalHandler = PortalHandler.instance;
        // In portal mode the passed URL is replaced; the loop waits until the portal user has
        // arrived before building the URL with "-1" as the user argument.
        if (portalHandler != null && portalHandler.IsPortal)
        {
            while (!portalHandler.HasReceivedPortalUser)
            {
                // Yields one frame per check, so the wait never blocks the main thread.
                yield return null;
            }

            userAPIURL = portalHandler.GetSketchPrefAPIURL("-1");
        }

        UnityWebRequest request = UnityWebRequest.Get(userAPIURL);

        yield return request.SendWebRequest();
        
        // A failed request is only logged, and whatever preferences are already loaded stay in
        // place.
        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            // The downloaded text still passes the frame check and can be refused if a newer load
            // was accepted meanwhile.
            GetDataFromJSONString(request.downloadHandler.text, requestFrame);
            Debug.Log("Success Download JSON ");
        }
        // The request is disposed on both the success and the error path.
        request.Dispose();
    }

    /// <summary>
    /// Returns false when no user folder is known or when reading or parsing its preference file
    /// fails.
    /// </summary>
    public bool GetDataFromLocalUser()
    {
        string userFolder = MainSystem.login.userPath;
        if (userFolder == null)
        {
            return false;
        }

        return GetDataFromJSONFile(userFolder);
    }

    /// <summary>
    /// Same download-and-apply flow as GetDataFromAPI, but from a fixed address, with no local
    /// preload and no portal wait.
    /// </summary>
    public IEnumerator GetDataOnline(int requestFrame)
    {
        string URL = "https://docs.google.com/document/u/1/export?format=txt&id=<DOCUMENT_ID>&token=<ACCESS_TOKEN>&ouid=<OWNER_ID>";
        UnityWebRequest request = UnityWebRequest.Get(URL);

        yield return request.SendWebRequest();

        if (request.isNetworkError || request.isHttpError)
        {
            Debug.Log(request.error);
        }
        else
        {
            GetDataFromJSONString(request.downloadHandler.text, requestFrame);
            Debug.Log("Success Download");
        }
        request.Dispose();
    }

    /// <summary>
    /// Empty or null input gives null; a known name is translated, for example "Brick 1" to "Wall -
    /// Bricks"; any other name, such as "Stone", is returned unchanged.
    /// </summary>
    public static string MapMaterial(string jsonMaterial)
    {
        if (string.IsNullOrEmpty(jsonMaterial))
        {
            return null;
        }

        if (materialMap.TryGetValue(jsonMaterial, out var outputMaterial))
        {
            return outputMaterial;
        }

        return jsonMaterial;
    }

    /// <summary>
    /// Global settings come first; measurement types must be built before area types because
    /// GetAreaTypes resolves each area's measurement through FindMeasurementType.
    /// </summary>
    void PopulateData()
    {
        GetGlobalSetting();

        // !! sequence is important. Fill fill mas use measurement
        measurementTypes = GetMeasurementTypes();
        roomTypes = GetRoomTypes();
        areaTypes = GetAreaTypes();

        floorNames = GetFloorNames();
        layerTypes = GetLayerTypes();
        logos = GetLogosAndWatermark();
        sketchNotes = GetSketchNotes();
    }

    /// <summary>
    /// Entries whose LayerName reads as null are skipped; every other entry becomes a LayerPref.
    /// </summary>
    LayerPref[] GetLayerTypes()
    {
        List<LayerPref> layers = new List<LayerPref>();
        if (jNode != null)
        {
            JSONNode layerNames = jNode["LayerNames"];
            int length = layerNames.Count;
            for (int i = 0; i < length; i++)
            {
                if (!layerNames[i]["LayerName"].IsNull)
                    layers.Add(new LayerPref(layerNames[i]));
            }
        }

        return layers.ToArray();
    }

    /// <summary>
    /// Accepts either the "GlobalSetting" or the "GlobalSettings" key, and only when it holds
    /// exactly one element; otherwise every value keeps the default set by Clear.
    /// </summary>
    void GetGlobalSetting()
    {
        if (jNode == null)
        {
            return;
        }

        JSONNode data = jNode["GlobalSetting"];
        // Temp fix: Old prefs format has another name for the setting
        if (data == null)
        {
            data = jNode["GlobalSettings"];
        }

        if (data == null || data.Count != 1)
        {
            return;
        }

        data = data[0];
        this.lowHeadHeightDistance = data["LowHeadHeightDistance"].AsFloat;
        this.unusableAreaThreshold = data["UnusableAreaThreshold"].AsFloat;
        // A missing UnusableAreaThreshold reads as 0 through AsFloat, so zero or negative values
        // fall back to DistanceAdopted.
        if (this.unusableAreaThreshold <= 0 )
        {
            this.unusableAreaThreshold = data["DistanceAdopted"].AsFloat;
        }
        this.defaultFloorMaterial = MapMaterial(data["FloorMaterial"]);

        // Each colour overwrites its default only when a non-empty hex string is present, so
        // absent colours stay white.
        string hexColor;
        hexColor = data["FloorMaterialColour"];
        if (!string.IsNullOrEmpty(hexColor))
        {
            this.defaultFloorMaterialColor = ColorConverterUtils.HexToColor(hexColor);
        }

        this.defaultCeilingMaterial = MapMaterial(data["CeilingMaterial"]);
        hexColor = data["CeilingMaterialColour"];
        if (!string.IsNullOrEmpty(hexColor))
        {
            this.defaultCeilingMaterialColor = ColorConverterUtils.HexToColor(hexColor);
        }

        this.defaultInteriorWallMaterial = MapMaterial(data["InteriorWallMaterial"]);
        hexColor = data["InteriorWallMaterialColour"];
        if (!string.IsNullOrEmpty(hexColor))
        {
            this.defaultInteriorWallColor = ColorConverterUtils.HexToColor(hexColor);
        }

        this.defaultExteriorWallMaterial = MapMaterial(data["ExteriorWallMaterial"]);
        hexColor = data["ExteriorWallMaterialColour"];
        if (!string.IsNullOrEmpty(hexColor))
        {
            this.defaultExteriorWallColor = ColorConverterUtils.HexToColor(hexColor);
        }

        hexColor = data["WallLineColour"];
        if (!string.IsNullOrEmpty(hexColor))
        {
            this.defaultWallLineColour = ColorConverterUtils.HexToColor(hexColor);
        }

        // Only the exact, case-sensitive "Yes" gives true, so "yes" or "No" give false, while a
        // missing value leaves the default true from Clear.
        string showNorthpoint = data["NorthpointCompass"];
        if (!string.IsNullOrEmpty(showNorthpoint))
        {
            this.showNorthpointCompass = showNorthpoint.Equals("Yes");
        }

        string showFloorNames = data["FloorNames"];
        if (!string.IsNullOrEmpty(showFloorNames))
        {
            this.showFloorNames = showFloorNames.Equals("Yes");
        }

        string showNetInternalArea = data["NetInternalArea"];
        if (!string.IsNullOrEmpty(showNetInternalArea))
        {
            this.showNetInternalArea = showNetInternalArea.Equals("Yes");
        }

        string showGrossExternalArea = data["GrossExternalArea"];
        if (!string.IsNullOrEmpty(showGrossExternalArea))
        {
            this.showGrossExternalArea = showGrossExternalArea.Equals("Yes");
        }

        string showGrossInternalArea = data["GrossInternalArea"];
        if (!string.IsNullOrEmpty(showGrossInternalArea))
        {
            this.showGrossInternalArea = showGrossInternalArea.Equals("Yes");
        }

        // SyncSettings follows the same rule as the show flags: missing keeps syncing on, and any
        // value other than "Yes" turns it off.
        string syncSettings = data["SyncSettings"];
        if (!string.IsNullOrEmpty(syncSettings))
        {
            this.enableSyncing = syncSettings.Equals("Yes");
        }
    }
    /// <summary>
    /// Each entry is only wrapped here; RoomType reads its fields later, on each property access.
    /// </summary>
    RoomType[] GetRoomTypes()
    {
        List<RoomType> roomTypes = new List<RoomType>();
        if (jNode != null)
        {
            JSONNode roomNames = jNode["RoomTypes"];
            int length = roomNames.Count;
            for (int i = 0; i < length; i++)
            {
                roomTypes.Add(new RoomType(roomNames[i]));
            }
        }

        return roomTypes.ToArray();
    }

    /// <summary>
    /// For each entry the measurement type is looked up by name, a fill is set only when FillColour
    /// is given (with FillShading), and the line colour defaults to black when absent.
    /// </summary>
    AreaTypePrefs[] GetAreaTypes()
    {
        List<AreaTypePrefs> areaTypes = new List<AreaTypePrefs>();
        if (jNode != null)
        {
            JSONNode areaNames = jNode["AreaNames"];
            int length = areaNames.Count;
            for (int i = 0; i < length; i++)
            {
                AreaTypePrefs prefs = new AreaTypePrefs(areaNames[i]);
                string measurement = prefs.GetValue("MeasurementType");
                MeasurementType type = FindMeasurementType(measurement);
                prefs.measurement = type;

                // An unknown measurement name leaves prefs.measurement null and the model's
                // measurementType untouched.
                if (type != null)
                {
                    prefs.model.measurementType = type.data;
                }

                string hexColour = prefs.GetValue("FillColour");
                if (!string.IsNullOrEmpty(hexColour))
                {
                    prefs.model.SetFill(ColorConverterUtils.HexToColor(hexColour), prefs.GetValue("FillShading"));
                }

                hexColour = prefs.GetValue("LineColour");
                if (string.IsNullOrEmpty(hexColour))
                {
                    hexColour = "#000000";
                }
                prefs.model.SetLineColor(ColorConverterUtils.HexToColor(hexColour));

                areaTypes.Add(prefs);
            }
        }


        return areaTypes.ToArray();
    }

    /// <summary>
    /// Linear search that returns the first type whose name matches through Utils.StrSame, or null;
    /// it depends on measurementTypes already being filled.
    /// </summary>
    public MeasurementType FindMeasurementType(string name)
    {
        foreach (MeasurementType m in measurementTypes)
        {
            if (Utils.StrSame(m.data.name, name))
            {
                return m;
            }
        }

        return null;
    }

    /// <summary>
    /// One MeasurementType per entry under "MeasurementTypes", each converted immediately by its
    /// constructor.
    /// </summary>
    MeasurementType[] GetMeasurementTypes()
    {
        List<MeasurementType> measurementTypes = new List<MeasurementType>();
        if (jNode != null)
        {
            JSONNode measurements = jNode["MeasurementTypes"];
            int length = measurements.Count;
            for (int i = 0; i < length; i++)
            {
                measurementTypes.Add(new MeasurementType(measurements[i]));
            }
        }

        return measurementTypes.ToArray();
    }

    FloorName[] GetFloorNames()
    {
        List<FloorName> floorNames = new List<FloorName>();
        if (jNode != null)
        {
            JSONNode floors = jNode["FloorNames"];
            int length = floors.Count;
            for (int i = 0; i < length; i++)
            {
                floorNames.Add(new FloorName(floors[i]));
            }
        }

        // Sorted by OrderOfCreation ascending; OrderBy is stable, so floors with the same index
        // keep their JSON order.
        return floorNames.OrderBy(x => x.index).ToArray();
    }

    /// <summary>
    /// Wraps each "ImagesAndWatermarks" entry; images are decoded only when first requested.
    /// </summary>
    LogosAndWatermark[] GetLogosAndWatermark()
    {
        List<LogosAndWatermark> logos = new List<LogosAndWatermark>();
        if (jNode != null)
        {
            JSONNode data = jNode["ImagesAndWatermarks"];
            int length = data.Count;
            for (int i = 0; i < length; i++)
            {
                logos.Add(new LogosAndWatermark(data[i]));
            }
        }

        return logos.ToArray();
    }

    /// <summary>
    /// Wraps each "Notes" entry without reading it.
    /// </summary>
    SketchNote[] GetSketchNotes()
    {
        List<SketchNote> notes = new List<SketchNote>();
        if (jNode != null)
        {
            JSONNode data = jNode["Notes"];
            int length = data.Count;
            for (int i = 0; i < length; i++)
            {
                notes.Add(new SketchNote(data[i]));
            }
        }

        return notes.ToArray();
    }
}

/// <summary>
/// Wraps one area entry and builds its AreaType model at once; the name comes from AreaName,
/// falling back to Name.
/// </summary>
public class AreaTypePrefs
{
    private JSONNode _jNode;
    public Walkthrough2D.AreaModule.AreaType model;
    public MeasurementType measurement;

    public AreaTypePrefs(JSONNode jNode)
    {
        this._jNode = jNode;
        this.model = new Walkthrough2D.AreaModule.AreaType();
        this.model.areaName = GetValue("AreaName");
        if (this.model.areaName == null)
        {
            this.model.areaName = GetValue("Name");
        }

        // AsInt turns a missing or non-numeric value into 0.
        this.model.conflictIndex = jNode["ConflictIndexforWalls"].AsInt;
    }

    /// <summary>
    /// Raw string lookup on the entry, used by UserPreference to read measurement and colour keys.
    /// </summary>
    public string GetValue(string key)
    {
        return _jNode[key];
    }
}

/// <summary>
/// Reads one layer entry: its display name plus the set of area names that root it.
/// </summary>
public class LayerPref
{
    ///<summary>
    /// JSONNode in the json file
    /// </summary>
    JSONNode layerJSONode;

    ///<summary>
    /// The name of the Layer
    /// </summary>
    public string layerName { get; private set; }

    ///<summary>
    /// Names of the areas that are root of the layers
    /// </summary>
    public HashSet<string> areaNames { get; private set; }

    public LayerPref(JSONNode jNode)
    {
        layerJSONode = jNode;
        areaNames = new HashSet<string>();

        // Setting default name !V Important
        layerName = "Unnamed Layer";

        // A null node yields the default name and an empty area set rather than an exception.
        if (layerJSONode == null)
        {
            Utils.LogError("Unable to recognize layer names");
            return;
        }

        // assigning basic values !V Important
        JSONNode areaNodes = layerJSONode["AreaName"];
        // Duplicates in AreaName collapse because areaNames is a set.
        for (int i = 0; i < areaNodes.Count; i++)
        {
            areaNames.Add(areaNodes[i]);
        }

        layerName = layerJSONode["LayerName"];
    }
}

/// <summary>
/// Copies a measurement entry eagerly into the module's MeasurementType, converting each perimeter
/// and inclusion field with GetSideType or GetIncludeType.
/// </summary>
public class MeasurementType
{
    private JSONNode _jNode;
    public Walkthrough2D.AreaModule.MeasurementType data;

    public MeasurementType(JSONNode jNode)
    {
        this._jNode = jNode;
        this.data = new Walkthrough2D.AreaModule.MeasurementType();

        // TypeName is preferred, with Name as the fallback key.
        this.data.name = GetValue("TypeName");
        if (this.data.name == null)
        {
            this.data.name = GetValue("Name");
        }

        this.data.perimeterWalls = GetValue("PerimeterWalls").GetSideType();
        this.data.includedWalls = GetValue("IncludedWalls").GetIncludeType();

        this.data.perimeterDoors = GetValue("PerimeterDoors").GetSideType();
        this.data.includedDoors = GetValue("IncludedDoors").GetIncludeType();

        this.data.perimeterWindows = GetValue("PerimeterWindows").GetSideType();
        this.data.includedWindow = GetValue("IncludedWindows").GetIncludeType();

        this.data.lowHeadHeight = GetValue("LowHeadHeight").GetIncludeType();
        this.data.columns = GetValue("Columns").GetIncludeType();
        this.data.stairs = GetValue("Stairs").GetIncludeType();
    }

    public string GetValue(string key)
    {
        return _jNode[key];
    }
}

/// <summary>
/// Holds one room-type entry and recomputes every property from the node on each access; nothing is
/// cached.
/// </summary>
public class RoomType
{
    private JSONNode _jNode;

    public string name
    {
        get
        {

            string name = _jNode["RoomTypeName"];
            if (name == null)
            {
                name = _jNode["Name"];
            }
            return name;
        }
    }

    /// <summary>
    /// Returns the length of the longest RoomNames entry found anywhere in roomName, ignoring case,
    /// or 0 when none match; for "Master Bedroom" with names "Bed" and "Bedroom" the result is 7.
    /// </summary>
    public int GetRoomNameMatchLength(string roomName)
    {
        JSONArray names = _jNode["RoomNames"].AsArray;
        if (names == null)
        {
            return 0;
        }

        int largestLength = 0;
        for (int i = 0; i < names.Count; i++)
        {
            string name = names[i] ;
            int index = roomName.IndexOf(name, StringComparison.OrdinalIgnoreCase);
            if (index >= 0 && name.Length > largestLength)
            {
                largestLength = name.Length;
            }
        }

        return largestLength;
    }

    /// <summary>
    /// A single string value gives a one-element array, an array value is copied in order
    /// (replacing that result), and neither gives an empty array.
    /// </summary>
    public string[] areaNames
    {
        get
        {
            string[] names = new string[0];
            JSONNode singleNode = _jNode["AreaName"];
            if (singleNode != null && !singleNode.IsArray)
            {
                names = new string[1] { singleNode };
            }

            JSONArray areaArrayNode = _jNode["AreaName"].AsArray;
            if (areaArrayNode != null)
            {
                int length = areaArrayNode.Count;
                names = new string[length];
                for (int i = 0; i < length; i++)
                {
                    names[i] = areaArrayNode[i];
                }
            }

            return names;
        }
    }

    /// <summary>
    /// Copies the RoomNames array into a new string array on each call.
    /// </summary>
    public string[] roomNames
    {
        get
        {
            List<string> names = new List<string>();
            JSONArray roomNodes = _jNode["RoomNames"].AsArray;
            for (int i = 0; i < roomNodes.Count; i++)
            {
                names.Add(roomNodes[i]);
            }

            return names.ToArray();
        }
    }

    public bool isOutdoor
    {
        get
        {
            // True only for the exact string "Yes".
            return _jNode["IsOutdoor"] == "Yes";
        }
    }

    public bool showDimensionArrows
    {
        get
        {
            return _jNode["DimensionsArrows"] == "Yes";
        }
    }

    /// <summary>
    /// When HasCeiling is absent the answer follows isOutdoor: outdoor rooms get no ceiling and all
    /// others do; when present only "Yes" counts.
    /// </summary>
    public bool hasCeiling
    {
        get
        {
            string hasCeilingData = _jNode["HasCeiling"];
            if (hasCeilingData == null)
            {
                if (isOutdoor)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return hasCeilingData == "Yes";
        }
    }

    /// <summary>
    /// Missing thickness falls back to the camera's inner wall thickness in base units; a given
    /// value is parsed with the invariant culture, so "0.1" reads the same in every locale.
    /// </summary>
    public float wallThickness
    {
        get
        {
            string thickness = _jNode["WallThickness"];
            if (thickness == null)
            {
                return CameraController.self.settings.innerWallThickness.GetBaseUnitValue();
            }
            else
            {
                return float.Parse(thickness, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Missing height falls back to 2.4; parsing uses the invariant culture as for thickness.
    /// </summary>
    public float wallHeight
    {
        get
        {
            string height = _jNode["WallHeight"];
            if (height == null)
            {
                return 2.4f;
            }
            else
            {
                return float.Parse(height, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>
    /// Missing or empty RoomColour gives white.
    /// </summary>
    public Color roomColor
    {
        get
        {
            string hexColor = _jNode["RoomColour"];
            if (!string.IsNullOrEmpty(hexColor))
            {
                return ColorConverterUtils.HexToColor(hexColor);
            }

            return Color.white;
        }
    }

    /// <summary>
    /// A room-level material wins after mapping; otherwise the global default from
    /// MainSystem.userPrefs is used, whichever instance that is.
    /// </summary>
    public string floorMaterial
    {
        get
        {
            string material = UserPreference.MapMaterial(_jNode["FloorMaterial"]);
            if (!string.IsNullOrEmpty(material))
            {
                return material;
            }
            return MainSystem.userPrefs.defaultFloorMaterial;
        }
    }

    /// <summary>
    /// Falls back to the global floor colour, which is white unless the global settings set one.
    /// </summary>
    public Color floorMaterialColor
    {
        get
        {
            string hexColor = _jNode["FloorMaterialColour"];
            if (!string.IsNullOrEmpty(hexColor))
            {
                return ColorConverterUtils.HexToColor(hexColor);
            }

            return MainSystem.userPrefs.defaultFloorMaterialColor;
        }
    }

    public string ceilingMaterial
    {
        get
        {
            string material = UserPreference.MapMaterial(_jNode["CeilingMaterial"]);
            if (!string.IsNullOrEmpty(material))
            {
                return material;
            }
            return MainSystem.userPrefs.defaultCeilingMaterial;
        }
    }

    public Color ceilingMaterialColor
    {
        get
        {
            string hexColor = _jNode["CeilingMaterialColour"];
            if (!string.IsNullOrEmpty(hexColor))
            {
                return ColorConverterUtils.HexToColor(hexColor);
            }

            return MainSystem.userPrefs.defaultCeilingMaterialColor;
        }
    }

    /// <summary>
    /// Rooms have one wall material, and it falls back to the interior wall default.
    /// </summary>
    public string wallMaterial
    {
        get
        {
            string material = UserPreference.MapMaterial(_jNode["WallMaterial"]);
            if (!string.IsNullOrEmpty(material))
            {
                return material;
            }
            return MainSystem.userPrefs.defaultInteriorWallMaterial;
        }
    }

    public Color wallMaterialColor
    {
        get
        {
            string hexColor = _jNode["WallMaterialColour"];
            if (!string.IsNullOrEmpty(hexColor))
            {
                return ColorConverterUtils.HexToColor(hexColor);
            }

            return MainSystem.userPrefs.defaultInteriorWallColor;
        }
    }

    public RoomType(JSONNode node)
    {
        this._jNode = node;
    }

    public string GetValue(string key)
    {
        return _jNode[key];
    }
}

/// <summary>
/// Wraps one floor entry; index comes from OrderOfCreation and is what GetFloorNames sorts by.
/// </summary>
public class FloorName
{
    private JSONNode _jNode;

    public string name
    {
        get
        {
            return _jNode["FloorName"];
        }
    }

    public int index
    {
        get
        {
            return _jNode["OrderOfCreation"] ;
        }
    }

    public FloorName(JSONNode node)
    {
        this._jNode = node;
    }

    public string GetValue(string key)
    {
        return _jNode[key];
    }
}

/// <summary>
/// Wraps one image entry and decodes its base64 image into a texture on first use.
/// </summary>
public class LogosAndWatermark
{
    private JSONNode _jNode;

    public string type
    {
        get
        {
            return _jNode["Type"];
        }
    }

    public string imageData
    {
        get
        {
            return _jNode["ImageData"];
        }
    }

    public string fileName
    {
        get
        {
            return _jNode["Filename"];
        }
    }

    Texture2D _imageFile;

    /// <summary>
    /// A decoded texture is cached, but a failed decode returns null, which is not cached, so the
    /// next access tries again.
    /// </summary>
    public Texture2D imageFile
    {
        get
        {
            if (_imageFile != null)
            {
                return _imageFile;
            }

            return _imageFile = GetImage();
        }
    }

    public LogosAndWatermark(JSONNode node)
    {
        this._jNode = node;
    }

    public string GetValue(string key)
    {
        return _jNode[key];
    }

    /// <summary>
    /// Forces a decode, so calling it on every entry decodes every image.
    /// </summary>
    public bool IsValidData()
    {
        return imageFile != null;
    }

    public Texture2D GetImage()
    {
        try
        {
            string base64ImageString = imageData;
            // Drops everything up to the first comma, such as a data-URI prefix; with no comma
            // IndexOf gives -1, so nothing is removed.
            base64ImageString = base64ImageString.Remove(0, base64ImageString.IndexOf(',') + 1);

            byte[] textureBytes = Convert.FromBase64String(base64ImageString);
            // The 1x1 size is a placeholder, because LoadImage resizes the texture to the decoded
            // image.
            Texture2D texture = new Texture2D(1, 1);
            texture.LoadImage(textureBytes);
            texture.Apply();
            return texture;
        }
        catch (Exception e)
        {
            // Bad base64, null image data or any other failure is logged and ends with null.
            Debug.LogError("Error in converting base64 string to an image. Error: " + e);
        }

        return null;
    }
}

/// <summary>
/// Wraps one note group; its colours are returned as the raw strings from the JSON.
/// </summary>
public class SketchNote
{
    private JSONNode _jNode;

    public string type
    {
        get
        {
            return _jNode["NoteType"];
        }
    }

    public string bgColor
    {
        get
        {
            return _jNode["BackgroundColour"];
        }
    }

    public string textColour
    {
        get
        {
            return _jNode["TextColour"];
        }
    }

    public string[] notes
    {
        get
        {
            List<string> texts = new List<string>();
            JSONArray noteNodes = _jNode["Notes"].AsArray;
            for (int i = 0; i < noteNodes.Count; i++)
            {
                texts.Add(noteNodes[i]);
            }

            return texts.ToArray();
        }
    }

    public SketchNote(JSONNode node)
    {
        this._jNode = node;
    }

    public string GetValue(string key)
    {
        return _jNode[key];
    }
}
/// <summary>
/// Plain key, type and value triple; CreateInstance only fills the three fields.
/// </summary>
[Serializable]
public struct VariableMetaData
{
    public string key;
    public VAR_TYPE type;
    public object value;

    public static VariableMetaData CreateInstance(string key, VAR_TYPE type, object value)
    {
        return new VariableMetaData { key = key, type = type, value = value };
    }
}
