using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Prefabs/WorldCharacter_00, World_00's character.</summary>
	public static class WorldCharacter00Prefab
	{
		[Prefab("Prefabs/WorldCharacter_00")]
		public static GameObject Build()
		{
			return WorldCharacterPrefabBuilder.Build("WorldCharacter_00");
		}
	}
}
