// Stand-in of the Unity runtime: UnityEngine.UI.SpriteState, the sprites a Selectable swaps to by state.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct SpriteState
	{
		[SerializeField] private Sprite m_DisabledSprite;

		public Sprite disabledSprite { get => m_DisabledSprite; set => m_DisabledSprite = value; }
	}
}
