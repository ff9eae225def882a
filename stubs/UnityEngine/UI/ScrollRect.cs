// Stand-in of the Unity runtime: UnityEngine.UI.ScrollRect. No layout: it holds its scroll position.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class ScrollRect : UIBehaviour
	{
		[SerializeField] private float m_VerticalNormalizedPosition = 1f;

		/// <summary>0 is the bottom, 1 the top.</summary>
		public float verticalNormalizedPosition { get => m_VerticalNormalizedPosition; set => m_VerticalNormalizedPosition = value; }
	}
}
