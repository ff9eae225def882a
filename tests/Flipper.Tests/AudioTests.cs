/*
 * Drives the running game through the GameScene and Player helpers and checks two things: the
 * music manager's crossfades between the menu loop and a world's playlist, and how the sound
 * dictionary picks among a sound's variants. Music reads the clip name on FlipperAudioManager's
 * music source. Playing collects every AudioSource under AudioManager that is playing at that
 * moment, so during a crossfade it holds both the outgoing and the incoming track. Player.Wait
 * advances game time, so the waits below are what move each fade forward.
 */
using System.Collections.Generic;
using System.Linq;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Audio (job 15): the menu loop and the level playlists crossfading, the sound dictionary's
	/// variants.</summary>
	public class AudioTests
	{
		private static string Music => FlipperAudioManager.Instance.music.clip.name;

		private static AudioSource[] Playing => AudioManager.Instance.GetComponentsInChildren<AudioSource>().Where(source => source.isPlaying).ToArray();

		[Fact]
		public void ALevelCrossfadesFromTheMenuLoopThroughItsWorldsTracksAndBack()
		{
			GameScene.Start();
			Assert.Equal("MU_theme_loop_01", Music);
			// The inspector's two minutes between tracks, made short.
			FlipperManager.Instance.timeBeforeNextTrackPlays = 2f;
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");

			// Half way through the fade both tracks play, the old one fading out.
			Player.Wait(1f);
			AudioSource[] fading = Playing;
			// The names are sorted so the check does not depend on the order of the sources under
			// AudioManager.
			Assert.Equal(new[] { "MU_World_00_01", "MU_theme_loop_01" }, fading.Select(source => source.clip.name).OrderByDescending(name => name));
			// Both volumes sit strictly under the 0.25 that the music holds once the fade is over.
			Assert.All(fading, source => Assert.InRange(source.volume, 0.01f, 0.24f));

			// After 2.5 s in all, the fade has finished and the old source is no longer playing.
			Player.Wait(1.5f);
			Assert.Equal("MU_World_00_01", Music);
			Assert.Single(Playing);
			Assert.Equal(0.25f, FlipperAudioManager.Instance.music.volume, 3);

			// With the wait between tracks set to 2 s, each further 2 s moves the playlist on one
			// track: _01, then _02, then _03.
			Player.Wait(2f);
			Assert.Equal("MU_World_00_02", Music);
			Player.Wait(2f);
			Assert.Equal("MU_World_00_03", Music);

			// Quitting the level fades back to the menu loop within 4 s and leaves only one source
			// playing.
			GameScene.Click("ButtonMenu");
			GameScene.Click("ButtonQuit");
			Player.Wait(4f);
			Assert.Equal("MU_theme_loop_01", Music);
			Assert.Single(Playing);
		}

		[Fact]
		public void ASoundWithSeveralVariantsPlaysOneOfThem()
		{
			GameScene.Start();
			FlipperAudioManager audio = FlipperAudioManager.Instance;
			// A fixed seed makes the 20 random picks repeat from run to run, so the check that
			// more than one variant came up is stable.
			Random.InitState(7);

			HashSet<string> played = new HashSet<string>();
			for (int i = 0; i < 20; i++)
			{
				played.Add(audio.PlaySound("MU_sting_positive_long").clip.name);
			}

			// Every name played must be one of the four numbered variants.
			Assert.Subset(new HashSet<string> { "MU_sting_positive_long_01", "MU_sting_positive_long_02", "MU_sting_positive_long_03", "MU_sting_positive_long_04" }, played);
			Assert.True(played.Count > 1);
			// A sound with a single variant always plays that variant, and an unknown key returns
			// null instead of a source.
			Assert.Equal("UI_click_01", audio.PlaySound("UI_click").clip.name);
			Assert.Null(audio.PlaySound("UI_no_such_sound"));
		}
	}
}
