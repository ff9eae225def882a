using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// The results of a finished level (prefab Screens/ScreenPostGame): flips against par and coins
	/// against the best so far, the badges with the newly earned ones marked, and the level's new
	/// coins counted onto the coin display. Then it offers the next level, retry and quit, or the
	/// party room when a party item box was won.
	/// </summary>
	public class ScreenPostGame : MonoBehaviour
	{
		#region Public Variables
		public Text LevelNumberText;
		public Text FlipsText;
		public Text ParText;
		public Text BestFlipsText;
		public Text CoinsText;
		public Text BestCoinsText;

		public Image FinishedBadge;
		public Image CoinsBadge;
		public Image ParBadge;
		public GameObject NewFinished;
		public GameObject NewCoins;
		public GameObject NewPar;

		public Button ButtonNextLevel;
		public Button ButtonRetry;
		public Button ButtonLevelSelect;
		public Button ButtonPartyRoom;

		/// <summary>
		/// Seconds between the steps of the results.
		/// </summary>
		public float delayBetweenResults = 0.3f;
		#endregion

		/// <summary>
		/// Shown for a best when the level was never finished before.
		/// </summary>
		private const string NO_RECORD = "-";

		#region Public Methods
		/// <summary>
		/// Run by FlipperManager.FinishLevel before it saves newData; oldData is the record before
		/// this finish, null on a first clear.
		/// </summary>
		public IEnumerator PostGame(LevelSaveData oldData, LevelSaveData newData, GameObject partyItemBox)
		{
			FlipperManager flipperManager = FlipperManager.Instance;
			UI ui = UI.Instance;
			bool hasRecord = null != oldData && oldData.LevelFinished;

			// The display is shown now, before the save, so it starts from the wallet without what
			// the save credits (the coins beyond the level's best and each new badge's bonus) and
			// counts that on below.
			int walletBeforeSave = SaveGameManager.Active.CurrentCoinAmount;
			ui.ShowCoinDisplay(false);

			LevelNumberText.text = flipperManager.LevelNumber.ToString();
			FlipsText.text = newData.Flips.ToString();
			ParText.text = flipperManager.CurrentLevel.ParFlips.ToString();
			CoinsText.text = newData.Coins + "/" + flipperManager.CurrentLevel.InitialCoins;
			BestFlipsText.text = hasRecord ? oldData.Flips.ToString() : NO_RECORD;
			BestCoinsText.text = hasRecord ? oldData.Coins.ToString() : NO_RECORD;

			Image[] badges = { FinishedBadge, CoinsBadge, ParBadge };
			GameObject[] newMarkers = { NewFinished, NewCoins, NewPar };
			bool[] earned = { newData.LevelFinished, newData.AllCoinsCollected, newData.FlipParBeaten };
			bool[] earnedBefore = { null != oldData && oldData.LevelFinished, null != oldData && oldData.AllCoinsCollected, null != oldData && oldData.FlipParBeaten };
			for (int i = 0; i < badges.Length; i++)
			{
				badges[i].enabled = earnedBefore[i];
				newMarkers[i].SetActive(false);
			}

			SetButtonsActive(false, false);
			gameObject.SetActive(true);

			// Badges earned for the first time pop in one after another.
			for (int i = 0; i < badges.Length; i++)
			{
				yield return new WaitForSeconds(delayBetweenResults);
				if (earned[i] && !earnedBefore[i])
				{
					badges[i].enabled = true;
					newMarkers[i].SetActive(true);
					FlipperEffectManager.Bounce(this, badges[i].gameObject);
					FlipperAudioManager.Instance.PlaySound("MU_sting_ui_positive");
				}
			}

			int creditedCoins = SaveGameManager.Active.CurrentCoinAmount - walletBeforeSave;
			if (creditedCoins > 0)
			{
				yield return new WaitForSeconds(delayBetweenResults);
				ui.CoinDisplay.AddCoins(creditedCoins);
			}

			yield return new WaitForSeconds(delayBetweenResults);

			// A won party item box leads to the party room, which offers the next level itself.
			bool partyItemWon = null != partyItemBox;
			SetButtonsActive(!partyItemWon, partyItemWon);
			SetButtonsInteractable(true);

			if (flipperManager.ControllerActive)
			{
				UI.SelectedObject = partyItemWon ? ButtonPartyRoom.gameObject : ButtonNextLevel.gameObject;
			}
		}
		#endregion

		#region Button Callbacks
		/// <summary>
		/// A next level that needs an ad unlock is saved as reached once the ad is watched, as in
		/// the party room.
		/// </summary>
		public void OnButtonNextLevelClicked()
		{
			FlipperManager flipperManager = FlipperManager.Instance;
			LeaveScreen();
			if (SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(flipperManager.CurrentLevelTheme, flipperManager.LevelNumber + 1))
			{
				BritetoAds.Instance.ShowRewardedVideoAd(OnAdvertisementComplete);
			}
			else
			{
				UI.Instance.HideCoinDisplay();
				flipperManager.LoadNextLevel();
			}
		}

		public void OnButtonRetryClicked()
		{
			LeaveScreen();
			UI.Instance.HideCoinDisplay();
			FlipperManager.Instance.ReStartLevel(false, "MU_sting_neutral");
		}

		public void OnButtonLevelSelectClicked()
		{
			LeaveScreen();
			UI.Instance.HideCoinDisplay();
			FlipperManager.Instance.LoadLevelSelect();
		}

		public void OnButtonPartyRoomClicked()
		{
			LeaveScreen();
			UI.Instance.HideCoinDisplay();
			UI.Instance.LoadPartyRoom(true, true);
		}
		#endregion

		#region Private Methods
		private void OnAdvertisementComplete(BritetoAds.AdResult result, object data)
		{
			if (BritetoAds.AdResult.Finished == result || BritetoAds.AdResult.Unsupported == result)
			{
				FlipperManager flipperManager = FlipperManager.Instance;
				int nextLevelNumber = flipperManager.LevelNumber + 1;
				SaveGameManager.Active.SaveLevelData(flipperManager.CurrentLevelTheme, nextLevelNumber,
					new LevelSaveData(nextLevelNumber, false, false, false, ProfileSaveData.NO_FLIPS_RECORDED, 0, 0), false);
				UI.Instance.HideCoinDisplay();
				flipperManager.LoadNextLevel();
			}
			else
			{
				// Not watched: the results stay up with their choices.
				SetButtonsInteractable(true);
			}
		}

		private void LeaveScreen()
		{
			FlipperAudioManager.Instance.PlaySound("UI_click");
			SetButtonsInteractable(false);
		}

		private void SetButtonsActive(bool levelChoices, bool partyRoom)
		{
			ButtonNextLevel.gameObject.SetActive(levelChoices);
			ButtonRetry.gameObject.SetActive(levelChoices);
			ButtonLevelSelect.gameObject.SetActive(levelChoices);
			ButtonPartyRoom.gameObject.SetActive(partyRoom);
		}

		private void SetButtonsInteractable(bool interactable)
		{
			ButtonNextLevel.interactable = interactable;
			ButtonRetry.interactable = interactable;
			ButtonLevelSelect.interactable = interactable;
			ButtonPartyRoom.interactable = interactable;
		}
		#endregion
	}
}
