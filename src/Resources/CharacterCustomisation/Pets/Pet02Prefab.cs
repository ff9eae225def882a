using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Pets/Pet02 (item set set_004).</summary>
	public static class Pet02Prefab
	{
		[Prefab("CharacterCustomisation/Pets/Pet02")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.PetItem("Pet02", 3000, "set_004", true);
		}
	}
}
