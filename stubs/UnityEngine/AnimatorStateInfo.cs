// Stand-in of the Unity runtime: UnityEngine.AnimatorStateInfo, the Animator's current state.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly string m_Name;
		private readonly float m_NormalizedTime;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			m_Name = name;
			m_NormalizedTime = normalizedTime;
		}

		/// <summary>Time in the state, in loops of its length (1 is one play through).</summary>
		public float normalizedTime => m_NormalizedTime;

		/// <summary>Whether this is the named state: its name, or "Base Layer." and its name. A triggered state is named
		/// after its trigger, whose case the game's controllers do not always share (trigger "levelSelectIntro", state
		/// "LevelSelectIntro"), so case is ignored.</summary>
		public bool IsName(string name) => !string.IsNullOrEmpty(m_Name) && (string.Equals(name, m_Name, System.StringComparison.OrdinalIgnoreCase)
			|| string.Equals(name, "Base Layer." + m_Name, System.StringComparison.OrdinalIgnoreCase));
	}
}
