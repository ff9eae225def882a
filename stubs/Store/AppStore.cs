// Stand-in of the platform app store's in-app purchases (App Store / Google Play billing). There is no store here:
// every product costs 1.99 USD, every purchase is answered "not paid" (as if the player cancelled) and a restore
// finds nothing. Only a test's own call of MarkPaid makes a product paid: its purchases then succeed and a restore
// returns it. Answers come at once.
using System;
using System.Collections.Generic;

namespace Store
{
	public static class AppStore
	{
		public const string CURRENCY_CODE = "USD";
		public const int PRICE_IN_CENTS = 199;
		public const string LOCALISED_PRICE = "$1.99";

		private static readonly HashSet<string> paidProducts = new HashSet<string>();

		/// <summary>Connects to the store with the products the game sells.</summary>
		public static void Initialise(string[] productIds, Action<bool> onInitialised)
		{
			onInitialised(true);
		}

		public static string GetLocalisedPrice(string productId)
		{
			return LOCALISED_PRICE;
		}

		/// <summary>Buys a product: onComplete gets the product and whether it was paid.</summary>
		public static void Purchase(string productId, Action<string, bool> onComplete)
		{
			onComplete(productId, paidProducts.Contains(productId));
		}

		/// <summary>Hands every product bought before to onRestored.</summary>
		public static void RestorePurchases(Action<string> onRestored)
		{
			foreach (string productId in new List<string>(paidProducts))
			{
				onRestored(productId);
			}
		}

		/// <summary>For tests only: the product counts as paid from now on.</summary>
		public static void MarkPaid(string productId)
		{
			paidProducts.Add(productId);
		}

		/// <summary>For tests only: no product counts as paid any more.</summary>
		public static void ClearPaid()
		{
			paidProducts.Clear();
		}
	}
}
