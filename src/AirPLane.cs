/*
 * Flies the airplane across the scene at random intervals. Each flight starts 30 to 90 seconds
 * after the last one ends, ignoring time scale. The flight plays the Airplane sound and moves the
 * plane left.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;

public class AirPLane : MonoBehaviour
{
	[SerializeField]
	private bool started;

	private void Start()
	{
		DOVirtual.DelayedCall(Random.Range(30f, 90f), this.startFly, true);
	}

	private void startFly()
	{
		MasterAudio.StopAllOfSound("Airplane");
		this.started = true;
		MasterAudio.PlaySoundAndForget("Airplane", 1f, null, 0f, null);
	}

	private void Update()
	{
		if (!this.started)
		{
			return;
		}
		// At 5 units per second, a pass from x 80 to x -20 covers 100 units and takes about 20
		// seconds.
		base.transform.Translate(Vector3.left * 5f * Time.deltaTime);
		if (base.transform.position.x < -20f)
		{
			base.transform.position = new Vector3(80f, base.transform.position.y, 0f);
			this.started = false;
			DOVirtual.DelayedCall(Random.Range(30f, 90f), this.startFly, true);
		}
	}
}
