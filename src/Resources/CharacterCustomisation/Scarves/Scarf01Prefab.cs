using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Scarves/Scarf01 (item set set_001).</summary>
	public static class Scarf01Prefab
	{
		[Prefab("CharacterCustomisation/Scarves/Scarf01")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Scarf01", 500, "set_001", false, "Neck");
		}
	}
}
