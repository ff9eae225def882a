using System;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// One level button of the level select grid (prefab Prefabs/LevelSelectButton): its level, its
	/// availability, the three badges, the present on the last column and the "watch an ad" icon.
	/// A click runs the action given to SetToViewAd: LoadLevel, or the ad that unlocks the level.
	/// </summary>
	public class UILevelSelectButton : MonoBehaviour
	{
		#region Enums
		public enum AvailableState
		{
			Locked,
			Unlocked,
			Perfect
		}
		#endregion

		#region Public Variables
		public Text LevelText;
		public Button Button;
		public Image LockedImage;
		public Image PresentAvailableImage;
		public Image ViewAdImage;

		public LevelSelectBadge LevelCompleteBadge;
		public LevelSelectBadge CoinsCollectedBadge;
		public LevelSelectBadge ParBeatenBadge;
		#endregion

		private Action onClick;

		#region Properties
		/// <summary>
		/// Zero-based; the button shows LevelIndex + 1.
		/// </summary>
		public int LevelIndex { get; set; }

		public AvailableState State { get; set; }

		public bool LevelCompleted { get; set; }

		public bool CoinsCollected { get; set; }

		public bool ParBeaten { get; set; }
		#endregion

		#region Public Methods
		/// <summary>
		/// viewAd shows the "watch an ad" icon; onClick is what a click does.
		/// </summary>
		public void SetToViewAd(bool viewAd, Action onClick)
		{
			ViewAdImage.enabled = viewAd;
			this.onClick = onClick;
		}

		public void LoadLevel()
		{
			FlipperManager.Instance.LoadPlatformerLevel(LevelIndex + 1, true);
		}

		/// <summary>
		/// Shows the state and badge flags set on this button. A locked button stops taking clicks
		/// at once (a profile reset locks levels while the screen is up); SetButtonsInteractable
		/// enables the others.
		/// </summary>
		public void RefreshDisplay()
		{
			bool locked = AvailableState.Locked == State;
			LockedImage.enabled = locked;
			LevelText.enabled = !locked;
			if (locked)
			{
				Button.interactable = false;
			}

			LevelCompleteBadge.Icon.enabled = LevelCompleted;
			CoinsCollectedBadge.Icon.enabled = CoinsCollected;
			ParBeatenBadge.Icon.enabled = ParBeaten;
		}

		public void SetPresentAvailable(bool available)
		{
			PresentAvailableImage.enabled = available;
		}

		/// <summary>
		/// Listener of Button. The level select's buttons are disabled while the level or the ad
		/// starts; the ad callback enables them again if the ad is not watched.
		/// </summary>
		public void OnClicked()
		{
			FlipperAudioManager.Instance.PlaySound("UI_click");
			UI.Instance.ScreenLevelSelect.SetButtonsInteractable(false);
			onClick();
		}
		#endregion
	}
}
