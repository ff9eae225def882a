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
			for (int n = 1; n <= 3; n++)
				SaveGameManager.Active.SaveLevelData(FlipperLevelManager.LevelTheme.World_00, n, new LevelSaveData(n, true, true, true, 1, 0, 0));
			GameScene.Click("ButtonPlayGameIntro");
			for (int i = 0; i < 6; i++) { Player.Wait(0.5f); output.WriteLine(i + " skip " + Object.FindObjectsOfType<SkipFingerDisplay>().Length + " cut " + Object.FindObjectsOfType<FlipperCutscene>().Length + " state " + FlipperManager.Instance.State + " fox " + FlipperManager.Instance.PlayerCharacter.State + " wipe " + UI.Instance.FoxWipe.activeSelf); }
			output.WriteLine(Player.Describe());
			Player.Down(900, 500);
			for (int i = 0; i < 6; i++) { Player.Wait(0.2f); output.WriteLine(i + " skip " + Object.FindObjectsOfType<SkipFingerDisplay>().Length + " cut " + Object.FindObjectsOfType<FlipperCutscene>().Length + " state " + FlipperManager.Instance.State + " fox " + FlipperManager.Instance.PlayerCharacter.State+ " wipe " + UI.Instance.FoxWipe.activeSelf); }
			Player.Up();
			for (int i = 0; i < 6; i++) { Player.Wait(0.5f); output.WriteLine(i + " skip " + Object.FindObjectsOfType<SkipFingerDisplay>().Length + " cut " + Object.FindObjectsOfType<FlipperCutscene>().Length + " state " + FlipperManager.Instance.State + " fox " + FlipperManager.Instance.PlayerCharacter.State+ " wipe " + UI.Instance.FoxWipe.activeSelf + " played " + SaveGameManager.Active.GameIntroCutscenePlayed); }
			output.WriteLine(Player.Describe());
			GameScene.EnterWorld();
			output.WriteLine(Player.Describe());
			foreach (string l in Player.Log) output.WriteLine(l);
		}
	}
}
