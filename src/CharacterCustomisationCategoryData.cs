/*
 * Serializable record of a category's item names and their count.
 */
using System;

namespace Briteto
{
	[Serializable]
	public class CharacterCustomisationCategoryData
	{
		public string[] itemNames;
		public int numItems;
	}
}
