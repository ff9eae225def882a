/*
 * Checks two library pieces the game builds on. TransitionManager runs a value through a list of
 * keys over time and ends with a completion callback unless it is stopped. BritetoBehaviourManager
 * calls UpdateScript on the behaviours registered with it. Each test resets the scene, drives time
 * with Player.Wait and reads what its callbacks captured.
 */
using System.Collections.Generic;
using Briteto;
using UnityEngine;
using Xunit;

namespace Flipper.Tests
{
	/// <summary>The library rules the jobs rest on: transitions and the behaviour manager.</summary>
	public class LibraryTests
	{
		/// <summary>
		/// Counts how often the manager calls UpdateScript, so a behaviour kept twice would show as
		/// two counts a frame.
		/// </summary>
		private class Counter : BritetoBehaviour
		{
			public int updates;
			public override void UpdateScript() { ++updates; }
		}

		[Fact]
		public void TransitionPassesThroughEveryKeyAndEndsOnTheLast()
		{
			LibraryScene.Start();
			List<float> values = new List<float>();
			bool completed = false;
			// Keys 0, 10 and 5 with a 1 s duration: the test expects the middle key, 10, at half
			// the duration, and the last key, 5, together with the callback once 1.1 s have
			// passed.
			TransitionManager.StartTransition(value => values.Add((float)value), new object[] { 0f, 10f, 5f }, 1f, TransitionManager.TransitionLinear, 1, 0f, () => completed = true);

			Player.Wait(0.5f);
			Assert.Equal(10f, values[values.Count - 1], 3);
			Assert.False(completed);

			Player.Wait(0.6f);
			Assert.Equal(5f, values[values.Count - 1]);
			Assert.True(completed);
		}

		[Fact]
		public void StopTransitionStopsWithoutTheCallback()
		{
			LibraryScene.Start();
			Vector3 position = Vector3.zero;
			bool completed = false;
			Coroutine transition = TransitionManager.StartTransition(value => position = (Vector3)value, new object[] { Vector3.zero, Vector3.one }, 1f, TransitionCurve.LinearCurve, 1, 0f, () => completed = true);

			Player.Wait(0.5f);
			TransitionManager.StopTransition(transition);
			Vector3 stoppedAt = position;
			Player.Wait(1f);

			Assert.Equal(stoppedAt, position);
			Assert.False(completed);
		}

		[Fact]
		public void BehaviourRegisteredTwiceBeforeTheManagerExistsUpdatesOnceAFrame()
		{
			Player.Reset();
			Counter counter = new GameObject("Counter").AddComponent<Counter>();
			BritetoBehaviourManager.AddUpdate(counter);
			BritetoBehaviourManager.AddUpdate(counter);
			// The manager is created only after both AddUpdate calls. The 30 updates expected in
			// one second mean the counter was kept once.
			Object.Instantiate(Resources.Load<GameObject>("LibContent/Managers/BritetoBehaviourManager"));

			Player.Wait(1f);
			Assert.Equal(30, counter.updates);

			BritetoBehaviourManager.RemoveUpdate(counter);
			Player.Wait(1f);
			Assert.Equal(30, counter.updates);
		}
	}
}
