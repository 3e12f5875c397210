// Shared glue of the plug-in stand-ins: one reset of all their static state,
// so a new scene starts clean.
using System;
using System.Collections.Generic;

internal static class Plugins {
	internal static readonly List<Action> drops = new(); // singletons made so far

	internal static void reset() {
		foreach (Action d in drops) d();
		drops.Clear();
		Heyzap.HZInterstitialAd.slot.clear();
		Heyzap.HZIncentivizedAd.slot.clear();
		AndroidInAppPurchaseManager.ActionProductPurchased = AndroidInAppPurchaseManager.ActionProductConsumed = null;
		AndroidInAppPurchaseManager.ActionBillingSetupFinished = AndroidInAppPurchaseManager.ActionRetrieveProducsFinished = null;
		GooglePlayConnection.state = GPConnectionState.STATE_UNCONFIGURED;
		GooglePlayConnection.ActionConnectionResultReceived = null;
		UnityEngine.AndroidJavaObject.installedPackages.Clear();
	}
}
