using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/Tutorial04 (World_00 Level_04: hold the bomb to set it off).</summary>
	public static class Tutorial04Prefab
	{
		[Prefab("Tutorials/Tutorial04")]
		public static GameObject Build()
		{
			return TutorialPrefabBuilder.Build("Tutorial04",
				TutorialPrefabBuilder.Step(TutorialHand.TutorialHandState.Hold, 1.0f, new Vector2(6, 2), new Vector2(6, 2)));
		}
	}
}
