/*
 * Builds sketch notes from prefabs loaded out of Resources and wires up their buttons. Create and
 * CreatePortal each make a BaseEntity with a NoteReferences component and instantiate a prefab.
 * They colour and size its text and background panel by fixed child indices, put it under a parent
 * that goes under the structure's sketch notes holder, and hook up delete, copy and edit handlers.
 * The copy handlers build a new SketchNoteObject, pass it to CreateNotes, and register the result
 * in SetBaseStructure and the CameraController list. The instance methods place, scale and rotate
 * the parent object, so they need Create to have set gameObject and w2DStructure first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Walkthrough2D;
using Walkthrough2D.Sketch;
using UnityEngine.UI;
using TMPro;

public class NoteReferences : BaseComponent
{
    
    public static string name = "NoteObject";

    /// <summary>
    /// Holds the parent object, not the instantiated prefab, so SetPosition, SetScale, UpdateAngle
    /// and SetActive all act on the parent and through it on the prefab below it.
    /// </summary>
    public GameObject gameObject;
    W2DStructure w2DStructure;
    /// <summary>
    /// Stored by SetScale and reapplied by UpdateTransform, so a later UpdateTransform reuses the
    /// last scale given.
    /// </summary>
    public float scale { get; private set; }
    public float angle { get; private set; }
    /// <summary>
    /// SetScreenPosition stores this as a ratio of the screen, while SetRatioPosition takes a value
    /// that is already a ratio.
    /// </summary>
    public Vector2 screenPosition { get; private set; }
    public bool isWidgetsShown = true;
    public bool isMovable = true;
    /// <summary>
    /// Both static fields are shared by every instance: each Create or CreatePortal call overwrites
    /// them, so they point at the parent and prefab of the most recently built note.
    /// </summary>
    public static GameObject deleteGameobject;
    public static GameObject followGameObject;
    /// <summary>
    /// UpdateTransform forces this y value on the parent and keeps its x and z.
    /// </summary>
    public static float HEIGHT_OFFSET = 1f;
    /// <summary>
    /// Create and CreatePortal do not assign this, because their local mr variables shadow it.
    /// </summary>
    public static MeshRenderer mr;
    public bool isMoving = false;
    internal SketchNoteObject sketchNoteObj;
    public static TextMeshPro noteDescription;
    public static Transform notePanelTransform;

    // Prefab generation
    public static NoteReferences Create(
	   W2DStructure structure,
	   GameObject notePrefabObj,
	   GameObject parent,
	   Transform dragTransform,
	   string name,
	   string description,
	   bool position,
	   bool deleteCustomNote,
	   string textColour,
	   string backgroundColor,
	   SketchNoteObject sketchNoteObject
    ) {
	   BaseEntity b = BaseEntity.Create();
	   NoteReferences noteMB = b.AddComponent<NoteReferences>();
	   b.cached.noteReferences = noteMB;
	   noteMB.w2DStructure = structure;
	   
	   // Step 1: Load the parent prefab
	   notePrefabObj = (GameObject)GameObject.Instantiate(Resources.Load("UI/RoomNotePrefab1", typeof(GameObject)));
	   
	   notePrefabObj.layer = LayerMask.NameToLayer("Sketch");
	   var bgMaterial = notePrefabObj.GetComponent<Renderer>().material;
	   bgMaterial.SetColor("_Color", new Color(191, 191, 191, 0));
	   
	   var mr = notePrefabObj.GetComponent<MeshRenderer>();
	   CreateNotes.SetMeshRenderer(mr);
	   
	   // Set custom note background and text colors
	   Transform parentTransform = notePrefabObj.transform.GetChild(0);
	   // The width of the text rectangle sets the panel's x scale below; for example, a
	   // sizeDelta.x of 20 gives a panel scale of (20, 3, 1).
	   Vector2 textSizeDelta = parentTransform.GetComponent<RectTransform>().sizeDelta;
	   
	   // This relies on the prefab hierarchy: child 0 is the text, child 2 holds the background
	   // panel, and child 3 is the canvas with the buttons.
	   Transform noteTextPanel = notePrefabObj.transform.GetChild(2).GetChild(0).GetComponent<Transform>();
	   noteTextPanel.localScale = new Vector3(textSizeDelta.x , 3, 1);
	   
	   Color color;
	   ColorUtility.TryParseHtmlString(textColour, out color);
	   parentTransform.GetComponent<TextMeshPro>().color = color;
	   
	   Color noteBackgroundColor;
	   ColorUtility.TryParseHtmlString(backgroundColor, out noteBackgroundColor);
	   // Here the background colour goes on child 2's own renderer, while CreatePortal colours the
	   // first child of child 2.
	   var bgPanelRenderer = notePrefabObj.transform.GetChild(2).GetComponent<Renderer>();
	   bgPanelRenderer.material.SetColor("_Color", noteBackgroundColor);
	   
	   // Step 2**: Attach canvas to child 3(CustomNote InputField), hierarchy => Portal 1/2/3 prefab (i.e most parent gameobject)
	   Canvas noteCanvas = notePrefabObj.transform.GetChild(3).GetComponent<Canvas>();
	   // The world-space canvas needs the structure's camera so that its buttons receive pointer
	   // events.
	   noteCanvas.worldCamera = structure.camera.unityCamera;
	   
	   // Step 3: Assign the notes text 
	   TextMeshPro tmp = parentTransform.GetComponent<TextMeshPro>();
	   tmp.text = description;

	   // Step 4**: Visible Portal 1/2/3 prefab
	   b.cached.visible = b.AddComponent<VisibleComponent>();
	   b.cached.visible.SetVisible(mr);
	   // The parent goes under the holder, and the prefab then goes under the parent, so moving or
	   // scaling the parent carries the prefab with it.
	   b.core.SetCore(parent);

	   // Step 5**: Set the parent gameobject as child of all notes
	   parent.transform.SetParent(structure.sketchNotesHolder.transform);
	   
	   // Step 6**: Child gameobject to parent gameobject, will contain collider for the custom notes
	   notePrefabObj.transform.SetParent(parent.transform);
	   
	   // Step 6: Attach drag script to child dragTransform gameobject
	   if(dragTransform != null) dragTransform.gameObject.AddComponent<Drag>().SetNoteParent(parent);
	   
	   noteMB.gameObject = parent;
	   deleteGameobject = parent;
	   followGameObject = notePrefabObj;
	   
	   // Set the Gameobject position when selected from listview
	   if (position == true)
	   {
		   // This overrides any earlier placement with the fixed point x = -3, y = 0, z = 1.
		   parent.transform.position = new Vector3(-3, 0, 1);
	   }
	   
	   if (deleteCustomNote == true)
	   {
		   // The true argument includes inactive children, so a hidden DeleteButton is still
		   // found; each match is hidden and given a handler that drops the sketch note and
		   // destroys this prefab instance.
		   foreach (Transform item in notePrefabObj.GetComponentsInChildren<Transform>(true))
		   {
			   if (item.name == "DeleteButton")
			   {
				   item.gameObject.SetActive(false);
				   item.gameObject.GetComponent<Button>().onClick.AddListener(() =>
				   {
					   DeletePortalNote(notePrefabObj, sketchNoteObject);
				   });
			   }
		   }
	   }
	   
	   // Child 0 of the canvas is the copy button. Its handler captures tmp and reads tmp.text
	   // when clicked, so the copy gets the text as edited at that moment.
	   APEXButton copyNote = noteCanvas.transform.GetChild(0).GetComponent<APEXButton>();
	   copyNote.onClick.AddListener(() =>
	   {
		   CopyNote(copyNote, tmp);
	   });
	   
	   // Child 3 of the canvas opens the inline text editor for this note.
	   noteCanvas.transform.GetChild(3).GetComponent<APEXButton>().onClick.AddListener(() =>
	   {
		   CustomNotesInputField(noteCanvas, notePrefabObj, sketchNoteObject);
	   });

	   // Temporary disable the collider for fixed notes else prompt "ERROR: Only one Listbox is allowed between BeginListBox and EndListBox"
	   GameObject.Destroy(notePrefabObj.GetComponent<Collider>());
	   
	   return noteMB;
    }
   
    /// <summary>
    /// Follows the same build steps as Create, but loads a different prefab, sets text and colour
    /// before sizing the panel, and colours the first child of child 2. Its copy button rebuilds a
    /// portal note from the arguments captured here.
    /// </summary>
    public static NoteReferences CreatePortal(
	   W2DStructure structure, GameObject notePrefabObj, GameObject parent, string name, Transform dragTransform, 
	   string portalNotes, string noteType, string textColor, string backgroundColor, SketchNoteObject sketchNoteObject, 
	   bool position, bool deletePortalNote)
    {
	   BaseEntity b = BaseEntity.Create();
	   NoteReferences noteMB = b.AddComponent<NoteReferences>();
	   b.cached.noteReferences = noteMB;
	   noteMB.w2DStructure = structure;
	   
	   // Step 1: Load the parent prefab
	   notePrefabObj = (GameObject)GameObject.Instantiate(Resources.Load("UI/RoomNotePrefab3", typeof(GameObject)));
	   
	   notePrefabObj.layer = LayerMask.NameToLayer("Sketch");
	   var bgMaterial = notePrefabObj.GetComponent<Renderer>().material;
	   // White at zero alpha.
	   bgMaterial.SetColor("_Color", new Color32(255, 255, 255, 0));
	   
	   var mr = notePrefabObj.GetComponent<MeshRenderer>();
	   CreateNotes.SetMeshRenderer(mr);
	   
	   // Set custom note background and text colors
	   TextMeshPro tmp = notePrefabObj.transform.GetChild(0).GetComponent<TextMeshPro>();
	   
	   Color color;
	   ColorUtility.TryParseHtmlString(textColor, out color);
	   
	   // Step 3: Assign the notes text
	   tmp.text = portalNotes;
	   tmp.color = color;
	   
	   Vector2 textSizeDelta = notePrefabObj.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta;
	   
	   // Adjust panel to text width
	   Transform noteTextPanel = notePrefabObj.transform.GetChild(2).GetChild(0).GetComponent<Transform>();
	   noteTextPanel.localScale = new Vector3(textSizeDelta.x , 3, 1);
	   
	   // Set background and text color to panel
	   Color noteBackgroundColor;
	   ColorUtility.TryParseHtmlString(backgroundColor, out noteBackgroundColor);
	   var bgPanelRenderer = notePrefabObj.transform.GetChild(2).GetChild(0).GetComponent<Renderer>();
	   bgPanelRenderer.material.SetColor("_Color", noteBackgroundColor);
	   
	   // Step 2**: Attach canvas to child 3(CustomNote InputField), hierarchy => Portal 1/2/3 prefab (i.e most parent gameobject)
	   Canvas noteCanvas = notePrefabObj.transform.GetChild(3).GetComponent<Canvas>();
	   noteCanvas.worldCamera = structure.camera.unityCamera;
	   
	   // Step 6: Attach drag script to child dragTransform gameobject
	   if(dragTransform != null) dragTransform.gameObject.AddComponent<Drag>().SetNoteParent(parent); 
	   
	   // Step 4**: Visible Portal 1/2/3 prefab
	   b.cached.visible = b.AddComponent<VisibleComponent>();
	   b.cached.visible.SetVisible(mr);

	   // Step 5**: Set the parent gameobject as child of all notes
	   b.core.SetCore(parent);
	   parent.transform.SetParent(structure.sketchNotesHolder.transform);
	   notePrefabObj.transform.SetParent(parent.transform);
	   
	   noteMB.gameObject = parent;
	   deleteGameobject = parent;
	   followGameObject = notePrefabObj;
	   
	   // Set the Gameobject position when selected from listview
	   if (position == true)
	   {
		   parent.transform.position = new Vector3(-3, 0, 1);
	   }
	   
	   if (deletePortalNote == true)
	   {
		   foreach (Transform item in notePrefabObj.GetComponentsInChildren<Transform>(true))
		   {
			   if (item.name == "DeleteButton")
			   {
				   item.gameObject.SetActive(false);
				   item.gameObject.GetComponent<Button>().onClick.AddListener(() =>
				   {
					   DeletePortalNote(notePrefabObj, sketchNoteObject);
				   });
			   }
		   }	   
	   }

	   noteCanvas.transform.GetChild(0).GetComponent<APEXButton>().onClick.AddListener(() =>
	   {
		   // The captured portalNotes, colours and noteType are reused, not the text shown on the
		   // note when the button is clicked.
		   CopyNotePortal(dragTransform, portalNotes, textColor, backgroundColor, noteType);
	   });
	   
	   GameObject.Destroy(notePrefabObj.GetComponent<Collider>());
	   
	   return noteMB;
    }
    
     /// <summary>
     /// Destroys the prefab instance, not its parent, so the parent object stays under the notes
     /// holder; the sketch note is removed from the camera controller's list first.
     /// </summary>
     private static void DeletePortalNote(GameObject noteGameObject, SketchNoteObject sketchNoteObject)
     {
	   CameraController.self.sketchNoteObjects.Remove(sketchNoteObject);
	   GameObject.Destroy(noteGameObject);
     }
    
    /// <summary>
    /// Makes a new custom note with the source text and default colours, registers it in
    /// SetBaseStructure and the camera controller list, and hides the source note's copy button.
    /// </summary>
    private static void CopyNote(APEXButton copyButton, TextMeshPro tmp)
    {
	   NoteReferences noteRef;
	   String customNoteName = "New Note";
	   Transform transNewNote = null;
	   GameObject newGO = null;
	   
	   // The name takes the shared counter, which then advances; a counter of 4 gives "New Note4"
	   // and leaves the counter at 5.
	   customNoteName = customNoteName + Toolbar.RoomNoteObjectListener.noteIncrement; 
	   Toolbar.RoomNoteObjectListener.noteIncrement++;
	   
	   GameObject obj = new GameObject(customNoteName);
	   string noteTextColor = "#d3d3d3"; // default light gray color 
	   string noteBackgroundColor = "#000000"; // default black color

	   // The entry is registered with a null transNewNote and the empty holder obj before the note
	   // itself is generated.
	   SetBaseStructure.customNoteCollections.Add(new Toolbar.NoteCollection
	   {
		   noteName = customNoteName, transNewNote = transNewNote, obj = obj
	   });
	   
	   copyButton.gameObject.SetActive(false);
	   
	   SketchNoteObject customSketchNotes = new SketchNoteObject
	   {
		   isFromPortal = false,
		   type = null,
		   bgColor = noteBackgroundColor,
		   textColour = noteTextColor,
		   content = tmp.text,
		   xformMeta = new TransformMeta(),
		   noteObject = newGO,
		   noteParentObj = obj
	   };
	   customSketchNotes.xformMeta.angle = 0;
	   // New copies start unrotated at scale 3.
	   customSketchNotes.xformMeta.scale = 3;

	   // Passes the null newGO and the holder obj; CreateNotes builds the note and returns its
	   // NoteReferences, which is keyed by customNoteName below.
	   noteRef = CreateNotes.GenerateNote(newGO, obj, null, customNoteName, true, true, 
		   noteTextColor, noteBackgroundColor, customSketchNotes, tmp.text, true, null);
	   
	   SetBaseStructure.w2DStructure.customNoteReference.Add(customNoteName, noteRef);
	   // Linked after creation, so the component and the camera controller list hold the same
	   // SketchNoteObject.
	   noteRef.sketchNoteObj = customSketchNotes;

	   CameraController.self.sketchNoteObjects.Add(customSketchNotes);
	   
	   SelectNote sn = noteRef.GetSelectable().select as SelectNote;
	   // The new note is set back on the selectable only when that selectable is a SelectNote.
	   if (sn != null) sn.noteRef = noteRef;
    }
    
    /// <summary>
    /// Works like CopyNote for portal notes. It marks the object isFromPortal with the given type
    /// and colours, and registers it in portalNoteReference and portalNoteCollections instead of
    /// the custom collections.
    /// </summary>
    private static void CopyNotePortal(Transform transNewNote, string portalNotes, string textColour, 
	    string backgroundColor, string noteType)
    {
	   NoteReferences noteRef;
	   String customNoteName = "New Note";
	   GameObject newGO = null;
	   
	   customNoteName = customNoteName + Toolbar.RoomNoteObjectListener.noteIncrement; 
	   Toolbar.RoomNoteObjectListener.noteIncrement++;
	   
	   GameObject obj = new GameObject(customNoteName);
	   
	   SketchNoteObject customSketchNotes = new SketchNoteObject
	   {
		   isFromPortal = true,
		   type = noteType,
		   bgColor = backgroundColor,
		   textColour = textColour,
		   content = portalNotes,
		   xformMeta = new TransformMeta(),
		   noteObject = newGO,
		   noteParentObj = obj
	   };
	   customSketchNotes.xformMeta.angle = 0;
	   customSketchNotes.xformMeta.scale = 3;

	   noteRef = CreateNotes.GeneratePortalNote(newGO, obj, customNoteName, null, portalNotes, 
		   noteType, textColour, backgroundColor, customSketchNotes, true, true, true, null);

	   SetBaseStructure.w2DStructure.portalNoteReference.Add(customNoteName, noteRef);
	   SetBaseStructure.portalNoteCollections.Add(new Toolbar.NoteCollection
	   {
		   noteName = customNoteName, transNewNote = null, obj = obj
	   });

	   noteRef.sketchNoteObj = customSketchNotes;
	   CameraController.self.sketchNoteObjects.Add(customSketchNotes);
	   
	   SelectNote sn = noteRef.GetSelectable().select as SelectNote;
	   if (sn != null) sn.noteRef = noteRef;
    }

    /// <summary>
    /// Shows the input field at canvas child 4 and rebinds the tick and cross buttons. Tick copies
    /// the typed text onto the note and its SketchNoteObject, resizes the panel, and hides the
    /// field. Cross only hides the field.
    /// </summary>
    private static void CustomNotesInputField(Canvas noteCanvas, GameObject newGO, SketchNoteObject sketchNoteObject)
    {
	   EInputField noteInputFieldImp = noteCanvas.transform.GetChild(4).GetComponent<EInputField>();
	   noteInputFieldImp.gameObject.SetActive(true);

	   float noteTextMargin = 3;
	   
	   TextMeshPro text = newGO.transform.GetChild(0).GetComponent<TextMeshPro>();
	   
	   Transform tickImg = null;
	   Transform crossImg = null;
	   Button sendButton;
	   Button cancelButton;
	   
	   // Searches inactive children too; if a name matches more than once, the last match wins,
	   // and if one is missing, GetComponent below runs on null.
	   foreach (Transform item in noteCanvas.gameObject.GetComponentsInChildren<Transform>(true))
	   {
		   if (item.name == "TickButton")
		   {
			   tickImg = item;
		   }

		   if (item.name == "CrossButton")
		   {
			   crossImg = item;
		   }
	   }
	   
	   sendButton = tickImg.GetComponent<Button>();
	   cancelButton = crossImg.GetComponent<Button>();
	   // Clearing the runtime listeners first stops each opening of the editor from stacking
	   // another copy of the handlers.
	   sendButton.onClick.RemoveAllListeners();
	   cancelButton.onClick.RemoveAllListeners();

	   sendButton.onClick.AddListener(() =>
	   {
		    text.text = noteInputFieldImp.text; // Set the text after we enter the input field value
		    sketchNoteObject.content = text.text;
		    
		    // preferredWidth reflects the new text; for example, a width of 12 plus the margin of
		    // 3 gives a panel scale of (15, 3, 1).
		    float noteTextWidth = text.preferredWidth;
		    
		    // Set the background panel to text width
		    Transform noteTextPanel = newGO.transform.GetChild(2).GetChild(0).GetComponent<Transform>();
		    noteTextPanel.localScale = new Vector3(noteTextWidth + noteTextMargin, 3, 1);
		    
		    noteInputFieldImp.gameObject.SetActive(false);
	   });
	   
	   cancelButton.onClick.AddListener(() =>
	   {
		   noteInputFieldImp.gameObject.SetActive(false);
	   });
    }
    
    public void SetScreenPosition(Vector3 screenPos) {
	// AspectRatioHandler converts the screen position to a ratio before it is stored.
	screenPosition = AspectRatioHandler.ScreenPositionToRatio(screenPos);
    }

    public void SetRatioPosition(Vector2 ratioPos) {
	screenPosition = ratioPos;
    }

    public void UpdateTransform() {
	   // Keeps the parent's x and z, lifts y to HEIGHT_OFFSET, then reapplies the stored scale and
	   // angle.
	   SetPosition(new Vector3(gameObject.transform.position.x, HEIGHT_OFFSET, gameObject.transform.position.z));
	   SetScale(scale);
	   UpdateAngle();
    }
    
    internal void SetPosition(Vector3 pos) {
	   gameObject.transform.position = pos;
	   Debug.Log("Note Reference SetPosition: " + pos);
    }
    
    internal void SetScale(float scale = 5.0f) {
	if (gameObject == null)	return;
	
	// Scale is inversely tied to the camera's orthographic size; for example, a size of 10 with
	// scale 5 gives v = 2 and a localScale of (2, 2, 2).
	float v = w2DStructure.camera.orthographicSize / scale;
	gameObject.transform.localScale = Vector3.one * v;
	this.scale = scale;
    }

    public void SetAngle(float angle) {
	// This only stores the angle; UpdateAngle applies it when UpdateTransform runs.
	this.angle = angle;
    }
    
    private void UpdateAngle() {
	if (gameObject == null)	return;
	// Keeps the current x rotation, sets y to the stored angle, and zeroes z.
	gameObject.transform.localEulerAngles = new Vector3(gameObject.transform.localEulerAngles.x, angle, 0);
    }

    public void SetActive(bool isActive) {
	// Toggles the parent, so the prefab and all its buttons show or hide together.
	gameObject.SetActive(isActive);
    }
}
