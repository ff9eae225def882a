using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Cutscenes/World_02/ChatBubble: a chat bubble of the world's intro cutscene.</summary>
	public static class World02ChatBubblePrefab
	{
		[Prefab("Cutscenes/World_02/ChatBubble")]
		public static GameObject Build()
		{
			GameObject bubble = new GameObject("ChatBubble");
			bubble.AddComponent<MeshRenderer>();
			bubble.AddComponent<Animation>();
			return bubble;
		}
	}
}
