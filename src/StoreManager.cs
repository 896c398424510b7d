/*
 * Sells Google Play in-app products and grants their rewards: StoreItem describes one product, and
 * StoreManager registers with the GoogleIAB plugin, prices and verifies purchases, then applies
 * coins, revives or the coin doubler. Start splits out currency packs and calls Initialize;
 * billing support triggers an inventory query, which fills market prices, consumes or re-verifies
 * already owned purchases and marks the store available. A purchase runs BuyMarketItem then
 * ResolveTransaction, which waits for plugin events to move transactionState on, polls Kongregate
 * receipt status through PlatformReceiptValidation and grants the items collected in
 * confirmedItems. transactionState is shared by all these coroutines and event handlers, and a new
 * transaction is refused while it is not NoTransaction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One store product: its store id, whether it is consumed after purchase, and for currency packs
/// the amount and currency granted; MarketPrice holds the price string from the inventory query and
/// stays empty until that query succeeds.
/// </summary>
public class StoreItem
{
	public string Id;
	public bool Consumable
	{
		get; set;
	}
	
	public int CurrencyAmount;
	public string CurrencyId;
	public string MarketPrice = string.Empty;

	/// <summary>
	/// Items default to consumable, so they are consumed after validation and can be bought again;
	/// only entries that set Consumable false, such as the coin doubler, stay owned.
	/// </summary>
	public StoreItem()
	{
		Consumable = true;
	}
	
	/// <summary>
	/// Any non-empty CurrencyId marks a pack; Start copies these into CurrencyPacks, and
	/// ApplyPurchase grants currency only for them.
	/// </summary>
	public bool IsCurrencyPack
	{
		get
		{
			return !string.IsNullOrEmpty(CurrencyId);
		}
	}
	
	/// <summary>
	/// Label sent as the analytics "type" field; a coin pack with CurrencyAmount 5000 gives "5000
	/// Coins". The currency id is checked before Id, so a currency pack never reads as CoinDoubler.
	/// </summary>
	public string Description
	{
		get
		{
			if(CurrencyId == StoreManager.CoinId)
				return CurrencyAmount + " Coins";
			if(CurrencyId == StoreManager.ReviveId)
				return CurrencyAmount + " Revives";

			if(Id == StoreManager.CoinDoubler)
				return "CoinDoubler";

			return "Unknown";
		}
	}
}

public class StoreManager : SingletonMonoBehaviour<StoreManager> 
{
	/// <summary>
	/// Currency ids compared against StoreItem.CurrencyId to pick which balance a pack fills.
	/// </summary>
	public static string CoinId = "currency_coin";
	public static string ReviveId = "currency_revive";
	
	/// <summary>
	/// Product catalogue; every Id here is sent to the inventory query and matched by FindItem. The
	/// static product id strings below are set before this instance field initializer runs, so
	/// these references hold their values.
	/// </summary>
	public List<StoreItem> Items = new List<StoreItem>
	{
		new StoreItem
		{
			Id = CoinDoubler,
			Consumable = false
		},
		new StoreItem
		{
			Id = Revives20Pack,
			CurrencyAmount = 20,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Revives80Pack,
			CurrencyAmount = 80,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Revives400Pack,
			CurrencyAmount = 400,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Revives1000Pack,
			CurrencyAmount = 1000,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Revives2500Pack,
			CurrencyAmount = 2500,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Revives6000Pack,
			CurrencyAmount = 6000,
			CurrencyId = ReviveId,
		},
		new StoreItem
		{
			Id = Coins1000Pack,
			CurrencyAmount = 1000,
			CurrencyId = CoinId,
		},
		new StoreItem
		{
			Id = Coins5000Pack,
			CurrencyAmount = 5000,
			CurrencyId = CoinId,
		},
		new StoreItem
		{
			Id = Coins20000Pack,
			CurrencyAmount = 20000,
			CurrencyId = CoinId,
		},
		new StoreItem
		{
			Id = Coins50000Pack,
			CurrencyAmount = 50000,
			CurrencyId = CoinId,
		},
		new StoreItem
		{
			Id = Coins120000Pack,
			CurrencyAmount = 120000,
			CurrencyId = CoinId,
		},
		new StoreItem
		{
			Id = Coins250000Pack,
			CurrencyAmount = 250000,
			CurrencyId = CoinId,
		}
	};

	/// <summary>
	/// Filled in Start with the Items entries that are currency packs.
	/// </summary>
	public List<StoreItem> CurrencyPacks = new List<StoreItem>();
	
	/// <summary>
	/// Items whose receipts came back valid, waiting for ApplyConfirmedPurchases to grant them and
	/// clear the list.
	/// </summary>
	List<StoreItem> confirmedItems = new List<StoreItem>();
	
	public static string GoogleLicenseKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	/// <summary>
	/// Store product ids; an id the store does not report is logged as not found by the inventory
	/// query and its MarketPrice stays empty.
	/// </summary>
	public static string Revives20Pack = "com.telletro.bulletboy.google.t01_hard";
	public static string Revives80Pack = "com.telletro.bulletboy.google.t03_hard";
	public static string Revives400Pack = "com.telletro.bulletboy.google.t10_hard";
	public static string Revives1000Pack = "com.telletro.bulletboy.google.t20_hard";
	public static string Revives2500Pack = "com.telletro.bulletboy.google.t40_hard";
	public static string Revives6000Pack = "com.telletro.bulletboy.google.t56_hard";
	public static string Coins1000Pack = "com.telletro.bulletboy.google.t01_soft";
	public static string Coins5000Pack = "com.telletro.bulletboy.google.t04_soft";
	public static string Coins20000Pack = "com.telletro.bulletboy.google.t10_soft";
	public static string Coins50000Pack = "com.telletro.bulletboy.google.t20_soft";
	public static string Coins120000Pack = "com.telletro.bulletboy.google.t40_soft";
	public static string Coins250000Pack = "com.telletro.bulletboy.google.t56_soft";
	public static string CoinDoubler = "com.telletro.bulletboy.google.t05_perm";
	/// <summary>
	/// Callbacks waiting for billing support to be decided; CallOnAvailable runs them and then
	/// clears them.
	/// </summary>
	List<System.Action<bool>> OnAvailable = new List<System.Action<bool>>();
	
	/// <summary>
	/// Purchases sent for receipt verification, handled front first by PlatformReceiptValidation.
	/// </summary>
	List<GooglePurchase> transactionsToConfirm= new List<GooglePurchase>();

    /// <summary>
    /// Billing availability, decided by the plugin's support result and the inventory query
    /// outcome.
    /// </summary>
    enum State
	{
		Initializing,
		BillingUnsuported,
		Available,
	}
	
	State state = State.Initializing;

	/// <summary>
	/// Progress of the single current transaction: ResolveTransaction sets Started, purchase events
	/// move it to WaitingConfirmation or Failed, and PlatformReceiptValidation sets Successful or
	/// Failed before it returns to NoTransaction.
	/// </summary>
	enum TransactionState
	{
		NoTransaction,
		Started,
		WaitingConfirmation,
		Successful,
		Cancelled,
		Failed,
	}
	
	TransactionState transactionState = TransactionState.NoTransaction;
	
	/// <summary>
	/// Currency packs are collected before Initialize, so CurrencyPacks is complete before any
	/// billing event can fire.
	/// </summary>
	protected override void Start() 
	{
		foreach(var item in Items)
		{
			if(item.IsCurrencyPack)
				CurrencyPacks.Add(item);
		}	
		
		base.Start();
		Initialize();
	}
	
	/// <summary>
	/// Unsubscribing the plugin events keeps them from calling into a destroyed manager.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		Destroy();
	}

	void OnBillingSupported()
	{
		state = State.Available;
		CallOnAvailable(true);
	}
	
	void OnBillingNotSupported()
	{
		state = State.BillingUnsuported;
		CallOnAvailable(false);
	}

	void OnUnexpectedErrorInStore(string error)
	{
	
	}
	
	/// <summary>
	/// Each waiting callback runs once with the result, then the list is cleared so a later result
	/// doesn't rerun it.
	/// </summary>
	void CallOnAvailable(bool available)
	{
		foreach(var callback in OnAvailable)
		{
			callback(available);
		}
		OnAvailable.Clear();
	}
	
	/// <summary>
	/// When availability is already decided the callback runs at once; it is still added to the
	/// list, so it runs again if CallOnAvailable is called later. Before a decision it only waits
	/// in the list.
	/// </summary>
	public void OnStoreAvailable(System.Action<bool> onAvailable)
	{
		if(state == State.Available)
			onAvailable(true);
		else if(state == State.BillingUnsuported)
			onAvailable(false);
			
		OnAvailable.Add(onAvailable);
	}
	
	public void RemoveOnAvailable(System.Action<bool> onAvailable)
	{
		OnAvailable.Remove(onAvailable);
	}	
	
	/// <summary>
	/// Grants one item: coin packs add coins and animate the coin counter, revive packs add
	/// revives, and the coin doubler is stored as an owned power-up; both currency branches log an
	/// analytics event with the amount as soft or hard currency change. An id that is neither a
	/// pack nor the doubler does nothing.
	/// </summary>
	public void ApplyPurchase(StoreItem item, bool tutorial = false)
	{
		Debug.Log("ApplyPurchase " + item.Id + " consumable: " + item.Consumable);
		if(item.IsCurrencyPack)
		{
			if(item.CurrencyId == CoinId)
			{
				Gui2.Instance.CurrencyCounterView.PlayCoinAddStore();
				MainAudio.PlaySound("SFX Purchase Coins");

				RunnerSaveGame.AddCoinsStore(item.CurrencyAmount);
				Gui2.Instance.CoinStoreView.UpdateTotalAnimated();
				var analytics = KongregateAPI.GetAPI().Analytics;
				analytics.AddEvent("iap_attempts", new Dictionary<string, object>
				{
					{"type", item.Description},
					{"soft_currency_change", item.CurrencyAmount}
				});
			}
			else if(item.CurrencyId == ReviveId)
			{
				Gui2.Instance.CurrencyCounterView.PlayReviveAddStore();
				RunnerSaveGame.AddRevives(item.CurrencyAmount);
				MainAudio.PlaySound("SFX Life Purchase");
				Gui2.Instance.ReviveStoreView.UpdateTotalAnimated();

				var analytics = KongregateAPI.GetAPI().Analytics;
				analytics.AddEvent("iap_attempts", new Dictionary<string, object>
				{
					{"type", item.Description},
					{"hard_currency_change", item.CurrencyAmount}
				});
			}
		}
		else if(item.Id == CoinDoubler)
		{
			MainAudio.PlaySound("SFX Purchase Coins");
			RunnerSaveGame.SetPowerUpOwned(CoinDoubler, true);
		}
	}

	/// <summary>
	/// Linear search by store id; returns null for ids not in Items, which callers check before
	/// granting.
	/// </summary>
	public StoreItem FindItem(string id)
	{
		for(int i = 0; i < Items.Count; i++)
		{
			if(id == Items[i].Id)
				return Items[i];
		}
		return null;
	}
	
	/// <summary>
	/// Refused while another transaction or the startup verification holds transactionState. Starts
	/// the store purchase, logs the attempt to analytics, then waits for ResolveTransaction to
	/// finish.
	/// </summary>
	public IEnumerator BuyMarketItem(string id)
	{
		if(transactionState != TransactionState.NoTransaction)
		{
			Debug.LogError("Tried to start two transactions at once");
			yield break;
		}
		
		var kongregate = KongregateAPI.GetAPI();
		
		PlatformStartPurchase(id);
		var fields = new Dictionary<string, object>();
		
		kongregate.Analytics.StartPurchase (id, 1, fields);
		var item = FindItem(id);
		if(item != null)
			kongregate.Analytics.AddEvent("iap_attempts", new Dictionary<string, object>
			{
				{"type", item.Description },
			});
		
		yield return TickerWait.ForCoroutine(ResolveTransaction(true));
	}

	/// <summary>
	/// Same guard as BuyMarketItem, but resolves with finishPurchase false, so no FinishPurchase
	/// analytics result is sent.
	/// </summary>
	public IEnumerator RestoreTransactions()
	{
		if(transactionState != TransactionState.NoTransaction)
		{
			Debug.LogError("Tried to start two transactions at once");
			yield break;
		}
		
		PlatformRestoreTransactions();
		yield return TickerWait.ForCoroutine(ResolveTransaction(false));
	}
	
	/// <summary>
	/// Shows the progress view, sets Started and waits each frame until a purchase event changes
	/// the state. If a purchase succeeded (WaitingConfirmation) it waits for receipt validation;
	/// then it grants confirmed items, shows an error only on Failed, and resets to NoTransaction
	/// so another transaction can start.
	/// </summary>
	public IEnumerator ResolveTransaction(bool finishPurchase)
	{
		Debug.Log ("Transaction started");
		Gui2.Instance.StoreProcessView.ShowAnimated ();
		
		transactionState = TransactionState.Started;
		var fields = new Dictionary<string, object>();
		
		// purchaseSucceededEvent, purchaseFailedEvent or consumePurchaseFailedEvent end this wait
		// by changing the state.
		while(transactionState == TransactionState.Started)
		{
			yield return TickerWait.ForRenderUpdate();
		}
		Debug.Log ("Transaction after start: " + transactionState );
		
		if(transactionState == TransactionState.WaitingConfirmation)
		{
			yield return TickerWait.ForCoroutine(PlatformReceiptValidation(fields, finishPurchase));
		}
		
		Debug.Log ("Transaction after waitingConfirmation: " + transactionState + " confirmed items: "+ confirmedItems.Count );
		
		// Runs for every outcome, so items confirmed before a later failure in the same run are
		// still granted.
		ApplyConfirmedPurchases();
		if(transactionState == TransactionState.Failed)
		{
			Gui2.Instance.StoreProcessView.StoreError(string.Empty);
		}
		else
		{
			Gui2.Instance.StoreProcessView.HideAnimated();
		}
		
		PlatformFinishPendingTransactions();	
		
		Debug.Log ("Transaction end " + transactionState );
		transactionState = TransactionState.NoTransaction;
	}

	void ApplyConfirmedPurchases()
	{
		foreach(var item in confirmedItems)
		{
			ApplyPurchase(item);
		}
		confirmedItems.Clear();
	}
	
	string[] ListProductIds()
	{
		string[] ids = new string[Items.Count];
		for(int i = 0; i < Items.Count; i++)
		{
			ids[i] = Items[i].Id;
		}
		return ids;
	}
	
	/// <summary>
	/// Handlers are subscribed before GoogleIAB.init so the billing support result cannot arrive
	/// unheard.
	/// </summary>
	void Initialize()
	{
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
		GoogleIAB.init( GoogleLicenseKey );
	}

	void Destroy()
	{
		GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
		GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
		GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
		GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
		GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
		GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
		GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
	}
	
	void PlatformStartPurchase(string id)
	{
		GoogleIAB.purchaseProduct(id);
	}
	
	void PlatformRestoreTransactions()
	{
	}
	
	void PlatformFinishPendingTransactions()
	{
	}
	
	/// <summary>
	/// Handles queued purchases in order, one check per rendered frame: while the receipt status is
	/// "PROCESSING" the head stays queued and is checked again next frame. "VALID" queues the item
	/// for granting, while "INVALID" or any other status marks the whole run failed; the purchase
	/// is then removed and, if its item is consumable, consumed on the store whatever the status.
	/// An empty queue ends at once as Successful.
	/// </summary>
	IEnumerator PlatformReceiptValidation(Dictionary<string, object> fields, bool finishPurchase)
	{
		bool success = true;
		while(transactionsToConfirm.Count > 0)
		{
            GooglePurchase transaction = transactionsToConfirm[0];
			var transactionId = transaction.orderId;
			var status = KongregateIntegration.Instance.ReceiptStatus(transactionId);
			if(status != "PROCESSING")
			{
				Debug.Log("Verification for "+ transactionId + " is " + status);
				// A product id missing from Items is still removed from the queue but neither
				// granted nor consumed.
				var storeItem = StoreManager.Instance.FindItem(transaction.productId);
				if(storeItem == null)
				{
					Debug.Log("Couldn't find StoreItem with id " + transaction.productId);
				}
				if(status == "VALID")
				{
					if(finishPurchase)
					{
						KongregateAPI.GetAPI().Analytics.FinishPurchase("SUCCESS", transaction.originalJson, fields);
					}
					if(storeItem != null)
						confirmedItems.Add(storeItem);
				}
				else if(status == "INVALID")
				{
					if(finishPurchase)
					{
						KongregateAPI.GetAPI().Analytics.FinishPurchase("RECEIPT_FAIL", transaction.originalJson, fields);
					}
					success = false;
				}
				else
				{
					// Verification failed.
					success = false;
				}

				transactionsToConfirm.RemoveAt(0);
				
				if(storeItem != null && storeItem.Consumable)
				{
					Debug.Log("Consuming " + transaction.productId);
					GoogleIAB.consumeProduct(transaction.productId);
				}
			}
			
			yield return TickerWait.ForRenderUpdate();
		}
		
		// One bad receipt fails the run even when other receipts in the same run were valid and
		// granted.
		transactionState = success ? TransactionState.Successful : TransactionState.Failed;
	}

	/// <summary>
	/// Queues the purchase and asks Kongregate to verify its receipt; PlatformReceiptValidation
	/// later reads the result through ReceiptStatus. When the API or its Mtx part is missing the
	/// purchase is not queued, so validation finds nothing to check and grants nothing for it.
	/// </summary>
	void VerifyGoogleReceipt(GooglePurchase purchase)
	{
		if( purchase == null )
		{
			Debug.Log("Trying to verify null purchase");
			return;
		}

		if( KongregateAPI.GetAPI() == null || KongregateAPI.GetAPI().Mtx == null )
		{
			Debug.Log("Kongregate API unavailable, no verification");
			return;
		}

		transactionsToConfirm.Add(purchase);
		KongregateIntegration.Instance.WaitForReceiptVerification(purchase.orderId, purchase);
		
		KongregateAPI.GetAPI().Mtx.VerifyGoogleReceipt(purchase.originalJson, purchase.signature);
	}

	/// <summary>
	/// Availability is only reported after the inventory query, so prices are filled before
	/// availability callbacks run.
	/// </summary>
	void billingSupportedEvent()
	{	
        Debug.Log( "billingSupportedEvent" );
		GoogleIAB.queryInventory( ListProductIds() );
	}
	
	void billingNotSupportedEvent( string error )
	{
        Debug.Log( "billingNotSupportedEvent: " + error );
        OnBillingNotSupported();
	}

    /// <summary>
    /// Copies store prices into Items, logs catalogue mismatches, then settles purchases already
    /// owned: consumable ones are consumed without being granted again, while non-consumable or
    /// unknown ones are sent for verification, so a coin doubler already bought is granted again
    /// after verification on each start. Finally marks the store available and starts
    /// VerifyAndApplyPurchases.
    /// </summary>
    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
	{
        Debug.Log( string.Format( "queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count ) );
        
        string s = "queryInventorySucceededEvent\n";
        foreach( GoogleSkuInfo sku in skus )
            s += sku.productId+"\n";

        s += "\n\nPurchases:\n";

        foreach( GooglePurchase p in purchases )
            s += p.productId + "\n";

        Debug.Log(s);
		
		// A count mismatch is only logged; matching below is by id.
		if(Items.Count != skus.Count)
		{
			Debug.Log("There are " + Items.Count +" items defined in-game but " + skus.Count + " products in the app store." );
		}

		foreach(var item in Items)
		{
			var skuInfo = skus.Find(p => p.productId == item.Id );
			
			if(skuInfo != null)
			{
				item.MarketPrice = skuInfo.price;
                if (item.Id == StoreManager.CoinDoubler)
                {
                    Pomelo.Analytics.LogMarketPriceString(item.MarketPrice);
                }
            }
			else
			{
				Debug.LogError("StoreItem " + item.Id + " not found in the appstore" ); 
			}
		}
		
		foreach(var existingPurchase in purchases)
		{
			var item = FindItem(existingPurchase.productId);
			if(item != null && item.Consumable)
			{
				Debug.Log("Consuming " + existingPurchase.productId);
				GoogleIAB.consumeProduct(existingPurchase.productId);
			}
			else
			{
				VerifyGoogleReceipt(existingPurchase);
			}
		}
		
		OnBillingSupported();
		RunCoroutine(VerifyAndApplyPurchases());
	}
	
	/// <summary>
	/// Waits until no transaction runs, then holds the state at WaitingConfirmation so
	/// BuyMarketItem is refused meanwhile, validates the receipts queued by the inventory query and
	/// grants the valid ones.
	/// </summary>
	IEnumerator VerifyAndApplyPurchases()
	{
		while(transactionState != TransactionState.NoTransaction)
		{
			yield return TickerWait.ForRenderUpdate();
		}
		
		transactionState = TransactionState.WaitingConfirmation;

		var fields = new Dictionary<string, object>();
		// false keeps these owned purchases out of the FinishPurchase analytics.
		yield return TickerWait.ForCoroutine(PlatformReceiptValidation(fields, false));
		ApplyConfirmedPurchases();
		
		transactionState = TransactionState.NoTransaction;
	}

    void queryInventoryFailedEvent( string error )
	{
        Debug.Log( "queryInventoryFailedEvent: " + error );
        OnBillingNotSupported();
	}
	
	void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
	{
        Debug.Log( "purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature );
	}

    /// <summary>
    /// WaitingConfirmation releases the wait in ResolveTransaction, which then validates the
    /// purchase queued here.
    /// </summary>
    void purchaseSucceededEvent( GooglePurchase purchase )
	{
        Debug.Log("purchaseSucceededEvent: "+ purchase);
        transactionState = TransactionState.WaitingConfirmation;
        VerifyGoogleReceipt(purchase);
    }

    /// <summary>
    /// Failed releases the wait in ResolveTransaction; the error is also reported to analytics as a
    /// failed purchase.
    /// </summary>
    void purchaseFailedEvent( string error, int response )
	{
        Debug.Log( "purchaseFailedEvent: " + error + ", response: " + response);
        transactionState = TransactionState.Failed;
        KongregateAPI.GetAPI().Analytics.FinishPurchase("FAIL", error, new Dictionary<string, object>());
    }

    void consumePurchaseSucceededEvent( GooglePurchase purchase )
	{
        Debug.Log( "consumePurchaseSucceededEvent: " + purchase );
    }

    /// <summary>
    /// Also sets Failed, which ends a transaction waiting in ResolveTransaction as a failure.
    /// </summary>
    void consumePurchaseFailedEvent( string error )
	{
        Debug.Log( "consumePurchaseFailedEvent: " + error );
        transactionState = TransactionState.Failed;
	}
}
