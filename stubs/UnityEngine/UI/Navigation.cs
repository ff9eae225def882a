// Stand-in of the Unity runtime: UnityEngine.UI.Navigation, the Selectables a controller moves to from one.
using System;

namespace UnityEngine.UI
{
	[Serializable]
	public struct Navigation
	{
		/// <summary>
		/// Unlike Unity's Navigation, this stub holds no navigation mode, only the four explicit
		/// targets.
		/// </summary>
		[SerializeField] private Selectable m_SelectOnUp;
		[SerializeField] private Selectable m_SelectOnDown;
		[SerializeField] private Selectable m_SelectOnLeft;
		[SerializeField] private Selectable m_SelectOnRight;

		public Selectable selectOnUp { get => m_SelectOnUp; set => m_SelectOnUp = value; }
		public Selectable selectOnDown { get => m_SelectOnDown; set => m_SelectOnDown = value; }
		public Selectable selectOnLeft { get => m_SelectOnLeft; set => m_SelectOnLeft = value; }
		public Selectable selectOnRight { get => m_SelectOnRight; set => m_SelectOnRight = value; }
	}
}
