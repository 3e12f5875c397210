// Stand-in for the MasterAudio sound manager: no audio device, each sound played is printed.
using System;
using System.Collections;

namespace DarkTonic.MasterAudio {
	public static class MasterAudio {
		static void Say(string group, string variation) => Console.WriteLine("[sound] " + group + (variation == null ? "" : " " + variation));
		public static void PlaySoundAndForget(string group, float volume = 1, float? pitch = null, float delay = 0, string variationName = null) => Say(group, variationName);
		public static void PlaySound(string group, float volume = 1, float? pitch = null, float delay = 0, string variationName = null, bool attach = false, bool chained = false) => Say(group, variationName);
		public static IEnumerator PlaySoundAndWaitUntilFinished(string group) {
			Say(group, null);
			yield break;
		}
		public static void StopAllOfSound(string group) { }
		public static void FadeOutAllOfSound(string group, float fadeTime) => Console.WriteLine("[fade] " + group);
		public static void ChangeVariationPitch(string group, bool changeAll, string variationName, float pitch) { }
		public static void MuteBus(string bus) => Console.WriteLine("[mute] " + bus);
		public static void UnmuteBus(string bus) => Console.WriteLine("[unmute] " + bus);
	}
}
