using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Vertical two-colour effect on a UI graphic: its top edge is tinted topColor and its bottom edge
	/// bottomColor. The stand-in draws nothing, so the colours are only held.
	/// </summary>
	public class Gradient : MonoBehaviour
	{
		public Color32 topColor = new Color32(255, 255, 255, 255);
		public Color32 bottomColor = new Color32(0, 0, 0, 255);
	}
}
