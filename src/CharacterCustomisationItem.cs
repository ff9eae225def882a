/*
 * Per-item data for a customisation prefab: its coin cost, the objects it carries, how its preview
 * is rotated, offset and scaled, and its store and item set identifiers. For skin items,
 * objectData holds the base and alpha body materials at indexes 0 and 1.
 */
using UnityEngine;
using System;

namespace Briteto
{
	[Serializable]
	public class CharacterCustomisationItem : MonoBehaviour
	{
		public int coinCost;
		public UnityEngine.Object[] objectData;
		public GameObject previewMesh;
		public Vector3 previewItemRotation = new Vector3(20.0f, 160.0f, 0.0f);
		public Vector3 previewItemPositionOffset = new Vector3(0.0f, 0.0f, 1.5f);
		public Vector2 purchaseConfirmationPositionOffset = Vector2.zero;
		public float previewItemScale = 5.0f;
		
		[HideInInspector]
		public string prefabName = string.Empty;
		
		public int storeId = -1;
		public string realMoneyStoreId = string.Empty;
		public string itemSetName = string.Empty;
		
		[Tooltip("Setting a single item in an item set to true with this will result in the item set as a whole being declared as a deluxe set. This means it can only be purchased with real money.")]
		public bool deluxeItem;
	}
}
