/*
 * Shrinks the RectTransform to 0.8 scale and back, one second each way, forever.
 */
using DG.Tweening;
using UnityEngine;

public class Pulsating : MonoBehaviour
{
	// Use this for initialization
	void Start () {
        transform.GetComponent<RectTransform>().DOScale(0.8f, 1f).SetLoops(-1, LoopType.Yoyo);
    }
}
