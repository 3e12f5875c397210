using UnityEngine;
using Heyzap;
using DG.Tweening;

public class VideoCallback : MonoBehaviour {
	private TweenCallback completeFunction;

	void Start(){
		HeyzapAds.Start("YOUR_HEYZAP_PUBLISHER_ID", HeyzapAds.FLAG_DISABLE_AUTOMATIC_FETCHING);

		HZInterstitialAd.AdDisplayListener listener = delegate (string adState, string adTag) {
			if(adState.Equals("hide")) {
				HZInterstitialAd.Fetch();
			}

			if(adState.Equals("audio_starting")) {
				DarkTonic.MasterAudio.MasterAudio.MuteBus("Music");
				DarkTonic.MasterAudio.MasterAudio.MuteBus("Effects");
			}
			if(adState.Equals("audio_finished")) {
				DarkTonic.MasterAudio.MasterAudio.UnmuteBus("Effects");
				if(PlayerPrefs.GetInt("Mute") == 0) {
					DarkTonic.MasterAudio.MasterAudio.UnmuteBus("Music");
				}
			}
		}; 

		HZIncentivizedAd.AdDisplayListener incentivizedListener = delegate (string adState, string adTag) {
			if(adState.Equals("incentivized_result_complete")) {
				// The user has watched the entire video and deserves a reward!
				DOVirtual.DelayedCall(0.1f, completeFunction);

				// Preload the next video
				HZIncentivizedAd.Fetch();
			}
			if(adState.Equals("incentivized_result_incomplete")) {
				HZIncentivizedAd.Fetch();
			}

			if(adState.Equals("audio_starting")) {
				DarkTonic.MasterAudio.MasterAudio.MuteBus("Music");
				DarkTonic.MasterAudio.MasterAudio.MuteBus("Effects");
			}
			if(adState.Equals("audio_finished")) {
				DarkTonic.MasterAudio.MasterAudio.UnmuteBus("Effects");
				if(PlayerPrefs.GetInt("Mute") == 0) {
					DarkTonic.MasterAudio.MasterAudio.UnmuteBus("Music");
				}
			}
		};

		HZInterstitialAd.SetDisplayListener(listener);
		HZIncentivizedAd.SetDisplayListener(incentivizedListener);

		HZIncentivizedAd.Fetch();
		HZInterstitialAd.Fetch();
	}

	/// <summary>
	/// Shows the video.
	/// </summary>
	public void showVideo(TweenCallback onDone){	
		completeFunction = onDone;

		if (HZIncentivizedAd.IsAvailable()){
			//An ad is now available to be shown. Feel free to display it to the user
			HZIncentivizedAd.Show ();
		} else {
			HZIncentivizedAd.Fetch();
		}
	}

	/// <summary>
	/// Shows the interstitial.
	/// </summary>
	public void showInterstitial(){
		if (HZInterstitialAd.IsAvailable()){
			//An ad is now available to be shown. Feel free to display it to the user
			HZInterstitialAd.Show ();
		} else {
			HZInterstitialAd.Fetch();
			PlayerPrefs.SetInt("HZI", 5);
		}
	}
}
