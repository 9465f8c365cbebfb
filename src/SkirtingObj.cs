using UnityEngine;

/// <summary>
/// The object that shows a skirting.
/// </summary>
public class SkirtingObj : MonoBehaviour
{
	public Skirting skirting;
}
