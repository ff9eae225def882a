using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Scarves/Scarf02 (item set set_003).</summary>
	public static class Scarf02Prefab
	{
		[Prefab("CharacterCustomisation/Scarves/Scarf02")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Scarf02", 1500, "set_003", false, "Neck");
		}
	}
}
