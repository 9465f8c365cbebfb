/*
 * Turns a pointer drag into a yaw rotation around the centre of the rotation widget's bounding
 * box. MoveRotationWidget picks the object up through ObjectInfo, rotates it with SetAndSnapAngle,
 * refreshes the 2D view on each move and puts it down on stop. MoveRotationWidgetObject writes
 * eulerAngles directly, with no pick-up, put-down or snapping. In both, OnInitialMove records an
 * undo entry and the start point and angle, so it must come before Move. The 3D widget stays
 * grabbed until OnStop releases it.
 */
using UnityEngine;

using Walkthrough2D;
using Walkthrough2D.Sketch;

public class MoveRotationWidget : IMovable {
	public Vector3 center { get; set; }
	public Vector3 initialWorldClickPosition { get; set; }
	public bool multi { get; set; }

	private Vector3 startHitPt;
	private float startAngle;
	private ObjectInfo _objectInfo;
	private GameObject _objectToRotate;
	private RotationWidget _rotation3DWidget;
	private Rotation2DWidget _rotation2DWidget;
	private GameObject previousParent;

	public MoveRotationWidget(Rotation2DWidget rotationWidget, GameObject objectToRotate) {
		_objectToRotate = objectToRotate;
		_rotation3DWidget = rotationWidget.go.GetComponent<RotationWidget>();
		_objectInfo = _objectToRotate.GetComponent<ObjectInfo>();
		_rotation2DWidget = rotationWidget;
	}

	public void Move(Vector3 position, W2DStructure sketcher) {
		Camera cam = sketcher.camera.unityCamera;
		// Projects the world position to screen space and back into a camera ray. The ray is then
		// intersected with a plane whose upward normal is offset by the start point's height.
		Ray ray = cam.ScreenPointToRay(cam.WorldToScreenPoint(position));
		Vector3 hitPt;
		float angle = 0;
		// If the ray misses the plane, the object keeps its angle, but the notifications below
		// still run.
		if (Utils.PlaneIsectLine(out hitPt, Vector3.up, -startHitPt.y, ray.origin, ray.direction)) {
			Utils.GetBBox(_rotation3DWidget.gameObject, out var min, out var max);
			Vector3 center = (min + max) / 2;
			Vector2 firstVec = new Vector2(startHitPt.x - center.x, startHitPt.z - center.z);
			Vector2 secondVec = new Vector2(hitPt.x - center.x, hitPt.z - center.z);
			// Vector2.Angle is unsigned, in the range 0 to 180, so the sign comes from
			// IsClockwise. Example: start (1,0) and now (0,1) give 90. A non-clockwise sweep makes
			// that -90, and with a start yaw of 30 the result is -60.
			angle = Vector2.Angle(firstVec, secondVec);

			if (!Utils.IsClockwise(firstVec, secondVec)) {
				angle = -angle;
			}

			// The angle is measured from the grab point and start yaw, not added frame by frame,
			// so each Move sets an absolute yaw.
			angle = angle + this.startAngle;

			ObjectInfo objectInfo = null;
			if (_objectToRotate != null) {
				objectInfo = _objectToRotate.GetComponent<ObjectInfo>();
			}
			if (objectInfo != null) {
				objectInfo.SetAndSnapAngle(angle, false);
			}

		}
		_objectInfo.OnMoved();
		CameraController.self.InformFor2DRefresh(this._objectInfo.gameObject);
		_rotation3DWidget.Grab();
	}

	public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure sketcher) {
		UndoAction.Add(UndoType.RotateObject, _objectToRotate);
		this.startHitPt = this.initialWorldClickPosition;
		this.startAngle = _objectToRotate.transform.eulerAngles.y;
		// The parent is captured before PickUp so that OnStop can put the object down under it.
		this.previousParent = _objectInfo.transform.parent.gameObject;

		_objectInfo.PickUp(true, true, false, true);
		_rotation3DWidget.Grab();
	}

	public void OnStop(Vector3 position, W2DStructure sketcher) {
		var returnParent = this.previousParent != CameraController.self.touchingLastGoodParent ? this.previousParent : CameraController.self.touchingLastGoodParent;
		_objectInfo.PutDown(returnParent.gameObject, true, true, false);
		_objectInfo.OnMoved();
		_rotation3DWidget.Release();
		_rotation2DWidget.GetSelectable().select.Hide();
	}
}



public class MoveRotationWidgetObject : IMovable {
	public Vector3 center { get; set; }
	public Vector3 initialWorldClickPosition { get; set; }
	public bool multi { get; set; }

	private Vector3 startHitPt;
	private float startAngle;
	private GameObject _objectToRotate;
	private RotationWidget _rotation3DWidget;
	private Rotation2DWidget _rotation2DWidget;
	private GameObject previousParent;

	public MoveRotationWidgetObject(Rotation2DWidget rotationWidget, GameObject objectToRotate) {
		_objectToRotate = objectToRotate;
		_rotation3DWidget = rotationWidget.go.GetComponent<RotationWidget>();
		_rotation2DWidget = rotationWidget;
	}

	public void Move(Vector3 position, W2DStructure sketcher) {
		Camera cam = sketcher.camera.unityCamera;
		Ray ray = cam.ScreenPointToRay(cam.WorldToScreenPoint(position));
		Vector3 hitPt;
		float angle = 0;
		if (Utils.PlaneIsectLine(out hitPt, Vector3.up, -startHitPt.y, ray.origin, ray.direction)) {
			Utils.GetBBox(_rotation3DWidget.gameObject, out var min, out var max);
			Vector3 center = (min + max) / 2;
			Vector2 firstVec = new Vector2(startHitPt.x - center.x, startHitPt.z - center.z);
			Vector2 secondVec = new Vector2(hitPt.x - center.x, hitPt.z - center.z);
			angle = Vector2.Angle(firstVec, secondVec);

			if (!Utils.IsClockwise(firstVec, secondVec)) {
				angle = -angle;
			}

			angle = angle + this.startAngle;

			// Only the yaw is replaced, and the x and z Euler angles keep their current values.
			Vector3 startRotation = _objectToRotate.transform.eulerAngles;
			startRotation.y = angle;
			_objectToRotate.transform.eulerAngles = startRotation;
		}
		_rotation3DWidget.Grab();
	}

	public void OnInitialMove(Vector3 offsetFromCenter, W2DStructure sketcher) {
		UndoAction.Add(UndoType.RotateObject, _objectToRotate);
		this.startHitPt = this.initialWorldClickPosition;
		this.startAngle = _objectToRotate.transform.eulerAngles.y;
		_rotation3DWidget.Grab();
	}

	public void OnStop(Vector3 position, W2DStructure sketcher) {
		_rotation3DWidget.Release();
		_rotation2DWidget.GetSelectable().select.Hide();
	}
}
