using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/LevelSelectButton (ScreenLevelSelect.LevelSelectButtonPrefab): the
	/// Button and UILevelSelectButton on the root, which the screen renames levelSelectButton_N,
	/// and under it a first child holding the number, the lock, the present, the ad icon and the
	/// three badges.
	/// </summary>
	public static class LevelSelectButtonPrefab
	{
		[Prefab("Prefabs/LevelSelectButton")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("LevelSelectButton", typeof(RectTransform));
			root.AddComponent<Image>();
			UILevelSelectButton levelButton = root.AddComponent<UILevelSelectButton>();
			levelButton.Button = root.AddComponent<Button>();
			levelButton.Button.onClick.AddListener(levelButton.OnClicked);

			Transform content = UIBuilder.AddObject(root.transform, "Content", Vector2.zero).transform;
			levelButton.LevelText = UIBuilder.AddText(content, "LevelText", new Vector2(0f, 20f), string.Empty);
			levelButton.LockedImage = AddHiddenImage(content, "LockedImage", new Vector2(0f, 20f));
			levelButton.PresentAvailableImage = AddHiddenImage(content, "PresentAvailableImage", new Vector2(45f, 55f));
			levelButton.ViewAdImage = AddHiddenImage(content, "ViewAdImage", new Vector2(-45f, 55f));

			levelButton.LevelCompleteBadge = AddBadge(content, "LevelCompleteBadge", -36f);
			levelButton.CoinsCollectedBadge = AddBadge(content, "CoinsCollectedBadge", 0f);
			levelButton.ParBeatenBadge = AddBadge(content, "ParBeatenBadge", 36f);
			return root;
		}

		private static Image AddHiddenImage(Transform parent, string name, Vector2 position)
		{
			Image image = UIBuilder.AddImage(parent, name, position);
			image.enabled = false;
			return image;
		}

		/// <summary>
		/// The shadow marks the slot; the icon shows once the badge is earned.
		/// </summary>
		private static LevelSelectBadge AddBadge(Transform parent, string name, float x)
		{
			GameObject badgeObject = UIBuilder.AddObject(parent, name, new Vector2(x, -45f));
			LevelSelectBadge badge = badgeObject.AddComponent<LevelSelectBadge>();
			badge.Shadow = UIBuilder.AddImage(badgeObject.transform, "Shadow", Vector2.zero);
			badge.Icon = AddHiddenImage(badgeObject.transform, "Icon", Vector2.zero);
			badge.Shine = AddHiddenImage(badgeObject.transform, "Shine", Vector2.zero);
			return badge;
		}
	}
}
