using UnityEngine;
using System;

/// <summary>
/// Opens a page in an installed app through its URL scheme if that app is present, else in the
/// browser, using the Android Java bridge.
/// </summary>
public class LinkOpener : MonoBehaviour {

	/// <summary>
	/// Blocks repeat clicks while the package scan runs, and is reset after each open.
	/// </summary>
	private bool canClick = true;

	public void openFacebook(){


		this.openFacebookAndroid();
		
	}

	private void openFacebookAndroid(){

		if(canClick){
			canClick = false;

			// Reaches the current activity through UnityPlayer, then its PackageManager, to list
			// installed packages.
			AndroidJavaClass customActivityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject activity = customActivityClass.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject packageManager = activity.Call<AndroidJavaObject>("getPackageManager");
			AndroidJavaObject appList = packageManager.Call<AndroidJavaObject>("getInstalledPackages",0);
					
			int size = appList.Call<int> ("size");
			for(int i=0; i<size; i++) {
				AndroidJavaObject jo = appList.Call<AndroidJavaObject>("get", i);
				string packageNames = jo.Get<string> ("packageName");
				
				// The first exact match opens the app scheme and returns; with no match the loop
				// ends and the web URL opens instead.
				if (packageNames.CompareTo ("com.facebook.katana") == 0) {
					
					Application.OpenURL("fb://page/100000000000001");
					canClick = true;
					return;
				}
			}
			
			Application.OpenURL("http://www.facebook.com/100000000000001");
			canClick = true;
		}
	}

	/// <summary>
	/// Restores clicking whenever the app pauses or resumes.
	/// </summary>
	void OnApplicationPause(bool paused){
		canClick = true;
	}
}
