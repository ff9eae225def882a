using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Prefabs/WorldCharacter_03, World_03's character.</summary>
	public static class WorldCharacter03Prefab
	{
		[Prefab("Prefabs/WorldCharacter_03")]
		public static GameObject Build()
		{
			return WorldCharacterPrefabBuilder.Build("WorldCharacter_03");
		}
	}
}
