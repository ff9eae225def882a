using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Shoes/Shoes02 (item set set_003).</summary>
	public static class Shoes02Prefab
	{
		[Prefab("CharacterCustomisation/Shoes/Shoes02")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Shoes02", 1500, "set_003", false, "Foot_L", "Foot_R");
		}
	}
}
