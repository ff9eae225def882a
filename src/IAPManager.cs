using System;
using Store;
using UnityEngine;

namespace Briteto
{
	/// <summary>
	/// In-app purchases through the platform store: connects with the products sold, gives their
	/// prices, buys one and restores those bought before.
	/// </summary>
	public class IAPManager : MonoBehaviour
	{
		public static IAPManager Instance { get; private set; }

		private void Awake()
		{
			Instance = this;
		}

		/// <summary>
		/// Connects to the store; onInitialised runs once it is connected.
		/// </summary>
		public void Initialise(string[] productIds, Action onInitialised)
		{
			AppStore.Initialise(productIds, (success) =>
			{
				if (success)
				{
					onInitialised();
				}
			});
		}

		/// <summary>
		/// The product's price as the store shows it.
		/// </summary>
		public string GetPrice(string productId)
		{
			return AppStore.GetLocalisedPrice(productId);
		}

		/// <summary>
		/// Buys a product; onComplete gets the product and whether it was paid.
		/// </summary>
		public void Purchase(string productId, Action<string, bool> onComplete)
		{
			AppStore.Purchase(productId, onComplete);
		}

		/// <summary>
		/// Hands each product bought before to onRestored.
		/// </summary>
		public void RestorePurchases(Action<string> onRestored)
		{
			AppStore.RestorePurchases(onRestored);
		}

		/// <summary>
		/// The price in the store's currency: ISO code and amount in cents, as analytics wants it.
		/// </summary>
		public int GetPriceInCents(string productId, out string currencyCode)
		{
			currencyCode = AppStore.CURRENCY_CODE;
			return AppStore.PRICE_IN_CENTS;
		}
	}
}
