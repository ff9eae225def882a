using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/Tutorial02 (World_00 Level_02: swipe the movement tile one cell right).</summary>
	public static class Tutorial02Prefab
	{
		[Prefab("Tutorials/Tutorial02")]
		public static GameObject Build()
		{
			return TutorialPrefabBuilder.Build("Tutorial02",
				TutorialPrefabBuilder.Step(TutorialHand.TutorialHandState.Swipe, 1.0f, new Vector2(3, 2), new Vector2(4, 2)));
		}
	}
}
