using UnityEngine;

namespace Briteto
{
	/// <summary>Builds the prefab Cutscenes/World_03/ChatBubble: a chat bubble of the world's intro cutscene.</summary>
	public static class World03ChatBubblePrefab
	{
		[Prefab("Cutscenes/World_03/ChatBubble")]
		public static GameObject Build()
		{
			GameObject bubble = new GameObject("ChatBubble");
			bubble.AddComponent<MeshRenderer>();
			bubble.AddComponent<Animation>();
			return bubble;
		}
	}
}
