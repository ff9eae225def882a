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
			tutorial.outlineFox = UIBuilder.AddChild(root.transform, "OutlineFox", Vector3.zero);
			tutorial.outlineFox.AddComponent<MeshRenderer>();
			tutorial.outlineTile = UIBuilder.AddChild(root.transform, "OutlineTile", Vector3.zero);
			tutorial.outlineTile.AddComponent<MeshRenderer>();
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
			step.worldStartPos = startCell * FlipperLevelManager.CELL_SIZE;
			step.worldEndPos = endCell * FlipperLevelManager.CELL_SIZE;
			return step;
		}
	}
}
