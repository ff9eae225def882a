namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Receiver for an animated object's events: shows or hides its renderers (the party item box
	/// when it is launched).
	/// </summary>
	public class AnimEvent : MonoBehaviour
	{
		public void SetRendererVisible(bool visible)
		{
			foreach (Renderer objectRenderer in GetComponentsInChildren<Renderer>())
			{
				objectRenderer.enabled = visible;
			}
		}
	}
}
