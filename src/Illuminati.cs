/*
 * Switches a face between a sad look (tear, flipped mouth, money, crying sound) and a happy one
 * (heart, whistling loop, heartbeat sound); reset hides both props and fades all three sounds.
 * sethappy starts playWhistleSound, which plays the whistle, waits, and restarts itself while
 * canWhistle holds; reset clears that flag and stops the stored coroutine.
 */
using UnityEngine;
using System.Collections;

public class Illuminati : MonoBehaviour {
	public Animator eye;
	public GameObject tear;
	public Transform mouth;
	public GameObject money;
	public GameObject heart;
	public GameObject[] texts;

	private bool canWhistle = true;
	private Coroutine whistle;

	void Start () {
	
	}

	/// <summary>
	/// Sets the sad.
	/// </summary>
	/// <param name="sound">If set to <c>true</c> sound.</param>
	public void setSad(bool sound = true){
		eye.SetBool("happy", false);

		tear.SetActive(true);
		// A y scale of -1 turns the mouth upside down into a frown.
		mouth.localScale = new Vector3(1f, -1f, 1f);

		money.SetActive(true);
		heart.SetActive(false);

		if(sound){
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("IlluminatiCrying");
		}
	}

	/// <summary>
	/// Sethappies the specified sound.
	/// </summary>
	/// <param name="sound">If set to <c>true</c> sound.</param>
	public void sethappy(bool sound = true){
		eye.SetBool("happy", true);
		
		tear.SetActive(false);
		mouth.localScale = new Vector3(1f, 1f, 1f);
		
		money.SetActive(false);
		heart.SetActive(true);

		if(sound){
			whistle = StartCoroutine(playWhistleSound());
			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("IlluminatiGeneral", 1f, 1f, 0f, "illuminati_happy_heartbeat");
		}

		disableTexts();
	}

	IEnumerator playWhistleSound(){
		canWhistle = true;
		yield return StartCoroutine(DarkTonic.MasterAudio.MasterAudio.PlaySoundAndWaitUntilFinished("IlluminatiWhistle"));
		// Integer Random.Range waits 3 or 4 seconds between whistles.
		yield return new WaitForSeconds(Random.Range(3, 5));
		if(canWhistle) {
			whistle = StartCoroutine(playWhistleSound());
		}
	}

	void disableTexts(){
		// Shows the first child of the first text and hides every other text.
		texts[0].transform.GetChild(0).gameObject.SetActive(true);
		for(int i = 1; i < texts.Length; i++) {
			texts[i].SetActive(false);
		}
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	public void reset(){
		money.SetActive(false);
		heart.SetActive(false);

		DarkTonic.MasterAudio.MasterAudio.FadeOutAllOfSound("IlluminatiCrying", 0.5f);
		DarkTonic.MasterAudio.MasterAudio.FadeOutAllOfSound("IlluminatiWhistle", 0.5f);
		DarkTonic.MasterAudio.MasterAudio.FadeOutAllOfSound("IlluminatiGeneral", 0.5f);

		canWhistle = false;
		if(whistle != null) {
			StopCoroutine(whistle);
		}
	}
}
