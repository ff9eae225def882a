using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Tutorials/Tutorial01 (World_00 Level_01: tap where the fox should walk).</summary>
	public static class Tutorial01Prefab
	{
		[Prefab("Tutorials/Tutorial01")]
		public static GameObject Build()
		{
			return TutorialPrefabBuilder.Build("Tutorial01",
				TutorialPrefabBuilder.Step(TutorialHand.TutorialHandState.Tap, 1.0f, new Vector2(4, 1), new Vector2(4, 1)));
		}
	}
}
