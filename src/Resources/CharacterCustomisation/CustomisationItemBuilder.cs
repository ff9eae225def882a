using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// Builds the customisation item prefabs under CharacterCustomisation/&lt;category folder&gt;/: a root
	/// named after the item (its resource name) holding the item's CharacterCustomisationItem.
	/// </summary>
	public static class CustomisationItemBuilder
	{
		/// <summary>
		/// An item of the set itemSetName; a deluxe item makes its set a real-money one.
		/// </summary>
		public static CharacterCustomisationItem Item(string name, int coinCost, string itemSetName, bool deluxeItem = false)
		{
			CharacterCustomisationItem item = new GameObject(name).AddComponent<CharacterCustomisationItem>();
			item.coinCost = coinCost;
			item.itemSetName = itemSetName;
			item.deluxeItem = deluxeItem;
			return item;
		}

		/// <summary>
		/// A worn item (hat, scarf, shoes): a skinned mesh on bones named as the fox's skeleton names
		/// them (Head, Neck, Foot_L, Foot_R), which SkinnedMeshMerger binds to the fox's.
		/// </summary>
		public static GameObject WornItem(string name, int coinCost, string itemSetName, bool deluxeItem, params string[] boneNames)
		{
			GameObject root = Item(name, coinCost, itemSetName, deluxeItem).gameObject;
			root.AddComponent<SkinnedMeshMerger>();
			Transform[] bones = new Transform[boneNames.Length];
			for (int i = 0; i < bones.Length; ++i)
			{
				bones[i] = new GameObject(boneNames[i]).transform;
				bones[i].SetParent(root.transform, false);
			}
			GameObject mesh = new GameObject(name + "Mesh");
			mesh.transform.SetParent(root.transform, false);
			mesh.AddComponent<SkinnedMeshRenderer>().bones = bones;
			return root;
		}

		/// <summary>
		/// A skin: no model, only the fox's base and alpha body materials (objectData [0] and [1]),
		/// previewed on the preview fox.
		/// </summary>
		public static GameObject SkinItem(string name, int coinCost, string itemSetName, bool deluxeItem = false)
		{
			CharacterCustomisationItem item = Item(name, coinCost, itemSetName, deluxeItem);
			item.objectData = new Object[]
			{
				Resources.Load<Material>("CharacterCustomisation/Materials/" + name + "Base"),
				Resources.Load<Material>("CharacterCustomisation/Materials/" + name + "Alpha")
			};
			item.previewMesh = Resources.Load<GameObject>("Prefabs/CharacterCustomisation/PreviewFox");
			return item.gameObject;
		}

		/// <summary>
		/// A pet: a small model with the Pet component that follows the fox.
		/// </summary>
		public static GameObject PetItem(string name, int coinCost, string itemSetName, bool deluxeItem = false)
		{
			GameObject root = Item(name, coinCost, itemSetName, deluxeItem).gameObject;
			root.AddComponent<Pet>();
			GameObject mesh = new GameObject(name + "Mesh");
			mesh.transform.SetParent(root.transform, false);
			mesh.AddComponent<MeshRenderer>();
			return root;
		}
	}
}
