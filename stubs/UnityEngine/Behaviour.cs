// Stand-in of the Unity runtime: UnityEngine.Behaviour, a component that can be switched on and off. Switching a
// MonoBehaviour on or off on an active object runs its OnEnable or OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		[SerializeField] private bool m_Enabled = true;

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value)
					return;
				m_Enabled = value;
				if (this is MonoBehaviour behaviour)
					Scene.EnabledChanged(behaviour);
			}
		}

		public bool isActiveAndEnabled => m_Enabled && gameObject.activeInHierarchy;
	}
}
