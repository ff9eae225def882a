using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>A world character wanders along x around where it starts, idles, and turns to face where it goes.
	/// The stand-in plays no clips, so the tests do what the walk clip's root motion would: step the character the
	/// way SetXFlip faces it.</summary>
	public class CharacterBrainTests
	{
		private static CharacterBrain NewCharacter(int seed, Quaternion rotation, out Animator animator)
		{
			Player.Reset();
			Random.InitState(seed);
			GameObject character = new GameObject("WorldCharacter");
			character.transform.rotation = rotation;
			animator = character.AddComponent<Animator>();
			return character.AddComponent<CharacterBrain>();
		}

		[Fact]
		public void WalksToAWanderPointThenIdlesThenWandersOn()
		{
			CharacterBrain brain = NewCharacter(7, Quaternion.identity, out Animator animator);
			brain.idleTimeMinMax = new Vector2(1f, 2f);
			Transform character = brain.transform;
			Player.Frame();
			Assert.True(animator.GetBool("walk"));

			for (int frame = 0; frame < 300 && animator.GetBool("walk"); ++frame)
			{
				brain.SetXFlip();
				character.localPosition += new Vector3(Mathf.Sign(character.forward.x) * 0.05f, 0f, 0f);
				Player.Frame();
			}

			Assert.False(animator.GetBool("walk"));
			float distance = Mathf.Abs(character.localPosition.x);
			Assert.InRange(distance, brain.minimumWanderDistance - 0.1f, brain.wanderRadius + 0.1f);
			Player.Wait(0.9f);
			Assert.False(animator.GetBool("walk"));
			Player.Wait(1.2f);
			Assert.True(animator.GetBool("walk"));
		}

		[Fact]
		public void TurnsAroundOnlyForAWanderPointBehindIt()
		{
			HashSet<bool> seen = new HashSet<bool>();
			for (int seed = 1; seed <= 20; ++seed)
			{
				CharacterBrain brain = NewCharacter(seed, Quaternion.Euler(0f, 90f, 0f), out Animator animator);
				// Under a parent away from the origin, where its wander points are.
				Transform parent = new GameObject("World").transform;
				parent.position = new Vector3(50f, 0f, 0f);
				brain.transform.SetParent(parent, false);
				// OnEnable has already picked a point; the animator takes the trigger, and Start picks the one judged.
				animator.ResetTrigger("turnAround");
				Player.Frame();
				bool turned = animator.GetBool("turnAround");

				brain.SetXFlip();

				bool behind = brain.transform.forward.x < 0f;
				Assert.Equal(behind, turned);
				Assert.Equal(behind ? -1f : 1f, brain.transform.localScale.x);
				seen.Add(behind);
			}
			Assert.Equal(2, seen.Count);
		}
	}
}
