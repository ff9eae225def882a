using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Flipper.Tests
{
	public class T4ExploreTests
	{
		private readonly ITestOutputHelper output;
		public T4ExploreTests(ITestOutputHelper output) { this.output = output; }

		void Info(string s)
		{
			var hand = Object.FindObjectsOfType<TutorialHand>().FirstOrDefault();
			var cam = Camera.main;
			output.WriteLine(s + ": hand " + (hand ? hand.transform.position.ToString() + hand.HandActive + " scr " + cam.WorldToScreenPoint(hand.transform.position) + " anim " + hand.handAnimator.GetCurrentAnimatorStateInfo(0).IsName("end") : "none") + " fox " + FlipperManager.Instance.PlayerCharacter.transform.position + " tut " + (Object.FindObjectsOfType<Tutorial>().FirstOrDefault() != null) + " cam " + cam.transform.position + " off " + FlipperManager.Instance.smoothCamera.targetOffset);
		}
		Vector3 S(float x, float y) => Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));

		[Fact]
		public void Explore()
		{
			GameScene.Start();
			GameScene.Click("buttonContinueWithTrailers");
			int first = -1, last = -1;
			for (int i = 0; i < 120; i++) { Player.Frame(); if (Object.FindObjectsOfType<SkipFingerDisplay>().Length > 0) { if (first < 0) first = i; last = i; } }
			output.WriteLine("display frames " + first + ".." + last);
			foreach (string l in Player.Log) output.WriteLine(l);
		}
	}
}
