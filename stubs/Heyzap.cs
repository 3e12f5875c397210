// Stand-in for the Heyzap ad service: a fetched ad is ready on the next frame and
// "plays" at once when shown, telling the listener each stage.
using System;

namespace Heyzap {
	public static class HeyzapAds {
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;
		/// <summary>
		/// Does nothing here, while the real call starts the ad SDK with the publisher id.
		/// </summary>
		public static void Start(string publisherId, int flags) { }
	}

	internal sealed class AdSlot {
		readonly string kind;
		readonly bool rewarded;
		bool ready;
		internal Action<string, string> listener;
		internal AdSlot(string kind, bool rewarded) { this.kind = kind; this.rewarded = rewarded; }
		internal void Fetch() => UnityEngine.Engine.later(() => ready = true);
		internal bool IsAvailable() => ready;
		internal void Show() {
			if (!ready) return;
			ready = false;
			Console.WriteLine("[ad] " + kind + " shown");
			foreach (string s in new[] { "show", "audio_starting", "audio_finished", rewarded ? "incentivized_result_complete" : null, "hide" })
				if (s != null) listener?.Invoke(s, "default");
		}
		internal void clear() { ready = false; listener = null; }
	}

	public static class HZInterstitialAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		internal static readonly AdSlot slot = new("interstitial", false);
		public static void SetDisplayListener(AdDisplayListener l) => slot.listener = l == null ? null : (s, t) => l(s, t);
		public static void Fetch() => slot.Fetch();
		public static bool IsAvailable() => slot.IsAvailable();
		public static void Show() => slot.Show();
	}

	public static class HZIncentivizedAd {
		public delegate void AdDisplayListener(string adState, string adTag);
		internal static readonly AdSlot slot = new("rewarded video", true);
		public static void SetDisplayListener(AdDisplayListener l) => slot.listener = l == null ? null : (s, t) => l(s, t);
		public static void Fetch() => slot.Fetch();
		public static bool IsAvailable() => slot.IsAvailable();
		public static void Show() => slot.Show();
	}
}
