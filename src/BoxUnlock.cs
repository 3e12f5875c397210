/*
 * A purchasable character box on the menu. Its ownership flag lives in ObscuredPrefs under the
 * character key, where 1 means owned and 0 means not owned, and PiePoints is the shared currency.
 * Start hides the lock visuals for owned boxes and starts an endless bob. purchase() is the click
 * entry: it either shakes the crate when points fall short or opens the shared unlock popup
 * through showPopup. The popup's confirm callback is onBuy, which spends points and unlocks,
 * selects an owned character, or grants a free unlock.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using UnityEngine;

public class BoxUnlock : MonoBehaviour {
    /// <summary>
    /// Key for the ownership flag in ObscuredPrefs, and the string passed to Game. It must match
    /// one of the cases in showPopup, or no popup opens.
    /// </summary>
    public string character;
    /// <summary>
    /// Cost in PiePoints. A price of 0 marks a free unlock in onBuy, and exactly 50 makes the box
    /// grant 50 Targets instead of adding a character.
    /// </summary>
    public int price;
    public GameObject chain;
    public GameObject crate;
    public GameObject pie;

    /// <summary>
    /// Kept so a new shake starts only after the previous one has stopped, so repeated taps do not
    /// stack rotations.
    /// </summary>
    Tweener shakeTween;

    private void Start() {
        // Boxes that are already owned start unlocked: the pie is hidden, and so is the chain when
        // one is assigned.
        if(ObscuredPrefs.GetInt(character) == 1)
        {
            pie.SetActive(false);
            if(chain != null)
            {
                chain.SetActive(false);
            }
        }

        // Bobs the box forever. x goes to 0 and y to a random value between -20 and -30 over 3 to
        // 4 seconds, then yoyos back, so the boxes drift out of step.
        GetComponent<RectTransform>().DOAnchorPos(new Vector2(0, Random.Range(-20f, -30f)), Random.Range(3f, 4f)).SetEase(Ease.InOutQuad).SetLoops(-1, LoopType.Yoyo);
    }

    // Update is called once per frame
    void Update () {
	
	}

    public void purchase() {
        if(ObscuredPrefs.GetInt(character) == 0)
        {
            // There are two separate checks against the same balance, and exactly one of them
            // runs. With price 100, 99 points shakes the crate and 100 opens the popup.
            if (ObscuredPrefs.GetInt("PiePoints") < price)
            {
                if (shakeTween == null || !shakeTween.IsPlaying())
                {
                    shakeTween = crate.transform.DOShakeRotation(0.5f, new Vector3(0, 0, 5), 10, 90);
                    DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "wooden crate_locked");
                }
            }

            if (ObscuredPrefs.GetInt("PiePoints") >= price)
            {
                DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "wooden crate_open");
                showPopup(price);
            }
        }
        else
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "wooden crate_open");
            // -1 tells the popup the character is already owned; onBuy then takes the branch that
            // switches characters.
            showPopup(-1);
        }
    }

    void showPopup(int money) {
        // Maps the character key to the popup's enum, and each case passes onBuy as the confirm
        // callback. The popup is looked up by the Unlock tag on every call.
        switch (character) {
            case "Duck":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.DUCK, money, () =>
                {
                    onBuy();
                });
                break;
            case "Brofist":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.BROFIST, money, () =>
                {
                    onBuy();
                });
                break;
            case "PugLife":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.PUGLIFE, money, () =>
                {
                    onBuy();
                });
                break;
            case "ValriRo":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.VALRIRO, money, () =>
                {
                    onBuy();
                });
                break;
            case "Target":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.TARGET, money, () =>
                {
                    onBuy();
                });
                break;
            case "FlappyClone":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.FLAPPYCLONE, money, () =>
                {
                    onBuy();
                });
                break;
            case "NewPug":
                GameObject.FindWithTag("Unlock").GetComponent<UnlockPopup>().show(UnlockPopup.Characters.NEWPUG, money, () =>
                {
                    onBuy();
                });
                break;
        }
    }

    public void onBuy() {
        // Paid unlock. Points are not rechecked here, because purchase() only passes a positive
        // price to the popup once PiePoints covers it. For example, 120 points and price 100 leave
        // 20.
        if(price > 0 && ObscuredPrefs.GetInt(character) == 0)
        {
            if (chain != null)
            {
                chain.SetActive(false);
            }
            pie.SetActive(false);
            // Ownership is saved before the character is handed to Game, so any later onBuy call
            // takes the owned branch.
            ObscuredPrefs.SetInt(character, 1);
            if (price != 50)
            {
                GameObject.FindWithTag("Game").GetComponent<Game>().addCharacter(character);
            }
            else
            {
                ObscuredPrefs.SetInt("Targets", ObscuredPrefs.GetInt("Targets") + 50);
            }

            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "purchase unlocked");
            ObscuredPrefs.SetInt("PiePoints", ObscuredPrefs.GetInt("PiePoints") - price);
            GameObject.FindWithTag("PiePoints").GetComponent<TMPro.TextMeshProUGUI>().text = ObscuredPrefs.GetInt("PiePoints").ToString();
        }
        else if (ObscuredPrefs.GetInt(character) == 1)
        {
            // For an owned box, this selects the character and scrolls the menu back. A box priced
            // at 50 has no character to select and does nothing.
            if (price != 50)
            {
                GameObject.FindWithTag("Game").GetComponent<Game>().switchCharacter(character);
                GameObject.FindWithTag("Menu").GetComponent<MenuScroller>().scrollToStart();
            }
        }
        else if(price == 0)
        {
            if (chain != null)
            {
                chain.SetActive(false);
            }
            pie.SetActive(false);
            ObscuredPrefs.SetInt(character, 1);
            GameObject.FindWithTag("Game").GetComponent<Game>().addCharacter(character);
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1, 1, 0, "purchase unlocked");
            GameObject.FindWithTag("Game").GetComponent<LinkOpener>().openFacebook();
        }
    }
}
