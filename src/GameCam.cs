using UnityEngine;

public class GameCam : MonoBehaviour {
	private Transform target;

	/// <summary>
	/// Sets the target.
	/// </summary>
	/// <param name="t">T.</param>
	public void setTarget(Transform t){
		target = t;
	}

	void Update(){
		if(target != null) {
			transform.position = new Vector3(target.position.x + 7.3f, 0f, -10f);
		}
	}
}
