using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// In-level HUD (prefab Screens/ScreenHUD): the button that resets the zoom, pressable only while
	/// the view is away from the reset zoom, and the flips left until par.
	/// </summary>
	public class ScreenHUD : MonoBehaviour
	{
		public Button BtnZoom;
		public Text FlipsUntilParText;

		public void SetZoomButtonEnabled(bool enabled)
		{
			BtnZoom.interactable = enabled;
		}

		/// <summary>
		/// Shows the flips left until par: par itself at load, then 0 at par and negative past it.
		/// </summary>
		public void UpdateFlipUntilPar(int parFlips)
		{
			FlipsUntilParText.text = parFlips.ToString();
		}

		/// <summary>
		/// Listener of BtnZoom.
		/// </summary>
		public void OnZoomClicked()
		{
			UI.Instance.OnZoomButtonClicked();
		}
	}
}
