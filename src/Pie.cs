/*
 * A collectible that, in Start, removes itself half the time or else moves to a random spot left
 * or right of centre; touching the character adds one to the saved PiePoints and its label.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;

public class Pie : MonoBehaviour {

	public float min, max;

	void Start(){
		int rand = Random.Range(0, 2);
		if(rand == 0){
			int side = Random.Range(0, 2);
			if(side == 0) {
				// With min -3 the x lands between -1 + -2 = -3 and -1; the right side mirrors this
				// with max.
				min++;
				transform.localPosition = new Vector3(-1 + Random.Range(min, 0f), transform.localPosition.y, 0f);
			} else {
				max--;
				transform.localPosition = new Vector3(1 + Random.Range(0f, max), transform.localPosition.y, 0f);
			}
		}else{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter2D(Collider2D coll){
		if(coll.gameObject.tag == "Character") {
			int pies = ObscuredPrefs.GetInt("PiePoints") + 1;
			ObscuredPrefs.SetInt("PiePoints", pies);

			GameObject.FindWithTag("PiePoints").GetComponent<TextMeshProUGUI>().text = pies.ToString();

			DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Interface", 1f, 1f, 0f, "pie collect");

			Destroy(gameObject);
		}
	}
}
