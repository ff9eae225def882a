using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Briteto
{
	/// <summary>
	/// One player's saved game: options, wallet, tutorials, worlds, levels and collectables. Every
	/// change marks it dirty, and SaveGameManager writes a dirty profile at the end of the frame.
	/// </summary>
	[Serializable]
	public class ProfileSaveData
	{
		#region Constants
		/// <summary>
		/// Party presents sit on every fifth level.
		/// </summary>
		public const int LEVELS_PER_PARTY_ITEM = 5;

		/// <summary>
		/// Flips of a record that has no finished result.
		/// </summary>
		public const int NO_FLIPS_RECORDED = 999;
		#endregion

		#region Fields
		private bool isDirty;
		private bool music = true;
		private bool sfx = true;
		private float cursorSensitivity = 1f;
		private float cameraPanSensitivity = 1f;
		private bool invertCursorYAxis;
		private bool invertPanCameraYAxis;
		private int currentCoinAmount;
		private bool gameIntroCutscenePlayed;
		private bool partyRoomButtonPressed;
		#endregion

		#region Properties
		/// <summary>
		/// Changed since last written; setting it false also clears the collectables.
		/// </summary>
		[XmlIgnore]
		public bool IsDirty
		{
			get { return isDirty || Collectables.IsDirty; }
			set { isDirty = value; Collectables.IsDirty = value; }
		}

		public bool Music { get { return music; } set { music = value; isDirty = true; } }

		public bool SFX { get { return sfx; } set { sfx = value; isDirty = true; } }

		public float CursorSensitivity { get { return cursorSensitivity; } set { cursorSensitivity = value; isDirty = true; } }

		public float CameraPanSensitivity { get { return cameraPanSensitivity; } set { cameraPanSensitivity = value; isDirty = true; } }

		public bool InvertCursorYAxis { get { return invertCursorYAxis; } set { invertCursorYAxis = value; isDirty = true; } }

		public bool InvertPanCameraYAxis { get { return invertPanCameraYAxis; } set { invertPanCameraYAxis = value; isDirty = true; } }

		/// <summary>
		/// The player's wallet.
		/// </summary>
		public int CurrentCoinAmount { get { return currentCoinAmount; } set { currentCoinAmount = value; isDirty = true; } }

		public bool GameIntroCutscenePlayed { get { return gameIntroCutscenePlayed; } set { gameIntroCutscenePlayed = value; isDirty = true; } }

		public bool PartyRoomButtonPressed { get { return partyRoomButtonPressed; } set { partyRoomButtonPressed = value; isDirty = true; } }

		/// <summary>
		/// Tutorials done, by eTutorial.
		/// </summary>
		public List<Tutorial.eTutorial> CompletedTutorials { get; set; }

		public CollectablesSaveData Collectables { get; set; }

		/// <summary>
		/// The worlds by theme value. An entry is made when the world is first saved to, so the list
		/// may be shorter than the number of themes.
		/// </summary>
		public List<WorldSaveData> WorldSaveData { get; set; }
		#endregion

		/// <summary>
		/// For the serializer, which adds the saved worlds to these lists.
		/// </summary>
		public ProfileSaveData()
		{
			CompletedTutorials = new List<Tutorial.eTutorial>();
			Collectables = new CollectablesSaveData();
			WorldSaveData = new List<WorldSaveData>();
		}

		/// <summary>
		/// A new profile: music and sound on, nothing reached, nothing owned, the tutorial world free.
		/// </summary>
		public static ProfileSaveData CreateNew()
		{
			ProfileSaveData profile = new ProfileSaveData();
			profile.GetWorld(FlipperLevelManager.LevelTheme.World_00, true).worldUnlocked = true;
			return profile;
		}

		#region World and level data
		public bool GetWorldIntroPlayed(FlipperLevelManager.LevelTheme theme)
		{
			WorldSaveData world = GetWorld(theme, false);
			return null != world && world.worldIntroPlayed;
		}

		public void SetWorldIntroPlayed(FlipperLevelManager.LevelTheme theme, bool played)
		{
			GetWorld(theme, true).worldIntroPlayed = played;
			isDirty = true;
		}

		/// <summary>
		/// Marks a world bought: it shows no ads and no price.
		/// </summary>
		public void SetWorldUnlocked(FlipperLevelManager.LevelTheme theme)
		{
			GetWorld(theme, true).worldUnlocked = true;
			isDirty = true;
		}

		/// <summary>
		/// The record of a 1-based level number, or null if the level was never reached.
		/// </summary>
		public LevelSaveData GetLevelData(FlipperLevelManager.LevelTheme theme, int levelNumber)
		{
			WorldSaveData world = GetWorld(theme, false);
			return (null == world) ? null : world.GetLevel(levelNumber);
		}

		/// <summary>
		/// Saves a result under its 1-based level number, keeping the best of it and the old record
		/// in a new object (a record handed out before is not changed). Coins collected beyond the
		/// level's best so far go to the wallet, so each coin is credited once.
		/// </summary>
		public void SaveLevelData(FlipperLevelManager.LevelTheme theme, int levelNumber, LevelSaveData data, bool itemUnlocked = false)
		{
			LevelSaveData old = GetLevelData(theme, levelNumber);
			LevelSaveData best = new LevelSaveData(levelNumber, data.LevelFinished, data.FlipParBeaten, data.AllCoinsCollected, data.LevelFinished ? data.Flips : NO_FLIPS_RECORDED, data.Coins);
			best.ItemUnlocked = itemUnlocked;

			if (null != old)
			{
				best.LevelFinished |= old.LevelFinished;
				best.FlipParBeaten |= old.FlipParBeaten;
				best.AllCoinsCollected |= old.AllCoinsCollected;
				best.Flips = Math.Min(best.Flips, old.Flips);
				best.Coins = Math.Max(best.Coins, old.Coins);
				best.ItemUnlocked |= old.ItemUnlocked;
			}

			CurrentCoinAmount += best.Coins - ((null == old) ? 0 : old.Coins);
			// Each badge (finished, all coins, par) earned for the first time adds its bonus coins.
			CurrentCoinAmount += FlipperManager.BADGE_COMPLETION_COIN_BONUS * (best.GetNumberOfBadges() - ((null == old) ? 0 : old.GetNumberOfBadges()));
			GetWorld(theme, true).SetLevel(best);
			isDirty = true;
		}

		/// <summary>
		/// Whether a level must be unlocked by watching an ad: only a level of the world that was
		/// never reached, lies past the world's free levels and belongs to a world not bought.
		/// </summary>
		public bool DoesLevelRequireAdvertisementUnlock(FlipperLevelManager.LevelTheme theme, int levelNumber)
		{
			WorldSaveData world = GetWorld(theme, false);
			return levelNumber <= FlipperManager.Instance.CalculateNumberOfLevels(theme)
				&& null == GetLevelData(theme, levelNumber)
				&& !(null != world && world.worldUnlocked)
				&& !ScreenLevelSelect.IsLevelIndexBelowThresholdForAds(theme, levelNumber - 1);
		}

		/// <summary>
		/// The number of levels reached in the world, which is also the 0-based index of the next
		/// level to open when they were reached in order.
		/// </summary>
		public int GetNumLevelsAvailable(FlipperLevelManager.LevelTheme theme)
		{
			WorldSaveData world = GetWorld(theme, false);
			return (null == world) ? 0 : world.levels.Count;
		}

		/// <summary>
		/// One entry per party present of the world (levels 5, 10, 15, ...): true once its level
		/// awarded the party item.
		/// </summary>
		public bool[] GetPartyItemsUnlocked(FlipperLevelManager.LevelTheme theme)
		{
			bool[] unlocked = new bool[FlipperManager.Instance.CalculateNumberOfLevels(theme) / LEVELS_PER_PARTY_ITEM];
			for (int i = 0; i < unlocked.Length; i++)
			{
				LevelSaveData level = GetLevelData(theme, (i + 1) * LEVELS_PER_PARTY_ITEM);
				unlocked[i] = null != level && level.ItemUnlocked;
			}
			return unlocked;
		}
		#endregion

		#region Tutorials
		public bool IsTutorialComplete(Tutorial.eTutorial tutorial)
		{
			return CompletedTutorials.Contains(tutorial);
		}

		public void SetTutorialComplete(Tutorial.eTutorial tutorial)
		{
			if (!CompletedTutorials.Contains(tutorial))
			{
				CompletedTutorials.Add(tutorial);
				isDirty = true;
			}
		}
		#endregion

		#region Helpers
		/// <summary>
		/// The world's entry; with create, the list is lengthened up to it.
		/// </summary>
		private WorldSaveData GetWorld(FlipperLevelManager.LevelTheme theme, bool create)
		{
			int index = (int)theme;
			while (create && WorldSaveData.Count <= index)
			{
				WorldSaveData.Add(new WorldSaveData());
			}
			return (index < WorldSaveData.Count) ? WorldSaveData[index] : null;
		}
		#endregion
	}
}
