// Stand-in for the Google Play billing plugin. Its answers arrive on a later frame, through the
// GoogleIABManager in the scene, as the real store's do. It answers unpaid: a purchase fails unless
// a test's own call to PayNextPurchase has told it to pay. Prices come from its Prices table.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GooglePurchase
{
	public string orderId, productId, originalJson, signature;
	public override string ToString() { return productId + " " + orderId; }
}

public class GoogleSkuInfo
{
	public string productId, price;
}

public class GoogleIABManager : MonoBehaviour
{
	public static Action billingSupportedEvent;
	public static Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
	public static Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static Action<string, string> purchaseCompleteAwaitingVerificationEvent;
	public static Action<GooglePurchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
	public static Action<string, int> purchaseFailedEvent;
	internal static List<Action> answers = new List<Action>();

	void Update()
	{
		var due = answers;
		answers = new List<Action>();
		due.ForEach(answer => answer());
	}

	void OnDestroy()
	{
		answers.Clear();
	}
}

public static class GoogleIAB
{
	/// <summary>Stand-in only: the store's price of each product id.</summary>
	public static readonly Dictionary<string, string> Prices = new Dictionary<string, string>();
	/// <summary>Stand-in only: the purchases the player owns.</summary>
	public static readonly List<GooglePurchase> Owned = new List<GooglePurchase>();
	public static bool BillingSupported = true;
	static readonly HashSet<string> issued = new HashSet<string>();
	static bool paid;

	/// <summary>Stand-in only: the next purchase is paid.</summary>
	public static void PayNextPurchase() { paid = true; }

	/// <summary>Stand-in only: a purchase of the product, with a receipt this store issued.</summary>
	public static GooglePurchase Issue(string productId)
	{
		var purchase = new GooglePurchase { orderId = "GPA." + Guid.NewGuid(), productId = productId, signature = Guid.NewGuid().ToString("N") };
		purchase.originalJson = "{\"orderId\":\"" + purchase.orderId + "\",\"productId\":\"" + productId + "\"}";
		issued.Add(purchase.originalJson + purchase.signature);
		return purchase;
	}

	internal static bool Issued(string receipt, string signature) { return issued.Contains(receipt + signature); }

	public static void init(string publicKey)
	{
		GoogleIABManager.answers.Add(() =>
		{
			if (BillingSupported)
				GoogleIABManager.billingSupportedEvent();
			else
				GoogleIABManager.billingNotSupportedEvent("Billing is not supported on this device");
		});
	}

	public static void queryInventory(string[] skus)
	{
		var owned = Owned.Where(p => skus.Contains(p.productId)).ToList();
		var infos = skus.Where(Prices.ContainsKey).Select(id => new GoogleSkuInfo { productId = id, price = Prices[id] }).ToList();
		GoogleIABManager.answers.Add(() => GoogleIABManager.queryInventorySucceededEvent(owned, infos));
	}

	public static void purchaseProduct(string sku)
	{
		bool pays = paid && Prices.ContainsKey(sku);
		paid = false;
		GoogleIABManager.answers.Add(() =>
		{
			if (!pays)
			{
				GoogleIABManager.purchaseFailedEvent("Purchase was not paid", 1);
				return;
			}
			var purchase = Issue(sku);
			Owned.Add(purchase);
			GoogleIABManager.purchaseCompleteAwaitingVerificationEvent(purchase.originalJson, purchase.signature);
			GoogleIABManager.purchaseSucceededEvent(purchase);
		});
	}

	public static void consumeProduct(string sku)
	{
		GoogleIABManager.answers.Add(() =>
		{
			var purchase = Owned.Find(p => p.productId == sku);
			if (Owned.Remove(purchase))
				GoogleIABManager.consumePurchaseSucceededEvent(purchase);
			else
				GoogleIABManager.consumePurchaseFailedEvent("Item not owned: " + sku);
		});
	}
}
