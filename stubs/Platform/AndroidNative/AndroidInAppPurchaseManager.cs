// Stand-in for the Android Native plugin's billing (AndroidInAppPurchaseManager and its results):
// it answers unpaid. The store sets up and lists its products, but no purchase is made on the
// device, and nothing leaves a paid purchase in the inventory.
using System;
using System.Collections.Generic;

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	const int OK = 0, USER_CANCELED = 1, ITEM_NOT_OWNED = 8;

	public static Action<BillingResult> ActionBillingSetupFinished;
	public static Action<BillingResult> ActionRetrieveProducsFinished;
	public static Action<BillingResult> ActionProductPurchased;
	public static Action<BillingResult> ActionProductConsumed;

	/// <summary>The account's paid purchases that are not consumed yet.</summary>
	static readonly AndroidInventory store = new AndroidInventory();

	public AndroidInventory inventory { get { return store; } }

	public void loadStore()
	{
		Later(() =>
		{
			if (ActionBillingSetupFinished != null)
				ActionBillingSetupFinished(new BillingResult(OK, "Setup successful.", null));
		});
	}

	public void retrieveProducDetails()
	{
		Later(() =>
		{
			if (ActionRetrieveProducsFinished != null)
				ActionRetrieveProducsFinished(new BillingResult(OK, "Inventory refreshed.", null));
		});
	}

	// A purchase started on the device is not paid: the result says so and nothing is bought.
	public void purchase(string SKU)
	{
		Later(() =>
		{
			if (ActionProductPurchased != null)
				ActionProductPurchased(new BillingResult(USER_CANCELED, "Not paid: the billing stand-in takes no payment.", null));
		});
	}

	public void consume(string SKU)
	{
		Later(() =>
		{
			GooglePurchaseTemplate purchase = store.purchases.Find(p => p.SKU == SKU);
			store.purchases.Remove(purchase);
			if (ActionProductConsumed != null)
				ActionProductConsumed(purchase != null ? new BillingResult(OK, "Consumed.", purchase) : new BillingResult(ITEM_NOT_OWNED, "Item not owned.", null));
		});
	}
}

public class AndroidInventory
{
	readonly List<GooglePurchaseTemplate> list = new List<GooglePurchaseTemplate>();

	public List<GooglePurchaseTemplate> purchases { get { return list; } }
}

public class BillingResult
{
	internal BillingResult(int response, string message, GooglePurchaseTemplate purchase)
	{
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public int response { get; private set; }

	public string message { get; private set; }

	public bool isSuccess { get { return response == 0; } }

	public GooglePurchaseTemplate purchase { get; private set; }
}

public class GooglePurchaseTemplate
{
	public enum InAppPurchaseState
	{
		Purchased
	}

	public string SKU;
	public string orderId;
	public string packageName;
	public string token;
	public InAppPurchaseState state;
}
