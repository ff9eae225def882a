using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// On a character it sits on the skeleton's root, whose descendants are the bones; on a
	/// customisation item it marks the skinned meshes that are bound onto that skeleton.
	/// </summary>
	public class SkinnedMeshMerger : MonoBehaviour
	{
		/// <summary>
		/// Points every bone of the item's skinned meshes at the skeleton's bone of the same name, so
		/// the item follows the character; a bone the skeleton lacks stays the item's own.
		/// </summary>
		public void SkinItemToSkeleton(SkinnedMeshMerger item)
		{
			foreach (SkinnedMeshRenderer itemRenderer in item.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				Transform[] bones = itemRenderer.bones;
				for (int i = 0; i < bones.Length; ++i)
				{
					Transform bone = FindBone(transform, bones[i].name);
					if (bone != null)
					{
						bones[i] = bone;
					}
				}
				itemRenderer.bones = bones;
			}
		}

		/// <summary>
		/// Depth-first search of the descendants of parent for a transform with the given name.
		/// </summary>
		private static Transform FindBone(Transform parent, string boneName)
		{
			for (int i = 0; i < parent.childCount; ++i)
			{
				Transform child = parent.GetChild(i);
				Transform bone = (child.name == boneName) ? child : FindBone(child, boneName);
				if (bone != null)
				{
					return bone;
				}
			}
			return null;
		}
	}
}
