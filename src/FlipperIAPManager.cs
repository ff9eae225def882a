using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Briteto
{
	/// <summary>
	/// The game's in-app purchases: a world, the world pack (every world) and the deluxe item sets.
	/// A paid purchase is unlocked in the save before the caller hears of it; while the store is asked
	/// the purchase screen is shown. Restoring applies every product the store hands back.
	/// </summary>
	public class FlipperIAPManager : MonoBehaviour
	{
		#region Types
		/// <summary>
		/// Called with the name of the item set bought.
		/// </summary>
		public delegate void UnlockCustomisationItemCallback(string itemSetName);
		#endregion

		#region Constants
		private const string PRODUCT_ID_WORLD_FORMAT = "briteto.flipper.world_{0:00}";
		private const string PRODUCT_ID_WORLD_PACK = "briteto.flipper.worldpack";
		private const string ANALYTICS_CART_WORLD_SELECT = "WorldSelect";
		private const string ANALYTICS_CART_CUSTOMISATION = "CharacterCustomisation";
		#endregion

		#region Fields
		public static FlipperIAPManager Instance { get; private set; }

		/// <summary>
		/// The store is connected; purchases wait for it.
		/// </summary>
		public bool IAPInitialised { get; private set; }

		/// <summary>
		/// Product id to item-set name, for the deluxe sets sold in the store.
		/// </summary>
		private readonly Dictionary<string, string> itemSetProducts = new Dictionary<string, string>();

		private FlipperLevelManager.LevelTheme priceTheme;
		private Text priceText;
		#endregion

		#region Unity callbacks
		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Connects to the store with every product: the item sets are loaded by the UI by now.
		/// </summary>
		private void Start()
		{
			List<string> productIds = new List<string>();
			for (int world = (int)FlipperLevelManager.LevelTheme.World_01; world < (int)FlipperLevelManager.LevelTheme.WorldCount; world++)
			{
				productIds.Add(GetWorldProductId((FlipperLevelManager.LevelTheme)world));
			}
			productIds.Add(PRODUCT_ID_WORLD_PACK);
			foreach (CharacterCustomisationItemSet itemSet in UI.Instance.ScreenCharacterCustomisation.CustomisationSets.Values)
			{
				if (string.Empty != itemSet.appStoreProductId)
				{
					itemSetProducts[itemSet.appStoreProductId] = itemSet.itemSetName;
					productIds.Add(itemSet.appStoreProductId);
				}
			}
			IAPManager.Instance.Initialise(productIds.ToArray(), OnIAPInitialised);
		}
		#endregion

		#region Public methods
		/// <summary>
		/// Shows the world's price in the text, once the store is connected.
		/// </summary>
		public void SetWorldPrice(FlipperLevelManager.LevelTheme theme, Text priceText)
		{
			priceTheme = theme;
			this.priceText = priceText;
			if (IAPInitialised)
			{
				priceText.text = IAPManager.Instance.GetPrice(GetWorldProductId(theme));
			}
		}

		public void PurchaseWorld(FlipperLevelManager.LevelTheme theme, Action<FlipperLevelManager.LevelTheme> onComplete)
		{
			Purchase(GetWorldProductId(theme), "World", ANALYTICS_CART_WORLD_SELECT, (paid) => onComplete(theme));
		}

		/// <summary>
		/// Buys every world at once, from the world shown.
		/// </summary>
		public void PurchaseWorldPack(FlipperLevelManager.LevelTheme theme, Action onComplete)
		{
			Purchase(PRODUCT_ID_WORLD_PACK, "WorldPack", ANALYTICS_CART_WORLD_SELECT + ":" + theme, (paid) => onComplete());
		}

		/// <summary>
		/// Buys an item set; onUnlock gets its name if paid, onComplete runs either way.
		/// </summary>
		public void PurchaseCustomisationItem(string productId, UnlockCustomisationItemCallback onUnlock, Action onComplete)
		{
			Purchase(productId, "CustomisationItem", ANALYTICS_CART_CUSTOMISATION, (paid) =>
			{
				if (paid)
				{
					onUnlock(itemSetProducts[productId]);
				}
				onComplete();
			});
		}

		/// <summary>
		/// Asks the store for the products bought before (restore purchases) and unlocks them.
		/// </summary>
		public void RetryPendingTransactions()
		{
			IAPManager.Instance.RestorePurchases(UnlockProduct);
		}
		#endregion

		#region Private methods
		private void OnIAPInitialised()
		{
			IAPInitialised = true;
			if (null != priceText)
			{
				SetWorldPrice(priceTheme, priceText);
			}
		}

		/// <summary>
		/// Asks the store for a product with the purchase screen up; a paid product is unlocked and
		/// logged before onPurchased is told.
		/// </summary>
		private void Purchase(string productId, string analyticsItemType, string analyticsCart, Action<bool> onPurchased)
		{
			GameObject purchaseScreen = UI.Instance.ScreenPurchaseIAPDisplay.gameObject;
			purchaseScreen.SetActive(true);
			IAPManager.Instance.Purchase(productId, (purchasedId, paid) =>
			{
				purchaseScreen.SetActive(false);
				if (paid)
				{
					UnlockProduct(purchasedId);
					string currency;
					int cents = IAPManager.Instance.GetPriceInCents(purchasedId, out currency);
					FlipperAnalytics.LogBusinessEvent(currency, cents, analyticsItemType, purchasedId, analyticsCart);
				}
				onPurchased(paid);
			});
		}

		/// <summary>
		/// Unlocks what a product sells in the save.
		/// </summary>
		private void UnlockProduct(string productId)
		{
			string itemSetName;
			if (itemSetProducts.TryGetValue(productId, out itemSetName))
			{
				SaveGameManager.Active.Collectables.SetItemSetLockState(itemSetName, true);
				return;
			}

			for (int world = 0; world < (int)FlipperLevelManager.LevelTheme.WorldCount; world++)
			{
				FlipperLevelManager.LevelTheme theme = (FlipperLevelManager.LevelTheme)world;
				if (PRODUCT_ID_WORLD_PACK == productId || GetWorldProductId(theme) == productId)
				{
					SaveGameManager.Active.SetWorldUnlocked(theme);
				}
			}
		}

		private static string GetWorldProductId(FlipperLevelManager.LevelTheme theme)
		{
			return string.Format(PRODUCT_ID_WORLD_FORMAT, (int)theme);
		}
		#endregion
	}
}
