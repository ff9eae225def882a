using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the prefab Prefabs/CharacterCustomisation/PartyPackPreview
	/// (ScreenCharacterCustomisation.partyPackPreviewObject): the party pack shown on the item-set
	/// page's first button, with its Animator ("Idle") and a renderer that is greyed when no pack is left.
	/// </summary>
	public static class PartyPackPreviewPrefab
	{
		[Prefab("Prefabs/CharacterCustomisation/PartyPackPreview")]
		public static GameObject Build()
		{
			GameObject root = new GameObject("PartyPackPreview");
			root.AddComponent<Animator>();
			GameObject box = new GameObject("PartyPackBox");
			box.transform.SetParent(root.transform, false);
			box.AddComponent<MeshRenderer>().material = Resources.Load<Material>("CharacterCustomisation/Materials/PartyPack");
			return root;
		}
	}
}
