using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Shoes/Shoes01 (item set set_002).</summary>
	public static class Shoes01Prefab
	{
		[Prefab("CharacterCustomisation/Shoes/Shoes01")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Shoes01", 1500, "set_002", false, "Foot_L", "Foot_R");
		}
	}
}
