using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Shared part of the Prefabs/WorldCharacter_0N builders (FlipperManager.worldCharacterPrefabs):
	/// a world's character, wandering near its world on the select strip (CharacterBrain) and
	/// acting in the world's intro cutscene through its Animator.
	/// </summary>
	public static class WorldCharacterPrefabBuilder
	{
		public static GameObject Build(string name)
		{
			GameObject root = new GameObject(name);
			root.AddComponent<Animator>();
			root.AddComponent<CharacterBrain>();

			UIBuilder.AddChild(root.transform, "Body", new Vector3(0f, 1f, 0f)).AddComponent<MeshRenderer>();
			return root;
		}
	}
}
