/*
 * Builds bare GameObjects in LibraryScene, adds one ambient effect component to each, then steps
 * frames or waits and checks positions and rotations. The frame loops assume 30 frames per second:
 * 90 frames are 3 s, and 30 * 21 frames are 21 s.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The ambient effects (job 22).</summary>
	public class EffectsTests
	{
		[Fact]
		public void EffectMoveGoesThroughItsPointsForeverWrapping()
		{
			LibraryScene.Start();
			Vector3[] points = { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 10f, 0f) };
			GameObject mover = new GameObject("Mover");
			// The mover starts at (-5, 0, 0), off the path. Only the points it reaches are
			// recorded, so the start does not appear in the list.
			mover.transform.localPosition = new Vector3(-5f, 0f, 0f);
			EffectMove effect = mover.AddComponent<EffectMove>();
			effect.movePoints = points;
			effect.durationBetweenPoints = 0.5f;

			// 3 s are at least five legs of 0.5 s: the points in order, then from the first again.
			List<int> visited = new List<int>();
			for (int frame = 0; frame < 90; ++frame)
			{
				Player.Frame();
				// A point counts as reached within 0.001 units. A repeat of the last recorded
				// point is skipped, so a point held over several frames is listed once.
				int at = System.Array.FindIndex(points, p => Vector3.Distance(p, mover.transform.localPosition) < 0.001f);
				if (at >= 0 && (visited.Count == 0 || visited[visited.Count - 1] != at))
					visited.Add(at);
			}
			// The first five visits, 0, 1, 2, 0, 1, show the path wrapping from the last point
			// back to the first.
			Assert.Equal(new[] { 0, 1, 2, 0, 1 }, visited.GetRange(0, 5));
		}

		[Fact]
		public void EffectRotationSpinsOnlyWhileEnabled()
		{
			LibraryScene.Start();
			GameObject icon = new GameObject("Icon", typeof(RectTransform));
			icon.AddComponent<EffectRotation>().rotationSpeed = 90f;

			// At 90 degrees per second, one second gives 90 degrees, compared to the whole degree.
			Player.Wait(1f);
			Assert.Equal(90f, icon.transform.localEulerAngles.z, 0);

			// While the object is inactive the angle stays at 90. Half a second after reactivation
			// it reaches 90 + 45 = 135.
			icon.SetActive(false);
			Player.Wait(1f);
			Assert.Equal(90f, icon.transform.localEulerAngles.z, 0);

			icon.SetActive(true);
			Player.Wait(0.5f);
			Assert.Equal(135f, icon.transform.localEulerAngles.z, 0);
		}

		[Fact]
		public void CloudsDriftLeftThenRestartFromTheRightEdge()
		{
			LibraryScene.Start();
			GameObject cloud = new GameObject("Cloud");
			cloud.AddComponent<Clouds>();

			// From x = 0 the first crossing to -90 takes 50 s.
			Player.Wait(25f);
			Assert.Equal(-45f, cloud.transform.localPosition.x, 0);

			// Then every crossing starts at 90 and takes 100 s.
			Player.Wait(30f);
			Assert.Equal(90f - 180f * 5f / 100f, cloud.transform.localPosition.x, 0);
		}

		[Fact]
		public void World3CarCrossesFacingItsWayAndStartsAnotherPass()
		{
			LibraryScene.Start();
			// The seed fixes which side the car starts from.
			Random.InitState(7);
			GameObject car = new GameObject("Car");
			car.AddComponent<World3Car>();

			float startX = car.transform.localPosition.x;
			// A car starting on the right (x = 90) faces 180 degrees about y, and one starting on
			// the left faces 0 degrees. Its height is between 30 and 70.
			Assert.Contains(startX, new[] { 90f, -120f });
			Assert.Equal(startX > 0f ? 180f : 0f, car.transform.eulerAngles.y, 1);
			Assert.InRange(car.transform.localPosition.y, 30f, 70f);

			// The pass ends at the far side within 20 s; the next one starts from either side at once.
			float endX = startX > 0f ? -120f : 90f;
			float x = startX;
			bool passEnded = false;
			for (int frame = 0; frame < 30 * 21 && !passEnded; ++frame)
			{
				Player.Frame();
				// A pass ends when the car reaches the far end, or when x jumps more than 20 units
				// in one frame, which marks a restart from a side.
				passEnded = Mathf.Abs(car.transform.localPosition.x - endX) < 0.001f || Mathf.Abs(car.transform.localPosition.x - x) > 20f;
				x = car.transform.localPosition.x;
			}
			Assert.True(passEnded);

			Player.Wait(1f);
			// One second later a new pass is under way, so the car is strictly between the two
			// ends.
			Assert.InRange(car.transform.localPosition.x, -119.9f, 89.9f);
		}

		[Fact]
		public void LookAtTransformFacesTheMainCameraEveryFrame()
		{
			LibraryScene.Start();
			Camera camera = LibraryScene.MainCamera(new Vector3(0f, 0f, -10f));
			GameObject sign = new GameObject("Sign");
			sign.transform.position = new Vector3(10f, 0f, -10f);
			sign.AddComponent<LookAtTransform>();

			// The sign at (10, 0, -10) facing the camera at (0, 0, -10) points its forward along
			// -x. With the camera moved to (10, 10, -10), the next frame turns it to +y.
			Player.Frame();
			Assert.True(Vector3.Distance(Vector3.left, sign.transform.forward) < 0.001f);

			camera.transform.position = new Vector3(10f, 10f, -10f);
			Player.Frame();
			Assert.True(Vector3.Distance(Vector3.up, sign.transform.forward) < 0.001f);
		}
	}
}
