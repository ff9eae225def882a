// Stand-in of the Unity runtime: UnityEngine.UI.Graphic, the base of the drawn UI elements. Draws nothing; holds
// its colour.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get => m_Color; set => m_Color = value; }
	}
}
