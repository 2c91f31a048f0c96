using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Persistent wrapper over Google Play billing. It registers the store codes of ShopItemInfo, keeps
/// their store prices in prodInfo, starts purchases and hands a paid purchase to the open shop or
/// event package (purchaseCashHandle). A purchase the store does not confirm is never credited.
/// </summary>
public class GPaymnetManager : MonoBehaviour {

	private static GPaymnetManager _instance;

	public static bool isInited = false;
	/// <summary>
	/// Store code (ShopItemInfo column 3) to the store's localized price; null until billing is
	/// ready.
	/// </summary>
	public static Dictionary<string, string> prodInfo = null;

	public string base64EncodedPublicKey = string.Empty;

	void Awake()
	{
		if(_instance == null) {
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else if(this != _instance) {
			Destroy(gameObject);
		}
	}

	void Start()
	{
		if(this != _instance) return;

		isInited = false;
		prodInfo = null;

		AndroidInAppPurchaseManager.Client.ActionBillingSetupFinished += OnBillingConnected;
		AndroidInAppPurchaseManager.Client.ActionRetrieveProductsFinished += OnRetrieveProductsFinished;
		AndroidInAppPurchaseManager.Client.ActionProductPurchased += OnProductPurchased;

		TextAsset shopItemsText = (TextAsset)Resources.Load("GameInfo/ShopItemInfo", typeof(TextAsset));
		JSONNode NodeShopInfo = JSONNode.Parse(shopItemsText.text);
		for(int i = 0; i < NodeShopInfo.Count; i++) {
			string itemCD = NodeShopInfo[i][3].Value;
			if(itemCD != string.Empty) {
				AndroidInAppPurchaseManager.Client.AddProduct(itemCD);
			}
		}

		AndroidInAppPurchaseManager.Client.Connect(base64EncodedPublicKey);
	}

	void OnDestroy()
	{
		if(this != _instance) return;

		AndroidInAppPurchaseManager.Client.ActionBillingSetupFinished -= OnBillingConnected;
		AndroidInAppPurchaseManager.Client.ActionRetrieveProductsFinished -= OnRetrieveProductsFinished;
		AndroidInAppPurchaseManager.Client.ActionProductPurchased -= OnProductPurchased;
	}

	/// <summary>
	/// Starts the store purchase of a store code with the payload the game server issued. The
	/// answer arrives in OnProductPurchased.
	/// </summary>
	public static void Purchase(string SKU, string payload)
	{
		AndroidInAppPurchaseManager.Client.Purchase(SKU, payload);
	}

	public static void Consume(string SKU)
	{
		AndroidInAppPurchaseManager.Client.Consume(SKU);
	}

	private void OnBillingConnected(BillingResult result)
	{
		if(result.IsSuccess) {
			AndroidInAppPurchaseManager.Client.RetrieveProductDetails();
		}
	}

	private void OnRetrieveProductsFinished(BillingResult result)
	{
		if(result.IsFailure) return;

		prodInfo = new Dictionary<string, string>();
		foreach(GoogleProductTemplate product in AndroidInAppPurchaseManager.Client.Inventory.Products) {
			prodInfo[product.SKU] = product.LocalizedPrice;
		}
		GameStateManager.instance.setBillingStatus(true);
		isInited = true;
	}

	/// <summary>
	/// A paid purchase goes to the shop or the event package, which sends it to the server for
	/// checking and crediting. Any other answer is shown as a failed purchase (popup 73) and
	/// releases the window.
	/// </summary>
	private void OnProductPurchased(BillingResult result)
	{
		GameObject shop = GameObject.Find("Container_Shop");
		GameObject package = GameObject.Find("Poup_PackageEvent");

		if(result.IsSuccess) {
			GooglePurchaseTemplate purchase = result.Purchase;
			if(shop != null) {
				shop.GetComponent<PopUpShopController>().purchaseCashHandle(purchase.SKU, purchase.DeveloperPayload, purchase.OriginalJson, purchase.Signature);
			}
			else if(package != null) {
				package.GetComponent<PopupEventPackage>().purchaseCashHandle(purchase.SKU, purchase.DeveloperPayload, purchase.OriginalJson, purchase.Signature);
			}
			return;
		}

		GameStateManager.instance.setIABOpen(false);
		if(shop != null) {
			shop.GetComponent<PopUpShopController>().CancelInvoke("closeShopModal");
			shop.GetComponent<PopUpShopController>().showBillingCompletePopUp(73, result.Response);
		}
		else if(package != null) {
			package.GetComponent<PopupEventPackage>().CancelInvoke("closeShopModal");
			package.GetComponent<PopupEventPackage>().showBillingCompletePopUp(73, result.Response);
		}
	}
}
