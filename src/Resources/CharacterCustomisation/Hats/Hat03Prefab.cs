using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Hats/Hat03 (item set set_004).</summary>
	public static class Hat03Prefab
	{
		[Prefab("CharacterCustomisation/Hats/Hat03")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Hat03", 3000, "set_004", true, "Head");
		}
	}
}
