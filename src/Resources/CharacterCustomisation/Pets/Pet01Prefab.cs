using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Pets/Pet01 (item set set_003).</summary>
	public static class Pet01Prefab
	{
		[Prefab("CharacterCustomisation/Pets/Pet01")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.PetItem("Pet01", 2000, "set_003");
		}
	}
}
