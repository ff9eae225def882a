using System;
using System.Collections.Generic;

namespace Briteto
{
	/// <summary>
	/// One world's saved state: bought or not, intro seen, and the record of every level reached.
	/// </summary>
	[Serializable]
	public class WorldSaveData
	{
		/// <summary>
		/// The world was bought (or is free): it shows no ads and no price.
		/// </summary>
		public bool worldUnlocked;

		/// <summary>
		/// The world's intro cutscene has played.
		/// </summary>
		public bool worldIntroPlayed;

		/// <summary>
		/// The records of the levels reached, each under its 1-based level number.
		/// </summary>
		public List<LevelSaveData> levels = new List<LevelSaveData>();

		/// <summary>
		/// The record of a 1-based level number, or null if the level was never reached.
		/// </summary>
		public LevelSaveData GetLevel(int levelNumber)
		{
			return levels.Find(level => level.Level == levelNumber);
		}

		/// <summary>
		/// Puts a record in place of the level's old one, leaving the old object as it was.
		/// </summary>
		public void SetLevel(LevelSaveData record)
		{
			int index = levels.FindIndex(level => level.Level == record.Level);
			if (index < 0)
			{
				levels.Add(record);
			}
			else
			{
				levels[index] = record;
			}
		}

		/// <summary>
		/// Badges earned in this world, three possible per level.
		/// </summary>
		public int GetNumberOfBadgesAcquired()
		{
			int badges = 0;
			foreach (LevelSaveData level in levels)
			{
				badges += level.GetNumberOfBadges();
			}
			return badges;
		}
	}
}
