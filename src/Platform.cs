/*
 * A platform that grants a bonus when the camera passes it without a landing, recycles itself far
 * behind the camera, and keeps dirt particles under a target. Game creates platforms and sets
 * their sprite, colour and number; Update then calls back into Game for addScore and for one
 * replacement platform before destroying itself, so the number of platforms stays steady. The
 * start platform is excluded from both.
 */
using UnityEngine;

public class Platform : MonoBehaviour {
	
	private Transform cam;

	public SpriteRenderer barrel;
	public Sprite[] sprites;

	public Transform particles;
	public bool startPlatform;

	public SpriteRenderer gras;

	public GameObject tombStone;

	private bool wasLandedOn;
	private bool hasAddedPoints;

	private Transform dirtTarget;

	void Awake(){
		cam = GameObject.FindWithTag("GameCam").transform;
	}

	void Update(){
		if(!hasAddedPoints && !wasLandedOn){
			// Twelve units behind the camera with no landing, the bonus is granted once;
			// hasAddedPoints blocks repeats until resetAddedPoints.
			if(transform.position.x < cam.position.x - 12f && !startPlatform) {
				hasAddedPoints = true;

				GameObject.FindWithTag("Game").GetComponent<Game>().addScore();
			}
		}

		if(transform.position.x < cam.position.x - 50f && !startPlatform){
			GameObject.FindWithTag("Game").GetComponent<Game>().generateNewPlatform(1);

			Destroy(gameObject);
		}

		if(dirtTarget != null){
			particles.position = new Vector3(dirtTarget.position.x, dirtTarget.position.y - 0.3f, 0f);
			// The particles switch off once the target drops below -1.4 in local height.
			if(particles.localPosition.y < -1.4f){
				setParticles(false, null);
			}
		}
	}

	public void shoot(){
		barrel.GetComponentInChildren<Animator>().Play("pewShoot");
	}

	public void setParticles(bool val, Transform trans){
		particles.gameObject.SetActive(val);

		if(val) {
			dirtTarget = trans;
		} else {
			dirtTarget = null;
		}
	}

	/// <summary>
	/// Resets the added points.
	/// </summary>
	public void resetAddedPoints(){
		hasAddedPoints = false;
	}

	/// <summary>
	/// Sets the landed.
	/// </summary>
	public void setLanded(){
		wasLandedOn = true;
	}

	public void destroy(){
		if( !startPlatform ){
			Destroy(gameObject);
		}
	}

	public void setSprite(int val){
		barrel.sprite = sprites[val];
	}

	public void setNumber(int val){
		// Only the platform whose number equals the saved best shows the tombstone.
		if(CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetInt("Best") == val){
			tombStone.SetActive(true);
		}
	}

	public void setColor(int val){
		// Values other than 0, 1 and 2 leave the colours unchanged.
		switch(val){
		case 0:
			gras.color = new Color32(52, 204, 153, 255);
			particles.GetComponent<ParticleSystem>().startColor = new Color32(52, 204, 153, 255);
			break;
		case 1:
			gras.color = new Color32(204, 153, 254, 255);
			particles.GetComponent<ParticleSystem>().startColor = new Color32(204, 153, 254, 255);
			break;
		case 2:
			gras.color = new Color32(255, 204, 0, 255);
			particles.GetComponent<ParticleSystem>().startColor = new Color32(255, 204, 0, 255);
			break;
		}
	}
}
