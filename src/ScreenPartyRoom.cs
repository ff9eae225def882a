/*
 * Runs the party room screen. InitialisePartyRoomScreen chooses between a lone quit button and a
 * next-level pair. OnEnable wires Next either straight to loading the next level or to a rewarded
 * ad; when the ad completes, data for the next level is saved and that level is loaded. Cancel and
 * Submit are polled in UpdateScript, which is registered with BritetoBehaviourManager in OnEnable
 * and removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Briteto
{
	// Used for 10th level room interlude and post-game win party screen

	public class ScreenPartyRoom : BritetoBehaviour
	{
		public UnityEngine.UI.Button ButtonQuit;
		public UnityEngine.UI.Button ButtonInGameQuit; // For bypassing ad after wow moment
		public UnityEngine.UI.Button ButtonNext;

		public UnityEngine.UI.Text RoomTitle;

		private void Start()
		{
			// Both quit buttons lead to the level select load.
			ButtonQuit.onClick.AddListener(() => { OnButtonQuitClicked(); });
			ButtonInGameQuit.onClick.AddListener(() => { OnButtonQuitClicked(); });
		}

        public override void UpdateScript()
		{
			UpdateButtonPresses();
		}

		private void UpdateButtonPresses()
		{
			// Cancel routes through the button's listeners, so it quits even while the button is
			// hidden, but not once a load has made it non-interactable.
			if (FlipperInput.GetButtonDown("Cancel") && ButtonQuit.interactable)
			{
				ButtonQuit.onClick.Invoke();
			}
			else if (FlipperInput.GetButtonDown("Submit") && ButtonNext.gameObject.activeSelf && ButtonNext.interactable)
			{
				ButtonNext.onClick.Invoke();
			}
		}

		public void InitialisePartyRoomScreen(bool goToNextLevelOptionEnabled)
		{
			// Next and the in-game quit appear together; the plain quit appears only when they do
			// not.
			ButtonNext.gameObject.SetActive(goToNextLevelOptionEnabled);
			ButtonInGameQuit.gameObject.SetActive(goToNextLevelOptionEnabled);
			ButtonQuit.gameObject.SetActive(!goToNextLevelOptionEnabled);
		}

		public void OnButtonQuitClicked()
		{
			// Disables all three buttons so repeated presses cannot start a second load; OnEnable
			// makes them interactable again.
			SetButtonsInteractable(false);
			FlipperManager.Instance.LoadLevelSelect(true);
		}

		public void OnButtonNextLevelClicked()
		{
			SetButtonsInteractable(false);
			FlipperManager.Instance.LoadNextLevel();
		}

		public void OnAdvertisementComplete(BritetoAds.AdResult result, object data)
		{
			switch (result)
			{
				// Finished and Unsupported both unlock and load the next level; the fade plays
				// only when the ads instance reports the ad was not skipped.
				case BritetoAds.AdResult.Finished:
				case BritetoAds.AdResult.Unsupported:
					if (result == BritetoAds.AdResult.Unsupported)
					{
						TDebug.Log("Ads currently unsupported");
					}

					FlipperAds ads = BritetoAds.Instance as FlipperAds;
					if (ads != null && !ads.AdSkipped)
					{
						StartCoroutine(UI.Instance.FadeInAndOut(true));
					}

					int nextLevelNumber = FlipperManager.Instance.LevelNumber + 1;
					// Writes a fresh LevelSaveData for the next level number, e.g. 10 when on
					// level 9, before loading it.
					SaveGameManager.Active.SaveLevelData
					(
						FlipperManager.Instance.CurrentLevelTheme, nextLevelNumber, 
						new LevelSaveData(nextLevelNumber, false, false, false, ProfileSaveData.NO_FLIPS_RECORDED, 0, 0),
						false
					);
					OnButtonNextLevelClicked();
					break;

				// Any other result only logs, and the buttons stay interactable for another try.
				default:
					TDebug.LogError("Advertisement failed or skipped! What do we do?");
					break;
			}
		}

        protected override void OnEnable()
        {
			SetButtonsInteractable(true);

			// Removes both possible listeners before adding one, so enabling the screen again
			// never stacks handlers on Next.
			ButtonNext.onClick.RemoveListener(OnButtonNextLevelClicked);
			ButtonNext.onClick.RemoveListener(ShowAd);

			// The choice is based on the level after the current one and is made once per enable.
			if (SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(FlipperManager.Instance.CurrentLevelTheme, FlipperManager.Instance.LevelNumber + 1))
			{
				ButtonNext.onClick.AddListener(ShowAd);
			}
			else
			{
				ButtonNext.onClick.AddListener(OnButtonNextLevelClicked);
			}

			BritetoBehaviourManager.AddUpdate(this);
        }

        protected override void OnDisable()
        {
			BritetoBehaviourManager.RemoveUpdate(this);
        }

        private void SetButtonsInteractable(bool interactable)
		{
			ButtonQuit.interactable = interactable;
			ButtonInGameQuit.interactable = interactable;
			ButtonNext.interactable = interactable;
		}

		private void ShowAd()
		{
			BritetoAds.Instance.ShowRewardedVideoAd(OnAdvertisementComplete);
		}
	}
}
