using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Flipper.Tests
{
	public class T3ScratchTests
	{
		private readonly ITestOutputHelper output;
		public T3ScratchTests(ITestOutputHelper output) { this.output = output; }

		[Fact]
		public void Explore()
		{
			var sw = System.Diagnostics.Stopwatch.StartNew();
			GameScene.Start();
			SaveGameManager.Active.Collectables.SetItemSetLockState("set_003", true);
			GameScene.Click("ButtonMenu");
			Player.Wait(1f);
			GameScene.Click("ButtonCharacter");
			Player.Wait(3f);
			GameScene.Click("ButtonPet");
			Player.Wait(2f);
			GameScene.Click("ButtonItemSets");
			Player.Wait(2f);
			output.WriteLine(Player.Describe());
			GameScene.Click("set_003_preview");
			Player.Wait(2f);
			output.WriteLine(Player.Describe());
			var pet = FlipperManager.Instance.playerPet;
			output.WriteLine("pet " + pet.transform.position + " cam " + Camera.main.transform.position + " fov " + Camera.main.fieldOfView + " scr " + Camera.main.WorldToScreenPoint(pet.transform.position) + " anchor " + UI.Instance.ScreenCharacterCustomisation.PetAnchorPoint.position + " ui " + UI.Instance.transform.position + " " + UI.Instance.transform.lossyScale);
			foreach (var r in pet.GetComponentsInChildren<Renderer>()) output.WriteLine(r.name + " " + r.enabled + " " + r.gameObject.activeInHierarchy + " layer " + r.gameObject.layer);
			GameScene.Click("backButton");
			Player.Wait(3f);
			output.WriteLine(Player.Describe());
			Character fox = FlipperManager.Instance.PlayerCharacter;
			foreach (var r in fox.GetComponentsInChildren<Renderer>())
				output.WriteLine(r.name + " " + r.enabled + " " + r.gameObject.activeInHierarchy + " " + r.transform.position + " layer " + r.gameObject.layer);
			output.WriteLine("fox " + fox.transform.position + " " + sw.Elapsed);
		}
	}
}
