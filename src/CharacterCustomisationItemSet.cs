/*
 * Pairs item names with categories by index so they equip together.
 */
using System;

namespace Briteto
{
	[Serializable]
	public class CharacterCustomisationItemSet
	{
		public string[] setItemNames;
		public CharacterCustomisationCategory[] itemCategories;
		public bool deluxeSet;
		public string itemSetName = string.Empty;
		public string appStoreProductId = string.Empty;
	}
}
