// Stand-in of the Unity runtime: UnityEngine.UI.Selectable, the base of the UI controls a pointer or controller
// can select, and the Selectable a controller moves to from one.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private Navigation m_Navigation;
		[SerializeField] private ColorBlock m_Colors = ColorBlock.defaultColorBlock;
		[SerializeField] private SpriteState m_SpriteState;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
		public Navigation navigation { get => m_Navigation; set => m_Navigation = value; }
		public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
		public SpriteState spriteState { get => m_SpriteState; set => m_SpriteState = value; }

		/// <summary>Interactable, and no CanvasGroup above it (or on it) turns interaction off.</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
				return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}

		/// <summary>The navigation target that way, or where none is set the nearest active interactable Selectable that
		/// way (Unity's score: how far it lies that way over its squared distance).</summary>
		internal Selectable FindSelectable(Vector2 direction)
		{
			Selectable target = direction.x < 0f ? m_Navigation.selectOnLeft : direction.x > 0f ? m_Navigation.selectOnRight
				: direction.y > 0f ? m_Navigation.selectOnUp : m_Navigation.selectOnDown;
			if (target != null)
				return target;
			float best = 0f;
			foreach (Selectable other in FindObjectsOfType<Selectable>())
			{
				Vector3 offset = other.transform.position - transform.position;
				float along = Vector3.Dot(direction, offset);
				if (along > 0f && along / offset.sqrMagnitude > best && other.IsActive() && other.IsInteractable())
				{
					best = along / offset.sqrMagnitude;
					target = other;
				}
			}
			return target;
		}

		/// <summary>Makes this the EventSystem's selected object, which runs the select and deselect handlers.</summary>
		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}
}
