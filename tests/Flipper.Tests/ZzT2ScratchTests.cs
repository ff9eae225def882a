using Briteto;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace Flipper.Tests
{
	public class ZzT2ScratchTests
	{
		private readonly ITestOutputHelper output;
		public ZzT2ScratchTests(ITestOutputHelper output) { this.output = output; }

		void M(string tag)
		{
			AudioSource m = FlipperAudioManager.Instance.music;
			output.WriteLine(tag + ": " + (m == null ? "null" : m.clip?.name + " playing " + m.isPlaying + " vol " + m.volume + " mute " + m.mute));
			foreach (AudioSource s in AudioManager.Instance.GetComponentsInChildren<AudioSource>())
				if (s.clip != null) output.WriteLine("   src " + s.clip.name + " " + s.isPlaying + " " + s.volume);
		}

		void B(string tag)
		{
			FlipperBackgroundManager bg = FlipperBackgroundManager.Instance;
			Material sky = bg.Sky.GetComponent<Renderer>().sharedMaterial;
			output.WriteLine(tag + " sky " + sky.GetColor("_Color1") + " " + sky.GetColor("_Color2") + " glow " + bg.World02_FoxGlow.activeSelf + " " + bg.World02_FoxGlow.transform.position + " hips " + FlipperManager.Instance.PlayerCharacter.TransformHips.position);
			for (int i = 0; i < 4; i++)
			{
				WorldBackgroundData w = bg.worldData[i];
				output.WriteLine("  w" + i + " pg " + w.ParalaxGroup.activeSelf + " " + w.ParalaxGroup.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a + " sun " + w.Sun.activeSelf + " " + w.Sun.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a + " pgx " + w.ParalaxGroup.transform.position.x + " pg2x " + w.ParalaxGroup2.transform.position.x);
			}
		}

		[Fact]
		public void Explore()
		{
			GameScene.Start();
			B("start");
			GameScene.Click("nextWorldArrow");
			Player.Wait(0.1f);
			B("0.1");
			Player.Wait(1f);
			B("w1");
			GameScene.Click("nextWorldArrow");
			Player.Wait(1f);
			B("w2");
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			Player.Wait(5f);
			B("level cam " + Camera.main.transform.position);
			FlipperBackgroundManager.Instance.ShrinkLevel();
			Player.Wait(1f);
			B("shrunk " + FlipperManager.Instance.CurrentLevel.transform.localScale);
			foreach (string l in Player.Log) output.WriteLine(l);
		}
	}
}
