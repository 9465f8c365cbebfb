using UnityEngine;
using UnityEngine.Events;

using Walkthrough2D;
using Walkthrough2D.Sketch;

internal class ResizeNoteWidget : IMovable {
	public Vector3 center { get; set; }
	public Vector3 initialWorldClickPosition { get; set; }
	public bool multi { get; set; }
	private NoteReferences noteReferences;
	private Transform transform {
		get {
			return this.noteReferences.gameObject.transform;
		}
	}
	public UnityAction onStopAction;
	private HandleWidget handle;
	private float origScale;

	public ResizeNoteWidget(NoteReferences noteReferences, HandleWidget handle) {
		this.noteReferences = noteReferences;
		this.handle = handle;
		this.origScale = noteReferences.scale;
	}

	/// <summary>
	/// Scale is inversely proportional to distance from centre: with an original scale of 1, a
	/// handle 2 units away dragged to 4 units gives 0.5. A pointer exactly on the centre leaves the
	/// scale as it is.
	/// </summary>
	public void Move(Vector3 position, W2DStructure sketcher) {
		Vector3 offset = this.initialWorldClickPosition - this.center;
		offset.y = 0;
		float origDistance = offset.magnitude;
		offset = position - this.center;
		offset.y = 0;
		float newDistance = offset.magnitude;
		if (newDistance == 0f) {
			return;
		}
		float newScale = this.origScale * origDistance / newDistance;
		noteReferences.SetScale(newScale);
		noteReferences.sketchNoteObj.xformMeta.scale = newScale;
		noteReferences.isMoving = true;
	}

	public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure sketcher) {
		// The note object may be gone by the time a drag starts; nothing is captured then.
		if (this.transform == null) {
			return;
		}
		this.initialWorldClickPosition = this.handle.go.transform.position;
		this.center = this.transform.position;
		// Re-read here because the scale may have changed since construction.
		this.origScale = this.noteReferences.scale;
	}

	public void OnStop(Vector3 position, W2DStructure sketcher) {
		noteReferences.isMoving = false;
		if (this.onStopAction != null) {
			this.onStopAction();
		}
	}
}
