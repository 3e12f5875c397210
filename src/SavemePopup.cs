using DG.Tweening;
using UnityEngine;

public class SavemePopup : MonoBehaviour {
	public GameObject panel;
	public VideoCallback video;

	private TweenCallback onContinue;
	private TweenCallback onGiveUp;

	/// <summary>
	/// Opens the popup.
	/// </summary>
	/// <param name="onContinue">Runs once the video has been watched.</param>
	/// <param name="onGiveUp">Runs when the player gives up.</param>
	public void show(TweenCallback onContinue, TweenCallback onGiveUp){
		this.onContinue = onContinue;
		this.onGiveUp = onGiveUp;
		panel.SetActive(true);
	}

	/// <summary>
	/// Plays a rewarded video, then continues the run.
	/// </summary>
	public void continueGame(){
		video.showVideo(() => {
			panel.SetActive(false);
			onContinue();
		});
	}

	/// <summary>
	/// Closes the popup and ends the run.
	/// </summary>
	public void giveUp(){
		panel.SetActive(false);
		onGiveUp();
	}
}
