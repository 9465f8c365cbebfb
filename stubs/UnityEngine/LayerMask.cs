// Stand-in for the engine's layers: a fixed table of the engine's own layers and the program's.
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		static readonly string[] names =
		{
			"Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			"Sketch", "Preview", "Dimension", "OSK", "SketchDeselectExempted",
		};

		/// <summary>
		/// The layer's number, or -1 for a name no layer has.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(names, layerName);
		}

		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
				{
					mask |= 1 << layer;
				}
			}
			return mask;
		}
	}
}
