using UnityEngine;

/// <summary>
/// Where an image or a note sits on the plan, as fractions of the screen, and its turn and scale.
/// </summary>
public class TransformMeta
{
	public Vector2 ratioPosition;
	public float angle;
	public float scale = 1f;
}
