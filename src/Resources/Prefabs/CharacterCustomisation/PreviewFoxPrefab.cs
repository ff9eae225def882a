using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/CharacterCustomisation/PreviewFox (ScreenCharacterCustomisation.playerPreviewPrefab
	/// and the skins' preview mesh): a fox with the player fox's skeleton and body, and its own
	/// CharacterCustomisation to wear an item set.
	/// </summary>
	public static class PreviewFoxPrefab
	{
		[Prefab("Prefabs/CharacterCustomisation/PreviewFox")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("PreviewFox");
			Transform armature = AddChild(root.transform, "Armature");
			Transform hips = AddChild(armature, "Hips");
			AddChild(AddChild(hips, "Neck"), "Head");
			AddChild(hips, "Foot_L");
			AddChild(hips, "Foot_R");

			Material bodyMaterial = Resources.Load<Material>("Materials/Fox/Fox");
			CharacterCustomisation customisation = root.AddComponent<CharacterCustomisation>();
			customisation.SkinnedMeshMerger = armature.gameObject.AddComponent<SkinnedMeshMerger>();
			customisation.BaseBodyRenderer = AddChild(root.transform, "Body").gameObject.AddComponent<SkinnedMeshRenderer>();
			customisation.BaseBodyRenderer.material = bodyMaterial;
			customisation.AlphaBodyRenderer = AddChild(root.transform, "BodyAlpha").gameObject.AddComponent<SkinnedMeshRenderer>();
			customisation.AlphaBodyRenderer.material = bodyMaterial;
			return root;
		}

		private static Transform AddChild(Transform parent, string name)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(parent, false);
			return child;
		}
	}
}
