using System;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The party room's touchable props (job 6): a touch plays the prop's action until it times out;
	/// party completion plays it for good.</summary>
	public class PartyItemTests
	{
		/// <summary>Touches the item, checks it plays and then stops after its 3 s time-out, then completes the
		/// party and checks it plays on long after.</summary>
		private static void AssertTouchTimesOutAndPartyPlaysForGood(BasePartyItem item, Func<bool> playing)
		{
			Player.Frame();
			Assert.False(playing());

			item.PartyItemTouched();
			Player.Wait(1f);
			Assert.True(playing());

			Player.Wait(2.5f);
			Assert.False(playing());

			item.PartyCompleteAction();
			Player.Wait(10f);
			Assert.True(playing());
		}

		[Fact]
		public void BouncePartyItemBouncesAndEmits()
		{
			LibraryScene.Start();
			GameObject prop = new GameObject("Drum");
			BouncePartyItem item = prop.AddComponent<BouncePartyItem>();
			item.BounceObject = prop;
			item.PartyItemParticles = prop.AddComponent<ParticleSystem>();
			ParticleSystem.EmissionModule emission = item.PartyItemParticles.emission;
			emission.enabled = false;

			AssertTouchTimesOutAndPartyPlaysForGood(item, () => item.PartyItemParticles.emission.enabled);
			Assert.NotEqual(Vector3.one, prop.transform.localScale);
		}

		[Fact]
		public void WobblePartyItemWobbles()
		{
			LibraryScene.Start();
			WobblePartyItem item = new GameObject("Lamp").AddComponent<WobblePartyItem>();
			Transform lamp = item.transform;

			AssertTouchTimesOutAndPartyPlaysForGood(item, () =>
			{
				float angle = lamp.localEulerAngles.z;
				Player.Frame();
				return angle != lamp.localEulerAngles.z;
			});
		}

		[Fact]
		public void ShrinkPartyItemShowsItsItemsWhilePlaying()
		{
			LibraryScene.Start();
			GameObject prop = new GameObject("Box");
			prop.SetActive(false);
			ShrinkPartyItem item = prop.AddComponent<ShrinkPartyItem>();
			Transform confetti = new GameObject("Confetti").transform;
			confetti.SetParent(prop.transform);
			item.ScaleItems = new[] { confetti };
			item.ItemAnimation = prop.AddComponent<Animation>();
			prop.SetActive(true);

			AssertTouchTimesOutAndPartyPlaysForGood(item, () => confetti.localScale == Vector3.one && item.ItemAnimation.isPlaying);
		}

		[Fact]
		public void ParticleAnimationPartyItemAnimatesAndEmits()
		{
			LibraryScene.Start();
			GameObject prop = new GameObject("Speaker");
			ParticleAnimationPartyItem item = prop.AddComponent<ParticleAnimationPartyItem>();
			item.PropAnimator = prop.AddComponent<Animator>();
			item.PropParticles = new[] { prop.AddComponent<ParticleSystem>() };

			AssertTouchTimesOutAndPartyPlaysForGood(item, () => item.PropAnimator.GetBool("animationPlaying") && item.PropParticles[0].emission.enabled);
		}
	}
}
