// Stand-in of the Unity runtime: UnityEngine.UI.GridLayoutGroup. No layout: it holds its settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class GridLayoutGroup : UIBehaviour
	{
		/// <summary>
		/// Unity's Axis also has Vertical = 1; here only Horizontal exists.
		/// </summary>
		public enum Axis { Horizontal = 0 }

		[SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f);
		[SerializeField] private Vector2 m_Spacing = Vector2.zero;
		[SerializeField] private Axis m_StartAxis = Axis.Horizontal;

		public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
		public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
		public Axis startAxis { get => m_StartAxis; set => m_StartAxis = value; }
	}
}
