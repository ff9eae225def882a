/*
 * Exercises FlipperIAPManager against AppStore, where a purchase fails until AppStore.MarkPaid
 * names its product. An unpaid purchase must unlock nothing, leave the purchase display closed and
 * send no Business analytics event. A paid purchase updates the save's WorldSaveData or
 * Collectables, and a world purchase also records a Business event with its amount. Each MarkPaid
 * is paired with ClearPaid in a finally block, so the paid set does not carry into another test.
 */
using System.Collections.Generic;
using System.Linq;
using Briteto;
using GameAnalyticsSDK;
using Store;
using UnityEngine;
using Xunit;
using LevelTheme = Briteto.FlipperLevelManager.LevelTheme;

namespace Flipper.Tests
{
	/// <summary>FlipperIAPManager on the store stand-in, which answers unpaid unless a test marks a product paid.</summary>
	public class PurchasesTests
	{
		/// <summary>
		/// A world counts as unlocked only if the save has an entry at the theme's index and that
		/// entry is marked unlocked. A missing entry reads as locked.
		/// </summary>
		private static bool WorldUnlocked(LevelTheme theme)
		{
			List<WorldSaveData> worlds = SaveGameManager.Active.WorldSaveData;
			return worlds.Count > (int)theme && worlds[(int)theme].worldUnlocked;
		}

		/// <summary>
		/// Counts Business events; the count is compared before and after to show that an unpaid
		/// purchase sent none.
		/// </summary>
		private static int BusinessEvents => GameAnalytics.Events.Count(e => "Business" == e.Kind);

		[Fact]
		public void BuyingAWorldOrTheWorldPackUnlocksOnlyWhenPaid()
		{
			GameScene.Start();
			GameScene.Click("nextWorldArrow");
			Player.Wait(3f);
			int businessEvents = BusinessEvents;

			GameScene.Click("buttonPurchaseWorld");
			Player.Wait(1f);
			GameScene.Click("ButtonPurchaseWorldPack");
			Player.Wait(1f);
			Assert.False(WorldUnlocked(LevelTheme.World_01));
			Assert.Contains("buttonPurchaseWorld (pressable)", Player.Describe());
			Assert.False(UI.Instance.ScreenPurchaseIAPDisplay.gameObject.activeSelf);
			Assert.Equal(businessEvents, BusinessEvents);

			try
			{
				AppStore.MarkPaid("briteto.flipper.world_01");
				GameScene.Click("buttonPurchaseWorld");
				Player.Wait(1f);
				Assert.True(WorldUnlocked(LevelTheme.World_01));
				Assert.False(WorldUnlocked(LevelTheme.World_02));
				Assert.DoesNotContain("buttonPurchaseWorld", Player.Describe());
				// The expected event names USD, World, the product id and WorldSelect, with an
				// amount of 199.
				Assert.Equal(new GameAnalytics.Event("Business", "USD:World:briteto.flipper.world_01:WorldSelect", 199f), GameAnalytics.Events.Last());

				AppStore.MarkPaid("briteto.flipper.worldpack");
				GameScene.Click("nextWorldArrow");
				Player.Wait(3f);
				GameScene.Click("ButtonPurchaseWorldPack");
				Player.Wait(1f);
				Assert.True(WorldUnlocked(LevelTheme.World_02) && WorldUnlocked(LevelTheme.World_03));
				// The pack also lifts the advertisement lock on World_02, checked here for level
				// 20.
				Assert.False(SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(LevelTheme.World_02, 20));
			}
			finally
			{
				AppStore.ClearPaid();
			}
		}

		[Fact]
		public void BuyingADeluxeSetUnlocksItOnlyWhenPaid()
		{
			GameScene.Start();
			CharacterCustomisationItemSet deluxeSet = UI.Instance.ScreenCharacterCustomisation.CustomisationSets.Values.First(set => set.deluxeSet);
			List<string> unlocked = new List<string>();
			int completed = 0;
			// Both purchases share this callback, so unlocked collects every set name the manager
			// hands back.
			FlipperIAPManager.UnlockCustomisationItemCallback onUnlock = name => unlocked.Add(name);

			// As ScreenCharacterCustomisation.SetNewItemSet buys a set.
			FlipperIAPManager.Instance.PurchaseCustomisationItem(deluxeSet.appStoreProductId, onUnlock, () => completed++);
			Assert.Empty(unlocked);
			// The completion callback runs even when the purchase is unpaid; the unlock callback
			// does not.
			Assert.Equal(1, completed);
			Assert.False(SaveGameManager.Active.Collectables.IsItemSetUnlocked(deluxeSet.itemSetName));
			Assert.False(UI.Instance.ScreenPurchaseIAPDisplay.gameObject.activeSelf);

			try
			{
				AppStore.MarkPaid(deluxeSet.appStoreProductId);
				FlipperIAPManager.Instance.PurchaseCustomisationItem(deluxeSet.appStoreProductId, onUnlock, () => completed++);
			}
			finally
			{
				AppStore.ClearPaid();
			}
			Assert.Equal(new[] { deluxeSet.itemSetName }, unlocked);
			Assert.Equal(2, completed);
			Assert.True(SaveGameManager.Active.Collectables.IsItemSetUnlocked(deluxeSet.itemSetName));
		}

		[Fact]
		public void RestorePurchasesShowsItsMessageAndUnlocksWhatTheStoreHandsBack()
		{
			GameScene.Start();
			GameScene.Click("ButtonMenu");
			Player.Wait(1f);
			try
			{
				// Only World_02 is marked paid, so the restore must unlock it and leave World_01
				// locked.
				AppStore.MarkPaid("briteto.flipper.world_02");
				GameScene.Click("ButtonRestoreTransactions");
				Player.Wait(1f);
			}
			finally
			{
				AppStore.ClearPaid();
			}

			Assert.Contains("Heading: \"Restore Purchases\"", Player.Describe());
			Assert.True(WorldUnlocked(LevelTheme.World_02));
			Assert.False(WorldUnlocked(LevelTheme.World_01));
			GameScene.Click("ButtonOK");
			Player.Wait(1f);
			Assert.DoesNotContain("Heading: \"Restore Purchases\"", Player.Describe());
			Assert.False(UI.Instance.ScreenMessages.DisplayingMessages);
			// A message of the game's own leaves the last server message seen alone.
			Assert.False(PlayerPrefs.HasKey("lastMsgID"));
		}
	}
}
