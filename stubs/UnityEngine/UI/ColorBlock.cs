// Stand-in of the Unity runtime: UnityEngine.UI.ColorBlock, a Selectable's tints (only the disabled one is kept).
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct ColorBlock
	{
		[SerializeField] private Color m_DisabledColor;

		public Color disabledColor { get => m_DisabledColor; set => m_DisabledColor = value; }

		/// <summary>Unity's defaults.</summary>
		public static ColorBlock defaultColorBlock => new ColorBlock { m_DisabledColor = new Color32(200, 200, 200, 128) };
	}
}
