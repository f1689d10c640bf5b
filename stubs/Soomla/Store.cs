// Stand-in for the Soomla store (Soomla.Store), which can't run here: the members the chooser calls.
// Its catalogue is empty when the program starts, and it never raises OnMarketPurchase by itself.
using System;
using System.Collections.Generic;

namespace Soomla.Store {

	public static class StoreEvents {
		public static Action<PurchasableVirtualItem, string, Dictionary<string, string>> OnMarketPurchase;
	}

	public static class StoreInfo {
		public static Dictionary<string, PurchasableVirtualItem> catalogue = new Dictionary<string, PurchasableVirtualItem>();

		// throws where the id isn't in the catalogue
		public static PurchasableVirtualItem GetPurchasableItemWithProductId(string productId) {
			return catalogue[productId];
		}
	}

	public class PurchasableVirtualItem {
		public PurchaseType PurchaseType;
	}

	public class PurchaseType { }

	public class PurchaseWithMarket : PurchaseType {
		public MarketItem MarketItem;
	}

	public class MarketItem {
		public double Price;
		public string MarketPriceAndCurrency;
		public string MarketCurrencyCode;
	}
}
