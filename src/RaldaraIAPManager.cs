/*
 * Connects the game to Unity IAP. Start registers the coin packs as consumables, no-ads as a
 * non-consumable and all-characters as a subscription, then starts initialization with this object
 * as the listener. OnInitialized keeps the controller, sends the localized prices to the coin
 * shop, records the all-characters price and restores earlier purchases. Purchases go through
 * BuyProduct. ProcessPurchase maps the bought ID back to its reward on
 * RaldaraGameManager.refToThis and reports it to analytics.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class RaldaraIAPManager : MonoBehaviour, IStoreListener {

	/// <summary>
	/// Static and set only in OnInitialized; nothing here resets it.
	/// </summary>
	public static bool productsLoaded = false;

	/// <summary>
	/// The index is the shopItemID. ProcessPurchase finds it again with IndexOf, so IDs must be
	/// distinct and the order must match the shop's buyMoreMoneyItemsArray.
	/// </summary>
	[Header("coin packs products, one for each shopItemID")]
	public string[] moreMoneyProductsIDs;

	[Header("no ads and all characters subscription products")]
	public string noAdsProductID;
	public string allCharactersProductID;

	[Header("loaded from store")]
	public bool wasAllCharactersProductLoaded = false;
	/// <summary>
	/// Stays empty until OnInitialized fills it.
	/// </summary>
	public string allCharactersProductPrice = "";

	/// <summary>
	/// Null until initialization succeeds. RestorePurchases and BuyProduct do nothing while it is
	/// null.
	/// </summary>
	private IStoreController storeController;

	void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		for (int i = 0; i < moreMoneyProductsIDs.Length; i++) {
			builder.AddProduct(moreMoneyProductsIDs[i], ProductType.Consumable);
		}
		builder.AddProduct(noAdsProductID, ProductType.NonConsumable);
		builder.AddProduct(allCharactersProductID, ProductType.Subscription);

		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
		productsLoaded = true;

		for (int i = 0; i < moreMoneyProductsIDs.Length; i++) {
			Product moneyProduct = controller.products.WithID(moreMoneyProductsIDs[i]);
			// A pack that is not available to purchase gets no price sent to its shop item.
			if (moneyProduct.availableToPurchase) {
				RaldaraGameManager.refToThis.guiController.guiBuyMoreMoneyMenu.InitShopItem(i, moneyProduct.metadata.localizedPriceString);
			}
		}

		Product allCharactersProduct = controller.products.WithID(allCharactersProductID);
		wasAllCharactersProductLoaded = allCharactersProduct.availableToPurchase;
		allCharactersProductPrice = allCharactersProduct.metadata.localizedPriceString;

		RestorePurchases();
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.Log("RaldaraIAPManager : store initialization failed: " + error);
	}

	public void RestorePurchases() {
		if (storeController == null) {
			return;
		}

		if (storeController.products.WithID(noAdsProductID).hasReceipt) {
			RaldaraGameManager.refToThis.RemoveAds();
		}

		if (storeController.products.WithID(allCharactersProductID).hasReceipt) {
			RaldaraGameManager.refToThis.CheckIfSubscriptionIsOnIfNotTurmItOn();
		} else {
			RaldaraGameManager.refToThis.TurnOffSubscription();
		}
	}

	public void BuyMoreMoney(int shopItemID) {
		// A shopItemID outside moreMoneyProductsIDs throws before any purchase starts.
		BuyProduct(moreMoneyProductsIDs[shopItemID]);
	}

	public void BuyNoAdsAndFreeContinue() {
		BuyProduct(noAdsProductID);
	}

	public void BuyAllCharactersSubscription() {
		BuyProduct(allCharactersProductID);
	}

	private void BuyProduct(string productID) {
		if (storeController != null) {
			storeController.InitiatePurchase(productID);
		}
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		string productID = args.purchasedProduct.definition.id;
		// IndexOf gives -1 for a product that is not a coin pack, so the ID checks below decide
		// the reward.
		int shopItemID = System.Array.IndexOf(moreMoneyProductsIDs, productID);

		if (shopItemID >= 0) {
			RaldaraGameManager.refToThis.AddMoneyFromMoreMoneyShop(RaldaraGameManager.refToThis.guiController.guiBuyMoreMoneyMenu.buyMoreMoneyItemsArray[shopItemID].itemMoneyValue);
		} else if (productID == noAdsProductID) {
			RaldaraGameManager.refToThis.RemoveAds();
		} else if (productID == allCharactersProductID) {
			RaldaraGameManager.refToThis.OnAllCharactersSubscriptionBuy();
		}

		// Every processed product is reported, including one that matches none of the IDs above.
		RaldaraAnalyticsEngine.reportPurchase(productID);

		// Complete tells Unity IAP that the purchase is finished, so it is not delivered again.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		Debug.Log("RaldaraIAPManager : purchase failed: " + failureReason);
	}
}
