/*
 * In-game HUD with score and best labels, a progress bar with an arrow, and two consumable
 * power-up buttons whose counts are saved as Rescues and Targets. The game drives it through
 * showScore, hideScore, the bar methods and the activate methods. Using a power-up with a positive
 * count tells Game to apply it, spends one and disables the button. With none left, the same
 * button opens the unlock popup to buy 10 for 10 PiePoints, and updateText keeps each label in
 * step.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IngameInterface : MonoBehaviour {
    public GameObject bar;
    public Image progress;
    public RectTransform arrow;
    public TextMeshProUGUI score;
    public TextMeshProUGUI best;
    public GameObject rescueBtn;
    public GameObject targetBtn;

	// Use this for initialization
	void Start () {
        bar.SetActive(false);
        score.gameObject.SetActive(false);
        best.gameObject.SetActive(false);
        // Refreshes the shared currency label found by the PiePoints tag.
        GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = ObscuredPrefs.GetInt("PiePoints").ToString();
    }

    public void showScore(int val) {
        score.gameObject.SetActive(true);
        best.gameObject.SetActive(true);
        score.text = val.ToString();
        best.text = "Best: " + ObscuredPrefs.GetInt("Best").ToString();

        rescueBtn.SetActive(true);
        targetBtn.SetActive(true);
        bar.SetActive(true);
        // With no rescues left, the button stays usable because a click then opens the buy popup.
        if(ObscuredPrefs.GetInt("Rescues") <= 0)
        {
            rescueBtn.GetComponent<Button>().interactable = true;
        }
        updateText();
    }

    /// <summary>
    /// The second child (index 1) of each button holds its label: BUY at zero or below, otherwise
    /// the remaining count.
    /// </summary>
    void updateText() {
        if (ObscuredPrefs.GetInt("Rescues") <= 0)
        {
            rescueBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "BUY";
        }
        else
        {
            rescueBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = ObscuredPrefs.GetInt("Rescues").ToString();
        }
        if (ObscuredPrefs.GetInt("Targets") <= 0)
        {
            targetBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = "BUY";
        }
        else
        {
            targetBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text = ObscuredPrefs.GetInt("Targets").ToString();
        }
    }

    /// <summary>
    /// Leaves the bar untouched; removeBar is what hides it.
    /// </summary>
    public void hideScore() {
        score.gameObject.SetActive(false);
        best.gameObject.SetActive(false);
        rescueBtn.SetActive(false);
        targetBtn.SetActive(false);
    }

    public void showBar() {
        bar.SetActive(true);
        progress.fillAmount = 0;
        arrow.anchoredPosition = new Vector2(50, 0);
    }

    public void hideBar() {
        // Animates the fill and the arrow back to their start over 0.1 seconds but keeps the bar
        // visible.
        DOTween.To(() => progress.fillAmount, x => progress.fillAmount = x, 0, 0.1f);
        DOTween.To(() => arrow.anchoredPosition, x => arrow.anchoredPosition = x, new Vector2(50, 0), 0.1f);
    }

    public void removeBar()
    {
        bar.SetActive(false);
    }

    public void activateTargets(bool val) {
        targetBtn.GetComponent<Button>().interactable = val;
    }

    public void activateRescues(bool val, bool gameover = false) {
        // With no rescues the flag is inverted: passing true disables the button and false enables
        // it, and a click then opens the buy popup.
        if (ObscuredPrefs.GetInt("Rescues") <= 0)
        {
            rescueBtn.GetComponent<Button>().interactable = !val;
        }
        else
        {
            rescueBtn.GetComponent<Button>().interactable = val;
        }

        // Game over overrides both cases and always disables the button.
        if (gameover) {
            rescueBtn.GetComponent<Button>().interactable = false;
        }
    }

    public void setProgress(float val) {
        progress.fillAmount = val;
        // The arrow's height follows the fill: 0.5 puts it at y 540 and 1 at y 1080, with x fixed
        // at 50.
        arrow.anchoredPosition = new Vector2(50, val * 1080);
    }

    public void usePropeller() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Interface", 1, 1, 0, "button_target&rescue");
        if(ObscuredPrefs.GetInt("Rescues") <= 0)
        {
            GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.RESCUEBUY, 10, () =>
            {
                onBuyRescue();
            });
        }
        else
        {
            GameObject.FindWithTag("Game").GetComponent<Game>().usePropeller();
            // One rescue is spent, and the button stays disabled until activateRescues enables it
            // again.
            ObscuredPrefs.SetInt("Rescues", ObscuredPrefs.GetInt("Rescues") - 1);
            rescueBtn.GetComponent<Button>().interactable = false;
            updateText();
        }
    }

    public void useTrajectory() {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("Interface", 1, 1, 0, "button_target&rescue");
        if (ObscuredPrefs.GetInt("Targets") <= 0)
        {
            GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.TARGETBUY, 10, () =>
            {
                onBuyTargets();
            });
        }
        else
        {
            GameObject.FindWithTag("Game").GetComponent<Game>().useTrajectory();
            ObscuredPrefs.SetInt("Targets", ObscuredPrefs.GetInt("Targets") - 1);
            targetBtn.GetComponent<Button>().interactable = false;
            updateText();
        }
    }

    void onBuyTargets() {
        // Adds 10 targets and subtracts 10 PiePoints as written; this method checks no balance.
        ObscuredPrefs.SetInt("Targets", ObscuredPrefs.GetInt("Targets") + 10);
        ObscuredPrefs.SetInt("PiePoints", ObscuredPrefs.GetInt("PiePoints") - 10);
        GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = ObscuredPrefs.GetInt("PiePoints").ToString();
        updateText();
    }

    void onBuyRescue()
    {
        ObscuredPrefs.SetInt("Rescues", ObscuredPrefs.GetInt("Rescues") + 10);
        ObscuredPrefs.SetInt("PiePoints", ObscuredPrefs.GetInt("PiePoints") - 10);
        GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = ObscuredPrefs.GetInt("PiePoints").ToString();
        updateText();
    }
}
