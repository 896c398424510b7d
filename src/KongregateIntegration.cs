/*
 * Waiting on an order marks it PROCESSING and maps the purchase's originalJson to the order id.
 * When Mtx reports a verified receipt, the order mapped to that receipt becomes VALID or INVALID,
 * and receipts that were never mapped are ignored. Awake subscribes to the event and OnDestroy
 * unsubscribes. ReceiptStatus gives null for an order that was never registered.
 */
using System.Collections.Generic;

/// <summary>
/// Keeps each order's receipt status: PROCESSING until Kongregate's verification says VALID or INVALID.
/// </summary>
public class KongregateIntegration : SingletonMonoBehaviour<KongregateIntegration>
{
	readonly Dictionary<string, string> statuses = new Dictionary<string, string>();
	readonly Dictionary<string, string> orderIds = new Dictionary<string, string>();

	protected override void Awake()
	{
		base.Awake();
		KongregateAPI.GetAPI().Mtx.ReceiptVerificationComplete += OnReceiptVerified;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		KongregateAPI.GetAPI().Mtx.ReceiptVerificationComplete -= OnReceiptVerified;
	}

	public void WaitForReceiptVerification(string orderId, GooglePurchase purchase)
	{
		statuses[orderId] = "PROCESSING";
		orderIds[purchase.originalJson] = orderId;
	}

	void OnReceiptVerified(string receipt, bool valid)
	{
		string orderId;
		if (orderIds.TryGetValue(receipt, out orderId))
			statuses[orderId] = valid ? "VALID" : "INVALID";
	}

	public string ReceiptStatus(string orderId)
	{
		string status;
		statuses.TryGetValue(orderId, out status);
		return status;
	}
}
