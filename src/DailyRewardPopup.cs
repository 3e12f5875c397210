/*
 * A spin-the-wheel bonus. show() opens the panel and blocks the start menu. spin() turns the wheel
 * to a random 30-degree sector, and onSpinDone maps that sector to a PiePoints reward, credits it
 * at once, enables the video button and stores the spin time in DailyRewardTime. watchVideo()
 * offers a rewarded ad that credits the same resultPoints again. close() stops the wheel tween and
 * hands input back to the start menu.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPopup : MonoBehaviour {
    public RectTransform wheel;
    public TextMeshProUGUI points;
    public Button videoBtn;
    public GameObject content;
    public VideoCallback video;

    public CanvasGroup startMenu;

    /// <summary>
    /// Reward from the last spin. onVideoWatched adds it to PiePoints, and it stays 0 until a spin
    /// finishes.
    /// </summary>
    int resultPoints;

	// Use this for initialization
	void Awake () {
        // The video button stays off until a spin has produced a reward.
        videoBtn.interactable = false;
        content.SetActive(false);

        points.text = ObscuredPrefs.GetInt("PiePoints").ToString();
    }

    public void show()
    {
        content.SetActive(true);
        startMenu.interactable = false;
        points.text = ObscuredPrefs.GetInt("PiePoints").ToString();
    }

    public void close()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Button", 1, null, 0, null);

        // Kills any running spin without completing it, so onSpinDone does not run for a wheel
        // closed mid-spin.
        wheel.DOKill(false);
        content.SetActive(false);
        startMenu.interactable = true;
    }

    public void spin() {

        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "bonus wheel_pull_01");
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "bonus wheel_spin_02");

        // Disables the wheel's click trigger so a second spin cannot start; nothing in this class
        // turns it back on.
        wheel.GetComponent<UnityEngine.EventSystems.EventTrigger>().enabled = false;
        // Integer Random.Range excludes its upper bound, so random is 1 to 12 and targetAngle is
        // 30 to 360. The spin adds 2 to 4 full turns and -12 to 11 degrees of jitter. For example,
        // random 9, 3 turns and +5 give 270+1080+5 = 1355, turned clockwise over 5 seconds.
        int random = UnityEngine.Random.Range(1, 13);
        int targetAngle = random * 30;
        int angle = targetAngle + UnityEngine.Random.Range(2, 5) * 360 + UnityEngine.Random.Range(-12, 12);
        wheel.DORotate(new Vector3(0, 0, -angle), 5, RotateMode.LocalAxisAdd).SetEase(Ease.OutQuad).OnComplete(() => {
            onSpinDone(targetAngle);
        });
    }

    void onSpinDone(int angle) {

        DarkTonic.MasterAudio.MasterAudio.StopAllOfSound("Interface");
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "bonus wheel_stop_03");
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "bonus wheel_yay_04");

        videoBtn.interactable = true;
        // Maps the sector angle to points, so 270 gives 200. Only targetAngle, not the jitter,
        // decides the reward.
        switch(angle) {
            case 30:
                resultPoints = 25;
                break;
            case 60:
                resultPoints = 50;
                break;
            case 90:
                resultPoints = 30;
                break;
            case 120:
                resultPoints = 10;
                break;
            case 150:
                resultPoints = 15;
break;
            case 180:
                resultPoints = 20;
                break;
            case 210:
                resultPoints = 25;
                break;
            case 240:
                resultPoints = 50;
                break;
            case 270:
                resultPoints = 200;
                break;
            case 300:
                resultPoints = 10;
               break;
            case 330:
                resultPoints = 15;
                break;
            case 360:
                resultPoints = 20;
                break;
            default:
                break;
        }

        // Credits the spin reward straight away, before any video is watched.
        onVideoWatched();

        // Stores the current time as minutes elapsed since a fixed reference moment.
        ObscuredPrefs.SetDouble("DailyRewardTime", (System.DateTime.Now - new System.DateTime(2015, 1, 1)).TotalMinutes);
    }

    public void watchVideo() {
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Button", 1, null, 0, null);

        // If no rewarded ad is ready, this asks the ad SDK to fetch one and leaves the button
        // enabled so the player can retry.
        if(Heyzap.HZIncentivizedAd.IsAvailable()) {
            videoBtn.interactable = false;
            video.showVideo(() =>
            {
                onVideoWatched();
            });
        }
        else {
            Heyzap.HZIncentivizedAd.Fetch();
        }
    }

    /// <summary>
    /// Adds resultPoints to the saved balance and refreshes both the global PiePoints label and
    /// this panel's own label.
    /// </summary>
    public void onVideoWatched()
    {
        ObscuredPrefs.SetInt("PiePoints", ObscuredPrefs.GetInt("PiePoints") + resultPoints);
        GameObject.FindWithTag("PiePoints").GetComponent<TextMeshProUGUI>().text = ObscuredPrefs.GetInt("PiePoints").ToString();
        points.text = ObscuredPrefs.GetInt("PiePoints").ToString();
    }
}
