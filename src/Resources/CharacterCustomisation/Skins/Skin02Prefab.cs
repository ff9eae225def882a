using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Skins/Skin02 (item set set_004).</summary>
	public static class Skin02Prefab
	{
		[Prefab("CharacterCustomisation/Skins/Skin02")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.SkinItem("Skin02", 3000, "set_004", true);
		}
	}
}
