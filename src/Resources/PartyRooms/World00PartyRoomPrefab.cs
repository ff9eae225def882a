/*
 * Delegates to PartyRoomPrefabBuilder with the World_00 theme, which is used only to name the root
 * World_00_PartyRoom.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab PartyRooms/World_00_PartyRoom.</summary>
	public static class World00PartyRoomPrefab
	{
		[Prefab("PartyRooms/World_00_PartyRoom")]
		public static GameObject Build()
		{
			return PartyRoomPrefabBuilder.Build(FlipperLevelManager.LevelTheme.World_00);
		}
	}
}
