// Plain stand-in for Android Native's Google Play billing (AndroidInAppPurchaseManager): no payments are made;
// every purchase fails unless a test has called MarkPaidForTest for that SKU. Result events are raised at once.
using System;
using System.Collections.Generic;

public class BillingResult
{
	public const int OK = 0, USER_CANCELED = 1, ERROR = 6, ITEM_NOT_OWNED = 8;
	public int Response;
	public string Message;
	public GooglePurchaseTemplate Purchase;
	public bool IsSuccess { get { return Response == OK; } }
	public bool IsFailure { get { return !IsSuccess; } }
	public BillingResult(int response, string message, GooglePurchaseTemplate purchase = null) { Response = response; Message = message; Purchase = purchase; }
}

public class GoogleProductTemplate
{
	public string SKU;
	public string LocalizedPrice = "";
}

public class GooglePurchaseTemplate
{
	public string SKU, OrderId, DeveloperPayload, Token, OriginalJson, Signature;
}

public class AndroidInventory
{
	public readonly List<GooglePurchaseTemplate> Purchases = new List<GooglePurchaseTemplate>();
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate>();

	public bool IsProductPurchased(string sku) { return GetPurchase(sku) != null; }
	public GooglePurchaseTemplate GetPurchase(string sku) { return Purchases.Find(p => p.SKU == sku); }
}

public class AndroidInAppPurchaseManager
{
	static AndroidInAppPurchaseManager client;
	static readonly Dictionary<string, int> paidForTest = new Dictionary<string, int>();
	// Prices product details report, by SKU; set by the player or a test (none are known locally).
	public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();

	public static AndroidInAppPurchaseManager Client { get { return client ?? (client = new AndroidInAppPurchaseManager()); } }

	// Test hook: the next purchase of this SKU succeeds (once per call). Nothing else makes a purchase succeed.
	public static void MarkPaidForTest(string sku) { int n; paidForTest.TryGetValue(sku, out n); paidForTest[sku] = n + 1; }

	// Test hook: a new device's billing (no listeners, purchases or marks), for the next test.
	public static void ResetForTest() { client = null; paidForTest.Clear(); }

	public readonly AndroidInventory Inventory = new AndroidInventory();
	public bool IsConnected { get; private set; }
	public event Action<BillingResult> ActionBillingSetupFinished;
	public event Action<BillingResult> ActionRetrieveProductsFinished;
	public event Action<BillingResult> ActionProductPurchased;
	public event Action<BillingResult> ActionProductConsumed;

	readonly List<string> skus = new List<string>();
	int orderSeq;

	public void AddProduct(string sku) { if (!skus.Contains(sku)) skus.Add(sku); }

	public void Connect(string base64PublicKey)
	{
		// The key is ignored and setup always reports OK, whereas the plugin's setup can fail when
		// the Play billing service is unavailable.
		IsConnected = true;
		if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(BillingResult.OK, "Setup successful."));
	}

	public void RetrieveProductDetails()
	{
		BillingResult r;
		if (!IsConnected) r = new BillingResult(BillingResult.ERROR, "Billing is not connected.");
		else
		{
			Inventory.Products.Clear();
			foreach (string sku in skus)
			{
				string price;
				Inventory.Products.Add(new GoogleProductTemplate { SKU = sku, LocalizedPrice = Prices.TryGetValue(sku, out price) ? price : "" });
			}
			r = new BillingResult(BillingResult.OK, "Products retrieved.");
		}
		if (ActionRetrieveProductsFinished != null) ActionRetrieveProductsFinished(r);
	}

	public void Purchase(string sku, string developerPayload = "")
	{
		BillingResult r;
		int paid;
		if (!IsConnected) r = new BillingResult(BillingResult.ERROR, "Billing is not connected.");
		else if (!paidForTest.TryGetValue(sku, out paid) || paid <= 0) r = new BillingResult(BillingResult.USER_CANCELED, "Not paid: the billing stand-in takes no payments.");
		else
		{
			if (paid == 1) paidForTest.Remove(sku); else paidForTest[sku] = paid - 1;
			GooglePurchaseTemplate p = new GooglePurchaseTemplate { SKU = sku, OrderId = "LOCAL." + (++orderSeq), DeveloperPayload = developerPayload ?? "", Token = Guid.NewGuid().ToString("N"), Signature = "" };
			p.OriginalJson = Facebook.MiniJSON.Json.Serialize(new Dictionary<string, object> {
				{ "orderId", p.OrderId }, { "productId", sku }, { "purchaseState", 0 }, { "developerPayload", p.DeveloperPayload }, { "purchaseToken", p.Token } });
			Inventory.Purchases.Add(p);
			r = new BillingResult(BillingResult.OK, "Purchase successful.", p);
		}
		if (ActionProductPurchased != null) ActionProductPurchased(r);
	}

	public void Consume(string sku)
	{
		GooglePurchaseTemplate p = Inventory.GetPurchase(sku);
		BillingResult r;
		if (p == null) r = new BillingResult(BillingResult.ITEM_NOT_OWNED, "Item not owned.");
		else { Inventory.Purchases.Remove(p); r = new BillingResult(BillingResult.OK, "Consumed.", p); }
		if (ActionProductConsumed != null) ActionProductConsumed(r);
	}
}
