using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	public class PartyCharacterTests
	{
		private static PartyCharacter NewCharacter()
		{
			Player.Reset();
			GameObject camera = new GameObject("Main Camera") { tag = "MainCamera" };
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0f, 0f, -10f);

			GameObject guest = new GameObject("Guest");
			guest.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
			PartyCharacter character = guest.AddComponent<PartyCharacter>();
			character.CharacterAnimator = guest.AddComponent<Animator>();
			return character;
		}

		[Fact]
		public void IsPokedWhenTappedAndOnlyThen()
		{
			PartyCharacter character = NewCharacter();
			Vector3 screen = Camera.main.WorldToScreenPoint(character.transform.position);

			Player.Tap(screen.x + 400f, screen.y);
			Assert.False(character.CharacterAnimator.GetBool("poke"));

			Player.Tap(screen.x, screen.y);
			Assert.True(character.CharacterAnimator.GetBool("poke"));
		}

		[Fact]
		public void DancesOnceToldTo()
		{
			PartyCharacter character = NewCharacter();
			Player.Wait(1f);
			Assert.False(character.CharacterAnimator.GetBool("dance"));

			character.DanceTheNightAway();
			Player.Wait(1f);

			Assert.True(character.CharacterAnimator.GetBool("dance"));
		}
	}
}
