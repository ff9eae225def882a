using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Shared part of the Tutorials/TutorialNN prefab builders: a Tutorial with its steps and the
	/// fox and tile outlines.
	/// </summary>
	public static class TutorialPrefabBuilder
	{
		public static GameObject Build(string name, params TutorialData[] steps)
		{
			GameObject root = new GameObject(name);
			Tutorial tutorial = root.AddComponent<Tutorial>();
			tutorial.tutorialData = steps;
			tutorial.outlineFox = CreateOutline("OutlineFox", root.transform);
			tutorial.outlineTile = CreateOutline("OutlineTile", root.transform);
			return root;
		}

		/// <summary>
		/// One step, its positions given as level cells: cell (x, y) is centred on world (2x, 2y, 0).
		/// </summary>
		public static TutorialData Step(TutorialHand.TutorialHandState type, float delayBeforeStart, Vector2 startCell, Vector2 endCell)
		{
			TutorialData step = new TutorialData();
			step.tutorialType = type;
			step.delayBeforeStart = delayBeforeStart;
			step.worldStartPos = startCell * 2f;
			step.worldEndPos = endCell * 2f;
			return step;
		}

		private static GameObject CreateOutline(string name, Transform parent)
		{
			GameObject outline = new GameObject(name);
			outline.transform.SetParent(parent, false);
			outline.AddComponent<MeshRenderer>();
			return outline;
		}
	}
}
