/*
 * Tests StoreManager start-up and purchases against the static GoogleIAB state, which each test
 * resets, checking coins, analytics events and store GUI views.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class StoreTests : EngineTest
{
	/// <summary>
	/// Analytics events are collected in this list, which is cleared before each test.
	/// </summary>
	readonly List<KeyValuePair<string, Dictionary<string, object>>> events = KongregateAPI.GetAPI().Analytics.Events;

	public StoreTests()
	{
		// GoogleIAB is static, so prices, owned purchases and billing support are reset. Only the
		// 1000-coin pack gets a price.
		GoogleIAB.Prices.Clear();
		GoogleIAB.Owned.Clear();
		GoogleIAB.BillingSupported = true;
		events.Clear();
		GoogleIAB.Prices[StoreManager.Coins1000Pack] = "$0.99";
	}

	/// <summary>
	/// available holds the last answer, and answers counts the callbacks, which start-up must call
	/// once.
	/// </summary>
	bool? available;
	int answers;

	StoreManager OpenStore()
	{
		var store = Program.AddStore();
		store.OnStoreAvailable(answer => { available = answer; answers++; });
		// Five frames give start-up time to query billing and answer.
		for (int i = 0; i < 5; i++)
			Frame.Step();
		return store;
	}

	[Fact]
	public void StartUpPricesItemsConsumesOwnedConsumablesAndRestoresTheDoubler()
	{
		GoogleIAB.Owned.Add(GoogleIAB.Issue(StoreManager.Revives20Pack));
		GoogleIAB.Owned.Add(GoogleIAB.Issue(StoreManager.CoinDoubler));

		var store = OpenStore();

		Assert.True(available);
		Assert.Equal(1, answers);
		Assert.Equal("$0.99", store.FindItem(StoreManager.Coins1000Pack).MarketPrice);
		// The revives consumable is consumed at start-up and credits no revives. The doubler stays
		// owned and is restored through its PowerUp pref.
		Assert.Equal(new[] { StoreManager.CoinDoubler }, GoogleIAB.Owned.Select(p => p.productId));
		Assert.Equal(0, RunnerSaveGame.Revives);
		Assert.Equal(1, PlayerPrefs.GetInt("PowerUp " + StoreManager.CoinDoubler));
	}

	[Fact]
	public void StartUpWithoutBillingAnswersUnavailable()
	{
		GoogleIAB.BillingSupported = false;
		OpenStore();
		Assert.False(available);
	}

	[Fact]
	public void PaidCoinPackIsVerifiedCreditedAndConsumed()
	{
		var store = OpenStore();
		// Without this the purchase fails, as the unpaid test shows.
		GoogleIAB.PayNextPurchase();

		RunToEnd(store.BuyMarketItem(StoreManager.Coins1000Pack));
		// One more frame lets the coin store view show the new total.
		Frame.Step();

		Assert.Equal(1000, RunnerSaveGame.Coins);
		Assert.Equal("1000", Gui2.Instance.CoinStoreView.Total.text);
		Assert.Contains(events, e => e.Key == "iap_attempts" && (string)e.Value["type"] == "1000 Coins" && e.Value.ContainsKey("soft_currency_change"));
		Assert.Contains(events, e => e.Key == "FinishPurchase SUCCESS");
		// The consumed pack leaves Owned, and the process view is hidden after success.
		Assert.Empty(GoogleIAB.Owned);
		Assert.False(Gui2.Instance.StoreProcessView.gameObject.activeSelf);
	}

	[Fact]
	public void UnpaidPurchaseCreditsNothingAndShowsTheStoreError()
	{
		var store = OpenStore();

		RunToEnd(store.BuyMarketItem(StoreManager.Coins1000Pack));

		Assert.Equal(0, RunnerSaveGame.Coins);
		Assert.Contains(events, e => e.Key == "FinishPurchase FAIL");
		// On failure the process view stays open with a message.
		Assert.True(Gui2.Instance.StoreProcessView.gameObject.activeSelf);
		Assert.NotEmpty(Gui2.Instance.StoreProcessView.Message.text);
	}

	[Fact]
	public void SecondPurchaseWhileOneRunsIsRefused()
	{
		var store = OpenStore();
		GoogleIAB.PayNextPurchase();
		// The first purchase starts but is not stepped to its end.
		var first = Ticker.Run(store.BuyMarketItem(StoreManager.Coins1000Pack));

		RunToEnd(store.BuyMarketItem(StoreManager.Coins1000Pack));
		// The second purchase ends at once while the first is still running.
		Assert.False(first.Done);
		while (!first.Done)
			Frame.Step();

		// Only one purchase started, and 1000 coins were credited once.
		Assert.Single(events, e => e.Key.StartsWith("StartPurchase"));
		Assert.Equal(1000, RunnerSaveGame.Coins);
	}
}
