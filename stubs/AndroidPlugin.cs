// Stand-in for the Android native plug-in (billing, Google Play sign-in and leaderboard,
// native dialogs, utility) and for the engine's Android Java bridge. Every answer comes a frame later.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SA_Singleton<T> where T : new() {
	static T one;
	public static T instance {
		get {
			if (one == null) { one = new T(); Plugins.drops.Add(() => one = default); }
			return one;
		}
	}
	public static T Instance => instance;
}

public class GooglePurchaseTemplate { public string SKU; }
public class GoogleProductTemplate { public string price; }
public class BillingResult {
	public bool isSuccess;
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;
}

public class AndroidInventory {
	internal readonly Dictionary<string, GoogleProductTemplate> products = new();
	/// <summary>
	/// Always false in this stub, while the real inventory reports the products the account owns.
	/// </summary>
	public bool IsProductPurchased(string sku) => false;
	public GoogleProductTemplate GetProductDetails(string sku) => products.TryGetValue(sku, out var p) ? p : null;
}

public class AndroidInAppPurchaseManager {
	public static Action<BillingResult> ActionProductPurchased, ActionProductConsumed, ActionBillingSetupFinished, ActionRetrieveProducsFinished;
	public static Dictionary<string, string> storePrices = new(); // SKU -> price text, filled by the host; kept across resets
	readonly List<string> skus = new();
	public AndroidInventory inventory = new();

	static void answer(Func<Action<BillingResult>> ev, bool ok, int code, string msg, string sku = null, Action before = null) => Engine.later(() => {
		before?.Invoke();
		ev()?.Invoke(new BillingResult { isSuccess = ok, response = code, message = msg, purchase = sku == null ? null : new GooglePurchaseTemplate { SKU = sku } });
	});
	public void AddProduct(string sku) => skus.Add(sku);
	public void loadStore() => answer(() => ActionBillingSetupFinished, true, 0, "ok");
	public void retrieveProducDetails() => answer(() => ActionRetrieveProducsFinished, true, 0, "ok", null, () => {
		foreach (string s in skus)
			if (storePrices.TryGetValue(s, out string p)) inventory.products[s] = new GoogleProductTemplate { price = p };
	});
	/// <summary>
	/// Every purchase fails here a frame later with response 1, while the real manager opens the
	/// Google Play purchase flow.
	/// </summary>
	public void purchase(string sku) => answer(() => ActionProductPurchased, false, 1, "unpaid", sku);
	public void consume(string sku) => answer(() => ActionProductConsumed, false, 8, "not owned", sku);
}

public static class AndroidMessage {
	public static void Create(string title, string message) => Console.WriteLine("[dialog] " + title + ": " + message);
}

public static class AndroidNativeUtility {
	public static void OpenAppRatingPage(string url) => Application.OpenURL(url);
}

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_CONNECTING, STATE_CONNECTED, STATE_DISCONNECTED }
public class GooglePlayConnectionResult { public bool IsSuccess; public int code; }

public class GooglePlayConnection {
	public static GPConnectionState state;
	public static Action<GooglePlayConnectionResult> ActionConnectionResultReceived;
	public void connect() {
		state = GPConnectionState.STATE_CONNECTING;
		Engine.later(() => {
			state = GPConnectionState.STATE_CONNECTED;
			Console.WriteLine("[leaderboard] signed in");
			ActionConnectionResultReceived?.Invoke(new GooglePlayConnectionResult { IsSuccess = true });
		});
	}
}

public class GooglePlayManager {
	public void ShowLeaderBoardById(string id) => Console.WriteLine("[leaderboard] shown " + id);
	public void SubmitScoreById(string id, long score) => Console.WriteLine("[leaderboard] submitted " + score);
}

namespace UnityEngine {
	public class AndroidJavaObject {
		public static List<string> installedPackages = new(); // package names, filled by the host
		readonly object v;
		internal AndroidJavaObject(object v = null) => this.v = v;
		/// <summary>
		/// Ignores the field name and casts the wrapped value, while the real AndroidJavaObject
		/// reads the named Java field.
		/// </summary>
		public T Get<T>(string field) => (T)v;
		public T GetStatic<T>(string field) => Call<T>(field);
		public T Call<T>(string method, params object[] args) => (T)(method switch {
			"getInstalledPackages" => new AndroidJavaObject(new List<string>(installedPackages)),
			"size" => ((List<string>)v).Count,
			"get" => new AndroidJavaObject(((List<string>)v)[(int)args[0]]),
			_ => (object)new AndroidJavaObject()
		});
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string className) { } }
}
