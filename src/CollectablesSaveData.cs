using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Briteto
{
	/// <summary>
	/// The outfit the fox wears and the item sets the player owns.
	/// </summary>
	[Serializable]
	public class CollectablesSaveData
	{
		/// <summary>
		/// The name written for an empty slot.
		/// </summary>
		public const string EMPTY_ITEM_NAME = "None";

		private string[] equippedItems;

		/// <summary>
		/// Item-set name to unlocked. A set that is not here is locked.
		/// </summary>
		[XmlIgnore]
		public Dictionary<string, bool> itemUnlocks = new Dictionary<string, bool>();

		/// <summary>
		/// Changed since the profile was last written.
		/// </summary>
		[XmlIgnore]
		public bool IsDirty { get; set; }

		/// <summary>
		/// The equipped item of each category from Hat to Pet, by category value; "None" for an empty
		/// slot.
		/// </summary>
		public string[] EquippedItems
		{
			get { return equippedItems; }
			set { equippedItems = value; IsDirty = true; }
		}

		/// <summary>
		/// The unlocked set names as the profile file holds them (itemUnlocks at run time).
		/// </summary>
		[XmlArrayItem("ItemSet")]
		public string[] UnlockedItemSets
		{
			get { return itemUnlocks.Where(pair => pair.Value).Select(pair => pair.Key).ToArray(); }
			set
			{
				itemUnlocks.Clear();
				foreach (string itemSetName in value)
				{
					itemUnlocks[itemSetName] = true;
				}
			}
		}

		public CollectablesSaveData()
		{
			equippedItems = Enumerable.Repeat(EMPTY_ITEM_NAME, (int)CharacterCustomisationCategory.Pet + 1).ToArray();
		}

		public bool IsItemSetUnlocked(string itemSetName)
		{
			bool unlocked;
			return itemUnlocks.TryGetValue(itemSetName, out unlocked) && unlocked;
		}

		public void SetItemSetLockState(string itemSetName, bool unlocked)
		{
			itemUnlocks[itemSetName] = unlocked;
			IsDirty = true;
		}
	}
}
