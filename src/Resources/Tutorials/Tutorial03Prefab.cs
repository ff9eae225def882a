using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/Tutorial03 (World_00 Level_03: pan the camera, then zoom out).</summary>
	public static class Tutorial03Prefab
	{
		[Prefab("Tutorials/Tutorial03")]
		public static GameObject Build()
		{
			return TutorialPrefabBuilder.Build("Tutorial03",
				TutorialPrefabBuilder.Step(TutorialHand.TutorialHandState.Pan, 1.0f, new Vector2(10, 1), new Vector2(6, 1)),
				TutorialPrefabBuilder.Step(TutorialHand.TutorialHandState.ZoomOut, 0.5f, new Vector2(6, 1), new Vector2(6, 1)));
		}
	}
}
