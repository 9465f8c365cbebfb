/*
 * Drags a note across the ground plane while it keeps its height. OnInitialMove records the handle
 * and note positions, and must run first because Move measures from them. Move shifts the note and
 * marks it as moving. OnStop commits the position and stores the final x and z in the sketch
 * metadata.
 */
using UnityEngine;
using UnityEngine.Events;

using Walkthrough2D;
using Walkthrough2D.Sketch;

internal class MoveNoteWidget : IMovable {
	public bool multi { get; set; }
	public Vector3 center { get; set; }
	public Vector3 initialWorldClickPosition { get; set; }
	private NoteReferences noteReferences;
	private Transform transform;
	public UnityAction onStopAction;
	private HandleWidget handle;

	public MoveNoteWidget(NoteReferences noteReferences, HandleWidget handle) {
		this.noteReferences = noteReferences;
		this.transform = noteReferences.gameObject.transform;
		this.handle = handle;
	}

	public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure sketcher) {
		this.initialWorldClickPosition = this.handle.go.transform.position;
		this.center = this.transform.position;
	}

	public void Move(Vector3 position, W2DStructure sketcher) {
		// The offset from handle to note is fixed at grab time. Example: note at (5,1,5), handle
		// at (6,1,5), pointer at (8,0,3) gives (7,0,3), then y is pinned to 1.
		position += this.center - this.initialWorldClickPosition;
		position.y = this.center.y;
		this.transform.position = position;
		noteReferences.isMoving = true;
	}

	public void OnStop(Vector3 position, W2DStructure sketcher) {
		this.noteReferences.SetPosition(this.transform.position);
		this.noteReferences.UpdateTransform();
		noteReferences.isMoving = false;
		// Writes the raw world x and z of the committed transform.
		noteReferences.sketchNoteObj.xformMeta.ratioPosition = new Vector2(transform.position.x, transform.position.z);
	}
}
