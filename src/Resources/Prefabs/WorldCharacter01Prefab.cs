using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Prefabs/WorldCharacter_01, World_01's character.</summary>
	public static class WorldCharacter01Prefab
	{
		[Prefab("Prefabs/WorldCharacter_01")]
		public static GameObject Build()
		{
			return WorldCharacterPrefabBuilder.Build("WorldCharacter_01");
		}
	}
}
