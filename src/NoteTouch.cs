/*
 * Hit-tests a single GameObject by passing world positions to a TouchBounds built around that one
 * target.
 */
using System;
using UnityEngine;

using Walkthrough2D;

public class NoteTouch : ITouchable {
	private TouchBounds touchBounds;
	private Camera camera;
	public float distance => throw new NotImplementedException();

	public NoteTouch(GameObject target, Camera camera) {
		touchBounds = new TouchBounds(new[] { target });
		this.camera = camera;
	}

	public bool IsTouched(Vector3 worldPosition) {
		camera.ScreenPointToRay(camera.WorldToScreenPoint(worldPosition));
		return touchBounds.IsTouched(worldPosition);
	}
}
