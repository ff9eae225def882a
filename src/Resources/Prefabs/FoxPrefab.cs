namespace Briteto
{
	using UnityEngine;

	/// <summary>
	/// Builds the prefab Prefabs/Fox: the player character (FlipperManager.CharacterPrefab) with its
	/// Animator, collider, camera target, skeleton anchors and customisation.
	/// </summary>
	public static class FoxPrefab
	{
		[Prefab("Prefabs/Fox")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("Fox");
			Animator animator = root.AddComponent<Animator>();

			// Covers the body, which stands on the tile top at the root's position.
			BoxCollider boxCollider = root.AddComponent<BoxCollider>();
			boxCollider.center = new Vector3(0f, 1f, 0f);
			boxCollider.size = new Vector3(1.6f, 2f, 1.6f);

			// The skeleton: item meshes bind to these bone names (SkinnedMeshMerger on the Armature).
			Transform armature = AddChild(root.transform, "Armature", Vector3.zero);
			Transform hips = AddChild(armature, "Hips", new Vector3(0f, 0.9f, 0f));
			Transform neck = AddChild(hips, "Neck", new Vector3(0f, 0.6f, 0.4f));
			Transform head = AddChild(neck, "Head", new Vector3(0f, 0.6f, 0.1f));
			Material bodyMaterial = Resources.Load<Material>("Materials/Fox/Fox");

			CharacterCustomisation customisation = root.AddComponent<CharacterCustomisation>();
			customisation.SkinnedMeshMerger = armature.gameObject.AddComponent<SkinnedMeshMerger>();
			customisation.BaseBodyRenderer = AddChild(root.transform, "Body", Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
			customisation.BaseBodyRenderer.material = bodyMaterial;
			customisation.AlphaBodyRenderer = AddChild(root.transform, "BodyAlpha", Vector3.zero).gameObject.AddComponent<SkinnedMeshRenderer>();
			customisation.AlphaBodyRenderer.material = bodyMaterial;

			Character character = root.AddComponent<Character>();
			character.animator = animator;
			character.CameraTarget = AddChild(root.transform, "CameraTarget", new Vector3(0f, 1f, 0f));
			character.TransformHips = hips;
			character.TransformScarf = neck;
			character.TransformHat = head;
			character.TransformLeftFoot = AddChild(hips, "Foot_L", new Vector3(-0.3f, -0.9f, 0.2f));
			character.TransformRightFoot = AddChild(hips, "Foot_R", new Vector3(0.3f, -0.9f, 0.2f));
			return root;
		}

		private static Transform AddChild(Transform parent, string name, Vector3 localPosition)
		{
			Transform child = new GameObject(name).transform;
			child.SetParent(parent, false);
			child.localPosition = localPosition;
			return child;
		}
	}
}
