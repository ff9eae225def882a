using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Hats/Hat01 (item set set_001).</summary>
	public static class Hat01Prefab
	{
		[Prefab("CharacterCustomisation/Hats/Hat01")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Hat01", 500, "set_001", false, "Head");
		}
	}
}
