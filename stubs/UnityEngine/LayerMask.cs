// Stand-in of the Unity runtime: UnityEngine.LayerMask, with the layers at fixed numbers: Unity's built-in ones
// and the game's own "UIOverlay" (8, the first user layer) and "3DUI" (9).
using System;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static readonly string[] Names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "UIOverlay", "3DUI" };

		/// <summary>The layer number of the name, or -1 when no layer has it.</summary>
		public static int NameToLayer(string layerName) => layerName == null ? -1 : Array.IndexOf(Names, layerName);

		/// <summary>The mask of the named layers; unknown names add nothing.</summary>
		public static int GetMask(params string[] layerNames)
		{
			int mask = 0;
			foreach (string name in layerNames)
			{
				int layer = NameToLayer(name);
				if (layer >= 0)
					mask |= 1 << layer;
			}
			return mask;
		}
	}
}
