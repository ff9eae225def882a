namespace Briteto
{
	/// <summary>
	/// Customisation slots. The values index the equipped items, the category data and the party
	/// pack anchors, so Pet must stay the last real category; Count is the number of categories and
	/// doubles as the index of the item-set page.
	/// </summary>
	public enum CharacterCustomisationCategory
	{
		Hat,
		Scarf,
		Shoes,
		Skin,
		Pet,
		Count
	}
}
