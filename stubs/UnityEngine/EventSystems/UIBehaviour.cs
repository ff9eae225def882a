// Stand-in of the Unity runtime: UnityEngine.EventSystems.UIBehaviour, the base of the UI components.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() => isActiveAndEnabled;
	}
}
