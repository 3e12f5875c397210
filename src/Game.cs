/*
 * Runs one round of the jumping game: it builds a chain of randomly spaced platforms, spawns the
 * selected character, turns a press and release into a charged shot, and keeps the score. On a
 * press, Update calls initVelocity, whose looping tween drives both the charge bar and the
 * character's launch speed; on release it calls Character.shoot and then hideVelocity. Platforms
 * call back into addScore and generateNewPlatform, while init and reset bracket each round.
 * lastPlatform, platformNumber and toLoad are shared by platform generation, reset and character
 * switching.
 */
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using CodeStage.AntiCheat.ObscuredTypes;

public class Game : MonoBehaviour {
	public MenuScroller menuscroller;
	public GameCam cam;
	public GameObject[] platforms;
	public Transform startPlatform;
	public Transform lastPlatform;
	public GameObject[] possibleCharacters;
	public IngameInterface ingame;
	public Background bg;
	public GameObject instruction1, instruction2;

	private int currentTheme;

	private bool hasVelocity;

	private bool showTrajectoryLine;

	/// <summary>
	/// Launch speed range used by onVelocity; a tween value of 0.5 gives 5 + 0.5 * 10 = 10.
	/// </summary>
	private float minVel = 5f;
	private float maxVel = 15f;

	/// <summary>
	/// Starts at -1 so the showScore call made by init displays 0.
	/// </summary>
	private int score = -1;

	/// <summary>
	/// Bonus held until the next showScore; addScore sets it to 3 and showScore clears it once
	/// added.
	/// </summary>
	private int additionalScore;

	/// <summary>
	/// Count of platforms generated since the last reset; each platform gets its number so the one
	/// equal to the saved best can show its tombstone.
	/// </summary>
	private int platformNumber;

	private bool canInteract = true;

	private List<string> availableCharacters = new List<string>();

	private Tweener velTween;
	private GameObject character;

	/// <summary>
	/// pos indexes availableCharacters, while toLoad indexes possibleCharacters and is also the
	/// barrel sprite index given to platforms, so new platforms match the chosen character.
	/// </summary>
	private int pos;
	private int toLoad;

	void Awake(){
		ObscuredPrefs.SetInt("Pug", 1);//Unlocks the Pug

		generateNewPlatform(8);

		character = Instantiate(possibleCharacters[0]);

		// Only characters stored as 1 in ObscuredPrefs become selectable, in the order of
		// possibleCharacters.
		for(int i = 0; i < possibleCharacters.Length; i++) {
			if(ObscuredPrefs.GetInt(possibleCharacters[i].name) == 1){
				availableCharacters.Add(possibleCharacters[i].name);
			}
		}
		character.transform.position = new Vector3(-7.3f, -2.87f, 0f);

		if(PlayerPrefs.GetInt("Leaderboards") == 0 || PlayerPrefs.GetInt("Connected") == 1){
			PlayerPrefs.SetInt("Leaderboards", 1);
		}

		PaymentManagerAndroid.init ();
	}

	/// <summary>
	/// Adds the character.
	/// </summary>
	/// <param name="name">Name.</param>
	public void addCharacter(string name){
		availableCharacters.Add(name);
	}

	/// <summary>
	/// Sets the current theme.
	/// </summary>
	/// <param name="val">Value.</param>
	public void setCurrentTheme(int val){
		currentTheme = val;
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	public void reset(){
		// New platforms are chained from the start platform again.
		lastPlatform = startPlatform;

		ingame.removeBar();
		ingame.hideScore();

		menuscroller.GetComponent<LeaderBoards>().submitScore();


		if(ObscuredPrefs.GetInt("NoAds") != 1) {
			// HZI counts resets: from 0 it reaches 5 after five resets, and the sixth shows an
			// interstitial and clears it. showInterstitial sets it back to 5 when no ad is ready,
			// so the next reset tries again.
			if(PlayerPrefs.GetInt("HZI") >= 5) {
				PlayerPrefs.SetInt("HZI", 0);
				
				GetComponent<VideoCallback>().showInterstitial();
			} else {
				PlayerPrefs.SetInt("HZI", PlayerPrefs.GetInt("HZI") + 1);
			}
		}

		platformNumber = 0;

		score = -1;

		generateNewPlatform(8);

		bg.setRandomTheme();

		instruction1.SetActive(false);
		instruction2.SetActive(false);

		DOVirtual.DelayedCall(0.1f, () => cam.setTarget(null));

		MasterAudio.PlaySoundAndForget("BackgroundEffects", 1f, 1f, 0f, "game over music");
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	public void init(){
		MasterAudio.PlaySoundAndForget("Button");
		
		character.GetComponent<Character>().init(startPlatform);

		cam.setTarget(character.transform);

		menuscroller.fadeMenu();

		score = -1;
		additionalScore = 0;
		showScore();

		instruction1.SetActive(true);
		instruction2.SetActive(true);
	}

	/// <summary>
	/// Enables the targets button.
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void enableTargetsBtn(bool val){
		ingame.activateTargets(val);
	}

	/// <summary>
	/// Enables the rescue button.
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void enableRescueBtn(bool val, bool gameover){
		ingame.activateRescues(val, gameover);
	}

	public void removeAdditionalScore(){
		additionalScore = 0;
	}

	/// <summary>
	/// Adds the score.
	/// </summary>
	public void addScore(){
		additionalScore = 3;
	}

	/// <summary>
	/// Shows the score.
	/// </summary>
	public void showScore(){
		// Each call adds one point plus any pending bonus: from 4, after a skipped platform, 4 + 1
		// + 3 = 8.
		score++;

		if(additionalScore > 0) {
			MasterAudio.PlaySoundAndForget("Interface", 1f, 1f, 0f, "double platform jump");
		}
		score += additionalScore;
		additionalScore = 0;
		ingame.showScore(score);

		ObscuredPrefs.SetInt("Score", score);
	}

	/// <summary>
	/// Inits the velocity.
	/// </summary>
	public void initVelocity(){
		ingame.showBar();

		hasVelocity = true;

		if(velTween != null){
			velTween.Kill();
		}

		MasterAudio.PlaySound("Charge");
		// Runs from 0 to 1 in half a second and back, without end, until hideVelocity kills it;
		// every step calls onVelocity.
		velTween = DOVirtual.Float(0f, 1f, 0.5f, onVelocity).SetLoops(-1, LoopType.Yoyo);
	}

	/// <summary>
	/// Hides the velocity.
	/// </summary>
	public void hideVelocity(){
		hasVelocity = false;

		ingame.hideBar();

		instruction1.SetActive(false);
		instruction2.SetActive(false);

		MasterAudio.StopAllOfSound("Charge");

		if(velTween != null){
			velTween.Kill();
		}
	}

	/// <summary>
	/// Sets the interactable.
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void setInteractable(bool val){
		canInteract = val;
	}

	#region CHARACTER
	/// <summary>
	/// Switchs the character.
	/// </summary>
	public void switchCharacter(){
		MasterAudio.PlaySoundAndForget("Button");

		// Cycles through the unlocked characters and wraps: with three available, pos 2 becomes 0.
		pos = pos < availableCharacters.Count - 1 ? pos + 1 : 0;
		toLoad = findCharacter(availableCharacters[pos]);
		if(toLoad != -1){
			Destroy(character.gameObject);
			
			character = Instantiate(possibleCharacters[toLoad]);
			character.transform.position = new Vector3(-7.3f, -2.87f, 0f);

			// Platforms already in the scene are given the new sprite here; later ones take it
			// from toLoad.
			GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
			for(int i = 0; i < platforms.Length; i++) {
				platforms[i].GetComponent<Platform>().setSprite(toLoad);
			}
		}
	}

	/// <summary>
	/// Switchs the character.
	/// </summary>
	/// <param name="name">Name.</param>
	public void switchCharacter(string name){
		// If name is not in the list, pos keeps its old value and that character is reloaded.
		for(int i = 0; i < availableCharacters.Count; i++) {
			if(availableCharacters[i] == name){
				pos = i;
			}
		}

		toLoad = findCharacter(availableCharacters[pos]);
		if(toLoad != -1){
			Destroy(character.gameObject);
			
			character = Instantiate(possibleCharacters[toLoad]);
			character.transform.position = new Vector3(-7.3f, -2.87f, 0f);
			
			GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
			for(int i = 0; i < platforms.Length; i++) {
				platforms[i].GetComponent<Platform>().setSprite(toLoad);
			}
		}
	}

	/// <summary>
	/// Returns the index of the prefab with this name, or -1, in which case callers leave the
	/// character as it is.
	/// </summary>
	int findCharacter(string name){
		for(int i = 0; i < possibleCharacters.Length; i++) {
			if(name == possibleCharacters[i].name){
				return i;
			}
		}
		return -1;
	}
	#endregion

	void onVelocity(float val){
		MasterAudio.ChangeVariationPitch("Charge", true, "energy charge_for unity pitching", val);
		ingame.setProgress(val);

		character.GetComponent<Character>().updateVelocity(minVel + val * (maxVel - minVel));
	}

	/// <summary>
	/// Uses the propeller.
	/// </summary>
	public void usePropeller(){
		character.GetComponent<Character>().usePropeller();
	}

	/// <summary>
	/// Uses the trajectory.
	/// </summary>
	public void useTrajectory(){
		showTrajectoryLine = true;
	}

	void Update(){
		// Touch wins over the mouse, which is only checked when no finger is down; presses over
		// UI, or while interaction is off, are ignored.
		if(Input.touchCount > 0){
			if(!EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId) && canInteract){
				Touch touch = Input.touches[0];
				
				if(touch.phase == TouchPhase.Began){
					if(character.GetComponent<Character>().canShoot()){
						if(showTrajectoryLine) {
							character.GetComponent<Character>().showTrajectory(true);
							showTrajectoryLine = false;
						}
						initVelocity();
					}
				}else if(touch.phase == TouchPhase.Ended) {
					// Shooting also needs hasVelocity, which only initVelocity sets and
					// hideVelocity clears.
					if(character.GetComponent<Character>().canShoot() && hasVelocity) {
						character.GetComponent<Character>().shoot();

						hideVelocity();
					}
				}
			}
		}else if(Input.GetMouseButtonDown(0)){
			if(!EventSystem.current.IsPointerOverGameObject() && canInteract && character.GetComponent<Character>().canShoot()){
				if(showTrajectoryLine) {
					character.GetComponent<Character>().showTrajectory(true);
					showTrajectoryLine = false;
				}

				initVelocity();
			}
		}else if(Input.GetMouseButtonUp(0)){
			if(!EventSystem.current.IsPointerOverGameObject() && canInteract && character.GetComponent<Character>().canShoot() && hasVelocity){
				character.GetComponent<Character>().shoot();

				hideVelocity();
			}
		}
	}

	/// <summary>
	/// Generates the new platform.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void generateNewPlatform(int amount){
		for(int i = 0; i < amount; i++) {
			platformNumber++;

			int rand = Random.Range(0, platforms.Length);

			GameObject go = Instantiate(platforms[rand]);
			// x advances from the previous platform by a random gap, but y is an absolute height
			// from getNewHeight, not an offset.
			go.transform.position = new Vector3(lastPlatform.position.x + getNewWidth(), getNewHeight(), 0f);
			lastPlatform = go.transform;
			go.GetComponent<Platform>().setSprite(toLoad);
			go.GetComponent<Platform>().setColor(currentTheme);
			go.GetComponent<Platform>().setNumber(platformNumber);
		}
	}

	float getNewWidth(){
		// After the start platform the gap is 11 to 13; otherwise one time in four it is a short 6
		// to 10, else 10 to 14.
		if(lastPlatform.GetComponent<Platform>().startPlatform) {
			return Random.Range(11f, 13f);
		} else {
			int rand = Random.Range(0, 4);
			if(rand == 0) {
				return Random.Range(6f, 10f);
			} else {
				return Random.Range(10f, 14f);
			}
		}
	}

	float getNewHeight(){
		// Integer Random.Range returns -2 to 1. Half the time the height must differ from the
		// previous one by at least 2: after a platform at y 1, only -2 or -1 pass.
		int rand = Random.Range(0, 2);
		float val = Random.Range(-2, 2);
		if(rand == 0){
			while(Mathf.Abs(lastPlatform.position.y - val) < 2){
				val = Random.Range(-2, 2);
			}
		}

		return val;
	}
}
