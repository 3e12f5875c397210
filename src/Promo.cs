/*
 * Shows a promo panel on every start after the first, alternating between two promos through a
 * saved flag, then lifts the canvas above others; a click hides it and opens the store page for
 * whichever promo is shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Promo : MonoBehaviour
{
    public GameObject panel;
    public GameObject promo1;
    public GameObject promo2;
    
    void Start()
    {
		// The first start only sets this flag, so nothing appears then.
		if (PlayerPrefs.GetInt ("PromoStart") == 1) {
			panel.SetActive (true);
			if (PlayerPrefs.GetInt ("Promo") == 0) {
				PlayerPrefs.SetInt ("Promo", 1);
				promo1.SetActive (true);
			} else {
				PlayerPrefs.SetInt ("Promo", 0);
				promo2.SetActive (true);
			}
			StartCoroutine (setFocus ());
		} else {
			PlayerPrefs.SetInt ("PromoStart", 1);
		}
	}

	private IEnumerator setFocus()
	{
		yield return new WaitForEndOfFrame ();
		GetComponent<Canvas> ().sortingOrder = 100;
	}

	public void close()
	{
		gameObject.SetActive (false);
	}

	public void onClick()
	{
		gameObject.SetActive (false);
		// activeSelf reads the child's own flag, so hiding the parent just before does not change
		// which promo is chosen.
		if (promo1.activeSelf) {
			AndroidNativeUtility.OpenAppRatingPage ("market://details?id=com.example.promoone");
		} else {
			AndroidNativeUtility.OpenAppRatingPage ("market://details?id=com.example.promotwo");
		}
	}
}
