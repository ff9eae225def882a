/*
 * Keeps one equipped item per customisation category in an array indexed by the category value,
 * with Pet as the last index. SetCharacterCustomisationItem compares the requested name with the
 * current one, then loads the prefab from Resources either at once or through a coroutine and
 * passes the instance to SetCustomisationItem. SetCustomisationItem places the item by category:
 * skins swap the body materials, pets are parented to the FlipperManager, and other items are
 * bound to the skeleton through the SkinnedMeshMerger. Save and LoadSavedCharacterOutfit move the
 * equipped names to and from the active save data. The material property setters cache the
 * character's materials until a skin change clears that cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Briteto
{
	public class CharacterCustomisation : MonoBehaviour
	{
		public const string FUR_GRADIENT_WIDTH_PROPERTY_NAME = "_Width";
		public const string FUR_GRADIENT_OFFSET_PROPERTY_NAME = "_OffSet";
		
		public const string ITEM_SETS_DATA_FILE_LOCATION = "CharacterCustomisation/ItemSets";
		
		public const string APP_STORE_ID_PREFIX = "au.com.briteto.flipper.itemset.";
		
		public SkinnedMeshMerger SkinnedMeshMerger;
		
		public SkinnedMeshRenderer BaseBodyRenderer;
		public SkinnedMeshRenderer AlphaBodyRenderer;
		
		private FlipperManager flipperManager;
		
		private Material[] materials;
		/// <summary>
		/// Number of asynchronous loads in flight, raised before each LoadAsync and lowered once it
		/// completes, so IsLoading stays true while any load is pending.
		/// </summary>
		private int loadingResourceCount = 0;
		/// <summary>
		/// While false, the next material property call fetches the materials again from this
		/// object; setting a skin clears it.
		/// </summary>
		private bool materialsSet = false;
		
		public Object[] CurrentCustomisationItems
		{
			get
			{
				return customisationItems;
			}
		}
		
		public bool IsLoading
		{
			get
			{
				return 0 < loadingResourceCount;
			}
		}
		
		public void StartIdleAnimationTimer()
		{
		}
		
		public void OnDestroy()
		{
			// The pet is parented to the FlipperManager, not to this object, so it is destroyed
			// here explicitly.
			if(null != customisationItems[(uint)CharacterCustomisationCategory.Pet])
			{
				Destroy(customisationItems[(uint)CharacterCustomisationCategory.Pet]);
			}
		}
		
		/// <summary>
		/// Returns the previous item's name without "(Clone)", or an empty string if the slot was
		/// empty; an empty itemName unequips the category.
		/// </summary>
		public string SetCharacterCustomisationItem(CharacterCustomisationCategory category, string itemName, bool instant = true)
		{
			Object customisationItem = customisationItems[(uint)category];
			
			string oldName = customisationItem != null ? customisationItem.name.Replace("(Clone)", string.Empty) : string.Empty;
			
			// Non-GameObject entries are dropped here so the casts to GameObject below cannot
			// fail; such an entry is not destroyed.
			if(customisationItem != null && customisationItem.GetType() != typeof(GameObject))
			{
				customisationItem = null;
			}
			
			// Equipping "Hat01" while "Hat01(Clone)" is on compares equal once the suffix is
			// stripped, so nothing is reloaded.
			if(itemName != oldName)
			{
				if(itemName != string.Empty)
				{
					if (instant)
						LoadCustomisationItemInstantallyThenSet(category, itemName, 
							(GameObject)customisationItem);
					else 
						StartCoroutine(LoadCustomisationItemThenSet(category, itemName, 
							(GameObject)customisationItem));
				}
				else if(customisationItem != null)
				{
					Destroy(customisationItem);
				}
			}
			return oldName;
		}
		
		public void Save()
		{
			// Save the IDs of the items to the current save data.
			string itemName = string.Empty;
			int numCategories = (int)CharacterCustomisationCategory.Pet;
			
			List<string> retIDs = new List<string>();
			
			// Writes one name per category from 0 to Pet inclusive, in category order, which is
			// the order LoadSavedCharacterOutfit reads them back.
			for(int i = 0; i <= numCategories; i++)
			{
				if(customisationItems[i] != null)
				{
					// Cuts the clone suffix by length, so each non-null entry is expected to be an
					// instantiated clone; empty slots are saved as "None".
					itemName = customisationItems[i].name.Remove(customisationItems[i].name.Length - FlipperManager.CloneStringLength);
				}
				else
				{
					itemName = "None";
				}
				
				retIDs.Add(itemName);
			}
			
			SaveGameManager.Active.Collectables.EquippedItems = retIDs.ToArray();
			SaveGameManager.Active.IsDirty = true;
		}
		
		private void LoadCustomisationItemInstantallyThenSet(CharacterCustomisationCategory category, 
			string itemName, GameObject oldItem)
		{
			// If no prefab is found, the old item is still destroyed and SetCustomisationItem is
			// not called.
			Object customisationItem = Resources.Load<GameObject>(
				HelperFunctions.GetCustomisationCategoryResourcesPath(category) + itemName);
			
			if (oldItem != null)
			{
				Destroy(oldItem);
			}
			
			if (customisationItem != null)
			{
				SetCustomisationItem((GameObject)Instantiate(customisationItem), category);
			}
		}
		
		private IEnumerator LoadCustomisationItemThenSet(CharacterCustomisationCategory category, 
			string itemName, GameObject oldItem)
		{
			// Raised before the yield so IsLoading reports true for the whole wait.
			++loadingResourceCount;
			
			ResourceRequest resourceAsset = Resources.LoadAsync(HelperFunctions.GetCustomisationCategoryResourcesPath(category) + itemName);
			yield return resourceAsset;

			// The old item stays on until the new asset has loaded.
			if (oldItem != null)
			{
				Destroy(oldItem);
			}

			// A failed load passes null on, which leaves the category slot empty.
			GameObject customisationItem = resourceAsset.asset == null ? null : (GameObject)Instantiate(resourceAsset.asset);

			--loadingResourceCount;
			SetCustomisationItem(customisationItem, category);
		}
		
		private void SetCustomisationItem(GameObject customisationItem, CharacterCustomisationCategory category)
		{
			if(customisationItem != null)
			{
				if(category == CharacterCustomisationCategory.Skin)
				{
					CharacterCustomisationItem characterCustomisationItem = customisationItem.GetComponent<CharacterCustomisationItem>();
					// Skin items carry their materials in objectData: index 0 for the base body
					// and index 1 for the alpha body.
					BaseBodyRenderer.material = (Material)characterCustomisationItem.objectData[0];
					AlphaBodyRenderer.material = (Material)characterCustomisationItem.objectData[1];
					
					// Skins items don't actually have any models on them (just the material)
					customisationItem.transform.SetParent(this.transform, false);
					
					// Call this so that next time we check materials, we grab them again from the child objects
					materials = null;
					materialsSet = false;
				}
				else if(category == CharacterCustomisationCategory.Pet)
				{
					// An object without a Pet component is destroyed and the slot is set to null.
					if(customisationItem.GetComponent<Pet>())
					{
						if(flipperManager == null)
						{
							flipperManager = FlipperManager.Instance;
						}
						// Pets follow the FlipperManager rather than this character and start at
						// the character's position.
						customisationItem.transform.SetParent(flipperManager.transform);
						customisationItem.transform.position = transform.position;
					}
					else
					{
						TDebug.LogWarning(customisationItem.name + " has no 'pet' script on them! Can't function as a pet");
						Destroy(customisationItem);
						customisationItem = null;
					}
				}
				else
				{
					// Parented with worldPositionStays false so it takes the character's local
					// frame before its meshes are bound to the skeleton.
					customisationItem.transform.SetParent(this.transform, false);
					
					SkinnedMeshMerger mergerItem = customisationItem.GetComponent<SkinnedMeshMerger>();
					
					if ( mergerItem != null )
					{
						this.SkinnedMeshMerger.SkinItemToSkeleton( mergerItem );
					}
					else TDebug.LogError(customisationItem.name + " does not have a SkinnedMeshMerger component! Can't combine the meshes. Add the component pls.");
				}
			}
			
			// Runs for every outcome, including null, so the slot holds the result of the last
			// set.
			customisationItems[(uint)category] = customisationItem;
		}
		
		/// <summary>
		/// Sized Pet + 1, one slot per category; Pet has to stay the highest category value for
		/// these indexes to stay in range.
		/// </summary>
		private Object[] customisationItems = new Object[(int)CharacterCustomisationCategory.Pet+1];
		
		public void SetMaterialsFloatProperty(string propertyName, float value)
		{
			if(!materialsSet)
			{
				materials = HelperFunctions.GetMaterials(this.gameObject);
				
				materialsSet = true;
			}
			
			// Writes every cached material, without the HasProperty check the vector setter makes.
			for(int i = 0; i < materials.Length; ++i)
			{
				materials[i].SetFloat(propertyName, value);
			}
		}
		
		public void SetMaterialsVectorProperty(string propertyName, Vector4 value)
		{
			if(!materialsSet)
			{
				materials = HelperFunctions.GetMaterials(this.gameObject);
				
				materialsSet = true;
			}
			
			for(int i = 0; i < materials.Length; ++i)
			{
				if(materials[i].HasProperty(propertyName))
				{
					materials[i].SetVector(propertyName, value);
				}
			}
		}
		
		/// <summary>
		/// EquippedItems needs at least one name per category, as Save writes them.
		/// </summary>
		public void LoadSavedCharacterOutfit()
		{
			int numCategories = (int)CharacterCustomisationCategory.Pet;
			string[] curItems = SaveGameManager.Active.Collectables.EquippedItems;
			
			for(int i = 0; i <= numCategories; ++i)
			{
				// Clearing the slot makes the old name empty, so any non-empty saved name is
				// loaded instantly, and the previous object is not destroyed by this call.
				customisationItems[i] = null;
				
				SetCharacterCustomisationItem((CharacterCustomisationCategory)i, curItems[i]);
			}
			
			// The loads above are synchronous, so the pet slot is already filled here.
			GameObject item = customisationItems[(uint)CharacterCustomisationCategory.Pet] as GameObject;
			FlipperManager.Instance.playerPet = (item != null) ? item.GetComponent<Pet>() : null;
		}
		
		public void SetItemsEnabled(bool enabled)
		{
			// Each non-null entry is cast to GameObject.
			foreach(Object item in customisationItems)
			{
				if(null != item)
				{
					((GameObject)item).SetActive(enabled);
				}
			}
		}
		
		public void EquipItemSet(CharacterCustomisationItemSet itemSet)
		{
			string[] itemNames = itemSet.setItemNames;
			CharacterCustomisationCategory[] itemCategories = itemSet.itemCategories;
			// Arrays of different lengths equip nothing: 3 names with 2 categories gives numItems
			// 0.
			int numItems = itemNames.Length == itemCategories.Length ? itemNames.Length : 0;
				
			for(int i = 0; i < numItems; ++i)
			{
				SetCharacterCustomisationItem(itemCategories[i], itemNames[i]);
			}
		}
	}
}
