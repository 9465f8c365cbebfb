/*
 * Creates a note from portal data when a drag starts, moves it with the pointer, and on release
 * either places it in the sketch or removes it if it is dropped over UI. The content, type and
 * colours come from the public fields, and the note is marked as coming from the portal.
 * OnBeginDrag must run first, because the other callbacks use the parent and _noteRef it sets.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static Toolbar;
using Walkthrough2D;
using Walkthrough2D.Sketch;

public class PortalNoteDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject parent;
    public Camera sketchCamera;
    private MeshRenderer mr;

    public static Transform cachedChild;
    public string note;
    public string noteType;
    
    public string noteColour;
    public string noteBackgroundColor;

    private GameObject obj;
    private NoteReferences _noteRef;

    public void OnBeginDrag(PointerEventData eventData)
    {
        sketchCamera = SetBaseStructure.w2DStructure.camera.unityCamera;
        {
            string nameOfObj = "New Note";
            // Shares the static counter with blank notes, so every note name stays unique across
            // both kinds.
            nameOfObj = nameOfObj + Toolbar.RoomNoteObjectListener.noteIncrement;
            Toolbar.RoomNoteObjectListener.noteIncrement++;
            parent = new GameObject(nameOfObj);
            SketchNoteObject newNote = new SketchNoteObject()
            {
                isFromPortal = true,
                type = noteType,
                bgColor = noteBackgroundColor,
                textColour =  noteColour,
                content = note,
                xformMeta = new TransformMeta(),
                noteObject = obj,
                noteParentObj = parent
            };
            newNote.xformMeta.angle = 0;
            newNote.xformMeta.scale = 3;
            // The note text is passed twice, at the third and fifth positions.
            _noteRef = CreateNotes.GeneratePortalNote(obj, parent, note, null, note,noteType,noteColour,noteBackgroundColor, newNote, false, true, true);
            // The note is registered both by name and in portalNoteCollections, and a drop over UI
            // undoes both.
            SetBaseStructure.w2DStructure.portalNoteReference.Add(nameOfObj, _noteRef);
            SetBaseStructure.portalNoteCollections.Add(new NoteCollection {noteName = note, transNewNote = null, obj = parent});
            _noteRef.sketchNoteObj = newNote;
            CameraController.self.sketchNoteObjects.Add(newNote);
            var selector = _noteRef.GetSelectable().@select as SelectNote;
            
            if (selector != null)
            {
                selector.noteRef = _noteRef;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (parent != null)
        {
            parent.SetActive(true);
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
                // Only world x and z are stored, so the height is dropped from the saved position.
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
            // Dropping back over UI destroys the object, and the note is no longer one to save.
            Destroy(parent);
            CameraController.self.sketchNoteObjects.Remove(_noteRef.sketchNoteObj);
            // Destruction is deferred to the end of the frame, so parent.name is still readable
            // here.
            SetBaseStructure.w2DStructure.portalNoteReference.Remove(parent.name);
            // Removes every collection entry that holds this parent, not only the first.
            SetBaseStructure.portalNoteCollections.RemoveAll(c => c.obj == parent);
        }
    }
}
