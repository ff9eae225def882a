using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// One step of a level tutorial, set on the Tutorial prefab. A class, not a struct, because
	/// Tutorial.ConvertTutorialData fills startTile through a local reference.
	/// </summary>
	[System.Serializable]
	public class TutorialData
	{
		public TutorialHand.TutorialHandState tutorialType;
		public float delayBeforeStart;

		/// <summary>
		/// World point of the step: the cell the fox should reach (tap), the tile to drag or hold,
		/// or where the hand starts (pan, zoom).
		/// </summary>
		public Vector3 worldStartPos;
		public Vector3 worldEndPos;

		/// <summary>
		/// Filled at runtime with the level tile under worldStartPos.
		/// </summary>
		[HideInInspector] public BaseTile startTile;
	}
}
