// Stand-in for the Kongregate SDK: analytics events are kept in a list and logged; receipt
// verification says valid only for a receipt that the billing stand-in issued.
using System;
using System.Collections.Generic;
using UnityEngine;

public class KongregateAPI
{
	static readonly KongregateAPI api = new KongregateAPI();
	public readonly KongregateAnalytics Analytics = new KongregateAnalytics();
	public readonly KongregateMtx Mtx = new KongregateMtx();
	public static KongregateAPI GetAPI() { return api; }
}

public class KongregateAnalytics
{
	/// <summary>Stand-in only: every event sent, with its fields.</summary>
	public readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

	public void AddEvent(string name, Dictionary<string, object> fields)
	{
		Events.Add(new KeyValuePair<string, Dictionary<string, object>>(name, fields));
		Debug.Log("Analytics " + name + ": " + string.Join(", ", fields));
	}

	public void StartPurchase(string productId, int quantity, Dictionary<string, object> fields) { AddEvent("StartPurchase " + productId, fields); }
	public void FinishPurchase(string resultCode, string dataJson, Dictionary<string, object> fields) { AddEvent("FinishPurchase " + resultCode, fields); }
}

public class KongregateMtx
{
	/// <summary>The receipt, and whether it is valid.</summary>
	public event Action<string, bool> ReceiptVerificationComplete;

	public void VerifyGoogleReceipt(string receipt, string signature)
	{
		ReceiptVerificationComplete?.Invoke(receipt, GoogleIAB.Issued(receipt, signature));
	}
}
