/*
 * Drifts a cloud left at a random 0.3 to 0.5 units per second and wraps it from x -13 back to x
 * 13.
 */
using UnityEngine;

public class Cloud : MonoBehaviour
{
	private float speed;

	private void Start()
	{
		this.speed = Random.Range(0.3f, 0.5f);
	}

	private void Update()
	{
		base.transform.Translate(Vector3.left * this.speed * Time.deltaTime);
		if (base.transform.position.x < -13f)
		{
			base.transform.position = new Vector3(13f, base.transform.position.y, 0f);
		}
	}
}
