using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Prefabs/WorldCharacter_02, World_02's character.</summary>
	public static class WorldCharacter02Prefab
	{
		[Prefab("Prefabs/WorldCharacter_02")]
		public static GameObject Build()
		{
			return WorldCharacterPrefabBuilder.Build("WorldCharacter_02");
		}
	}
}
