/*
 * Lazily created singleton that registers three consumable packs and one non-consumable pack with
 * Unity IAP, and turns the store callbacks into two events. Init must run and OnInitialized must
 * arrive before prices or purchases work. Until then GetPriceString returns an empty string and
 * PurchaseProduct reports failure at once. Every purchase outcome passes through
 * OnPurchaseComplete: success from ProcessPurchase, or failure from either the store or the
 * uninitialised path.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Unity IAP wrapper for the point packs and the value pack. Created on first use.
/// </summary>
public class IAPController : IStoreListener {

	public delegate void PurchaseCompleteDelegate (bool success, string productId, string error);
	public event PurchaseCompleteDelegate OnPurchaseComplete;
	public event Action OnPricesFetched;

	static IAPController sharedInstance;

	IStoreController storeController;
	/// <summary>
	/// Stops a second Initialize while one is pending. It is cleared on failure so a later Init can
	/// retry.
	/// </summary>
	bool isInitializing;

	public static IAPController SharedController () {
		if (sharedInstance == null) {
			sharedInstance = new IAPController ();
		}
		return sharedInstance;
	}

	/// <summary>
	/// Starts the store connection once; later calls do nothing.
	/// </summary>
	public void Init () {
		if (storeController != null || isInitializing) {
			return;
		}
		isInitializing = true;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct ("PACK_1", ProductType.Consumable);
		builder.AddProduct ("PACK_2", ProductType.Consumable);
		builder.AddProduct ("PACK_3", ProductType.Consumable);
		builder.AddProduct ("VALUE_PACK", ProductType.NonConsumable);
		UnityPurchasing.Initialize (this, builder);
	}

	public string GetPriceString (string productId) {
		if (storeController == null) {
			return "";
		}
		Product product = storeController.products.WithID (productId);
		// An unknown product id also yields an empty string.
		return product != null ? product.metadata.localizedPriceString : "";
	}

	public void PurchaseProduct (string productId) {
		if (storeController == null) {
			RaisePurchaseComplete (false, productId, "not initialised");
			return;
		}
		storeController.InitiatePurchase (productId);
	}

	void RaisePurchaseComplete (bool success, string productId, string error) {
		if (OnPurchaseComplete != null) {
			OnPurchaseComplete (success, productId, error);
		}
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;
		isInitializing = false;
		if (OnPricesFetched != null) {
			OnPricesFetched ();
		}
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		isInitializing = false;
		Debug.Log ("IAP init failed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs e) {
		RaisePurchaseComplete (true, e.purchasedProduct.definition.id, null);
		// Reporting Complete finishes the purchase with the store straight away, so handlers must
		// grant the content during this event.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason reason) {
		RaisePurchaseComplete (false, product.definition.id, reason.ToString ());
	}
}
