/*
 * Spins a note about its vertical axis by the angle the pointer sweeps around the note's centre,
 * measured from the handle's start position. That angle is added to the yaw at grab time.
 * OnInitialMove must run first to capture the centre, the click point and the start yaw. OnStop
 * applies one last Move and then clears the moving flag.
 */
using UnityEngine;
using UnityEngine.Events;

using Walkthrough2D;
using Walkthrough2D.Sketch;

internal class RotateNoteWidget : IMovable {
	public Vector3 center { get; set; }
	public Vector3 initialWorldClickPosition { get; set; }
	public bool multi { get; set; }
	private NoteReferences noteReferences;
	private Transform transform;
	public UnityAction onStopAction;
	private HandleWidget handle;
	private float startAngle;

	public RotateNoteWidget(NoteReferences noteReferences, HandleWidget handle) {
		this.noteReferences = noteReferences;
		this.transform = noteReferences.gameObject.transform;
		this.handle = handle;
	}

	public void Move(Vector3 position, W2DStructure sketcher) {
		Vector3 offsetClick = this.initialWorldClickPosition - this.center;
		// The y component is zeroed in both offsets so that height differences do not affect the
		// angle.
		offsetClick.y = 0;
		Vector3 offsetPosition = position - this.center;
		offsetPosition.y = 0;
		float angle = this.startAngle + Utils.Angle(offsetPosition, offsetClick, false);

		//constrain angle to multiple of 45 degrees, if the angle is close to it
		Utils.SnapToMultiple(ref angle, 45f, 5f);

		// Keeps the existing x tilt and forces z to zero.
		this.transform.localEulerAngles = new Vector3(this.transform.localEulerAngles.x, angle, 0);
		this.noteReferences.SetAngle(angle);
		noteReferences.sketchNoteObj.xformMeta.angle = angle;
		noteReferences.isMoving = true;
    }

	public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure sketcher) {
		this.initialWorldClickPosition = this.handle.go.transform.position;
		this.center = this.transform.position;
		this.startAngle = this.transform.localEulerAngles.y;
	}

	public void OnStop(Vector3 position, W2DStructure sketcher) {
		// The final pointer position is applied before isMoving is cleared, because Move sets the
		// flag back to true.
		this.Move(position, sketcher);
		noteReferences.isMoving = false;
	}
}
