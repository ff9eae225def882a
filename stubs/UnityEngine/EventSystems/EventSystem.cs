// Stand-in of the Unity runtime: UnityEngine.EventSystems.EventSystem. It keeps the selected UI object, runs the
// select and deselect handlers, and delivers the device's clicks (Player.Click) to the clicked object's handlers.
// The pointer is over a UI object only while such a click is being made. Its input module does what Unity's
// standalone module does for a controller or keyboard: while the selected object is active, a Submit key going
// down presses it (the handlers of a click) and a direction first pushed (arrow keys, the left stick past half
// way) moves the selection as the selected Selectable navigates.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		/// <summary>The enabled EventSystems, in the order they were enabled: the first is current.</summary>
		private static readonly List<EventSystem> systems = new List<EventSystem>();
		/// <summary>Set by the device while its pointer acts on a UI object.</summary>
		internal static bool pointerOverUI;
		/// <summary>The keys of Unity's "Submit" button.</summary>
		private static readonly KeyCode[] submitKeys = { KeyCode.Return, KeyCode.JoystickButton0 };
		private GameObject selected;
		/// <summary>The direction pushed in the last frame, so a held one moves the selection once.</summary>
		private Vector2 lastMove;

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

		/// <summary>The input module's part of the frame: moves the selection the way first pushed, then presses the
		/// selected object on a Submit key going down.</summary>
		internal void Process()
		{
			Vector2 move = MoveDirection();
			bool pushed = move != Vector2.zero && move != lastMove;
			lastMove = move;
			if (selected == null || !selected.activeInHierarchy)
				return;
			Selectable from = selected.GetComponent<Selectable>();
			if (pushed && from != null && from.IsActive())
			{
				Selectable to = from.FindSelectable(move);
				if (to != null && to.IsActive())
					SetSelectedGameObject(to.gameObject);
			}
			if (submitKeys.Any(Input.GetKeyDown))
				Click(selected);
		}

		/// <summary>Unity's "Horizontal" and "Vertical" axes: the arrow keys, else the left stick; the stronger one
		/// past half way gives the direction.</summary>
		private static Vector2 MoveDirection()
		{
			float x = Input.GetKey(KeyCode.RightArrow) ? 1f : Input.GetKey(KeyCode.LeftArrow) ? -1f : Input.GetAxis("JoystickLeftX");
			float y = Input.GetKey(KeyCode.UpArrow) ? 1f : Input.GetKey(KeyCode.DownArrow) ? -1f : Input.GetAxis("JoystickLeftY");
			if (Mathf.Max(Mathf.Abs(x), Mathf.Abs(y)) <= 0.5f)
				return Vector2.zero;
			return Mathf.Abs(x) > Mathf.Abs(y) ? new Vector2(Mathf.Sign(x), 0f) : new Vector2(0f, Mathf.Sign(y));
		}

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
