/*
 * Creates a blank sketch note when a drag starts, moves it with the pointer, and on release either
 * places it in the sketch or discards it if it is dropped over UI. The three drag callbacks share
 * parent and _noteRef, so OnBeginDrag must run first for the others to act.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Walkthrough2D;
using Walkthrough2D.Sketch;

public class Drag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject parent;
    public Camera sketchCamera;

    public static Transform cachedChild;
    private NoteReferences _noteRef;

    public void OnBeginDrag(PointerEventData eventData)
    {
        sketchCamera = SetBaseStructure.w2DStructure.camera.unityCamera;
        string nameOfObj = "New Note";
        GameObject noteText = null;
        // The static counter is bumped on every drag, so each note gets a distinct name such as
        // "New Note0" or "New Note1". That name is the key for customNoteReference.
        nameOfObj = nameOfObj + Toolbar.RoomNoteObjectListener.noteIncrement;
        Toolbar.RoomNoteObjectListener.noteIncrement++;
        parent = new GameObject(nameOfObj);
            
        var placeholderText = "Enter Note...";
        string noteTextColor = "#d3d3d3";
        string noteBgColor = "#000000";
        // Each new note starts with the placeholder text, grey text on a black background, angle 0
        // and scale 3.
        SketchNoteObject newNote = new SketchNoteObject()
        {
            isFromPortal = false,
            type = null,
            bgColor = noteBgColor,
            textColour = noteTextColor,
            content = placeholderText,
            xformMeta = new TransformMeta(),
            noteObject = noteText,
            noteParentObj = parent,
        };
        newNote.xformMeta.angle = 0;
        newNote.xformMeta.scale = 3;
        
        _noteRef = CreateNotes.GenerateNote(noteText, parent, null, nameOfObj, false, true, noteTextColor, noteBgColor, newNote, placeholderText);
        // The reference is registered under the note's name, linked back to its model, and the
        // model is added to the camera's note list. The UI-drop branch undoes the first and last
        // of these.
        SetBaseStructure.w2DStructure.customNoteReference.Add(nameOfObj, _noteRef);
        _noteRef.sketchNoteObj = newNote;
        CameraController.self.sketchNoteObjects.Add(newNote);
        // The reference is handed to the selection component only when that component is a
        // SelectNote.
        var selector = _noteRef.GetSelectable().@select as SelectNote;
            
        if (selector != null)  {
            selector.noteRef = _noteRef;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (parent != null)
        {
            parent.SetActive(true);
            // Follows the cursor, projected through the sketch camera, during the drag.
            parent.transform.position = sketchCamera.ScreenToWorldPoint(Input.mousePosition);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (!CameraController.self.IsOverUI())
        {
            if (parent != null)
            {
                var v3 = sketchCamera.ScreenToWorldPoint(Input.mousePosition);
                parent.transform.position = v3;
                // Only the world x and z are stored, so the camera-projected height is dropped
                // from the saved position.
                _noteRef.sketchNoteObj.xformMeta.ratioPosition = new Vector2(v3.x, v3.z);
                Debug.Log("Sketch Note OnEndDrag" + _noteRef.sketchNoteObj.xformMeta.ratioPosition);

                foreach (var mSketchNoteObject in MainSystem.shared.sketchNoteObjects)
                {
                    Debug.Log("Sketch Objects: " + mSketchNoteObject.xformMeta.ratioPosition);
                }

                // Angle and scale are set again before UpdateTransform so the placed note uses 0
                // and 3.
                _noteRef.sketchNoteObj.xformMeta.angle = 0;
                _noteRef.sketchNoteObj.xformMeta.scale = 3;
                _noteRef.UpdateTransform();
            }
        }
        else
        {
            // Dropping over UI discards the note object, and the note is no longer one to save.
            Destroy(parent);
            CameraController.self.sketchNoteObjects.Remove(_noteRef.sketchNoteObj);
            // Unity destroys objects at the end of the frame, so parent.name is still readable
            // here for the key lookup.
            SetBaseStructure.w2DStructure.customNoteReference.Remove(parent.name);
        }
    }

    /// <summary>
    /// Replaces the object that OnDrag and OnEndDrag move or destroy.
    /// </summary>
    public void SetNoteParent(GameObject noteParent)
    {
        parent = noteParent;
    }
}
