using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class MenuScroller : MonoBehaviour {
	public CanvasGroup menu;
	public RectTransform pages;
	public DailyRewardPopup dailyReward;

	void Start(){
		// DailyRewardTime holds the minutes since 2015-01-01 of the last spin; the wheel opens once a day.
		if((System.DateTime.Now - new System.DateTime(2015, 1, 1)).TotalMinutes - ObscuredPrefs.GetDouble("DailyRewardTime") >= 1440){
			dailyReward.show();
		}
	}

	/// <summary>
	/// Fades the menu out.
	/// </summary>
	public void fadeMenu(){
		menu.interactable = false;
		DOTween.To(() => menu.alpha, x => menu.alpha = x, 0f, 0.3f);
	}

	/// <summary>
	/// Shows the menu and records the run's score as Best when it is higher.
	/// </summary>
	public void showMenu(){
		if(ObscuredPrefs.GetInt("Score") > ObscuredPrefs.GetInt("Best")){
			ObscuredPrefs.SetInt("Best", ObscuredPrefs.GetInt("Score"));
		}

		menu.interactable = true;
		DOTween.To(() => menu.alpha, x => menu.alpha = x, 1f, 0.3f);
	}

	/// <summary>
	/// Scrolls the pages back to the start page.
	/// </summary>
	public void scrollToStart(){
		pages.DOAnchorPos(Vector2.zero, 0.3f);
	}
}
