/*
 * Builds note objects from sketch note data and registers them with the shared W2DStructure kept
 * in SetBaseStructure. Generate stores the structure. GenerateNotes then clears both
 * note-reference collections and builds one note per sketch entry, sending portal notes to
 * GeneratePortalNote and the rest to GenerateNote. Both builders place the note from its saved
 * transform meta or a default, and attach touch and selection handlers when it is selectable. They
 * then apply the transform and set the active state. SetMeshRenderer should run before notes are
 * built, because SelectNote receives whatever the static renderer field holds at that moment,
 * which is null until it is set.
 */
using UnityEngine;
using UnityEngine.Networking;
using Walkthrough2D;
using static Toolbar;
using Walkthrough2D.Sketch;

public class CreateNotes : IGenerateWalkthrough2D
{
	private static MeshRenderer noteMeshRenderer;

	#region public

	/// <summary>
	/// Generates all the default Notes objects that are imported from Revit
	/// </summary>
	/// <param name="structure">W2D structure.</param>
	public void Generate(W2DStructure structure)
	{
		// A null structure is ignored: nothing is generated and any structure stored earlier stays
		// in place.
		if (structure != null)
		{
			// The static builders below read the structure from SetBaseStructure, so it has to be
			// stored before GenerateNotes runs.
			SetBaseStructure.w2DStructure = structure;

			GenerateNotes();
		}
	}

	/// <summary>
	/// Generates the note. With Custom Note Manager we use this method to generate notes.
	/// </summary>
	/// <returns>The note.</returns>
	public static NoteReferences GenerateNote(GameObject noteObject, GameObject parent, Transform dragTransform, string name, bool enable, bool deleteCustomNote, string textColour, string backgroundColor, SketchNoteObject sketchNoteObject, string description = null, bool isSelectable = true, SketchNoteObject noteObj = null)
	{
		NoteReferences noteRef = NoteReferences.Create(SetBaseStructure.w2DStructure, noteObject, parent, dragTransform, name, description, enable, deleteCustomNote, textColour, backgroundColor, sketchNoteObject);

        if (noteObj != null)
        {
            // Saved positions are ratios on the XZ plane, so the 2D y goes into z with height 0:
            // ratioPosition (0.2, 0.7) becomes (0.2, 0, 0.7).
            Vector2 ratioPos = noteObj.xformMeta.ratioPosition;
            noteRef.SetPosition(new Vector3(ratioPos.x, 0, ratioPos.y));
            noteRef.SetAngle(noteObj.xformMeta.angle);
            noteRef.SetScale(noteObj.xformMeta.scale);
        }
        else
        {
            // Notes without saved transform data get position (0.5, 0.5, 0), angle 0 and scale 3.
            noteRef.SetPosition(new Vector3(0.5f, 0.5f));
            noteRef.SetAngle(0f);
            noteRef.SetScale(3f);
        }

		if (isSelectable)
		{
			NoteTouch touch = new NoteTouch(noteRef.gameObject, SetBaseStructure.w2DStructure.camera.unityCamera);
			// Only the selectable returned for the touch handler is added to the structure's
			// selectables list; the SelectNote handler is attached to the entity but not listed
			// there.
			Selectable selectable = noteRef.entity.AddSelectable(touch, Selectable.defaultHighlight);

			noteRef.entity.AddSelectable(new SelectNote(SetBaseStructure.w2DStructure, noteRef, noteMeshRenderer));

			SetBaseStructure.w2DStructure.selectables.Add(selectable);
		}

      	// The transform is applied only after position, angle and scale are all set. Activation
      	// comes last, so a note created disabled still has its transform applied.
      	noteRef.UpdateTransform();
		noteRef.SetActive(enable);
		
		return noteRef;
	}

	/// <summary>
	/// Generates the note for portals.
	/// </summary>
	/// <returns>The portal note.</returns>
	public static NoteReferences GeneratePortalNote(GameObject noteObject, GameObject parent, string name, Transform dragTransform, string portalNotes, string noteType, string textColor, string backgroundColor, SketchNoteObject sketchNoteObject, bool enable, bool deleteNotePortal, bool isSelectable = true, SketchNoteObject noteObj = null)
	{
		// Same placement and selection steps as GenerateNote, but the note is created through
		// CreatePortal with its portal text and note type.
		NoteReferences noteRef = NoteReferences.CreatePortal(SetBaseStructure.w2DStructure, noteObject, parent, name, dragTransform, portalNotes, noteType, textColor, backgroundColor, sketchNoteObject, enable, deleteNotePortal);

		if (noteObj != null)
		{
			Vector2 ratioPos = noteObj.xformMeta.ratioPosition;
			noteRef.SetPosition(new Vector3(ratioPos.x, 0, ratioPos.y));
            noteRef.SetAngle(noteObj.xformMeta.angle);
            noteRef.SetScale(noteObj.xformMeta.scale);
        }
		else
		{
			noteRef.SetPosition(new Vector3(0.5f, 0.5f));
			noteRef.SetAngle(0f);
			noteRef.SetScale(3f);
		}

		if (isSelectable)
		{
			NoteTouch touch = new NoteTouch(noteRef.gameObject, SetBaseStructure.w2DStructure.camera.unityCamera);
			Selectable selectable = noteRef.entity.AddSelectable(touch, Selectable.defaultHighlight);

			noteRef.entity.AddSelectable(new SelectNote(SetBaseStructure.w2DStructure, noteRef, noteMeshRenderer));

			SetBaseStructure.w2DStructure.selectables.Add(selectable);
		}

		noteRef.UpdateTransform();
		noteRef.SetActive(enable);

		return noteRef;
	}

	/// <summary>
	/// Sets the mesh renderer. This is needed when we need to add selectables to the past and current new notes.
	/// </summary>
	/// <returns>The mesh renderer.</returns>
	/// <param name="meshRenderer">Mesh renderer.</param>
	public static MeshRenderer SetMeshRenderer(MeshRenderer meshRenderer)
	{
		// The renderer is kept for every note built afterwards; notes built earlier keep the
		// renderer they were given.
		noteMeshRenderer = meshRenderer;

		return noteMeshRenderer;
	}

	#endregion

	#region private

	/// <summary>
	/// Generates the notes saved by the user in Revit (Not the Web save that we use now.)
	/// </summary>
    private void GenerateNotes()
    {
		// Both collections are emptied first, so after a run they hold only the notes that run
		// built.
		SetBaseStructure.w2DStructure.portalNoteReference.Clear();
		SetBaseStructure.w2DStructure.customNoteReference.Clear();

        if (MainSystem.shared.sketchNoteObjects != null && MainSystem.shared.sketchNoteObjects.Count > 0)
        {
            foreach (SketchNoteObject notes in CameraController.self.sketchNoteObjects)
            {
                // No note object is passed in; only the new parent GameObject is supplied.
                GameObject noteObject = null;
                // Names are "New Note" plus a shared counter that is bumped per note. For example,
                // with a counter of 4 the name is "New Note4" and the counter becomes 5. The name
                // labels the parent GameObject and is also the key in the reference collection.
                string noteName = "New Note";
                noteName = noteName + RoomNoteObjectListener.noteIncrement;
                RoomNoteObjectListener.noteIncrement++;
                GameObject noteParentObj = new GameObject(noteName);

				NoteReferences noteRef = null;

				if (notes.isFromPortal)
				{
					// The sketch entry is passed both as the note's data and as noteObj, so its
					// saved transform is used. Enable, delete and selectable are all true.
					noteRef = GeneratePortalNote(noteObject, noteParentObj, noteName, null, notes.content, notes.type, notes.textColour, notes.bgColor, notes, true, true, true, notes);
					SetBaseStructure.w2DStructure.portalNoteReference.Add(noteName, noteRef);
					noteRef.sketchNoteObj = notes;
				}
				else
				{
					noteRef = GenerateNote(noteObject, noteParentObj, null, noteName, true, true, notes.textColour, notes.bgColor, notes, notes.content, true, notes);
					SetBaseStructure.w2DStructure.customNoteReference.Add(noteName, noteRef);
					noteRef.sketchNoteObj = notes;
				}

				if (noteRef != null)
				{
					// The SelectNote handler found through the note's selectable is pointed back
					// at this note reference; the cast yields null when the handler is some other
					// type.
					SelectNote select = noteRef.GetSelectable().select as SelectNote;
					if (select != null)
					{
						select.noteRef = noteRef;
					}
				}
			}
        }
    }

	#endregion
}
