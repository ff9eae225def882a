/*
 * Checks that LocaliseText swaps a Text's key for its English string and leaves an unknown key as
 * it was. Also checks that SetVersionNumber writes the application version with a leading v. Both
 * take effect within one frame.
 */
using Briteto;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Localised texts and the version number (job 19).</summary>
	public class LocalisationTests
	{
		[Fact]
		public void LocaliseTextReplacesItsKeyWithTheEnglishString()
		{
			Player.Reset();
			// The manager is loaded with the languages found in resources before any LocaliseText
			// runs.
			LocalisationManager.Initialise(LocalisationManager.GetSupportedLanguagesFromResources());
			Text play = new GameObject("PlayText").AddComponent<Text>();
			play.text = "hud_play";
			play.gameObject.AddComponent<LocaliseText>();
			Text unknown = new GameObject("Unknown").AddComponent<Text>();
			unknown.text = "no_such_key";
			unknown.gameObject.AddComponent<LocaliseText>();

			Player.Frame();

			Assert.Equal("Play", play.text);
			Assert.Equal("no_such_key", unknown.text);
		}

		[Fact]
		public void SetVersionNumberShowsTheApplicationVersion()
		{
			Player.Reset();
			Text version = new GameObject("Version").AddComponent<Text>();
			version.gameObject.AddComponent<SetVersionNumber>();

			Player.Frame();

			Assert.Equal("v" + Application.version, version.text);
		}
	}
}
