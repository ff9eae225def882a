// Stand-in of the Unity runtime: UnityEngine.Animator. It plays no clips and has no state machine: it records the
// parameters and triggers set on it and the state last played or triggered (a trigger stands for the controller's
// transition into the state of the same name). A state has no motion, so, as an empty state in
// Unity, it lasts one second: its normalizedTime counts seconds (times speed) since it was entered.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		[SerializeField] private float m_Speed = 1f;
		private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private string stateName = "";
		private float stateEnterTime;
		private float stateStartNormalizedTime;

		public bool isInitialized => true;
		public float speed { get => m_Speed; set => m_Speed = value; }

		public void SetBool(string name, bool value) { bools[name] = value; }

		/// <summary>The bool parameter, or whether the trigger of that name is set.</summary>
		public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

		/// <summary>Sets the trigger and enters the state of that name; the trigger stays set until ResetTrigger.</summary>
		public void SetTrigger(string name)
		{
			bools[name] = true;
			Play(name);
		}
		public void ResetTrigger(string name) { bools[name] = false; }

		public void Play(string stateName) => Play(stateName, -1, 0f);

		/// <summary>Enters the state at once, at the given normalized time.</summary>
		public void Play(string stateName, int layer, float normalizedTime)
		{
			this.stateName = stateName;
			stateEnterTime = Time.time;
			stateStartNormalizedTime = normalizedTime;
		}

		/// <summary>Obsolete Unity call that stops playback; it changes nothing here.</summary>
		public void Stop() { }
		public void StopPlayback() { }

		public bool IsInTransition(int layerIndex) => false;

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
			new AnimatorStateInfo(stateName, stateStartNormalizedTime + (Time.time - stateEnterTime) * m_Speed);
	}
}
