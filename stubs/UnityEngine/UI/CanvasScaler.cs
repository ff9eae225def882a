// Stand-in of the Unity runtime: UnityEngine.UI.CanvasScaler. It holds the canvas's scale factor.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] private float m_ScaleFactor = 1f;

		public float scaleFactor => m_ScaleFactor;
	}
}
