/*
 * Calls PartyRoomPrefabBuilder with the World_03 theme; apart from the root's name, the result
 * matches every other room.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab PartyRooms/World_03_PartyRoom.</summary>
	public static class World03PartyRoomPrefab
	{
		[Prefab("PartyRooms/World_03_PartyRoom")]
		public static GameObject Build()
		{
			return PartyRoomPrefabBuilder.Build(FlipperLevelManager.LevelTheme.World_03);
		}
	}
}
