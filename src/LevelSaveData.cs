using System;

namespace Briteto
{
	/// <summary>
	/// The result of one level: finished, under par, all coins collected, flips and coins. A level
	/// with a record has been reached; an unfinished record with 999 flips marks a level reached but
	/// not played through (an ad unlock or the next level opened from the party room).
	/// </summary>
	[Serializable]
	public class LevelSaveData
	{
		#region Properties
		/// <summary>
		/// The level. Callers pass a 1-based number or a 0-based index; the records the profile keeps
		/// hold the 1-based number they are saved under.
		/// </summary>
		public int Level { get; set; }

		public bool LevelFinished { get; set; }

		public bool FlipParBeaten { get; set; }

		public bool AllCoinsCollected { get; set; }

		/// <summary>
		/// Flips taken; 999 when the level has no finished result.
		/// </summary>
		public int Flips { get; set; }

		/// <summary>
		/// Coins collected.
		/// </summary>
		public int Coins { get; set; }

		/// <summary>
		/// A party item box was awarded on this level (kept in saved records only).
		/// </summary>
		public bool ItemUnlocked { get; set; }
		#endregion

		#region Constructors
		/// <summary>
		/// For the serializer.
		/// </summary>
		public LevelSaveData()
		{
		}

		/// <summary>
		/// The seventh value (every caller passes 0) is not kept: nothing reads it.
		/// </summary>
		public LevelSaveData(int level, bool levelFinished, bool flipParBeaten, bool allCoinsCollected, int flips, int coins, int extra = 0)
		{
			Level = level;
			LevelFinished = levelFinished;
			FlipParBeaten = flipParBeaten;
			AllCoinsCollected = allCoinsCollected;
			Flips = flips;
			Coins = coins;
		}
		#endregion

		/// <summary>
		/// The number of badges this level earned: finished, all coins and par, one each.
		/// </summary>
		public int GetNumberOfBadges()
		{
			return (LevelFinished ? 1 : 0) + (AllCoinsCollected ? 1 : 0) + (FlipParBeaten ? 1 : 0);
		}
	}
}
