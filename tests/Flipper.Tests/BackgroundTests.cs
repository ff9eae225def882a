/*
 * Checks FlipperBackgroundManager in the running game: the fade of the sky colour and layer alphas
 * when the world changes, the parallax layers following the camera, and in World_02 the fox glow
 * and the level shrink. SkyTop reads "_Color1" from the sky's shared material, and Alpha reads the
 * alpha of "_Color" from a layer's shared material. Both therefore see the values the manager
 * writes into the shared materials while a fade runs.
 */
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The background (job 16): the theme fade between worlds, parallax in play, the World_02 fox
	/// glow and level shrink.</summary>
	public class BackgroundTests
	{
		private static FlipperBackgroundManager Background => FlipperBackgroundManager.Instance;

		private static Color SkyTop => Background.Sky.GetComponent<Renderer>().sharedMaterial.GetColor("_Color1");

		private static float Alpha(GameObject layer) => layer.GetComponent<Renderer>().sharedMaterial.GetColor("_Color").a;

		[Fact]
		public void ChangingWorldFadesTheSkyAndLayersToTheNewWorlds()
		{
			GameScene.Start();
			WorldBackgroundData world0 = Background.worldData[0], world1 = Background.worldData[1];
			Assert.Equal(world0.skyTopColor, SkyTop);

			GameScene.Click("nextWorldArrow");
			// 0.1 s into the change, the sky is partway between the two worlds' colours. The new
			// world's layers are partly faded in, and the old sun is still active while it fades
			// out.
			Player.Wait(0.1f);
			Assert.NotEqual(world0.skyTopColor, SkyTop);
			Assert.NotEqual(world1.skyTopColor, SkyTop);
			Assert.InRange(Alpha(world1.ParalaxGroup), 0.1f, 0.9f);
			Assert.True(world0.Sun.activeSelf);
			Assert.InRange(Alpha(world0.Sun), 0.1f, 0.9f);

			// After 0.6 s in all, the fade is done. The old world's layers are switched off, not
			// just left transparent.
			Player.Wait(0.5f);
			Assert.Equal(world1.skyTopColor, SkyTop);
			Assert.True(world1.ParalaxGroup.activeSelf && world1.Sun.activeSelf);
			Assert.Equal(1f, Alpha(world1.ParalaxGroup));
			Assert.Equal(1f, Alpha(world1.Sun));
			Assert.False(world0.ParalaxGroup.activeSelf || world0.ParalaxGroup2.activeSelf || world0.Sun.activeSelf);
			// The fox glow stays off outside World_02.
			Assert.False(Background.World02_FoxGlow.activeSelf);
		}

		[Fact]
		public void InWorld02TheGlowFollowsTheFoxTheLayersMoveWithTheCameraAndTheLevelCanShrink()
		{
			GameScene.Start();
			// Each click on the arrow moves one world on, so two clicks reach World_02, where the
			// glow is switched on.
			GameScene.Click("nextWorldArrow");
			Player.Wait(1f);
			GameScene.Click("nextWorldArrow");
			Player.Wait(1f);
			Assert.True(Background.World02_FoxGlow.activeSelf);
			GameScene.EnterWorld();
			GameScene.Click("levelSelectButton_0");
			// Five seconds into the level, the camera has moved away from x = 0, which gives the
			// parallax checks a non-zero position to scale.
			Player.Wait(5f);

			Transform hips = FlipperManager.Instance.PlayerCharacter.TransformHips;
			Assert.Equal(hips.position.x, Background.World02_FoxGlow.transform.position.x, 2);
			WorldBackgroundData world2 = Background.worldData[2];
			float cameraX = Camera.main.transform.position.x;
			Assert.NotEqual(0f, cameraX);
			// The layers sit at fixed fractions of the camera's x. For example, with the camera at
			// x = 4 the first group sits at 2 and the second at 2.8.
			Assert.Equal(0.5f * cameraX, world2.ParalaxGroup.transform.position.x, 3);
			Assert.Equal(0.7f * cameraX, world2.ParalaxGroup2.transform.position.x, 3);

			// Within one second the shrink scales the level down to zero. The sun's alpha is read
			// here through the instanced material rather than the shared one.
			Background.ShrinkLevel();
			Player.Wait(1f);
			Assert.Equal(Vector3.zero, FlipperManager.Instance.CurrentLevel.transform.localScale);
			Assert.Equal(0f, world2.Sun.GetComponent<Renderer>().material.color.a);
		}
	}
}
