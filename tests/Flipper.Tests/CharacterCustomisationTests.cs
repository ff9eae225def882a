/*
 * Plays the character customisation screen from the menu and buys party packs with coins. Each
 * test then checks the save's collectables, the coin total, the analytics events and the screen
 * text that Player.Describe returns. OpenCustomisation goes through the menu button and then the
 * character button, waiting for each transition. BuyPartyPack clicks the pack preview, and only
 * when the pack screen opened, which means a purchase happened, taps twice: once to open the pack
 * and once to dismiss it. Worn reads the fox's item for a category by the category's integer
 * value, and an empty slot gives null through the null-conditional.
 */
using System.Linq;
using Briteto;
using GameAnalyticsSDK;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Character customisation opened from the menu (job 9) and the party pack reveal (job 10).</summary>
	public class CharacterCustomisationTests
	{
		private static CollectablesSaveData Collectables => SaveGameManager.Active.Collectables;
		private static ScreenCharacterCustomisation Screen => UI.Instance.ScreenCharacterCustomisation;
		private static CharacterCustomisation Fox => FlipperManager.Instance.PlayerCharacter.Customisation;

		private static void OpenCustomisation()
		{
			GameScene.Click("ButtonMenu");
			Player.Wait(1f);
			GameScene.Click("ButtonCharacter");
			Player.Wait(3f);
		}

		/// <summary>Clicks the party pack button; a bought pack is tapped open and tapped away.</summary>
		private static void BuyPartyPack()
		{
			GameScene.Click("PartyPackPreview(Clone)");
			Player.Wait(4f);
			// A purchase that fails never shows the pack screen, so the taps are skipped and the
			// helper returns.
			if (UI.Instance.ScreenPartyPack.gameObject.activeSelf)
			{
				// (960, 440) is where the pack sits on screen, as the reveal test asserts.
				Player.Tap(960f, 440f);
				Player.Wait(4f);
				Player.Tap(960f, 440f);
				Player.Wait(4f);
			}
		}

		private static string Worn(CharacterCustomisationCategory category) => Fox.CurrentCustomisationItems[(int)category]?.name;

		[Fact]
		public void AnItemEquippedFromTheMenuIsSavedAndWornAfterARestart()
		{
			GameScene.Start();
			// Passing true marks set_003 unlocked in the save before the screen is opened.
			Collectables.SetItemSetLockState("set_003", true);
			OpenCustomisation();
			GameScene.Click("ButtonScarf");
			Player.Wait(2f);
			GameScene.Click("Scarf02(Clone)");
			Player.Wait(1f);
			GameScene.Click("ButtonPet");
			Player.Wait(2f);
			GameScene.Click("Pet01(Clone)");
			Player.Wait(1f);
			// The worn pet stands by the fox on screen, placed through the overlay camera.
			Assert.Contains("Pet01Mesh at", Player.Describe());
			GameScene.Click("backButton");
			Player.Wait(3f);
			// The saved list holds one entry per category, in category order, with "None" for an
			// empty slot: the scarf is second and the pet fifth.
			Assert.Equal(new[] { "None", "Scarf02", "None", "None", "Pet01" }, Collectables.EquippedItems);

			// keepSave: true restarts the scene on the same save, so what the fox wears now comes
			// only from the saved data.
			GameScene.Start(keepSave: true);
			Assert.Equal("Scarf02(Clone)", Worn(CharacterCustomisationCategory.Scarf));
			// The pet slot holds the scene's playerPet object itself rather than a clone.
			Assert.Same(FlipperManager.Instance.playerPet.gameObject, Fox.CurrentCustomisationItems[(int)CharacterCustomisationCategory.Pet]);
			string screen = Player.Describe();
			Assert.Contains("Scarf02Mesh at", screen);
			Assert.Contains("Pet01Mesh at", screen);
		}

		[Fact]
		public void APartyPackBoughtWithCoinsRevealsItsSetOnATapAndTooFewCoinsBuyNothing()
		{
			GameScene.Start();
			// The seed fixes which set the random pack awards.
			Random.InitState(8);
			SaveGameManager.Active.CurrentCoinAmount = 7000;
			OpenCustomisation();
			GameScene.Click("PartyPackPreview(Clone)");
			Player.Wait(4f);
			// One pack costs 6000, so 7000 leaves 1000. The same 6000 goes to analytics as a coin
			// sink.
			Assert.Equal(1000, SaveGameManager.Active.CurrentCoinAmount);
			Assert.Equal(new GameAnalytics.Event("Resource", "Sink:Coins:CustomisationItem:PartyPack", 6000f), GameAnalytics.Events.Last());
			// Single requires exactly one set to be unlocked after the purchase and throws on none
			// or several.
			CharacterCustomisationItemSet set = Screen.CustomisationSets.Values.Single(s => Collectables.IsItemSetUnlocked(s.itemSetName));
			Assert.False(set.deluxeSet);
			Assert.True(UI.Instance.ScreenPartyPack.gameObject.activeSelf);

			// Only a tap on the pack opens it; then the set's items fly out.
			Player.Tap(1500f, 900f);
			Player.Wait(3f);
			Assert.Contains("PartyPack at (960, 440)", Player.Describe());
			Player.Tap(960f, 440f);
			Player.Wait(4f);
			// Items in the Skin category show no mesh, so they are left out of the meshes expected
			// to fly out.
			string[] meshes = set.setItemNames.Where((name, i) => set.itemCategories[i] != CharacterCustomisationCategory.Skin).Select(name => name + "Mesh at").ToArray();
			Assert.All(meshes, mesh => Assert.Contains(mesh, Player.Describe()));
			Assert.DoesNotContain("PartyPack at", Player.Describe());

			// A tap continues: the set is worn, and shows on the item-set page beside the tutorial set.
			Player.Tap(960f, 440f);
			Player.Wait(4f);
			Assert.False(UI.Instance.ScreenPartyPack.gameObject.activeSelf);
			for (int i = 0; i < set.setItemNames.Length; ++i)
			{
				Assert.Equal(set.setItemNames[i] + "(Clone)", Worn(set.itemCategories[i]));
			}
			Assert.True(Collectables.IsItemSetUnlocked("set_001"));
			GameScene.Click(set.itemSetName + "_preview");
			Assert.Contains("backButton (pressable)", Player.Describe());

			int events = GameAnalytics.Events.Count;
			// With 1000 coins left, a second pack can't be afforded. Coins, the pack screen, the
			// two unlocked sets and the number of analytics events all stay as they were.
			BuyPartyPack();
			Assert.Equal(1000, SaveGameManager.Active.CurrentCoinAmount);
			Assert.False(UI.Instance.ScreenPartyPack.gameObject.activeSelf);
			Assert.Equal(2, Screen.CustomisationSets.Keys.Count(Collectables.IsItemSetUnlocked));
			Assert.Equal(events, GameAnalytics.Events.Count);
		}

		[Fact]
		public void PartyPacksNeverAwardTheDeluxeSetWhichStaysLockedAfterTheUnpaidStore()
		{
			GameScene.Start();
			SaveGameManager.Active.CurrentCoinAmount = 100000;
			OpenCustomisation();
			int packs = 0;
			// Packs are bought while the price label reads "6,000", at most four times. The label
			// changes once no set is left to award.
			for (; packs < 4 && Player.Describe().Contains("Label: \"6,000\""); ++packs)
			{
				BuyPartyPack();
			}
			CharacterCustomisationItemSet deluxe = Screen.CustomisationSets.Values.Single(s => s.deluxeSet);
			// After the loop, every set except the deluxe one is unlocked.
			Assert.All(Screen.CustomisationSets.Values, s => Assert.Equal(!s.deluxeSet, Collectables.IsItemSetUnlocked(s.itemSetName)));
			Assert.Contains("Label: \"Unavailable\"", Player.Describe());
			// For example, three packs bought leave 100000 - 18000 = 82000 coins.
			Assert.Equal(100000 - 6000 * packs, SaveGameManager.Active.CurrentCoinAmount);

			// As the screen's store branch buys a locked set: the store answers unpaid.
			FlipperIAPManager.Instance.PurchaseCustomisationItem(deluxe.appStoreProductId, Screen.ItemSetPurchasedCallback, Screen.PurchasingComplete);
			Player.Wait(1f);
			Assert.False(Collectables.IsItemSetUnlocked(deluxe.itemSetName));
			Assert.False(UI.Instance.ScreenPartyPack.gameObject.activeSelf);
			Assert.Contains("backButton (pressable)", Player.Describe());
		}

		[Fact]
		public void TheFirstCustomisationTutorialSellsTheTutorialSetCheaplyInALevel()
		{
			GameScene.Start();
			// Tutorial01 is marked complete, so the first level leads into the customisation
			// tutorial. The 600 coins cover the tutorial price of 500, leaving 100 after the
			// purchase.
			SaveGameManager.Active.CurrentCoinAmount = 600;
			SaveGameManager.Active.SetTutorialComplete(Tutorial.eTutorial.Tutorial01);
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			Player.Wait(8f);
			string screen = Player.Describe();
			Assert.Contains("ButtonCharacter (pressable)", screen);
			// While the tutorial points at the character button, Restart can't be pressed.
			Assert.Contains("ButtonRestart (not pressable)", screen);

			GameScene.Click("ButtonCharacter");
			Player.Wait(4f);
			Assert.Contains("Label: \"500\"", Player.Describe());
			// The way back stays blocked until the tutorial set has been bought.
			Assert.Contains("backButton (not pressable)", Player.Describe());
			BuyPartyPack();
			Assert.Equal(100, SaveGameManager.Active.CurrentCoinAmount);
			Assert.Equal(new[] { "set_001" }, Screen.CustomisationSets.Keys.Where(Collectables.IsItemSetUnlocked));
			Assert.True(SaveGameManager.Active.IsTutorialComplete(Tutorial.eTutorial.TutorialCharacterCustomisation));
			Assert.Equal("Hat01(Clone)", Worn(CharacterCustomisationCategory.Hat));
			Assert.Contains("backButton (pressable)", Player.Describe());
		}

		[Fact]
		public void APlayerWhoOwnsAnItemSetSkipsTheTutorialAndGetsTheTutorialSet()
		{
			GameScene.Start();
			SaveGameManager.Active.CurrentCoinAmount = 600;
			SaveGameManager.Active.SetTutorialComplete(Tutorial.eTutorial.Tutorial01);
			// Owning set_002 beforehand makes the level skip the tutorial. Even so, the tutorial
			// set is granted and the tutorial is recorded as done.
			Collectables.SetItemSetLockState("set_002", true);
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			Player.Wait(8f);
			Assert.False(UI.Instance.CharacterCustomisationTutorialActive);
			Assert.True(Collectables.IsItemSetUnlocked("set_001"));
			Assert.True(SaveGameManager.Active.IsTutorialComplete(Tutorial.eTutorial.TutorialCharacterCustomisation));
		}
	}
}
