using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The party room (job 6), opened from World_01's level select or after a level that won a
	/// party item.</summary>
	public class PartyRoomTests
	{
		private const FlipperLevelManager.LevelTheme World = FlipperLevelManager.LevelTheme.World_01;

		/// <summary>A fresh game whose World_01 levels 1..levels are finished, every fifth with its party item
		/// won, shown in World_01's level select.</summary>
		private static void EnterWorld01(int levels)
		{
			GameScene.Start();
			for (int n = 1; n <= levels; n++)
			{
				SaveGameManager.Active.SaveLevelData(World, n, new LevelSaveData(n, true, true, true, 1, 0, 0), n % 5 == 0);
			}
			// Spends the badge bonus, which would start the customisation tutorial in a level.
			SaveGameManager.Active.CurrentCoinAmount = 0;
			GameScene.Click("nextWorldArrow");
			Player.Wait(2f);
			GameScene.EnterWorld();
		}

		private static PartyRoom OpenFromLevelSelect()
		{
			GameScene.Click("ButtonPartyRoom");
			Player.Wait(2f);
			return FlipperManager.Instance.PartyRoom;
		}

		private static int Balloons => Object.FindObjectsOfType<Transform>().Count(t => t.name == "PartyBalloon(Clone)");

		[Fact]
		public void FromLevelSelectTheRoomShowsTheItemsWonAndQuitsBackToLevelSelect()
		{
			EnterWorld01(10);

			PartyRoom room = OpenFromLevelSelect();

			Assert.Equal(FlipperManager.GameState.PARTYROOM, FlipperManager.Instance.State);
			Assert.True(SaveGameManager.Active.PartyRoomButtonPressed);
			Assert.Equal(new[] { true, true, false, false }, room.PartyItems.Take(4).Select(item => item.gameObject.activeSelf));
			Assert.Equal(2, Balloons);
			PartyButton mailbox = room.GetComponentInChildren<PartyButton>();
			Assert.Equal(new[] { false, true, false, false }, mailbox.MailBoxes.Select(box => box.activeSelf));
			Assert.False(mailbox.MusicNotes.isPlaying);
			string screen = Player.Describe();
			Assert.Contains("RoomTitle: \"Meadow Party\"", screen);
			Assert.Contains("ButtonQuit (pressable)", screen);
			Assert.DoesNotContain("ButtonNext", screen);

			GameScene.Click("ButtonQuit");
			Player.Wait(3f);

			Assert.Equal(FlipperManager.GameState.LEVELSELECT, FlipperManager.Instance.State);
			Assert.True(room == null);
			Assert.Equal(0, Balloons);
		}

		[Fact]
		public void WithEveryItemWonMusicNotesPlayOverTwelveBalloons()
		{
			EnterWorld01(FlipperManager.WORLD_LEVEL_COUNT);

			PartyRoom room = OpenFromLevelSelect();

			Assert.All(room.PartyItems, item => Assert.True(item.gameObject.activeSelf));
			Assert.Equal(12, Balloons);
			Assert.True(room.GetComponentInChildren<PartyButton>().MusicNotes.isPlaying);
		}

		[Fact]
		public void TappingAnItemInTheRoomPlaysItsAction()
		{
			EnterWorld01(20);
			PartyRoom room = OpenFromLevelSelect();
			BouncePartyItem bounce = (BouncePartyItem)room.PartyItems[0];
			WobblePartyItem wobble = (WobblePartyItem)room.PartyItems[1];
			ShrinkPartyItem shrink = (ShrinkPartyItem)room.PartyItems[2];
			ParticleAnimationPartyItem particles = (ParticleAnimationPartyItem)room.PartyItems[3];

			// A tap beside the items plays none of them.
			Player.Tap(960f, 700f);
			Player.Wait(0.3f);
			Assert.False(bounce.PartyItemParticles.emission.enabled);
			Assert.Equal(Vector3.zero, shrink.ScaleItems[0].localScale);

			foreach (BasePartyItem item in room.PartyItems.Take(4))
			{
				Vector3 point = Camera.main.WorldToScreenPoint(item.transform.position + Vector3.up * 1.5f);
				Player.Tap(point.x, point.y);
			}
			Player.Wait(0.3f);

			Assert.True(bounce.PartyItemParticles.emission.enabled);
			Assert.NotEqual(0f, wobble.transform.localRotation.eulerAngles.z);
			Assert.True(shrink.ItemAnimation.isPlaying);
			Assert.NotEqual(Vector3.zero, shrink.ScaleItems[0].localScale);
			Assert.True(particles.PropAnimator.GetBool("animationPlaying"));
			Assert.True(particles.PropParticles[0].emission.enabled);

			// A touch's action ends after its time-out.
			Player.Wait(bounce.TimeOutDuration + 1f);
			Assert.False(bounce.PartyItemParticles.emission.enabled);
			Assert.False(shrink.ItemAnimation.isPlaying);
			Assert.False(particles.PropAnimator.GetBool("animationPlaying") || particles.PropParticles[0].emission.enabled);

			// A tap on a party character, and only that, pokes it.
			PartyCharacter guest = room.PartyCharacters[0];
			Assert.False(guest.CharacterAnimator.GetBool("poke"));
			Vector3 guestPoint = Camera.main.WorldToScreenPoint(guest.transform.position + Vector3.up * 1.5f);
			Player.Tap(guestPoint.x, guestPoint.y);
			Assert.True(guest.CharacterAnimator.GetBool("poke"));
		}

		[Fact]
		public void ANewItemIsRevealedThenThePartyStartsAndNextWatchesAnAdForAnAdGatedLevel()
		{
			EnterWorld01(10);
			GameScene.Click("levelSelectButton_9");
			Player.Wait(4f);

			// What the post-game party room button does after level 10 won its box.
			UI.Instance.LoadPartyRoom(true, true);
			Player.Wait(1f);
			PartyRoom room = FlipperManager.Instance.PartyRoom;
			BouncePartyItem firstItem = (BouncePartyItem)room.PartyItems[0];
			Assert.False(room.PartyItems[1].gameObject.activeSelf);
			Assert.False(room.PartyCharacters[0].CharacterAnimator.GetBool("dance"));
			string screen = Player.Describe();
			Assert.Contains("ButtonNext (pressable)", screen);
			Assert.Contains("ButtonInGameQuit (pressable)", screen);
			Assert.DoesNotContain("ButtonQuit (", screen);
			// A touch just before the party starts.
			Vector3 point = Camera.main.WorldToScreenPoint(firstItem.transform.position + Vector3.up * 1.5f);
			Player.Tap(point.x, point.y);
			Assert.True(firstItem.PartyItemParticles.emission.enabled);

			Player.Wait(1.5f);
			Assert.True(room.PartyItems[1].gameObject.activeSelf);
			Assert.Equal(Vector3.one, room.PartyItems[1].transform.localScale);
			Assert.All(room.PartyCharacters, character => Assert.True(character.CharacterAnimator.GetBool("dance")));

			// The party plays on past a touch's time-out.
			Player.Wait(firstItem.TimeOutDuration + 1f);
			Assert.True(firstItem.PartyItemParticles.emission.enabled);

			// Level 11 lies past World_01's free levels: Next shows the rewarded ad, which opens it.
			Assert.True(SaveGameManager.Active.DoesLevelRequireAdvertisementUnlock(World, 11));
			GameScene.Click("ButtonNext");
			Player.Wait(4f);

			Assert.Equal(11, FlipperManager.Instance.LevelNumber);
			Assert.Equal(FlipperManager.GameState.GAME, FlipperManager.Instance.State);
			LevelSaveData reached = SaveGameManager.Active.GetLevelData(World, 11);
			Assert.False(reached.LevelFinished);
			Assert.True(room == null);
		}
	}
}
