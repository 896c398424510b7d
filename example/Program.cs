// The host's part: builds one scene in code as Unity would load it (objects created inactive, fields
// set, then activated), steps a few frames and prints what the scene shows.
using System;
using System.Net.Http;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	/// <summary>
	/// Runs the three scenes in this order, and each leaves its objects in GameObject.All, so later
	/// Frame.Step calls still step the behaviours of the earlier scenes.
	/// </summary>
	static void Main()
	{
		Style();
		Store();
		Social();
	}

	/// <summary>
	/// Face and TestSocial, with the game's servers stood in for on this machine.
	/// </summary>
	static void Social()
	{
		// Disposing the servers at the end of the using block closes the listener, so Social's
		// requests have to finish within the frames stepped inside it.
		using (var servers = new GameServers(AppContext.BaseDirectory))
		{
			// WWW sends its requests through HttpClient, which takes this proxy, so the game's
			// fixed server URLs reach the local servers.
			HttpClient.DefaultProxy = servers.Proxy;
			var social = new GameObject("Social");
			social.AddComponent<SeltaTra.Face>();
			social.AddComponent<TestSocial>();
			for (int i = 0; i < 300; i++)
			{
				Frame.Step();
				Thread.Sleep(5);
			}
		}
	}

	static void Style()
	{
		var coldRamp = new Texture2D(4, 1) { name = "ColdRamp" };
		var warmRamp = new Texture2D(4, 1) { name = "WarmRamp" };
		var otherRamp = new Texture2D(4, 1) { name = "OtherRamp" };

		var scene = new GameObject("Scene");
		// The scene stays inactive while it is built, so no Awake or OnEnable runs before
		// SceneRoot and RampSwaps are set; activating it further down wakes every component of the
		// scene and its children at once.
		scene.SetActive(false);
		var root = scene.AddComponent<SceneStyleRoot>();
		var rock = AddRenderer(scene, "Rock", coldRamp);
		var tree = AddRenderer(scene, "Tree", otherRamp);
		var style = scene.AddComponent<SceneStyle>();
		style.SceneRoot = root;
		style.RampSwaps = new[] { new RampSwap { OriginalRamp = coldRamp, NewRamp = warmRamp } };

		var runner = new GameObject("Runner");
		runner.transform.parent = scene.transform;
		var animation = runner.AddComponent<Animation>();
		animation.AddClip(new AnimationClip(), "Run");
		animation.AddClip(new AnimationClip(), "Jump");
		runner.AddComponent<RandomizeAnimationTime>();

		scene.SetActive(true);
		// The first step calls Start on every active behaviour, then Update and LateUpdate; the
		// next two steps only update.
		for (int i = 0; i < 3; i++)
			Frame.Step();

		foreach (var renderer in new[] { rock, tree })
		{
			var block = new MaterialPropertyBlock();
			renderer.GetPropertyBlock(block);
			Console.WriteLine(renderer.name + " _LightRamp: " + (block.GetTexture("_LightRamp")?.name ?? "none"));
		}
		Console.WriteLine("Current style: " + root.Current?.name);
		foreach (AnimationState state in animation)
			Console.WriteLine("Animation " + state.name + " time: " + state.normalizedTime);
	}

	static Renderer AddRenderer(GameObject parent, string name, Texture ramp)
	{
		var go = new GameObject(name);
		go.transform.parent = parent.transform;
		var renderer = go.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = new Material();
		renderer.sharedMaterial.SetTexture("_LightRamp", ramp);
		return renderer;
	}

	static void Store()
	{
		var store = AddStore();
		// Prices are keyed by each item's Id before the store queries them; item 0 gets "$0.99"
		// and item 1 gets "$1.99", because i + 0.99 is a double.
		for (int i = 0; i < store.Items.Count; i++)
			GoogleIAB.Prices[store.Items[i].Id] = "$" + (i + 0.99);
		bool? available = null;
		store.OnStoreAvailable(answer => available = answer);
		// Billing answers are delivered from GoogleIABManager.Update, so frames are stepped until
		// the callback sets available; the loop has no frame limit.
		while (available == null)
			Frame.Step();
		Console.WriteLine("Store available: " + available);
		foreach (var item in store.Items)
			Console.WriteLine(item.Description + " " + item.MarketPrice);
	}

	/// <summary>
	/// What the store needs: Gui2 with its views, audio, Kongregate, the billing manager and the store.
	/// </summary>
	public static StoreManager AddStore()
	{
		var gui = new GameObject("Gui");
		// Gui stays inactive until every view field is set; on activation its components wake in
		// the order they were added, so MainAudio, KongregateIntegration, GoogleIABManager and
		// Gui2 have woken before StoreManager.
		gui.SetActive(false);
		gui.AddComponent<Animation>();
		gui.AddComponent<AudioSource>();
		gui.AddComponent<MainAudio>();
		gui.AddComponent<KongregateIntegration>();
		gui.AddComponent<GoogleIABManager>();
		var views = gui.AddComponent<Gui2>();
		views.CurrencyCounterView = gui.AddComponent<CurrencyCounterView>();
		views.CoinStoreView = gui.AddComponent<CoinStoreView>();
		views.CoinStoreView.Total = gui.AddComponent<Text>();
		views.ReviveStoreView = gui.AddComponent<ReviveStoreView>();
		views.ReviveStoreView.Total = gui.AddComponent<Text>();
		var process = new GameObject("StoreProcess");
		process.transform.parent = gui.transform;
		// The process object is switched off on its own, so it stays hidden when Gui activates
		// until ShowAnimated or StoreError turns it on.
		process.SetActive(false);
		views.StoreProcessView = process.AddComponent<StoreProcessView>();
		views.StoreProcessView.Message = process.AddComponent<Text>();
		var store = gui.AddComponent<StoreManager>();
		gui.SetActive(true);
		return store;
	}
}
