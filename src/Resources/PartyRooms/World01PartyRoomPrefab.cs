/*
 * Passes the World_01 theme to PartyRoomPrefabBuilder, so this room differs from the others only
 * in its root's name.
 */
using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab PartyRooms/World_01_PartyRoom.</summary>
	public static class World01PartyRoomPrefab
	{
		[Prefab("PartyRooms/World_01_PartyRoom")]
		public static GameObject Build()
		{
			return PartyRoomPrefabBuilder.Build(FlipperLevelManager.LevelTheme.World_01);
		}
	}
}
