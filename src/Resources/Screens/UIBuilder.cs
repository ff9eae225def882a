using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Shared part of the prefab builders: UI objects as the editor makes them, placed by anchored
	/// position under a parent, and plain child objects placed by local position.
	/// </summary>
	public static class UIBuilder
	{
		public static GameObject AddObject(Transform parent, string name, Vector2 position)
		{
			GameObject uiObject = new GameObject(name, typeof(RectTransform));
			uiObject.transform.SetParent(parent, false);
			uiObject.GetComponent<RectTransform>().anchoredPosition = position;
			return uiObject;
		}

		public static Image AddImage(Transform parent, string name, Vector2 position)
		{
			return AddObject(parent, name, position).AddComponent<Image>();
		}

		public static Text AddText(Transform parent, string name, Vector2 position, string text)
		{
			Text uiText = AddObject(parent, name, position).AddComponent<Text>();
			uiText.text = text;
			return uiText;
		}

		/// <summary>
		/// A text holding a localisation key, replaced by its string when the label starts.
		/// </summary>
		public static Text AddLabel(Transform parent, string name, Vector2 position, string key)
		{
			Text label = AddText(parent, name, position, key);
			label.gameObject.AddComponent<LocaliseText>();
			return label;
		}

		/// <summary>
		/// A button with its image; the GameObject is named after the field holding it, so a
		/// player can click it by name.
		/// </summary>
		public static Button AddButton(Transform parent, string name, Vector2 position, UnityAction onClick = null)
		{
			GameObject buttonObject = AddObject(parent, name, position);
			buttonObject.AddComponent<Image>();
			Button button = buttonObject.AddComponent<Button>();
			if (null != onClick)
			{
				button.onClick.AddListener(onClick);
			}
			return button;
		}

		/// <summary>
		/// A button with a localised label.
		/// </summary>
		public static Button AddLabelledButton(Transform parent, string name, Vector2 position, string labelKey, UnityAction onClick = null)
		{
			Button button = AddButton(parent, name, position, onClick);
			AddLabel(button.transform, "Label", Vector2.zero, labelKey);
			return button;
		}

		/// <summary>
		/// The controller guide of a menu button, its image beside the button, which MenuButtonHandler
		/// shows while a controller selects the button.
		/// </summary>
		public static void AddButtonGuide(GameObject button)
		{
			button.AddComponent<ControllerButtonGuide>().buttonGuideImage = AddImage(button.transform, "ButtonGuide", new Vector2(-120f, 0f));
		}

		/// <summary>
		/// A plain (non-UI) child object.
		/// </summary>
		public static GameObject AddChild(Transform parent, string name, Vector3 localPosition)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent, false);
			child.transform.localPosition = localPosition;
			return child;
		}

		public static ParticleSystem AddParticles(Transform parent, string name, Vector3 localPosition)
		{
			return AddChild(parent, name, localPosition).AddComponent<ParticleSystem>();
		}

		public static Sprite LoadSprite(string path)
		{
			return Resources.Load<Sprite>(path);
		}
	}
}
