using System;
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>FlipperAds on the blank ads of the stand-ins: the first call and every other call before the
	/// countdown skip, the others show an interstitial, a rewarded video once the countdown is over.</summary>
	public class AdsTests
	{
		private static FlipperAds Ads => (FlipperAds)BritetoAds.Instance;

		[Fact]
		public void AnAdGatedLevelUnlocksAfterTheRewardedVideoWithMusicAndSoundBackOn()
		{
			GameScene.Start();
			for (int level = 1; level <= 10; level++)
			{
				SaveGameManager.Active.SaveLevelData(FlipperLevelManager.LevelTheme.World_01, level, new LevelSaveData(level, true, false, false, 5, 0, 0));
			}
			// Spends the badge bonus, which would start the customisation tutorial in a level.
			SaveGameManager.Active.CurrentCoinAmount = 0;
			GameScene.Click("nextWorldArrow");
			Player.Wait(3f);
			GameScene.EnterWorld();
			Assert.True(SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(FlipperLevelManager.LevelTheme.World_01, 12));

			// The first ad-gated level opens without an ad and starts the countdown.
			GameScene.Click("levelSelectButton_10");
			Player.Wait(6f);
			Assert.Equal(11, FlipperManager.Instance.LevelNumber);
			Assert.True(Ads.AdSkipped);
			GameScene.Click("ButtonMenu");
			Player.Wait(1f);
			GameScene.Click("ButtonQuit");
			Player.Wait(FlipperAds.INITIAL_AD_COUNTDOWN_AMOUNT + 1);

			bool? musicDuringAd = null, soundDuringAd = null;
			Action<SupersonicPlacement> onRewarded = placement =>
			{
				musicDuringAd = FlipperAudioManager.Instance.playMusic;
				soundDuringAd = FlipperAudioManager.Instance.playSFX;
			};
			SupersonicEvents.onRewardedVideoAdRewardedEvent += onRewarded;
			try
			{
				GameScene.Click("levelSelectButton_11");
				Player.Wait(6f);
			}
			finally
			{
				SupersonicEvents.onRewardedVideoAdRewardedEvent -= onRewarded;
			}

			Assert.False(musicDuringAd);
			Assert.False(soundDuringAd);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			Assert.Equal(12, FlipperManager.Instance.LevelNumber);
			Assert.False(SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(FlipperLevelManager.LevelTheme.World_01, 12));
			Assert.True(FlipperAudioManager.Instance.playMusic && FlipperAudioManager.Instance.playSFX);
			Assert.True(SaveGameManager.Active.Music && SaveGameManager.Active.SFX);
			Assert.False(Ads.waitingScreen.activeSelf);

			// The reward restarts the countdown: the next call is back in the interstitial sequence, and skips.
			Ads.ShowRewardedVideoAd((result, data) => { });
			Assert.True(Ads.AdSkipped);
		}

		[Fact]
		public void BeforeTheCountdownEndsEveryOtherCallShowsAnInterstitialAndAudioComesBackAsItWas()
		{
			GameScene.Start();
			GameScene.Click("ButtonMenu");
			Player.Wait(1f);
			GameScene.Click("ButtonMusic");
			Player.Wait(1f);
			Assert.False(SaveGameManager.Active.Music);

			int rewardedVideos = 0;
			Action onOpened = () => rewardedVideos++;
			List<bool> skipped = new List<bool>();
			List<BritetoAds.AdResult> results = new List<BritetoAds.AdResult>();
			SupersonicEvents.onRewardedVideoAdOpenedEvent += onOpened;
			try
			{
				for (int call = 0; call < 5; call++)
				{
					Ads.ShowRewardedVideoAd((result, data) => results.Add(result));
					skipped.Add(Ads.AdSkipped);
					Player.Wait(1f);
				}
			}
			finally
			{
				SupersonicEvents.onRewardedVideoAdOpenedEvent -= onOpened;
			}

			Assert.Equal(new[] { true, false, true, false, true }, skipped);
			Assert.Equal(5, results.FindAll(result => BritetoAds.AdResult.Finished == result).Count);
			Assert.Equal(0, rewardedVideos);
			Assert.False(FlipperAudioManager.Instance.playMusic);
			Assert.True(FlipperAudioManager.Instance.playSFX);
			Assert.False(SaveGameManager.Active.Music);
			Assert.True(SaveGameManager.Active.SFX);
		}
	}
}
