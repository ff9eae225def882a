/*
 * Hands the World_02 theme to PartyRoomPrefabBuilder, which uses it just to name the root
 * World_02_PartyRoom.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab PartyRooms/World_02_PartyRoom.</summary>
	public static class World02PartyRoomPrefab
	{
		[Prefab("PartyRooms/World_02_PartyRoom")]
		public static GameObject Build()
		{
			return PartyRoomPrefabBuilder.Build(FlipperLevelManager.LevelTheme.World_02);
		}
	}
}
