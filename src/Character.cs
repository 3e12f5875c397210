/*
 * Runs one character through a repeating cycle: walk along the current platform to a launch point,
 * settle there and wait for a shot, fly, then either settle on a new platform or fall off screen.
 * FixedUpdate moves the walk. Collisions and the checkMove coroutine pick the platform that counts
 * as landed. Update completes that landing or handles a fall below y -8. Objects tagged Game,
 * Platform and Saveme are looked up on each use and told about scoring, buttons and resets. init
 * must run first so currentPlatform is set.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class Character : MonoBehaviour
{
	private MenuScroller menu;

	private bool isFlying;

	private bool isReady;

	private bool isWalking;

	private Transform possibleNextPlatform;

	private Transform currentPlatform;

	private Vector3 targetToWalk = Vector3.zero;

	private Vector2 directionToWalk = Vector2.zero;

	private Rigidbody2D rig;

	private float velocity;

	private bool watched;

	private bool isInit;

	private bool isPropellering;

	private Coroutine checking;

	private void Awake()
	{
		this.menu = GameObject.FindWithTag("Menu").GetComponent<MenuScroller>();
		this.rig = base.GetComponent<Rigidbody2D>();
		base.GetComponent<Animator>().speed = 0f;
	}

	private void OnDisable()
	{
		if (this.checking != null)
		{
			base.StopCoroutine(this.checking);
		}
	}

	/// <summary>
	/// Both platform fields point at the start platform, so Update sees no pending landing.
	/// Clearing watched gives this run one rescue offer.
	/// </summary>
	public void init(Transform platform)
	{
		this.currentPlatform = platform;
		this.possibleNextPlatform = platform;
		this.isInit = true;
		base.GetComponent<Animator>().speed = 1f;
		this.watched = false;
		this.walkToBarrel();
	}

	private void Update()
	{
		// A landing completes only after checkGrounded has chosen a new platform and the body has
		// stopped moving. That platform then becomes current and the walk starts again.
		if (this.possibleNextPlatform != this.currentPlatform && this.rig.velocity == Vector2.zero)
		{
			this.isFlying = false;
			this.currentPlatform = this.possibleNextPlatform;
			this.currentPlatform.GetComponent<Platform>().setLanded();
			base.transform.eulerAngles = Vector3.zero;
			GameObject.FindWithTag("Game").GetComponent<Game>().showScore();
			this.walkToBarrel();
		}
		// Setting isKinematic below stops this fall branch from running again on later frames
		// until something makes the body dynamic.
		if (base.transform.position.y < -8f && !this.rig.isKinematic)
		{
			if (this.checking != null)
			{
				base.StopCoroutine(this.checking);
			}
			this.isFlying = false;
			base.transform.eulerAngles = Vector3.zero;
			this.rig.velocity = Vector2.zero;
			this.rig.isKinematic = true;
			base.GetComponent<Animator>().SetBool("flying", false);
			base.StartCoroutine(this.stopAnimation(true));
			// The sound name is the object name up to the first "(", e.g. "Pug(Clone)" gives
			// "Pug_lose".
			MasterAudio.PlaySoundAndForget("CharactersGeneral", 1f, 1f, 0f, base.gameObject.name.Split(new string[]
			{
				"("
			}, System.StringSplitOptions.None)[0] + "_lose");
			GameObject.FindWithTag("Game").GetComponent<Game>().enableRescueBtn(false, true);
			GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
			for (int i = 0; i < platforms.Length; i++)
			{
				platforms[i].GetComponent<Platform>().resetAddedPoints();
			}
			GameObject.FindWithTag("Game").GetComponent<Game>().removeAdditionalScore();
			// Only the first fall after init offers the rescue popup. continueGame sets watched,
			// so a second fall goes straight to gameOver.
			if (!this.watched)
			{
				GameObject.FindWithTag("Saveme").GetComponent<SavemePopup>().show(delegate()
				{
					this.continueGame();
				}, delegate()
				{
					this.gameOver();
				});
				return;
			}
			this.gameOver();
		}
		if (this.isFlying && !this.isPropellering)
		{
			// While the propeller is on, this is skipped and the body stays upright. Otherwise,
			// e.g. velocity (3, -3) gives -45 degrees.
			Vector2 velocity = this.rig.velocity;
			// The sprite points along its velocity.
			float z = Mathf.Atan2(velocity.y, velocity.x) * Mathf.Rad2Deg;
			base.transform.rotation = Quaternion.AngleAxis(z, Vector3.forward);
		}
	}

	/// <summary>
	/// Waits for three end-of-frame points, then hides the first child. With animation true it also
	/// freezes the animator, as after a fall; a propeller landing passes false and the animator
	/// keeps running.
	/// </summary>
	private IEnumerator stopAnimation(bool animation = true)
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		if (animation)
		{
			base.GetComponent<Animator>().speed = 0f;
		}
		base.transform.GetChild(0).gameObject.SetActive(false);
	}

	public void continueGame()
	{
		this.watched = true;
		// Puts the character at an offset of (-1.3, -0.9) from the current platform and makes it
		// dynamic again so walkToBarrel can move it.
		base.transform.position = new Vector3(this.currentPlatform.position.x - 1.3f, this.currentPlatform.position.y - 0.9f, 0f);
		this.rig.isKinematic = false;
		GameObject.FindWithTag("Game").GetComponent<Game>().removeAdditionalScore();
		this.walkToBarrel();
	}

	/// <summary>
	/// Returns the character to a fixed spot, removes every tagged platform and resets the game.
	/// Clearing isInit keeps walkToBarrel from starting a walk until the next init.
	/// </summary>
	public void gameOver()
	{
		base.transform.position = new Vector3(-7.3f, -2.87f, 0f);
		this.rig.isKinematic = false;
		GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
		for (int i = 0; i < platforms.Length; i++)
		{
			platforms[i].GetComponent<Platform>().destroy();
		}
		this.menu.showMenu();
		GameObject.FindWithTag("Game").GetComponent<Game>().reset();
		this.isInit = false;
	}

	private void OnCollisionEnter2D(Collision2D coll)
	{
		// Contact counts only with a platform that is neither the start platform nor the one the
		// character left from.
		if (coll.gameObject.tag != "Platform" || coll.gameObject.GetComponent<Platform>().startPlatform || coll.gameObject.transform == this.currentPlatform)
		{
			return;
		}
		this.isFlying = false;
		// Zero horizontal speed at contact plays the edge sound. Otherwise the landing sound plays
		// and particles start on that platform.
		if (this.rig.velocity.x == 0f)
		{
			MasterAudio.PlaySoundAndForget("BackgroundEffects", 1f, 1f, 0f, "landing_fail_edge");
		}
		else
		{
			MasterAudio.PlaySoundAndForget("BackgroundEffects", 1f, 1f, 0f, "landing_win_grass");
			coll.gameObject.GetComponent<Platform>().setParticles(true, base.transform);
		}
		if (this.checking != null)
		{
			base.StopCoroutine(this.checking);
		}
		// Any earlier check is stopped, so only one checkMove chain runs, for the platform touched
		// most recently.
		this.checking = base.StartCoroutine(this.checkMove(coll.transform));
		if (this.isPropellering)
		{
			MasterAudio.StopAllOfSound("CharactersGeneral");
			base.GetComponent<Animator>().SetBool("flying", false);
			base.StartCoroutine(this.stopAnimation(false));
		}
		GameObject.FindWithTag("Game").GetComponent<Game>().enableRescueBtn(false, false);
	}

	/// <summary>
	/// Restarts itself once per frame until horizontal speed is exactly zero, then calls
	/// checkGrounded. Each new coroutine is stored in checking so it can still be stopped.
	/// </summary>
	private IEnumerator checkMove(Transform plat)
	{
		if (this.rig.velocity.x != 0f)
		{
			yield return new WaitForEndOfFrame();
			this.checking = base.StartCoroutine(this.checkMove(plat));
		}
		else
		{
			this.checkGrounded(plat);
		}
	}

	private void checkGrounded(Transform plat)
	{
		// The platform is accepted when its y exceeds the character's by less than 1.1 (e.g. 0
		// against -0.9 gives 0.9) and the body is not kinematic.
		if (plat != null && plat.position.y - base.transform.position.y < 1.1f && !this.rig.isKinematic)
		{
			this.possibleNextPlatform = plat;
		}
	}

	/// <summary>
	/// Clears flight state: gravity back to 1 after any propeller use, propeller flag off,
	/// trajectory hidden, particles on the current platform off.
	/// </summary>
	private void walkToBarrel()
	{
		MasterAudio.StopAllOfSound("BackgroundEffects");
		this.currentPlatform.gameObject.GetComponent<Platform>().setParticles(false, base.transform);
		this.rig.gravityScale = 1f;
		this.isPropellering = false;
		this.showTrajectory(false);
		if (this.isInit)
		{
			// The target is 0.535 right of the platform origin at the character's own height. The
			// sign of the x scale turns the sprite to face the walk.
			this.targetToWalk = new Vector3(this.currentPlatform.position.x + 0.535f, base.transform.position.y, 0f);
			if (base.transform.position.x < this.targetToWalk.x)
			{
				base.transform.localScale = new Vector3(1f, 1f, 1f);
				this.directionToWalk = new Vector2(1f, 0f);
			}
			else
			{
				base.transform.localScale = new Vector3(-1f, 1f, 1f);
				this.directionToWalk = new Vector2(-1f, 0f);
			}
			base.GetComponent<Animator>().SetBool("flying", false);
			base.GetComponent<Animator>().speed = 1f;
			this.isWalking = true;
			// The walking sound is chosen by a substring of the object name; a name that matches
			// none plays nothing.
			if (base.gameObject.name.Contains("Pug"))
			{
				MasterAudio.PlaySound("CharactersGeneral", 1f, 1f, 0f, "Pug_walking", false, false);
			}
			else if (base.gameObject.name.Contains("Brofist"))
			{
				MasterAudio.PlaySound("CharactersGeneral", 1f, 1f, 0f, "Brofist_walking", false, false);
			}
			else if (base.gameObject.name.Contains("Flappy"))
			{
				MasterAudio.PlaySound("CharactersGeneral", 1f, 1f, 0f, "FlappyClone_walking", false, false);
			}
			else if (base.gameObject.name.Contains("Lunatic"))
			{
				MasterAudio.PlaySound("CharactersGeneral", 1f, 1f, 0f, "LunaticDonkey_walking", false, false);
			}
			else if (base.gameObject.name.Contains("Duck"))
			{
				MasterAudio.PlaySound("CharactersGeneral", 1f, 1f, 0f, "Duck_walking", false, false);
			}
		}
	}

	public void showTrajectory(bool val)
	{
		base.GetComponent<TrajectoryPredictor>().enabled = val;
		base.GetComponent<TrajectoryPredictor>().show(val);
	}

	private void FixedUpdate()
	{
		if (this.isWalking)
		{
			// directionToWalk has length 1, so the walk covers 1 unit per second of physics time.
			this.rig.MovePosition(this.rig.position + this.directionToWalk * Time.fixedDeltaTime);
			// Coming within 0.25 units ends the walk. The body turns kinematic, tilts 45 degrees
			// and tweens in 0.1 s to an offset of (0.66, -0.2) from the platform, after which it
			// is ready to shoot.
			if (Vector3.Distance(this.targetToWalk, base.transform.position) < 0.25f)
			{
				this.isWalking = false;
				this.rig.MovePosition(this.rig.position);
				base.transform.localScale = new Vector3(1f, 1f, 1f);
				base.GetComponent<Animator>().SetBool("flying", true);
				base.transform.eulerAngles = new Vector3(0f, 0f, 45f);
				this.rig.isKinematic = true;
				DOVirtual.DelayedCall(0.05f, delegate()
				{
					MasterAudio.StopAllOfSound("CharactersGeneral");
				}, true);
				base.transform.DOMove(new Vector3(this.currentPlatform.position.x + 0.66f, this.currentPlatform.position.y - 0.2f, 0f), 0.1f, false).OnComplete(delegate()
				{
					this.onReadyToShoot();
				});
			}
		}
	}

	public void onReadyToShoot()
	{
		this.isReady = true;
		GameObject.FindWithTag("Game").GetComponent<Game>().enableTargetsBtn(true);
	}

	public bool canShoot()
	{
		return this.isReady;
	}

	public void usePropeller()
	{
		if (!this.isFlying)
		{
			return;
		}
		this.isPropellering = true;
		base.transform.eulerAngles = Vector3.zero;
		// Speed and gravity both drop to a fifth, e.g. velocity (5, -10) becomes (1, -2) and
		// gravity 1 becomes 0.2. walkToBarrel restores gravity after the next landing.
		this.rig.velocity = new Vector2(this.rig.velocity.x / 5f, this.rig.velocity.y / 5f);
		this.rig.gravityScale /= 5f;
		base.transform.GetChild(0).gameObject.SetActive(true);
		MasterAudio.PlaySoundAndForget("CharactersGeneral", 1f, 1f, 0f, "rescue hat");
	}

	/// <summary>
	/// Keeps the TrajectoryPredictor on the same speed that shoot will apply, so the shown arc
	/// matches the launch.
	/// </summary>
	public void updateVelocity(float val)
	{
		this.velocity = val;
		base.GetComponent<TrajectoryPredictor>().velocity = val;
	}

	public void shoot()
	{
		if (!this.isReady)
		{
			return;
		}
		MasterAudio.PlaySoundAndForget("Cannon", 1f, null, 0f, null);
		GameObject.FindWithTag("Game").GetComponent<Game>().enableTargetsBtn(false);
		GameObject.FindWithTag("Game").GetComponent<Game>().enableRescueBtn(true, false);
		this.currentPlatform.GetComponent<Platform>().shoot();
		this.isReady = false;
		this.isFlying = true;
		this.isWalking = false;
		this.rig.isKinematic = false;
		// Launches along the body's local right axis, e.g. at a 45-degree tilt a speed of 10 gives
		// about (7.07, 7.07).
		this.rig.velocity = base.transform.TransformDirection(Vector3.right * this.velocity);
		this.showTrajectory(false);
		// The shot sound is the name prefix before "(" plus "Shot", e.g. "Duck(Clone)" plays
		// "DuckShot".
		MasterAudio.PlaySoundAndForget(base.gameObject.name.Split(new string[]
		{
			"("
		}, System.StringSplitOptions.None)[0] + "Shot", 1f, null, 0f, null);
	}
}
