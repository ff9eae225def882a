// Stand-in of the Unity runtime: UnityEngine.EventSystems.EventSystem. It keeps the selected UI object, runs the
// select and deselect handlers, and delivers the device's clicks (Player.Click) to the clicked object's handlers.
// The pointer is over a UI object only while such a click is being made.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		/// <summary>The enabled EventSystems, in the order they were enabled: the first is current.</summary>
		private static readonly List<EventSystem> systems = new List<EventSystem>();
		/// <summary>Set by the device while its pointer acts on a UI object.</summary>
		internal static bool pointerOverUI;
		private GameObject selected;

		public static EventSystem current => systems.Count > 0 ? systems[0] : null;

		public GameObject currentSelectedGameObject => selected;

		/// <summary>Deselects the old selection (its IDeselectHandlers) and selects the new one (its ISelectHandlers).</summary>
		public void SetSelectedGameObject(GameObject selected)
		{
			if (selected == this.selected)
				return;
			BaseEventData data = new BaseEventData(this);
			Execute<IDeselectHandler>(this.selected, handler => handler.OnDeselect(data));
			this.selected = selected;
			Execute<ISelectHandler>(selected, handler => handler.OnSelect(data));
		}

		public bool IsPointerOverGameObject() => pointerOverUI;
		public bool IsPointerOverGameObject(int pointerId) => pointerOverUI;

		protected override void OnEnable() => systems.Add(this);
		protected override void OnDisable() => systems.Remove(this);

		/// <summary>A click on target: its IPointerClickHandlers, then its IPointerUpHandlers.</summary>
		internal void Click(GameObject target)
		{
			PointerEventData data = new PointerEventData(this);
			Execute<IPointerClickHandler>(target, handler => handler.OnPointerClick(data));
			Execute<IPointerUpHandler>(target, handler => handler.OnPointerUp(data));
		}

		/// <summary>Calls the handlers of type T on the object's components that are active and enabled; an
		/// exception is logged, as Unity does.</summary>
		internal static void Execute<T>(GameObject target, Action<T> call)
		{
			if (target == null)
				return;
			foreach (T handler in target.GetComponents<T>())
			{
				if (handler is Behaviour behaviour && !behaviour.isActiveAndEnabled)
					continue;
				try
				{
					call(handler);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}
	}
}
