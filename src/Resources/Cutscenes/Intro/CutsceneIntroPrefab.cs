using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Cutscenes/Intro/CutsceneIntro: the game intro, shown under the UI by
	/// FlipperManager.PlayCutscene. It ends when the player holds to skip.
	/// </summary>
	public static class CutsceneIntroPrefab
	{
		[Prefab("Cutscenes/Intro/CutsceneIntro")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("CutsceneIntro", typeof(RectTransform));
			// The intro's full-screen art, which also keeps the pointer off the board.
			root.AddComponent<Image>();
			root.AddComponent<Animator>();
			FlipperCutscene cutscene = root.AddComponent<FlipperCutscene>();
			// The inspector's value of the private serialized field.
			typeof(FlipperCutscene).GetField("cutsceneAnimName", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(cutscene, "CutsceneIntro");
			return root;
		}
	}
}
