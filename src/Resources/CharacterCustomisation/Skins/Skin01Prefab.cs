using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Skins/Skin01 (item set set_002).</summary>
	public static class Skin01Prefab
	{
		[Prefab("CharacterCustomisation/Skins/Skin01")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.SkinItem("Skin01", 2000, "set_002");
		}
	}
}
