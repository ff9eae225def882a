using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the customisation item CharacterCustomisation/Hats/Hat02 (item set set_002).</summary>
	public static class Hat02Prefab
	{
		[Prefab("CharacterCustomisation/Hats/Hat02")]
		public static GameObject Build()
		{
			return CustomisationItemBuilder.WornItem("Hat02", 1500, "set_002", false, "Head");
		}
	}
}
