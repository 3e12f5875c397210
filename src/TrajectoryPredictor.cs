using UnityEngine;

public class TrajectoryPredictor : MonoBehaviour {
	public float velocity;
	public int points = 30;
	public float timeStep = 0.05f;

	private LineRenderer line;
	private bool shown;

	void Awake(){
		line = GetComponent<LineRenderer>();
	}

	/// <summary>
	/// Shows or hides the predicted path.
	/// </summary>
	/// <param name="val">If set to <c>true</c> value.</param>
	public void show(bool val){
		shown = val;
		line.enabled = val;
	}

	void Update(){
		if(!shown){
			return;
		}

		// A shot leaves along the character's facing at the current speed and falls under its gravity.
		Vector2 start = transform.position;
		Vector2 speed = transform.right * velocity;
		Vector2 gravity = Physics2D.gravity * GetComponent<Rigidbody2D>().gravityScale;

		line.positionCount = points;
		for(int i = 0; i < points; i++) {
			float t = i * timeStep;
			line.SetPosition(i, start + speed * t + gravity * (0.5f * t * t));
		}
	}
}
