// Stand-in of the Unity runtime: UnityEngine.UI.Shadow, a drop shadow effect on a Graphic; it holds its colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Shadow : UIBehaviour
	{
		[SerializeField] private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);

		public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
	}
}
