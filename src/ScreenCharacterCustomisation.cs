using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Briteto
{
	/// <summary>
	/// Character customisation screen.
	/// </summary>
	[System.Serializable]
	public class ScreenCharacterCustomisation : BritetoBehaviour
	{
		/// <summary>
		/// UI event data for customisation item buttons.
		/// </summary>
		private class CustomisationItem
		{
			/// <summary>
			/// Gets the index.
			/// </summary>
			/// <value>The index.</value>
			public readonly int Index;
			
			/// <summary>
			/// Gets the name.
			/// </summary>
			/// <value>The name.</value>
			public readonly string Name;
			
			/// <summary>
			/// Gets or sets the item.
			/// </summary>
			/// <value>The item.</value>
			public GameObject Item;
			
			/// <summary>
			/// Gets or sets the data.
			/// </summary>
			/// <value>The data.</value>
			public CharacterCustomisationItem Data;
			
			/// <summary>
			/// Gets or sets whether the item is currently available.
			/// </summary>
			/// <value>True is the item is available, false otherwise.</value>
			public bool Unlocked;
			
			/// <summary>
			/// Initializes a new instance of the <see cref="Briteto.ScreenCharacterCustomisation+CustomisationItem"/> class.
			/// </summary>
			/// <param name='index'>
			/// Index.
			/// </param>
			/// <param name='name'>
			/// Name.
			/// </param>
			public CustomisationItem(int index, string name)
			{
				Index = index;
				Name = name;
			}
			
			/// <summary>
			/// Loads the customisation item.
			/// </summary>
			/// <returns>
			/// The enumerator.
			/// </returns>
			/// <param name='resourcePath'>
			/// Resource path.
			/// </param>
			public IEnumerator Load(string resourcePath, System.Action<CustomisationItem> completeCallback)
			{
				ResourceRequest request = Resources.LoadAsync<GameObject>(resourcePath);
				yield return request;
				
				Item = request.asset as GameObject;
				
				if (null != Item)
				{
					Data = Item.GetComponent<CharacterCustomisationItem>();
				}
				else
				{
					Debug.LogError("Failed to load " + Name + ". Does " + resourcePath + " exist?");
				}
				
				// Data stays null when loading fails, so this also logs for a missing asset. The
				// callback still fires in every case, which callers rely on to finish counting.
				if (null == Data)
				{
					Debug.LogError(Index + " does not have a CharacterCustomisationItem component! Please add one.", Item);
				}
				
				if (null != completeCallback)
				{
					completeCallback(this);
				}
			}
		}
		
		/// <summary>
		/// UI event data for item set buttons.
		/// </summary>
		private class CustomisationItemSet
		{
			/// <summary>
			/// Gets the data.
			/// </summary>
			/// <value>The data.</value>
			public readonly CharacterCustomisationItemSet Data;
			
			/// <summary>
			/// Gets or sets whether the item set is currently available.
			/// </summary>
			/// <value>True is the item set is available, false otherwise.</value>
			public bool Unlocked;

			/// <summary>
			/// Gets the preview.
			/// </summary>
			/// <value>The preview.</value>
			public GameObject Preview { get; private set; }
			/// <summary>
			/// Gets a value indicating whether this <see cref="Briteto.ScreenCharacterCustomisation+CustomisationItemSet"/> is loaded.
			/// </summary>
			/// <value><c>true</c> if loaded; otherwise, <c>false</c>.</value>
			public bool Loaded { get; private set; }
			
			private bool showing;
			/// <summary>
			/// Sets a value indicating whether the preview is visible.
			/// </summary>
			/// <value><c>true</c> if showing; otherwise, <c>false</c>.</value>
			public bool Showing
			{
				// The value is stored even before loading completes, and Load applies it once the
				// preview exists, so showing early is not lost.
				set
				{
					showing = value;
					
					if (Loaded)
					{
						Preview.SetActive(showing);
					}
				}
			}
			
			/// <summary>
			/// Initializes a new instance of the <see cref="Briteto.ScreenCharacterCustomisation+CustomisationItemSet"/> class.
			/// </summary>
			/// <param name='itemSet'>
			/// Item set.
			/// </param>
			public CustomisationItemSet(CharacterCustomisationItemSet itemSet)
			{
				Data = itemSet;
				Preview = null;
				Unlocked = SaveGameManager.Active.Collectables.IsItemSetUnlocked(itemSet.itemSetName);
				Loaded = false;
			}

			/// <summary>
			/// Refresh the unlock state.
			/// </summary>
			public void Refresh()
			{
				Unlocked = SaveGameManager.Active.Collectables.IsItemSetUnlocked(Data.itemSetName);
			}
			
			/// <summary>
			/// Loads the customisation item.
			/// </summary>
			/// <returns>
			/// The enumerator.
			/// </returns>
			public IEnumerator Load(GameObject previewObject, Vector3 petOffset, System.Action<GameObject> completeCallback = null)
			{
				Preview = previewObject;
				Preview.name = Data.itemSetName + "_preview";
				
				CharacterCustomisation customisation = previewObject.GetComponent<CharacterCustomisation>();
				string[] itemSetNames = Data.setItemNames;
				CharacterCustomisationCategory[] categories = Data.itemCategories;
				
				for (int i = 0; i < itemSetNames.Length; ++i)
				{
					// Categories and item names are paired by index, so itemCategories must be at
					// least as long as setItemNames.
					customisation.SetCharacterCustomisationItem(categories[i], itemSetNames[i], false);
					
					// Allow one frame to pass.
					yield return null;
				}
				
				// Just incase the fox hasn't finished loading.
				while (customisation.IsLoading)
				{
					yield return null;
				}
				
				// The pet is moved under the preview and held in place at the offset, so it does
				// not wander away from the preview.
				GameObject newItemObj = (GameObject)customisation.CurrentCustomisationItems[(int)CharacterCustomisationCategory.Pet];
				if (null != newItemObj)
				{
					Pet pet = newItemObj.GetComponent<Pet>();
					newItemObj.transform.SetParent(previewObject.transform, false);
					newItemObj.transform.localPosition = petOffset;
					newItemObj.transform.localRotation = Quaternion.identity;
					pet.HoldPos = true;
				}
				
				Loaded = true;
				Showing = showing;
				
				if (null != completeCallback)
				{
					completeCallback(previewObject);
				}
			}
		}
		
		/// <summary>
		/// The number of columns of buttons to display in the customisation item region.
		/// </summary>
		private const int NumColumns = 2;

		/// <summary>
		/// The numer of rows of buttons to display in the customisation item region.
		/// </summary>
		private const int NumRows = 5;

		/// <summary>
		/// The minimum number of rows
		/// </summary>
		private const int MinRows = 1;

		/// <summary>
		/// The number of items per page.
		/// </summary>
		private const int ItemsPerPage = 10;

		/// <summary>
		/// Offscreen position should be outside screen bounds
		/// </summary>
		private const float OffscreenBuffer = 300f;

		/// <summary>
		/// For the number of items, including the preview mesh item
		/// </summary>
		private const int NUM_PARTY_PACK_ITEMS = 1;

		/// <summary>
		/// The time delay for each button.
		/// </summary>
		private const float ButtonAppearanceDelay = 0.03f;
		
		/// <summary>
		/// The time to ignore the play item change function.
		/// </summary>
		private const float IgnoreChangeItemTime = 5.0f;
		
		/// <summary>
		/// The name of the idle animation trigger.
		/// </summary>
		private const string CharacterAnimatorStateName = "CharacterCustomise";
		
		/// <summary>
		/// The name of the hat change animation trigger.
		/// </summary>
		private const string HatChangeTriggerName = "ChangeHat";
		
		/// <summary>
		/// The name of the shoe change animation trigger.
		/// </summary>
		private const string ShoeChangeTriggerName = "ChangeShoes";
		
		/// <summary>
		/// The name of the scarf change animation trigger.
		/// </summary>
		private const string ScarfChangeTriggerName = "ChangeScarf";

		/// <summary>
		/// The main texture material property name.
		/// </summary>
		private const string MAIN_TEXTURE_MATERIAL_PROPERTY_NAME = "_MainTex";

		private const string PRODUCT_ID_PARTY_PACK = "briteto.flipper.partypack";

		public const string TUTORIAL_ITEM_SET_NAME = "set_001";
		public const int TUTORIAL_PARTY_PACK_COST = 500;

		/// <summary>
		/// For initialisation of the current category.
		/// </summary>
		private const CharacterCustomisationCategory InitialSelectedCategory = CharacterCustomisationCategory.Count;
		
		/// <summary>
		/// Sort item sets by unlocked.
		/// </summary>
		private const bool SortItemSetsByUnlocked = true;
		
		/// <summary>
		/// Sort customisation items by unlocked.
		/// </summary>
		private const bool SortIndividualItemsByUnlocked = true;

		/// <summary>
		/// The categories for customisation.
		/// </summary>
		public CharacterCustomisationCategoryData[] CharacterCustomisationData;
		
		/// <summary>
		/// The category buttons transform.
		/// </summary>
		[HideInInspector]
		public Transform[] customisationCategoryButtons = new Transform[(int)CharacterCustomisationCategory.Count];
		
		/// <summary>
		/// The customisation item parent.
		/// </summary>
		public RectTransform ItemsParent;
		
		/// <summary>
		/// The customisation item button buttons.
		/// </summary>
		private List<Button> customisationItemButtons = new List<Button>();
		
		/// <summary>
		/// The customisation item anchor point from which all buttons are aligned.
		/// </summary>
		public Transform ItemsAnchor;
		
		/// <summary>
		/// The space between buttons on the x axis.
		/// </summary>
		public float xButtonSpace = 120.0f;

		/// <summary>
		/// The space between buttons on the y axis.
		/// </summary>
		public float yButtonSpace = 120.0f;

		/// <summary>
		/// The store for all item sets
		/// </summary>
		private CharacterCustomisationItemSets characterCustomisationSets;
		/// <summary>
		/// Gets the customisation sets.
		/// </summary>
		/// <value>The customisation sets.</value>
		public CharacterCustomisationItemSets CustomisationSets
		{
			get { return characterCustomisationSets; }
		}
		
		/// <summary>
		/// Contains info about all the item sets
		/// </summary>
		private Queue<CustomisationItemSet> customisationItemSets;
		
		/// <summary>
		/// Stores a reference to the original item.
		/// </summary>
		private string[] originalCustomisationOptions = new string[(int)CharacterCustomisationCategory.Count];
		
		/// <summary>
		/// The previewed items texture storage.
		/// </summary>
		private Queue<GameObject> itemPreviews = new Queue<GameObject>();
		private Queue<GameObject> partyPackPreviews = new Queue<GameObject>();
		
		/// <summary>
		/// The current customisation category.
		/// </summary>
		private int currentCategory;
		
		/// <summary>
		/// The flipper character.
		/// </summary>
		private Character player;

		/// <summary>
		/// The flipper character customisation component.
		/// </summary>
		private CharacterCustomisation playerCustomisation;
		
		/// <summary>
		/// The number of screen locks.
		/// </summary>
		private int screenLocks = 0;
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="Briteto.ScreenCharacterCustomisation"/> screen is locked.
		/// </summary>
		/// <value><c>true</c> if screen locked; otherwise, <c>false</c>.</value>
		public bool ScreenLocked
		{
			get { return screenLocks > 0; }
		}
		
		/// <summary>
		/// The item sets.
		/// </summary>
		public CharacterCustomisationItemSets CharacterCustomisationSets
		{
			get { return characterCustomisationSets; }
		}

		#region Party Pack
		/// <summary>
		/// The coin cost of a party pack.
		/// </summary>
		private int partyPackCoinCost = 6000;
		#endregion
		
		/// <summary>
		/// The purchase confirmation screen item scale.
		/// </summary>
		[Header("CHARACTER CUSTOMISATION SCREEN")]
		public float purchaseConfirmScreenItemScale = 4.0f;
		
		/// <summary>
		/// The number of customisation buttons moving to their destinations.
		/// </summary>
		private int buttonsMoving = 0;
		
		/// <summary>
		/// The total button size.
		/// </summary>
		private Vector2 totalButtonSize;
		
		/// <summary>
		/// The time to ignore the next play item change function call..
		/// </summary>
		private float ignoreChangeItemTimer = 0.0f;

		/// <summary>
		/// The name of the item set going to be purchased now
		/// </summary>
		private string itemSetPurchasing = string.Empty;

		/// <summary>
		/// The time delay before allowing more coin purchase.
		/// </summary>
		private const float PurchaseCoolDownTime = 0.35f;
		
		private UI uiInstance;
		private bool initialised = false;
		private FlipperManager flipperManager = null;
		
		/// <summary>
		/// Gets or sets the item set preview offset.
		/// </summary>
		/// <value>The item set pet offset.</value>
		public Vector3 itemSetPetOffset = new Vector3(-1.0f, 1.0f, 1.0f);
		
		/// <summary>
		/// The ui inverse scale.
		/// </summary>
		private float uiInverseScale = 1.0f;
		
		/// <summary>
		/// The preview for the item set menu option.
		/// </summary>
		private MonoBehaviour itemSetPreviewParent;
		
		/// <summary>
		/// The create item set previews coroutine.
		/// </summary>
		private Coroutine createItemSetPreviewsCoroutine;
		
		/// <summary>
		/// The scrolling rectangle coroutine.
		/// </summary>
		private Coroutine scrollingRectCoroutine;

		/// <summary>
		/// The back button.
		/// </summary>
		public Button backButton;
		
		/// <summary>
		/// The active buttons static world position.
		/// </summary>
		public StaticWorldPosition activeBtnsStaticWorldPos;
		
		/// <summary>
		/// The item buttons scroll rect component.
		/// </summary>
		public ScrollRect itemButtonsScrollRect;
		
		/// <summary>
		/// The player preview prefab.
		/// </summary>
		public GameObject playerPreviewPrefab;
		
		/// <summary>
		/// The category selection highlight object.
		/// </summary>
		public RectTransform CategorySelectionHighlight;
		
		public RectTransform categoriesSidebarParent;
		
		public RectTransform itemsBackgroundParent;
		
		public RectTransform titleParent;
		
		public RectTransform quitBtnParent;
		
		public RectTransform buttonsParent;
		
		/// <summary>
		/// The anchor point for the pet object displayed on the screen.
		/// </summary>
		public Transform CharacterAnchorPoint;
		
		/// <summary>
		/// The anchor point for the pet object displayed on the screen.
		/// </summary>
		public Transform PetAnchorPoint;
		
		/// <summary>
		/// The inactive items parent object for customisation buttons.
		/// </summary>
		public Transform InactiveItemsParent;
		
		/// <summary>
		/// The customisation item button prefab.
		/// </summary>
		public GameObject CustomisationItemButtonPrefab;
		
		/// <summary>
		/// The screen start positions.
		/// </summary>
		private Vector2 categorySidebarStartPosition, foregroundStartPosition, quitStartPosition, titleStartPosition;
		
		public Text coinAmountText;
		
		public GameObject partyPackPreviewObject;

		public GameObject tutorialHand;

		public Color notEnoughCoinsColour = Color.red;
		
		public float notEnoughCoinsShakeIntensity = 7.0f;
		
		public float notEnoughCoinsEffectDuration = 0.35f;

		protected override void Awake()
		{
			base.Awake();

			// Store orginal screen positions.
			categorySidebarStartPosition = categoriesSidebarParent.anchoredPosition;
			foregroundStartPosition = itemsBackgroundParent.anchoredPosition;
			quitStartPosition = quitBtnParent.anchoredPosition;
			titleStartPosition = titleParent.anchoredPosition;
		}

		/// <summary>
		/// Initialise this instance.
		/// </summary>
		protected void Start()
		{
			if (initialised)
			{
				return;
			}
			
			uiInstance = UI.Instance;
			flipperManager = FlipperManager.Instance;
			player = flipperManager.PlayerCharacter;
			playerCustomisation = player.Customisation;

			tutorialHand.transform.SetParent(uiInstance.canvasOverlay, false);
			tutorialHand.SetActive(false);
			
			uiInverseScale = 1.0f / uiInstance.transform.localScale.x;
			
			// back button
			backButton.onClick.AddListener(delegate
			{
				uiInstance.HideCharacterCustomisation(true);
			});
			
			LoadItemSets();
			
			// Create the item set previews prefab parent.
			GameObject itemSetPreviewParentObject = new GameObject("Item Set Previews");
			// The preview host object is created once per screen instance; Start returns early on
			// later calls because of the initialised flag.
			itemSetPreviewParent = itemSetPreviewParentObject.AddComponent<BritetoBehaviour>();
			initialised = true;
		}
		
		/// <summary>
		/// Updates the screen.
		/// </summary>
		public override void UpdateScript()
		{
			// Timer for the item change button.
			ignoreChangeItemTimer -= Time.deltaTime;
			UpdateButtonInput();
		}
		
		protected override void OnEnable()
		{
			BritetoBehaviourManager.AddUpdate(this);
		}
		
		protected override void OnDisable()
		{
			BritetoBehaviourManager.RemoveUpdate(this);
		}
		
		/// <summary>
		/// Displays the character customisation screen.
		/// </summary>
		public void DisplayCharacterCustomisation()
		{
			// Start is called directly so the screen can be displayed before Unity has run Start;
			// the initialised flag makes this idempotent.
			Start();
			SetScreenParentsEnabled(false);

			
			screenLocks = 0;
			ResetButtonPositionsOffscreen();
			
			// Position the highlight.
			CategorySelectionHighlight.transform.position = customisationCategoryButtons[(int)CharacterCustomisationCategory.Count].transform.position;
			
			for (var i = (int)CharacterCustomisationCategory.Count; i-- > 0; )
			{
				originalCustomisationOptions[i] = string.Empty;
			}
			
			SetItemButtonsEnabled(false);
			SetCategoryButtonsEnabled(false);
			SetScrollingEnabled(false);
			
			// Previews run on a separate host so that StopAllCoroutines on this screen does not
			// cancel their creation.
			createItemSetPreviewsCoroutine = itemSetPreviewParent.StartCoroutine(CreateItemSetPreviews());

			if (uiInstance.CharacterCustomisationTutorialActive)
			{
				SetScreenInteractable(false);
			}

			StartCoroutine(DisplayCustomisationScreenCoroutine());
		}
		
		/// <summary>
		/// Hides the character customisation screen.
		/// </summary>
		public void HideCharacterCustomisation()
		{
			// If the sidebar was never activated, the show sequence did not get far enough to need
			// the hide animation, so the screen just turns off.
			if (!categoriesSidebarParent.gameObject.activeSelf)
			{
				gameObject.SetActive(false);
				return;
			}
			
			Pet playerPet = flipperManager.playerPet;
			if (playerPet)
			{
				// Restart wander on the selected world.
				playerPet.moveToPosFast = false;
				playerPet.HoldPos = false;
				playerPet.GetDestination();
			}
			
			// Stopping all coroutines here also cancels any running display or category coroutines
			// before the hide sequence starts.
			StopAllCoroutines();
			playerCustomisation.Save();
			
			SetItemButtonsInteractable(false);
			SetCategoryButtonsEnabled(false);
			SetScrollingEnabled(false);
			
			uiInstance.HideCoinDisplay();
			
			StartCoroutine(HideCustomisationScreenCoroutine());
		}

		/// <summary>
		/// Get the number of locked item sets a party pack can award (deluxe sets are bought with
		/// real money only).
		/// </summary>
		/// <returns>The number of locked customisation sets.</returns>
		public int GetNumberOfLockedCustomisationSets()
		{
			var lockedSetsCount = 0;
			foreach (var pair in characterCustomisationSets)
			{
				if (!pair.Value.deluxeSet && !SaveGameManager.Active.Collectables.IsItemSetUnlocked(pair.Value.itemSetName))
				{
					lockedSetsCount++;
				}
			}
			
			return lockedSetsCount;
		}
		
		/// <summary>
		/// Get the available character customisation sets.
		/// <para/>if true, will include deluxe sets even if they are locked out of current flow, generally used for IAP screen.
		/// </summary>
		/// <returns>The available customisation sets.</returns>
		public CharacterCustomisationItemSet[] GetAvailableCustomisationSets(bool includeDeluxeItemSets = false)
		{
			var availableSets = new List<CharacterCustomisationItemSet>();
			var collectables = SaveGameManager.Active.Collectables;
			
			// Add the customisation item sets that are available for purchase.
			if (uiInstance.CharacterCustomisationTutorialActive)
			{
				// The tutorial needs a special set
				availableSets.Add(characterCustomisationSets[TUTORIAL_ITEM_SET_NAME]);
			}
			else
			{
				foreach (var pair in characterCustomisationSets)
				{
					if (!collectables.IsItemSetUnlocked(pair.Value.itemSetName))
					{
						// Deluxe sets are left out unless asked for.
						if (includeDeluxeItemSets || !pair.Value.deluxeSet)
						{
							availableSets.Add(pair.Value);
						}
					}
				}
			}
			
			return availableSets.ToArray();
		}
		
		#region Controller UI
		/// <summary>
		/// Sets the UI mode for controller control.
		/// </summary>
		/// <param name='usingController'>
		/// Whether the UI is being controlled via controller or not.
		/// </param>
		public void SetUsingController(bool usingController)
		{
			if (!usingController)
			{
				return;
			}
			
			flipperManager.controllerInputCursor.SetControllerCursorActive(false);
			
			// In the case of characters, make the pet the first item in the list.
			if (!uiInstance.ScreenPartyPack.gameObject.activeSelf)
			{
				customisationItemButtons[0].Select();
			}
		}
		
		/// <summary>
		/// Scrolls to the button.
		/// </summary>
		/// <param name='btn'>
		/// Button to scroll to
		/// </param>
		public void ScrollToButton(GameObject btn)
		{
			if (null != scrollingRectCoroutine)
			{
				TransitionManager.StopTransition(scrollingRectCoroutine);
			}
			
			int btnIndex = 0;
			for (; btnIndex < customisationItemButtons.Count; ++btnIndex)
			{
				if (customisationItemButtons[btnIndex].gameObject == btn)
				{
					break;
				}
			}
			
			// Transform is inversed so index needs to be inversed.
			int rowIndex = Mathf.FloorToInt(btnIndex / NumColumns);
			int rowCount = Mathf.FloorToInt(customisationItemButtons.Count / NumColumns);
			// With two or fewer buttons, rowCount - 1 is 0 and this divides by zero.
			float normalizedPosition = (float)rowIndex / (rowCount - 1);
			scrollingRectCoroutine = TransitionManager.StartTransition
			(
				delegate(object lerp)
				{
					itemButtonsScrollRect.verticalNormalizedPosition = (float)lerp;
				},
				new object[]
				{
					itemButtonsScrollRect.verticalNormalizedPosition,
					1.0f - normalizedPosition
				},
				0.1f, TransitionCurve.LinearCurve, 1, 0.0f,
				delegate()
				{
					scrollingRectCoroutine = null;
				}
			);
		}
		#endregion
		
		/// <summary>
		/// Sets the category to switch between items.
		/// </summary>
		/// <param name='categoryIndex'>
		/// The index of the category.
		/// </param>
		public void SetCategory(int categoryIndex)
		{
			if ((currentCategory != categoryIndex) && !uiInstance.CharacterCustomisationTutorialActive)
			{
				StopAllCoroutines();
				ResetButtonPositionsOffscreen();
				StartCoroutine(ShowCategoryCoroutine(categoryIndex));
			}
		}
		
		/// <summary>
		/// Forces reloads/refreshes the specified category.
		/// </summary>
		/// <param name='categoryIndex'>
		/// The index of the category.
		/// </param>
		private void ForceSetCategory(int categoryIndex)
		{
			StopAllCoroutines();
			ResetButtonPositionsOffscreen();
			StartCoroutine(ShowCategoryCoroutine(categoryIndex));
		}
		
		/// <summary>
		/// Sets a new item for the character.
		/// </summary>
		/// <param name='itemData'>
		/// Item data.
		/// </param>
		public void SetNewItem(CharacterCustomisationItem itemData)
		{
			StartCoroutine(SetNewItemCoroutine(itemData));
		}
		
		/// <summary>
		/// Plays an effect and sets a new item for the character.
		/// </summary>
		/// <param name='itemData'>
		/// New item.
		/// </param>
		private IEnumerator SetNewItemCoroutine(CharacterCustomisationItem itemData)
		{
			string itemName = itemData ? itemData.prefabName : "None";
			int catIndex = currentCategory;
			// Instantiated items carry a "(Clone)" suffix, which is stripped so the name can be
			// compared with the prefab name.
			string oldItemName = playerCustomisation.CurrentCustomisationItems[catIndex] ? playerCustomisation.CurrentCustomisationItems[catIndex].name.Replace("(Clone)", string.Empty) : "None";
			// "None" is always allowed to replace a real item. Any other item must differ from the
			// current one and its set must be unlocked. itemData is not dereferenced on the "None"
			// path because of short-circuit evaluation.
			if (("None" == itemName && oldItemName != itemName) || (oldItemName != itemName && SaveGameManager.Active.Collectables.IsItemSetUnlocked(itemData.itemSetName)))
			{
				if (currentCategory == (int)CharacterCustomisationCategory.Scarf)
				{
					// The scarf is at the center of the character.
					Object hideEffectPrefab = Resources.Load<GameObject>("CharacterCustomisation/VerticalPoof02");
					GameObject hideEffect = (GameObject)Object.Instantiate(hideEffectPrefab);
					hideEffect.transform.position = player.transform.position + Vector3.up * 0.75f + Vector3.back * 3.0f;
					FlipperAudioManager.Instance.PlaySound("OBJ_explosion_puff");
					
					yield return new WaitForSeconds(0.06f);
				}
				else
				{
					// The hat and shoes are both at the character extremities.
					Object hideEffectPrefab = Resources.Load<GameObject>("CharacterCustomisation/SmallPoof01");
					GameObject hideEffect = (GameObject)Object.Instantiate(hideEffectPrefab);
					
					switch ((CharacterCustomisationCategory)catIndex)
					{
						case CharacterCustomisationCategory.Hat:
						hideEffect.transform.position = player.TransformHat.position;
						break;
						// This case is unreachable here, because the Scarf category is handled by
						// the branch above.
						case CharacterCustomisationCategory.Scarf:
						hideEffect.transform.position = player.TransformScarf.position;
						break;
						case CharacterCustomisationCategory.Shoes:
						Vector3 rightFoot = player.TransformRightFoot.position; 
						Vector3 leftFoot = player.TransformLeftFoot.position;
						hideEffect.transform.position = rightFoot + (leftFoot - rightFoot) / 2.0f;
						break;
						case CharacterCustomisationCategory.Pet:
						Vector3 screenPointPetAnchor = flipperManager.UiCamera.WorldToScreenPoint(PetAnchorPoint.position);
						Vector3 petAnchorPos = Camera.main.ScreenToWorldPoint(screenPointPetAnchor);
						// The effect is placed 3 units in front of the player's depth; the Vector3.back
						// step below then moves it a further 3 units back.
						petAnchorPos.z = player.transform.position.z - 3;
						hideEffect.transform.position = petAnchorPos;
						break;
					}

					if (null != hideEffect)
					{
						hideEffect.transform.position += Vector3.back * 3.0f;
						FlipperAudioManager.Instance.PlaySound("OBJ_explosion_puff");
						yield return new WaitForSeconds(0.10f);
					}
				}
				
				PlayItemChangeAnimation((CharacterCustomisationCategory)currentCategory, player.animator);
				FlipperAudioManager.Instance.PlaySound("MU_sting_ui_positive");
				SetItem(itemName);
			}
		}

		private void SetNewItemSet(string itemSetName)
		{
			if (SaveGameManager.Active.Collectables.IsItemSetUnlocked(itemSetName))
			{
				StartCoroutine(ChangeItemSetWithEffect(itemSetName));
			}
			else
			{
				// A second purchase started while one is pending only logs a warning and replaces
				// the pending name.
				if (string.Empty != itemSetPurchasing)
				{
					TDebug.LogWarning(string.Format("Still purchasing {0}", itemSetPurchasing));
				}

				itemSetPurchasing = itemSetName;

				SetScreenInteractable(false);
				FlipperIAPManager.Instance.PurchaseCustomisationItem(characterCustomisationSets[itemSetName].appStoreProductId,
						new FlipperIAPManager.UnlockCustomisationItemCallback(ItemSetPurchasedCallback),
						PurchasingComplete);
			}
		}

		/// <summary>
		/// For purchase Party Pack with Coins.
		/// </summary>
		public void PurchasePartyPack()
		{
			// The tutorial uses its own cheaper cost.
			int coinCost = uiInstance.CharacterCustomisationTutorialActive ? TUTORIAL_PARTY_PACK_COST : partyPackCoinCost;
			if (coinCost > SaveGameManager.Active.CurrentCoinAmount)
			{
				FlipperAudioManager.Instance.PlaySound("MU_sting_ui_negative", 2);
				
				// Shake the coin text and make it red for a little while.
				uiInstance.CoinDisplay.coinText.color = uiInstance.CoinDisplay.OriginalColour;
				uiInstance.CoinDisplay.CoinTextTransform.anchoredPosition = uiInstance.CoinDisplay.OriginalCoinTextPos;
				uiInstance.CoinDisplay.StopAllCoroutines();
				FlipperEffectManager.GlowText(uiInstance.CoinDisplay, uiInstance.CoinDisplay.coinText, notEnoughCoinsColour, notEnoughCoinsEffectDuration);
				FlipperEffectManager.Shake(uiInstance.CoinDisplay, uiInstance.CoinDisplay.coinText.gameObject, notEnoughCoinsShakeIntensity, notEnoughCoinsEffectDuration);			
			}
			else
			{
				// Use coins to buy random.
				uiInstance.CoinDisplay.AddCoins(-coinCost);
				SaveGameManager.Active.CurrentCoinAmount -= coinCost;
				// The coins spent are the economy's customisation sink (FlipperAnalytics.ResourceItemType.CustomisationItem).
				FlipperAnalytics.LogResourceEvent(FlipperAnalytics.ResourceFlowType.Sink, coinCost, FlipperAnalytics.ResourceItemType.CustomisationItem, "PartyPack");
				// In the tutorial this returns only the tutorial set. Otherwise it returns every
				// locked set; with none, Random.Range(0, 0) returns 0 and indexing throws. The
				// button is made unavailable when no sets are locked.
				var notOwnedSets = GetAvailableCustomisationSets();
				UnlockPartyPack(notOwnedSets);
				
				return;
			}
		}

		/// <summary>
		/// Callback for the item set being purchased.
		/// </summary>
		/// <param name='itemSetPurchased'>
		/// Item set purchased.
		/// </param>
		public void ItemSetPurchasedCallback(string itemSetPurchased)
		{
			if (characterCustomisationSets.ContainsKey(itemSetPurchased))
			{
				UnlockPartyPack(new CharacterCustomisationItemSet[] { characterCustomisationSets[itemSetPurchased] });
			}
		}

		/// <summary>
		/// Purchasings complete.
		/// </summary>
		public void PurchasingComplete()
		{
			SetScreenInteractable(true);
			itemSetPurchasing = string.Empty;
		}
		
		/// <summary>
		/// Performs a set of actions to display the customisation screen.
		/// </summary>
		private IEnumerator DisplayCustomisationScreenCoroutine()
		{
			while (player.State != Character.CharacterState.IDLE)
			{
				if (!player.CanCustomise)
				{
					uiInstance.HideCharacterCustomisation(false);
					yield break;
				}
				
				yield return null;
			}
			
			// Go into the customisation state.
			player.StateChange(Character.CharacterState.CHARACTERCUSTOMISATION);
			
			if (player.transform.forward.x < 0.0f)
			{
				// This turns the character to face right before the camera frames it.
				player.animator.SetTrigger("turnAround");
			}

			SetScreenParentsEnabled(true);
			StartCoroutine(FramePlayerCoroutine());

			// Shift the screen components offscreen.
			// Screen components classified as start position are the ones we have to lerp onscreen.
			categoriesSidebarParent.anchoredPosition += new Vector2(600.0f, 0.0f);
			itemsBackgroundParent.anchoredPosition += new Vector2(600.0f, 0.0f);
			quitBtnParent.anchoredPosition += new Vector2(0.0f, -300.0f);
			titleParent.anchoredPosition += new Vector2(0.0f, OffscreenBuffer);

			// Play the lerp in animation.
			float duration = 0.25f;

			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					categoriesSidebarParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					categoriesSidebarParent.anchoredPosition,
					categorySidebarStartPosition,
				},
				duration, TransitionCurve.SineCurve_EaseOut, 1, 0.0f
			);

			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					itemsBackgroundParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					itemsBackgroundParent.anchoredPosition,
					foregroundStartPosition,
				},
				duration, TransitionCurve.SineCurve_EaseOut, 1, 0.15f
			);

			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					quitBtnParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					quitBtnParent.anchoredPosition,
					quitStartPosition,
				},
				duration, TransitionCurve.SineCurve_EaseOut, 1, 0.25f
			);

			yield return TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					titleParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					titleParent.anchoredPosition,
					titleStartPosition,
				},
				duration, TransitionCurve.SineCurve_EaseOut, 1, 0.3f
			);

			// Prep the character customisation fox side buttons.
			uiInstance.ShowCoinDisplay(true);
			activeBtnsStaticWorldPos.staticTransformPosition = buttonsParent;
			
			// Wait for the character to get offscreen.
			while (ScreenLocked)
			{
				yield return new WaitForEndOfFrame();
			}
			
			if (!uiInstance.CharacterCustomisationTutorialActive)
			{
				SetItemButtonsEnabled(true);
				SetCategoryButtonsEnabled(true);
				SetScrollingEnabled(true);
			}

			player.animator.SetBool(CharacterAnimatorStateName, true);

			// Display the category.
			StartCoroutine(ShowCategoryCoroutine((int)InitialSelectedCategory, 0.0f));
		}
		
		/// <summary>
		/// Creates the item set previews.
		/// </summary>
		/// <returns>
		/// The item set previews.
		/// </returns>
		private IEnumerator CreateItemSetPreviews()
		{
			// Previews are built only once and then kept for reuse across displays.
			if (null == customisationItemSets)
			{
				customisationItemSets = new Queue<CustomisationItemSet>();
				
				Transform itemSetPreviewParentTransform = itemSetPreviewParent.transform;
				
				foreach (CharacterCustomisationItemSet itemSet in characterCustomisationSets.Values)
				{
					CustomisationItemSet customisationItemSet = new CustomisationItemSet(itemSet);
					
					itemSetPreviewParent.StartCoroutine(customisationItemSet.Load(
						Instantiate(playerPreviewPrefab),
						itemSetPetOffset,
						delegate(GameObject previewObject)
						{
							previewObject.transform.SetParent(itemSetPreviewParentTransform);
						}
					));
					
					customisationItemSets.Enqueue(customisationItemSet);
					
					// One set is started per frame. The Load coroutines run at the same time, and
					// each preview is reparented when its own load finishes.
					yield return null;
				}
				
				createItemSetPreviewsCoroutine = null;
			}
		}
		
		/// <summary>
		/// The hide character aniamtion coroutine.
		/// </summary>
		/// <returns>The hide character aniamtion.</returns>
		private IEnumerator HideCustomisationScreenCoroutine()
		{
			while (ScreenLocked)
			{
				yield return null;
			}
			
			player.StateChange(Character.CharacterState.IDLE);
			
			// Site Offscreen positions, these are the ones we will lerp to.
			Vector2 categoryPosition = categoriesSidebarParent.anchoredPosition + new Vector2(900.0f, 0.0f);
			Vector2 foregroundPosition = itemsBackgroundParent.anchoredPosition + new Vector2(900.0f, 0.0f);
			Vector2 quitPosition = quitBtnParent.anchoredPosition + new Vector2(0.0f, -300.0f);
			Vector2 titlePosition = titleParent.anchoredPosition + new Vector2(0.0f, OffscreenBuffer);

			// Play the lerp out animation.
			float duration = 0.25f;

			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					quitBtnParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					quitBtnParent.anchoredPosition,
					quitPosition,
				},
				duration, TransitionCurve.SineCurve_EaseIn, 1, 0.0f
			);
			
			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					titleParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					titleParent.anchoredPosition,
					titlePosition,
				},
				duration, TransitionCurve.SineCurve_EaseIn, 1, 0.1f
			);
			
			TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					itemsBackgroundParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					itemsBackgroundParent.anchoredPosition,
					foregroundPosition,
				},
				duration, TransitionCurve.SineCurve_EaseIn, 1, 0.15f
			);
			
			// Set the camera back to normal.
			if (flipperManager.State == FlipperManager.GameState.WORLDSELECT
					|| flipperManager.State == FlipperManager.GameState.LEVELSELECT)
			{
				uiInstance.ZoomMenuSelect(false);
			}
			else
			{
				uiInstance.ZoomReset(false);
			}

			player.animator.SetBool(CharacterAnimatorStateName, false);
			yield return TransitionManager.StartTransition
			(
				delegate(object pos)
				{
					categoriesSidebarParent.anchoredPosition = (Vector2)pos;
				},
				new object[]
				{
					categoriesSidebarParent.anchoredPosition,
					categoryPosition,
				},
				duration, TransitionCurve.SineCurve_EaseIn, 1, 0.22f
			);

			// Destroy all previews that are no longer needed.
			CleanUpObjectPreviews();
			
			// The parents are snapped back to their stored positions after deactivation, so the
			// next display starts from a known layout.
			gameObject.SetActive(false);

			categoriesSidebarParent.anchoredPosition = categorySidebarStartPosition;
			itemsBackgroundParent.anchoredPosition = foregroundStartPosition;
			quitBtnParent.anchoredPosition = quitStartPosition;
			titleParent.anchoredPosition = titleStartPosition;
		}
		
		/// <summary>
		/// Frames the player.
		/// </summary>
		/// <returns>
		/// The player coroutine.
		/// </returns>
		private IEnumerator FramePlayerCoroutine()
		{
			// The screen lock is held while the camera frames the player; the display and hide
			// coroutines wait until it is released.
			++screenLocks;
			
			Character flipperCharacter = flipperManager.PlayerCharacter;
			// A scale x of -1 means the character is mirrored, likely mid-turn after the
			// turnAround trigger; framing waits until that finishes.
			while (flipperCharacter.transform.localScale.x == -1.0f)
			{
				yield return null;
			}
			
			SmoothCameraFollow smoothCamFollow = Camera.main.GetComponent<SmoothCameraFollow>();
			Vector3 cameraOffset = new Vector3(-1.07f, -1.191f, 0.0f) + new Vector3(1.0f, 1.4f, 1.0f);
			uiInstance.ZoomInToCharacter(cameraOffset, 0.0f, false);
			yield return StartCoroutine(smoothCamFollow.WaitCameraArrivesAtTarget(0.2f));
			
			// Update the customisation pet position.
			Pet pet = flipperManager.playerPet;
			if (pet)
			{
				// The UI anchor is mapped from UI-camera screen space into main-camera world space
				// so the pet lines up with the on-screen anchor.
				Vector3 screenPointPetAnchor = flipperManager.UiCamera.WorldToScreenPoint(PetAnchorPoint.position);
				Vector3 petAnchorPos = Camera.main.ScreenToWorldPoint(screenPointPetAnchor);
				
				pet.SetDestination
				(
					petAnchorPos, false,
					new Briteto.Pet.CallbackOnArrival(OnPetArrivalAtAnchor), true
				);
			}
			
			--screenLocks;
		}
		
		/// <summary>
		/// Shows the category coroutine.
		/// </summary>
		/// <returns>The category coroutine.</returns>
		/// <param name="category">Category.</param>
		/// <param name="transitionTime">Time for button to transition to new position.</param>
		private IEnumerator ShowCategoryCoroutine(int category, float transitionTime = 0.15f)
		{
			currentCategory = category;
			ignoreChangeItemTimer = 0.0f;
			// The button's position is a world one, so the move is told so (localSpace false).
			FlipperEffectManager.MoveTo(this, CategorySelectionHighlight.gameObject, customisationCategoryButtons[category].transform.position, transitionTime, FlipperEffectManager.TransformData.TransitionType.Exponential, null, false);
			// The category index Count stands for the item-set page, which needs one button per
			// item set plus NUM_PARTY_PACK_ITEMS for the party pack button in slot 0; real
			// categories use their configured numItems.
			int numCustomisationItems = (category < (int)CharacterCustomisationCategory.Count) ? (CharacterCustomisationData[category].numItems) : (characterCustomisationSets.Count + NUM_PARTY_PACK_ITEMS);
			
			GameObject btn = null;
			Button btnComp = null;
			// Buttons are pooled and only ever added, never removed, so the list can hold more
			// buttons than the current page needs; later code indexes only up to the page's count.
			while (customisationItemButtons.Count < numCustomisationItems)
			{
				// Stops the buttons being seen during their creation.
				btn = Instantiate(CustomisationItemButtonPrefab, new Vector3(1000.0f, 1000.0f, 0.0f), Quaternion.identity);
				if (btn == null)
				{
					Debug.LogError( "Failed to create customisation button!" );
				}
				else
				{
					btn.transform.SetParent(InactiveItemsParent, false);
					
					btnComp = btn.GetComponent<Button>();
					customisationItemButtons.Add(btnComp);
					btnComp.interactable = false;
				}
				
				// One button is created per frame so that a large page does not stall a single
				// frame.
				yield return null;
			}

			// When the tutorial triggers, it also disables navigation.
			if (uiInstance.CharacterCustomisationTutorialActive)
			{
				// Turn off the tutorial item's navigation.
				Navigation btnNav = customisationItemButtons[0].navigation;
				btnNav.selectOnDown = null;
				btnNav.selectOnLeft = null;
				btnNav.selectOnRight = null;
				btnNav.selectOnUp = null;
				customisationItemButtons[0].navigation = btnNav;
			}
			else
			{
				UpdateButtonNavigation();
			}

			if (flipperManager.ControllerActive)
			{
				// Select the button after the list of buttons has been repopulated.
				customisationItemButtons[0].Select();
			}

			if (category < (int)CharacterCustomisationCategory.Count)
			{
				yield return StartCoroutine(DisplayPageButtons((CharacterCustomisationCategory)category, 0, numCustomisationItems));
			}
			else
			{
				yield return StartCoroutine(DisplayItemSets(numCustomisationItems));
			}

			if (uiInstance.CharacterCustomisationTutorialActive)
			{
				// This runs only after the buttons are displayed, so the tutorial hand can be
				// placed at button 0's final position.
				SetCustomisationTutorialActive(true);
			}
		}
		
		/// <summary>
		/// Displays a page if button for customisation items.
		/// </summary>
		/// <returns>The page buttons.</returns>
		/// <param name='category'>Category.</param>
		/// <param name='page'>Page.</param>
		/// <param name='numButtonsNeeded'>Number of buttons needed.</param>
		private IEnumerator DisplayPageButtons (CharacterCustomisationCategory category, int page, int numButtonsNeeded)
		{
			CleanUpObjectPreviews();
			ResetButtonPositionsOffscreen();
			
			float buttonHeight = 0.0f;
			float itemInverseScale = 1.0f;
			int itemIndexStart = (ItemsPerPage * page);
			string[] categoryItemNames = CharacterCustomisationData[(int)category].itemNames;
			Button button = null;
			ObjectData btnData = null;
			Queue<CustomisationItem> unlockedCustomisationItems = new Queue<CustomisationItem>();
			Queue<CustomisationItem> lockedCustomisationItems = new Queue<CustomisationItem>();
			GameObject itemPreview = null;
			Image coinSprite = null;
			Text btnText = null;
			CharacterCustomisationItem itemData = null;
			buttonsMoving = 0;
			int loadingItems = 0;
			
			for (int i = 0, itemIndex = itemIndexStart; i < numButtonsNeeded; ++i, ++itemIndex)
			{
				// The name comes from itemIndex, but the resource path below uses itemIndexStart
				// + i; both advance together, so they match.
				CustomisationItem customisationItem = new CustomisationItem(itemIndex, categoryItemNames[itemIndex]);
				// "None" needs no resource load and counts as always unlocked, so it is queued
				// straight away and never changes loadingItems.
				customisationItem.Unlocked = ("None" == customisationItem.Name) ? true : false;
				
				if ("None" == customisationItem.Name)
				{
					unlockedCustomisationItems.Enqueue(customisationItem);
					continue;
				}

				// loadingItems counts the loads still pending; each completion callback decrements
				// it, and the wait below resumes only when it reaches zero.
				loadingItems++;
				
				// Don't use item index because it will be incorrect in the callback.
				StartCoroutine(customisationItem.Load( HelperFunctions.GetCustomisationCategoryResourcesPath(category) + categoryItemNames[itemIndexStart + i],
					delegate(CustomisationItem loadedCustomisationItem)
					{
						var itemSetUnlocked = false;
						
						if (null != loadedCustomisationItem.Data)
						{
							itemSetUnlocked = SaveGameManager.Active.Collectables.IsItemSetUnlocked(loadedCustomisationItem.Data.itemSetName);
						}

						if (itemSetUnlocked)
						{
							unlockedCustomisationItems.Enqueue(loadedCustomisationItem);
						}
						else
						{
							lockedCustomisationItems.Enqueue(loadedCustomisationItem);
						}

						loadingItems--;
					}));
			}

			// Loads finish in any order, so the unlocked and locked queues fill in completion
			// order, not in index order.
			while (0 < loadingItems)
			{
				yield return null;
			}
			
			for (int i = 0, itemIndex = itemIndexStart; i < numButtonsNeeded; ++i, ++itemIndex)
			{
				button = customisationItemButtons[i];
				if (button == null)
				{
					TDebug.LogWarning("Button created at index " + i + " does not have a Button component! Skipping");
					continue;
				}

				button.interactable = true;
				btnData = button.GetComponent<ObjectData>();
				coinSprite = (Image)btnData.data[2];
				coinSprite.enabled = false;
				buttonHeight = Mathf.Max(buttonHeight, button.GetComponent<RectTransform>().GetHeight());
				
				// Set the text active.
				((Text)btnData.data[0]).enabled = false;
				((Text)btnData.data[3]).enabled = false;

				// Grab the customisation item.
				var customisationItem = unlockedCustomisationItems.Count > 0 ? unlockedCustomisationItems.Dequeue() : lockedCustomisationItems.Dequeue();
				
				// Create the preview.
				if (customisationItem.Item)
				{
					itemData = customisationItem.Data;
					
					// This continue skips SetCustomisationBtnListener and AlignButton, so the
					// button stays wherever ResetButtonPositionsOffscreen put it.
					if (!itemData)
					{
						continue;
					}

					if (SaveGameManager.Active.Collectables.IsItemSetUnlocked(itemData.itemSetName))
					{
						// Create the preview item.
						itemPreview = itemData.previewMesh ? Instantiate(itemData.previewMesh) : Instantiate(customisationItem.Item);
						itemPreviews.Enqueue(itemPreview);
						itemPreview.transform.SetParent(button.transform, false);
						
						itemInverseScale = itemData.previewItemScale * uiInverseScale;
						// prefabName is written onto the loaded asset's component so that
						// SetNewItemCoroutine can equip the item by name when the button is
						// clicked.
						itemData.prefabName = customisationItem.Name;
						itemData.previewItemPositionOffset.z = (-5.0f * uiInverseScale);
						
						// Apply material data to preview.
						if ((null != itemData.objectData) && (0 < itemData.objectData.Length))
						{
							HelperFunctions.ApplyMaterialsToPreviewItem(itemPreview, itemData);
						}
						
						// Set up the item preview.
						PositionPreviewObject(
							itemPreview,
							itemIndex,
							new Vector3(itemInverseScale, itemInverseScale, itemInverseScale),
							itemPreview.transform.localPosition + itemData.previewItemPositionOffset,
							Quaternion.Euler(itemData.previewItemRotation));
						
						// Makes the pet idle.
						if (itemPreview.GetComponent<Pet>())
						{
							itemPreview.GetComponent<Pet>().HoldPos = true;
						}
					}
					else
					{
						// Make this button unusable
						button.interactable = false;
						
						btnText = (Text)btnData.data[3];
						btnText.enabled = true;
					}
				}
				else if (customisationItem.Name == "None")
				{
					btnText = (Text)btnData.data[0];
					if (btnText != null)
					{
						btnText.enabled = true;
						btnText.text = HelperFunctions.Localise("hud_none");
					}
				}
				else
				{
					Debug.LogError("Could not find resource for " + customisationItem.Name + ". Does it exist in " + HelperFunctions.GetCustomisationCategoryResourcesPath(category) + "?");
					continue;
				}
				
				// itemData is reused from earlier iterations. For the "None" button it still holds
				// the last item processed, or null when "None" comes first.
				SetCustomisationBtnListener(button, itemData);
				AlignButton(button, itemIndex, (Transform)btnData.data[1]);
				
				// Wait for the next btn delay.
				yield return new WaitForSeconds(ButtonAppearanceDelay);
			}
			
			// Wait until the buttons have moved.
			while (buttonsMoving > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Set the rectangle to contain the buttons.
			ParentButtons(numButtonsNeeded, buttonHeight);
		}
		
		/// <summary>
		/// Displays the item sets as buttons for customisation items.
		/// </summary>
		/// <returns>The item sets.</returns>
		/// <param name='numButtonsNeeded'>Number of buttons needed.</param>
		private IEnumerator DisplayItemSets(int numButtonsNeeded)
		{
			CleanUpObjectPreviews();
			ResetButtonPositionsOffscreen();
			yield return null;
			
			float buttonHeight = 0.0f;
			Button button = null;
			ObjectData btnData = null;
			Image coinSprite = null;
			Text btnText = null;
			// Only unlocked sets get a preview button; each unlock state is refreshed first, so a set
			// unlocked since the previews were built shows up. Slots after the unlocked sets show the
			// locked text and are made non-interactable.
			List<CustomisationItemSet> unlockedCustomisationItemSets = customisationItemSets.Where(item => { item.Refresh(); return item.Unlocked; }).ToList();
			
			buttonsMoving = 0;
			
			// Add the party pack button
			GameObject itemPreview = null;
			float itemInverseScale = 2.0f * uiInverseScale;
			button = customisationItemButtons[0];
			button.interactable = true;

			btnData = button.GetComponent<ObjectData>();
			buttonHeight = Mathf.Max(buttonHeight, button.GetComponent<RectTransform>().GetHeight());

			// Party pack previews are recycled by dequeuing and re-enqueuing the same object, so
			// at most one is created and it is reused across page visits.
			itemPreview = 0 < partyPackPreviews.Count ? partyPackPreviews.Dequeue() : Instantiate(partyPackPreviewObject);
			partyPackPreviews.Enqueue(itemPreview);
			itemPreview.SetActive(true);

			itemPreview.transform.SetParent(button.transform, false);

			// Turn off the text.
			btnText = (Text)btnData.data[0];
			((Text)btnData.data[3]).enabled = false;

			bool partyPackAvailable = GetNumberOfLockedCustomisationSets() > 0;

			// This is started as a separate coroutine because the unavailable path waits a frame
			// before freezing the animator.
			StartCoroutine(SetPartyPackAvailability(itemPreview, button, btnData, partyPackAvailable));

			// An available pack sits 45 units lower to leave room for the cost text. The
			// unavailable path lowers it by 25 instead, after positioning.
			Vector3 partyPackPosition = partyPackAvailable ? new Vector3(0, -45.0f, 0) : Vector3.zero;
			PositionPreviewObject(itemPreview, 0, new Vector3(itemInverseScale, itemInverseScale, itemInverseScale), partyPackPosition, Quaternion.identity);
			
			// Each button is aligned at its own list index: the party pack goes to slot 0 and set
			// button i to slot i, the order navigation and scrolling assume.
			AlignButton(button, 0, (Transform)btnData.data[1]);
			
			// Populate the rest of the buttons
			for(int i = 1, itemIndex = 0; i < numButtonsNeeded; ++i, ++itemIndex)
			{
				button = customisationItemButtons[i];
				if (button == null)
				{
					TDebug.LogWarning("Button created at index " + i + " does not have a Button component! Skipping");
					continue;
				}
				
				button.interactable = true;
				btnData = button.GetComponent<ObjectData>();
				coinSprite = (Image)btnData.data[2];
				coinSprite.enabled = false;
				buttonHeight = Mathf.Max(buttonHeight, button.GetComponent<RectTransform>().GetHeight());
				
				// Set the text active.
				((Text)btnData.data[0]).enabled = false;
				((Text)btnData.data[3]).enabled = false;
				
				// Create the preview.
				if (itemIndex < unlockedCustomisationItemSets.Count)
				{
					var customisationItemSet = unlockedCustomisationItemSets[itemIndex];
					GameObject itemSetPreviewObject = customisationItemSet.Preview;
					if (itemSetPreviewObject)
					{
						// Turn on the object.
						customisationItemSet.Showing = true;
						
						itemInverseScale = 1.0f * uiInverseScale;
						itemSetPreviewObject.transform.SetParent(button.transform, false);
						
						// Set up the item preview.
						PositionPreviewObject(itemSetPreviewObject, i, new Vector3(itemInverseScale, itemInverseScale, itemInverseScale), Vector3.zero, Quaternion.identity);
					}
					
					SetCustomisationBtnListener(button, customisationItemSet.Data.itemSetName);
				}
				else
				{
					// If there were absolutely no items for the category, display None text.
					if (0 == i)
					{
						btnText = (Text)btnData.data[0];
						btnText.enabled = true;
						btnText.text = HelperFunctions.Localise("hud_none");
					}
					else
					{
						// Make this button unusable
						button.interactable = false;
						
						btnText = (Text)btnData.data[3];
						btnText.enabled = true;
					}
				}
				
				AlignButton(button, i, (Transform)btnData.data[1]);
				
				// Wait for the next btn delay.
				yield return new WaitForSeconds(ButtonAppearanceDelay);
			}
			
			// Wait until the buttons have moved.
			while (buttonsMoving > 0)
			{
				yield return new WaitForEndOfFrame();
			}
			
			// Set the rectangle to contain the buttons.
			ParentButtons(numButtonsNeeded, buttonHeight);
		}
		
		/// <summary>
		/// Sets the screen state of interactable.
		/// </summary>
		private void SetScreenInteractable(bool interactable)
		{
			SetItemButtonsInteractable(interactable);
			backButton.interactable = interactable;
			SetCategoryButtonsEnabled(interactable);
			SetScrollingEnabled(interactable);

			if (interactable)
			{
				BritetoBehaviourManager.AddUpdate(this);
			}
			else
			{
				BritetoBehaviourManager.RemoveUpdate(this);
			}
		}

		/// <summary>
		/// Sets the customisation tutorial active or not.
		/// </summary>
		private void SetCustomisationTutorialActive(bool active)
		{
			tutorialHand.SetActive(active);
			// Turning the tutorial on locks the rest of the screen. Only button 0 is made
			// interactable again below.
			SetScreenInteractable(!active);

			if (active)
			{
				customisationItemButtons[0].interactable = true;

				// Update the tutorial hands local position to the first button.
				EffectMove effect = tutorialHand.GetComponent<EffectMove>();
				// The hand keeps its original movement vector but is rebased onto the first
				// button, 120 units lower.
				Vector3 localOffset = effect.movePoints[1] - effect.movePoints[0];
				tutorialHand.transform.position = customisationItemButtons[0].transform.position;

				Vector3 localPosition = tutorialHand.transform.localPosition;
				localPosition.y -= 120.0f;

				effect.movePoints[0] = localPosition;
				effect.movePoints[1] = localPosition + localOffset;

				tutorialHand.transform.localPosition = localPosition;
			}
		}

		/// <summary>
		/// Sets the item.
		/// </summary>
		/// <param name='itemName'>
		/// Item name.
		/// </param>
		private void SetItem(string itemName)
		{
			// The lock is held only around these synchronous calls, so coroutines that poll
			// ScreenLocked never see it raised.
			++screenLocks;
			playerCustomisation.SetCharacterCustomisationItem((CharacterCustomisationCategory)currentCategory, itemName, true);
			
			if (currentCategory == (int)CharacterCustomisationCategory.Pet)
			{
				UpdatePlayerPet();
			}
			--screenLocks;
		}
		
		/// <summary>
		/// Buttons the arrived at position callback for each button.
		/// </summary>
		/// <param name='gameObject'>
		/// Game object.
		/// </param>
		private void ButtonArrivedAtPositionCallback(GameObject gameObject)
		{
			--buttonsMoving;
			// The count is clamped at zero because resetting buttonsMoving mid-move lets late
			// arrival callbacks push it negative.
			buttonsMoving = Mathf.Max(buttonsMoving, 0);
		}
		
		/// <summary>
		/// Sets the customisation button listener.
		/// </summary>
		/// <param name='btn'>
		/// Btn.
		/// </param>
		/// <param name='itemData'>
		/// Item data.
		/// </param>
		private void SetCustomisationBtnListener(Button btn, CharacterCustomisationItem itemData)
		{
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(delegate
			{
				SetNewItem(itemData);
			});
		}
		
		/// <summary>
		/// Sets the customisation button listener for item sets.
		/// </summary>
		/// <param name="btn">Button.</param>
		/// <param name="itemSet">The item set name.</param>
		private void SetCustomisationBtnListener(Button btn, string itemSet)
		{
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(delegate {
				SetNewItemSet(itemSet);
			});
		}

		/// <summary>
		/// Sets the customisation button listener for the party pack.
		/// </summary>
		/// <param name="btn">Button.</param>
		private void SetPartyPackCustomisationBtnListener(Button btn)
		{
			btn.onClick.RemoveAllListeners();
			btn.onClick.AddListener(delegate
			{
				PurchasePartyPack();
			});
		}
		
		/// <summary>
		/// Update the pets position
		/// </summary>
		/// <param name='pet'>
		/// Pet.
		/// </param>
		private void OnPetArrivalAtAnchor(Briteto.Pet pet)
		{
			// When the pet arrives it holds its position and faces along x until
			// HideCharacterCustomisation releases it.
			pet.HoldPos = true;
			pet.moveToPosFast = false;
			pet.SetXFacing(true);
		}
		
		/// <summary>
		/// Cleans up all objects that were previewed with textures.
		/// </summary>
		private void CleanUpObjectPreviews()
		{
			// Reset the tweak preview items.
			while(itemPreviews.Count > 0)
			{
				Destroy(itemPreviews.Dequeue());
			}
			
			foreach (var itemPreview in partyPackPreviews)
			{
				itemPreview.SetActive(false);
			}
			
			// Put the item set previews back in the store.
			if (null != customisationItemSets)
			{
				Transform itemSetPreviewParentTransform = itemSetPreviewParent.transform;
				foreach (CustomisationItemSet itemSet in customisationItemSets)
				{
					if (itemSet.Preview && itemSet.Loaded)
					{
						// Place the item set back into the parent.
						itemSet.Preview.transform.SetParent(itemSetPreviewParentTransform);
					}
					
					itemSet.Showing = false;
				}
			}
		}
		
		/// <summary>
		/// Resets the button positions to offscreen.
		/// </summary>
		private void ResetButtonPositionsOffscreen()
		{
			float xPos = 0.0f;
			
			for (int i = 0; i < customisationItemButtons.Count; ++i)
			{
				// Buttons keep their column offset while offscreen, so each one slides in
				// horizontally from its own column.
				xPos = xButtonSpace * (i % NumColumns) * uiInverseScale;
				customisationItemButtons[i].transform.SetParent(InactiveItemsParent, false);
				customisationItemButtons[i].transform.localPosition = new Vector3(xPos, 0.0f, 0.0f);
			}
		}
		
		/// <summary>
		/// Sets the item buttons enabled.
		/// </summary>
		/// <param name='enabled'>
		/// If item buttons are interactable.
		/// </param>
		private void SetItemButtonsEnabled(bool enabled)
		{
			foreach (Button b in customisationItemButtons)
			{
				b.interactable = enabled;
			}
		}
		
		private void SetItemButtonsInteractable(bool interactable)
		{
			foreach (Button b in customisationItemButtons)
			{
				b.interactable = interactable;
			}
		}

		/// <summary>
		/// Sets the category buttons enabled.
		/// </summary>
		/// <param name='enabled'>
		/// If category buttons are enabled.
		/// </param>
		private void SetCategoryButtonsEnabled(bool enabled)
		{
			foreach (Transform t in customisationCategoryButtons)
			{
				t.GetComponent<Button>().enabled = enabled;
			}
		}
		
		/// <summary>
		/// Sets the scrolling enabled for the scrollng rect.
		/// </summary>
		/// <param name='enabled'>
		/// Whether scrolling is enabled or not.
		/// </param>
		private void SetScrollingEnabled(bool enabled)
		{
			itemButtonsScrollRect.enabled = enabled;
		}
		
		/// <summary>
		/// Sets the screen parents enabled/disabled.
		/// </summary>
		/// <param name='enabled'>
		/// If the screen parents should be enabled or not.
		/// </param>
		private void SetScreenParentsEnabled(bool enabled)
		{
			categoriesSidebarParent.gameObject.SetActive(enabled);
			quitBtnParent.gameObject.SetActive(enabled);
			titleParent.gameObject.SetActive(enabled);
		}
		
		/// <summary>
		/// Plays the item change animation for character.
		/// </summary>
		/// <param name='itemCategory'>
		/// Item category.
		/// </param>
		/// <param name='characterAnimator'>
		/// Character animator.
		/// </param>
		private void PlayItemChangeAnimation(CharacterCustomisationCategory itemCategory, Animator characterAnimator)
		{
			// Do not play the animation.
			if (0.0f < ignoreChangeItemTimer)
			{
				return;
			}
			
			// Play the animation.
			ignoreChangeItemTimer = IgnoreChangeItemTime;
			if (null == characterAnimator)
			{
				TDebug.LogWarning("Character animator is null! Can't play item change anim");
				return;
			}
			
			switch(itemCategory)
			{
				case CharacterCustomisationCategory.Hat:
				// A trigger is not re-fired while its state is already playing, so the trigger
				// names must match the animator state names.
				if (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName(HatChangeTriggerName))
				{
					player.RestartIdleAnimationTime();
					characterAnimator.SetTrigger(HatChangeTriggerName);
				}
				break;
				case CharacterCustomisationCategory.Scarf:
				if (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName(ScarfChangeTriggerName))
				{
					player.RestartIdleAnimationTime();
					characterAnimator.SetTrigger(ScarfChangeTriggerName);
				}
				break;
				case CharacterCustomisationCategory.Shoes:
				if (!characterAnimator.GetCurrentAnimatorStateInfo(0).IsName(ShoeChangeTriggerName))
				{
					player.RestartIdleAnimationTime();
					characterAnimator.SetTrigger(ShoeChangeTriggerName);
				}
				break;
			}
		}
		
		/// <summary>
		/// Loads the item sets.
		/// </summary>
		public void LoadItemSets()
		{
			TextAsset itemSetsFile = Resources.Load(CharacterCustomisation.ITEM_SETS_DATA_FILE_LOCATION) as TextAsset;
			if (null != itemSetsFile)
			{
				// If the file is missing the sets stay null, and later lookups fail.
				characterCustomisationSets = FlipperSerializer.DeserializePolymorphism<CharacterCustomisationItemSets>(itemSetsFile.bytes);
			}
		}
		
		/// <summary>
		/// Creates the item set preview prefab.
		/// </summary>
		/// <returns>The item set preview fox.</returns>
		/// <param name="itemIndex">Item index.</param>
		/// <param name="itemSet">Item set.</param>
		/// <param name="buttonText">Button text.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="completeCallback">Complete callback.</param>
		private IEnumerator CreateItemSetPreviewFox(int itemIndex, CharacterCustomisationItemSet itemSet, Text buttonText, Transform parent, System.Action<int, CharacterCustomisationItemSet, GameObject, Text> completeCallback)
		{
			// Create the customisation fox to base the items around.
			GameObject foxObject = Object.Instantiate(playerPreviewPrefab);
			foxObject.transform.SetParent(parent);
			foxObject.name = itemSet.itemSetName + "_preview";
			CharacterCustomisation customisation = foxObject.GetComponent<CharacterCustomisation>();
			
			string[] itemSetNames = itemSet.setItemNames;
			CharacterCustomisationCategory[] categories = itemSet.itemCategories;
			
			for (int i = 0; i < itemSetNames.Length; ++i)
			{
				customisation.SetCharacterCustomisationItem(categories[i], itemSetNames[i], false);
				
				// Allow one frame to pass.
				yield return null;
			}
			
			// Just incase the fox hasn't finished loading.
			while (customisation.IsLoading)
			{
				yield return null;
			}
			
			GameObject newItemObj = (GameObject)customisation.CurrentCustomisationItems[(int)CharacterCustomisationCategory.Pet];
			if (null != newItemObj)
			{
				Pet pet = newItemObj.GetComponent<Pet>();
				newItemObj.transform.SetParent(foxObject.transform, false);
				newItemObj.transform.localPosition = itemSetPetOffset;
				newItemObj.transform.localRotation = Quaternion.identity;
				pet.HoldPos = true;
			}
			
			if (null != completeCallback)
			{
				completeCallback(itemIndex, itemSet, foxObject, buttonText);
			}
		}
		
		/// <summary>
		/// Updates the player pet based on the player customisation preference.
		/// </summary>
		private void UpdatePlayerPet()
		{
			// The manager's pet is cleared first, so choosing "None" leaves no player pet.
			flipperManager.playerPet = null;
			GameObject newItemObj = (GameObject)playerCustomisation.CurrentCustomisationItems[(int)CharacterCustomisationCategory.Pet];
			if (newItemObj != null)
			{
				Vector3 screenPointPetAnchor = flipperManager.UiCamera.WorldToScreenPoint(PetAnchorPoint.position);
				Vector3 petAnchorPos = Camera.main.ScreenToWorldPoint(screenPointPetAnchor);
				// A fixed depth of -2 is used here, where the effect path uses the player depth
				// minus 3.
				petAnchorPos.z = -2.0f;
				Pet pet = newItemObj.GetComponent<Pet>();
				newItemObj.transform.position = petAnchorPos;
				pet.HoldPos = true;
				flipperManager.playerPet = pet;
			}
		}
		
		/// <summary>
		/// Aligns the button.
		/// </summary>
		/// <param name='button'>
		/// Button.
		/// </param>
		/// <param name='btnIndex'>
		/// Button index.
		/// </param>
		/// <param name='btnBackground'>
		/// Button background.
		/// </param>
		private void AlignButton(Button button, int btnIndex, Transform btnBackground)
		{
			// Backgrounds alternate their rotation in a checkerboard pattern: on even rows the
			// right column flips, on odd rows the left column flips.
			int rowIndex = Mathf.FloorToInt(btnIndex / NumColumns);
			bool alternateRotation = ((rowIndex % 2) == 1) ? ((btnIndex % NumColumns) == 0) : ((btnIndex % NumColumns) == 1);
			btnBackground.localRotation = Quaternion.Euler(0.0f, 0.0f, alternateRotation ? 180.0f : 0.0f);
			
			float xPos = (ItemsAnchor.position.x + (xButtonSpace * (btnIndex % NumColumns)));
			float yPos = (ItemsAnchor.position.y - (yButtonSpace * rowIndex));
			// Adjust x,y co-ordinates in worldspace to local point of reference.
			Vector3 destination = InactiveItemsParent.InverseTransformPoint(xPos, yPos, ItemsAnchor.position.z);
			// This is incremented before MoveTo starts; ButtonArrivedAtPositionCallback decrements
			// it on arrival, so the display coroutines can wait until it reaches zero.
			buttonsMoving++;
			FlipperEffectManager.MoveTo(this, button.gameObject, destination, 0.25f, FlipperEffectManager.TransformData.TransitionType.Exponential, ButtonArrivedAtPositionCallback, true);
		}
		
		private void PositionPreviewObject(
			GameObject previewObject,
			int itemIndex,
			Vector3 localScale,
			Vector3 localPosition,
			Quaternion rotation,
			string layerID = "3DUI"
		)
		{
			previewObject.transform.localScale = localScale;
			previewObject.transform.rotation = rotation;
			previewObject.transform.localPosition = localPosition;
			
			HelperFunctions.SetLayerRecursively(previewObject, layerID);
		}

		/// <summary>
		/// Sets up a party pack button and preview
		/// </summary>
		/// <returns>The enumerator.</returns>
		private IEnumerator SetUpPartyPackPreview(Button button, int itemIndex)
		{
			float itemInverseScale = 2.0f * uiInverseScale;
			// Stash the pack for reuse
			GameObject partyPack = 0 < partyPackPreviews.Count ? partyPackPreviews.Dequeue() : Instantiate(partyPackPreviewObject);
			partyPackPreviews.Enqueue(partyPack);
			
			// overide the inActive...
			partyPack.SetActive(true);
			
			partyPack.transform.SetParent(button.transform, false);				
			
			ObjectData btnData = button.GetComponent<ObjectData>();
			
			// Turn off the unavailable text
			((Text)btnData.data[3]).enabled = false;

			bool partyPackAvailable = GetNumberOfLockedCustomisationSets() > 0;

			StartCoroutine(SetPartyPackAvailability(partyPack, button, btnData, partyPackAvailable));

			Vector3 partyPackPosition = partyPackAvailable ? new Vector3(0, -45.0f, 0) : Vector3.zero;
			PositionPreviewObject(partyPack, itemIndex, new Vector3(itemInverseScale, itemInverseScale, itemInverseScale), partyPackPosition, Quaternion.identity);
			AlignButton(button, itemIndex, (Transform)btnData.data[1]);
			yield break;
		}

		/// <summary>
		/// Sets the party pack availability.
		/// </summary>
		/// <returns>The party pack availability.</returns>
		/// <param name="partyPack">Party pack.</param>
		/// <param name="button">Button.</param>
		/// <param name="btnData">Button data.</param>
		/// <param name="available">Is the party pack available.</param>
		private IEnumerator SetPartyPackAvailability(GameObject partyPack, Button button, ObjectData btnData, bool available)
		{
			Text btnText = (Text)btnData.data[0];
			btnText.enabled = true;
			
			if (available)
			{
				if (!button.interactable)
				{
					button.interactable = true;
				}

				SetPartyPackCustomisationBtnListener(button);

				((Image)btnData.data[2]).enabled = true;
				// The cost text is formatted with group separators, so 6000 is shown as "6,000".
				btnText.text = uiInstance.CharacterCustomisationTutorialActive ? TUTORIAL_PARTY_PACK_COST.ToString("#,###") : partyPackCoinCost.ToString("#,###");
			}
			else
			{
				button.onClick.RemoveAllListeners();
				button.interactable = false;

				((Image)btnData.data[2]).enabled = false;
				btnText.text = HelperFunctions.Localise("iap_unavailable");
				
				if (partyPack)
				{
					// Desaturate preview to make it look locked.
					Renderer[] renderers = partyPack.GetComponentsInChildren<Renderer>();
					for (int i = 0; i < renderers.Length; ++i)
					{
						renderers[i].material.SetColor("_Color", Color.grey);
					}
					
					// Freeze the party pack animation, good for the frame or so during deactivation
					Animator partyPackAnimator = partyPack.GetComponentInChildren<Animator>();
					if (partyPackAnimator)
					{
						partyPackAnimator.Play("Idle", 0, 0);
						yield return null;
						// The animator is reset to the first frame of Idle and given one frame to
						// apply before it is stopped, which freezes the pose.
						partyPackAnimator.Stop();
					}

					// Lower the pack a bit, so that when both locked and unlocked states are on screen, they don't overlap
					partyPack.transform.localPosition += new Vector3(0.0f, -25.0f, 0.0f);
				}
			}
		}

		/// <summary>
		/// Parents the buttons.
		/// </summary>
		/// <param name='numButtons'>
		/// If set to <c>true</c> number of buttons.
		/// </param>
		/// <param name="buttonHeight">Button height.</param>
		private void ParentButtons(int numButtons, float buttonHeight)
		{
			// At least MinRows rows are kept. For example, 11 buttons give ceil(11 / 2) = 6 rows.
			int rowCount = Mathf.Max(MinRows, Mathf.CeilToInt(numButtons / (float)NumColumns));
			// One extra row of height is added as padding. With a button height of 100, a spacing
			// of 120 and 6 rows, the height is 7 × 100 + 7 × 120 = 1540.
			float scrollHeight = (buttonHeight * (rowCount + 1)) + (yButtonSpace * (rowCount + 1));
			ItemsParent.SetHeight(scrollHeight);
			ItemsParent.position = ItemsAnchor.position;
			Vector3 localPosition = ItemsParent.localPosition;
			// The content is shifted so that its top lines up with the anchor, offset by about two
			// rows of buttons.
			localPosition.y = -(scrollHeight * 0.5f) + ((buttonHeight + yButtonSpace) * 2.1f);
			ItemsParent.localPosition = localPosition;
			
			for (var i = 0; i < numButtons; ++i)
			{
				// worldPositionStays is true, so the buttons keep the positions the move animation
				// gave them after reparenting.
				customisationItemButtons[i].transform.SetParent(ItemsParent, true);
			}
		}
		
		/// <summary>
		/// Callback for when the customisation screen closes.
		/// </summary>
		private void OnPartyPackScreenClose(string itemSetPurchased)
		{
			SetScreenInteractable(true);
			if (uiInstance.CharacterCustomisationTutorialActive)
			{
				SetCustomisationTutorialActive(false);
				uiInstance.EndCharacterCustomisationTutorial();
				UpdateButtonNavigation();
			}
			else
			{
				// Outside the tutorial the tutorial set is also unlocked and the tutorial is
				// marked complete, so a player who bought a pack without doing the tutorial keeps
				// its reward.
				SaveGameManager.Active.Collectables.SetItemSetLockState(TUTORIAL_ITEM_SET_NAME, true);
				SaveGameManager.Active.SetTutorialComplete(Tutorial.eTutorial.TutorialCharacterCustomisation);
			}
				
			// Check if there are any more packs available
			var noPartyPackAvailable = GetNumberOfLockedCustomisationSets() <= 0;
			if (noPartyPackAvailable)
			{
				Button button = null;
				ObjectData btnData = null;
				GameObject partyPackPreview = null;
				// The party pack is always button 0, since NUM_PARTY_PACK_ITEMS is 1.
				for (var i = 0; i < NUM_PARTY_PACK_ITEMS; ++i)
				{
					button = customisationItemButtons[i];
					btnData = button.GetComponent<ObjectData>();
					
					// Search the previews for the party pack...
					Transform buttonTransform = button.transform;
					for (int j = 0; j < buttonTransform.childCount; ++j)
					{
						// The preview is found by its prefab name with "(Clone)" stripped; if none
						// is found, partyPackPreview stays null and the line after the loop
						// throws.
						if (partyPackPreviewObject.name.CompareTo(buttonTransform.GetChild(j).name.Replace("(Clone)", string.Empty)) == 0)
						{
							partyPackPreview = buttonTransform.GetChild(j).gameObject;
							break;
						}
					}

					StartCoroutine(SetPartyPackAvailability(partyPackPreview, button, btnData, false));
					
					// Reset positioning of the party pack preview.
					partyPackPreview.transform.localPosition = Vector3.zero;
				}
			}
			// The item-set page is rebuilt so the newly unlocked set shows up.
			ForceSetCategory((int)CharacterCustomisationCategory.Count);

			uiInstance.ScreenPartyPack.gameObject.SetActive(false);
			StartCoroutine(ChangeItemSetWithEffect(itemSetPurchased));
		}

		/// <summary>
		/// Changes the item set with an effect.
		/// </summary>
		/// <returns>The item set with effect.</returns>
		/// <param name="itemSetName">Item set name.</param>
		private IEnumerator ChangeItemSetWithEffect(string itemSetName)
		{
			
			// Show a body poof.
			Object hideEffectPrefab = Resources.Load<GameObject>("CharacterCustomisation/VerticalPoof01");
			GameObject hideEffect = (GameObject)Object.Instantiate(hideEffectPrefab);
			hideEffect.transform.position = player.transform.position + new Vector3(0.0f, 0.75f, -3.0f);
			FlipperAudioManager.Instance.PlaySound("OBJ_explosion_puff");
			yield return new WaitForSeconds(0.055f);
			
			playerCustomisation.EquipItemSet(characterCustomisationSets[itemSetName]);
			
			// Update the pet.
			UpdatePlayerPet();
		}
		
		private void UnlockPartyPack(CharacterCustomisationItemSet[] availableItemSets)
		{
			UnlockSelectedPartyItem(availableItemSets[UnityEngine.Random.Range(0, availableItemSets.Length)]);
		}
		
		private void UnlockSelectedPartyItem(CharacterCustomisationItemSet selectedItemSet)
		{	
			// The set is unlocked before the reveal screen is shown, so the unlock holds even if
			// that screen is dismissed early.
			SaveGameManager.Active.Collectables.SetItemSetLockState(selectedItemSet.itemSetName, true);
			
			// Use the UI colliders instead.
			UI.SelectedObject = null;

			uiInstance.ScreenPartyPack.gameObject.SetActive(true);
			uiInstance.ScreenPartyPack.Display(selectedItemSet, OnPartyPackScreenClose, false);
			SetScreenInteractable(false);
		}
		
		/// <summary>
		/// Updates the button input.
		/// </summary>
		private void UpdateButtonInput()
		{
			// Go back to the main screen
			if (FlipperInput.GetButtonDown("Cancel") && !uiInstance.ScreenPurchaseIAPDisplay.gameObject.activeSelf)
			{
				// Cancel is ignored while the IAP display is open, so that screen gets to handle
				// it.
				backButton.onClick.Invoke();
			}
			
			// No need to update controller input without a controller
			if (!flipperManager.ControllerActive)
			{
				return;
			}
			
			int updatedCategory;
			
			// Check for next menu page
			if (FlipperInput.GetButtonDown("NextMenuPage"))
			{
				// The wrap range is Count + 1, so the item-set page (index Count) is included when
				// cycling categories with the controller.
				updatedCategory = HelperFunctions.WrapInt(currentCategory + 1, 0, (int)CharacterCustomisationCategory.Count + 1);
				SetCategory(updatedCategory);
			}
			// Check for previous menu page
			else if (FlipperInput.GetButtonDown("PreviousMenuPage"))
			{
				updatedCategory = HelperFunctions.WrapInt(currentCategory - 1, 0, (int)CharacterCustomisationCategory.Count + 1);
				SetCategory(updatedCategory);
			}
		}
		
		/// <summary>
		/// Updates the navigation for item buttons.
		/// </summary>
		private void UpdateButtonNavigation()
		{
			Navigation currBtnNav, neighbourBtnNav;
			Button neighbourBtn;
			int leftBtnIndex = 0;
			int upBtnIndex = 0;
			
			// Navigation is wired only between neighbouring buttons, in a grid NumColumns wide. A
			// button whose index % NumColumns is 0 gets no left link.
			for (int btnIndex = 1; btnIndex < customisationItemButtons.Count; ++btnIndex)
			{
				currBtnNav = customisationItemButtons[btnIndex].navigation;
				
				// Update navigation between the left and right buttons.
				leftBtnIndex = btnIndex - 1;
				if ((leftBtnIndex >= 0) && ((btnIndex % NumColumns) > 0))
				{
					neighbourBtn = customisationItemButtons[leftBtnIndex];
					neighbourBtnNav = neighbourBtn.navigation;
					
					neighbourBtnNav.selectOnRight = customisationItemButtons[btnIndex];
					currBtnNav.selectOnLeft = neighbourBtn;
					
					// Update the left button.
					neighbourBtn.navigation = neighbourBtnNav;
				}
				
				// Update navigation between the top/bottom buttons.
				upBtnIndex = btnIndex - NumColumns;
				if (upBtnIndex >= 0)
				{
					neighbourBtn = customisationItemButtons[upBtnIndex];
					neighbourBtnNav = neighbourBtn.navigation;
					
					neighbourBtnNav.selectOnDown = customisationItemButtons[btnIndex];
					currBtnNav.selectOnUp = neighbourBtn;
					
					// Update the upper button.
					neighbourBtn.navigation = neighbourBtnNav;
				}
				
				// Update the current button.
				customisationItemButtons[btnIndex].navigation = currBtnNav;
			}
		}
	}
}
