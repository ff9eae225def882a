/*
 * Builds HermiteSpline, HermiteSplineAnimator, BezierSpline, SplineWalker and SplineDecorator
 * objects in code, sets their private fields through LibraryScene.SetField, and checks positions
 * against distances worked out by hand. Hermite sampling takes a normalised distance along the
 * spline in world space. The animator moves a chain of objects, each of length 2, at a set speed,
 * and clamps, ping-pongs or loops at the end. The Bezier helper is a straight curve whose x grows
 * linearly with t, so the expected walker and decorator positions follow from simple arithmetic.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>Hermite spline and animator, Bezier spline walker and decorator (job 21).</summary>
	public class SplineTests
	{
		private static void AssertNear(Vector3 expected, Vector3 actual, float tolerance = 0.01f)
		{
			Assert.True(Vector3.Distance(expected, actual) <= tolerance, "expected " + expected + ", got " + actual);
		}

		/// <summary>The default spline of HermiteSpline.Reset: points at local z = 0, 10, 20, 30.</summary>
		private static HermiteSpline NewHermiteSpline(Vector3 position, bool constantSpeed = false)
		{
			HermiteSpline spline = new GameObject("Spline").AddComponent<HermiteSpline>();
			spline.transform.position = position;
			// Reset lays down the default local points. Later samples come back offset by the
			// object's position.
			spline.Reset();
			LibraryScene.SetField(spline, "constantSpeed", constantSpeed);
			return spline;
		}

		/// <summary>A closed square loop of side 10 in the xy plane.</summary>
		private static HermiteSpline NewSquareLoop()
		{
			HermiteSpline spline = NewHermiteSpline(Vector3.zero);
			LibraryScene.SetField(spline, "loop", true);
			Vector3[] corners = { new Vector3(0f, 0f, 0f), new Vector3(10f, 0f, 0f), new Vector3(10f, 10f, 0f), new Vector3(0f, 10f, 0f) };
			for (int i = 0; i < corners.Length; ++i)
				spline.SetControlPointPosition(i, corners[i]);
			return spline;
		}

		[Fact]
		public void HermiteSplineSamplesByNormalisedDistanceInWorldSpace()
		{
			HermiteSpline spline = NewHermiteSpline(new Vector3(5f, 0f, 0f));

			// Points at 0, 10, 20 and 30 give a length of 30. So t = 1/3 lands on the second point
			// at z 10 and t = 0.5 at z 15, all shifted by the object's x of 5.
			Assert.Equal(30f, spline.CalculateLength(), 3);
			AssertNear(new Vector3(5f, 0f, 0f), spline.GetPoint(0f));
			AssertNear(new Vector3(5f, 0f, 10f), spline.GetPoint(1f / 3f));
			AssertNear(new Vector3(5f, 0f, 15f), spline.GetPoint(0.5f));
			AssertNear(new Vector3(5f, 0f, 30f), spline.GetPoint(1f));

			// A spline with no points yet stands at its own origin, at either speed setting.
			HermiteSpline empty = new GameObject("Empty").AddComponent<HermiteSpline>();
			empty.transform.position = new Vector3(1f, 2f, 3f);
			AssertNear(new Vector3(1f, 2f, 3f), empty.GetPoint(0.5f));
			LibraryScene.SetField(empty, "constantSpeed", true);
			AssertNear(new Vector3(1f, 2f, 3f), empty.GetPoint(0.5f));
		}

		[Fact]
		public void HermiteSplineAtConstantSpeedCoversEqualDistancesInEqualSteps()
		{
			HermiteSpline spline = NewHermiteSpline(Vector3.zero, true);
			spline.SetControlPointPosition(2, new Vector3(10f, 0f, 20f));
			// Moving the third point off the axis bends the curve. At constant speed, each of 20
			// equal t steps must then cover 1/20 of the length to within 5 percent.
			float step = spline.Length / 20f;

			for (int i = 0; i < 20; ++i)
				Assert.InRange(Vector3.Distance(spline.GetPoint(i / 20f), spline.GetPoint((i + 1) / 20f)), step * 0.95f, step * 1.05f);
		}

		[Fact]
		public void HermiteSplineLoopClosesAndWraps()
		{
			HermiteSpline spline = NewSquareLoop();

			Assert.True(spline.IsClosedLoop);
			// The range of 36 to 44 allows for the curve rounding the corners of the 40-unit
			// square.
			Assert.InRange(spline.Length, 36f, 44f);
			AssertNear(spline.GetPoint(0f), spline.GetPoint(1f));
			AssertNear(new Vector3(10f, 10f, 0f), spline.GetPoint(0.5f));
			// On a loop, t past 1 wraps, so 1.3 samples the same point as 0.3.
			AssertNear(spline.GetPoint(0.3f), spline.GetPoint(1.3f));
		}

		/// <summary>An animator moving two objects of length 2 along spline at speed (with a renderer of its own
		/// when it animates only while visible).</summary>
		private static List<Transform> NewAnimatedChain(HermiteSpline spline, float speed, bool pingPong = false, bool onlyWhenVisible = false)
		{
			HermiteSplineAnimator animator = new GameObject("Animator").AddComponent<HermiteSplineAnimator>();
			LibraryScene.SetField(animator, "hermiteSpline", spline);
			LibraryScene.SetField(animator, "pingPong", pingPong);
			animator.SplineSpeed = speed;
			animator.AnimateOnlyWhenVisible = onlyWhenVisible;
			List<Transform> chain = new List<Transform>();
			for (int i = 0; i < 2; ++i)
			{
				animator.AddObjectToAnimate();
				HermiteSplineAnimatorObject item = animator.AnimatorObjects[i];
				item.transformToAnimate = new GameObject("Car" + i).transform;
				item.length = 2f;
				chain.Add(item.transformToAnimate);
			}
			if (onlyWhenVisible)
				new GameObject("Body").AddComponent<MeshRenderer>().transform.SetParent(animator.transform);
			return chain;
		}

		[Fact]
		public void HermiteSplineAnimatorMovesItsChainAlongTheSpline()
		{
			LibraryScene.Start();
			List<Transform> chain = NewAnimatedChain(NewHermiteSpline(Vector3.zero, true), 3f);

			// In the first second the object behind the head is at or behind the start, not near the end.
			Player.Wait(0.5f);
			Assert.True(chain[1].position.z < 1f, "behind the head: " + chain[1].position);
			// 2 s at 3 per second: the head spans distance 4 to 6, the next object 2 to 4 behind it.
			Player.Wait(1.5f);
			AssertNear(new Vector3(0f, 0f, 5f), chain[0].position, 0.25f);
			AssertNear(new Vector3(0f, 0f, 3f), chain[1].position, 0.25f);
			AssertNear(Vector3.forward, chain[0].forward);
		}

		[Fact]
		public void HermiteSplineAnimatorClampsAtTheEndOfAnOpenSpline()
		{
			LibraryScene.Start();
			List<Transform> chain = NewAnimatedChain(NewHermiteSpline(Vector3.zero, true), 3f);

			Player.Wait(12f);
			// At 3 per second the head's front reaches the spline's end at 30 after 10 s. The
			// head's transform, at the centre of its 2-unit span, then stays at 29.
			AssertNear(new Vector3(0f, 0f, 29f), chain[0].position);
			Player.Wait(1f);
			AssertNear(new Vector3(0f, 0f, 29f), chain[0].position);
		}

		[Fact]
		public void HermiteSplineAnimatorPingPongsBackFromTheEnd()
		{
			LibraryScene.Start();
			List<Transform> chain = NewAnimatedChain(NewHermiteSpline(Vector3.zero, true), 3f, true);

			// 10 s to the end, then 2 s back.
			Player.Wait(12f);
			// After 10 s forward the chain turns back. Two more seconds at 3 per second bring the
			// head's front to 24, with its centre at 23.
			AssertNear(new Vector3(0f, 0f, 23f), chain[0].position, 0.25f);
		}

		[Fact]
		public void HermiteSplineAnimatorGoesRoundALoopAgain()
		{
			LibraryScene.Start();
			HermiteSpline spline = NewSquareLoop();
			// One lap a second.
			List<Transform> chain = NewAnimatedChain(spline, spline.Length);

			Player.Wait(0.5f);
			Vector3 halfway = chain[0].position;
			Player.Wait(1f);
			AssertNear(halfway, chain[0].position);
			Assert.Equal(1, Object.FindObjectsOfType<HermiteSplineAnimator>()[0].LoopedCount);
			Player.Wait(0.25f);
			Assert.True(Vector3.Distance(halfway, chain[0].position) > 5f);
		}

		[Fact]
		public void HermiteSplineAnimatorMovesOnlyWhileVisibleWhenAsked()
		{
			LibraryScene.Start();
			Camera camera = LibraryScene.MainCamera(new Vector3(0f, 0f, -10f));
			List<Transform> chain = NewAnimatedChain(NewHermiteSpline(Vector3.zero, true), 3f, false, true);

			Player.Wait(1f);
			float moved = chain[0].position.z;
			Assert.True(moved > 1f);

			// Turning the camera 180 degrees puts the renderer behind it, so the chain must hold
			// still.
			camera.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
			Player.Wait(1f);
			Assert.Equal(moved, chain[0].position.z, 3);
		}

		/// <summary>A Bezier spline of one curve from (1, 0, 0) to (4, 0, 0) with its handles evenly between, so
		/// GetPoint(t).x = 1 + 3t.</summary>
		private static BezierSpline NewBezierSpline()
		{
			BezierSpline spline = new GameObject("Bezier").AddComponent<BezierSpline>();
			spline.points = new[] { new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), new Vector3(3f, 0f, 0f), new Vector3(4f, 0f, 0f) };
			return spline;
		}

		[Theory]
		[InlineData(SplineWalkerMode.Once, 4f)]
		[InlineData(SplineWalkerMode.Loop, 1.6f)]
		[InlineData(SplineWalkerMode.PingPong, 3.4f)]
		public void SplineWalkerGoesOnAfterTheEndByItsMode(SplineWalkerMode mode, float xAfterOnePointTwoLaps)
		{
			Player.Reset();
			SplineWalker walker = new GameObject("Walker").AddComponent<SplineWalker>();
			walker.spline = NewBezierSpline();
			walker.duration = 1f;
			walker.mode = mode;
			walker.lookForward = true;

			Player.Wait(0.5f);
			AssertNear(new Vector3(2.5f, 0f, 0f), walker.transform.position);
			AssertNear(Vector3.right, walker.transform.forward);

			Player.Wait(0.7f);
			// With a duration of 1, 1.2 s is 1.2 laps. Once stops at the end, x 4. Loop wraps to t
			// 0.2, x 1.6. PingPong comes back 0.2 from the end, x 3.4.
			AssertNear(new Vector3(xAfterOnePointTwoLaps, 0f, 0f), walker.transform.position);
		}

		[Fact]
		public void SplineDecoratorSpreadsFrequencyCopiesOfItsItemsInOrder()
		{
			Player.Reset();
			GameObject decoration = new GameObject("Decoration");
			// The object is inactive while its fields are set and is activated last, because the
			// test expects the copies to exist right after activation. Frequency 2 over two items
			// gives four children.
			decoration.SetActive(false);
			SplineDecorator decorator = decoration.AddComponent<SplineDecorator>();
			decorator.spline = NewBezierSpline();
			decorator.frequency = 2;
			decorator.lookForward = true;
			decorator.items = new[] { new GameObject("Tree").transform, new GameObject("Rock").transform };
			decoration.SetActive(true);

			Assert.Equal(4, decoration.transform.childCount);
			for (int i = 0; i < 4; ++i)
			{
				Transform copy = decoration.transform.GetChild(i);
				Assert.Equal(i % 2 == 0 ? "Tree(Clone)" : "Rock(Clone)", copy.name);
				// The four copies are spread from end to end of the curve, at x 1, 2, 3 and 4,
				// alternating Tree and Rock.
				AssertNear(new Vector3(1f + i, 0f, 0f), copy.position);
				AssertNear(Vector3.right, copy.forward);
			}
		}
	}
}
