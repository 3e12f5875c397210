/*
 * Scales an object so its measured bounds width matches XMaxSize percent of the screen width. It
 * runs once in Awake and again on every physics step unless calulateStartOnly is set.
 */
using UnityEngine;

public class XScaleModifayer : MonoBehaviour {

    public float XMaxSize = 10.0f;
    public bool scaleDownOnly;
    public bool calulateStartOnly;

	void Awake () {
        Calculate();

    }
        void FixedUpdate()
    {
        if(calulateStartOnly == false)
            Calculate();
    }
    public void Calculate()
    {
        Rect r = PreviewScreenUtil.getObjectBounds(this.gameObject);
        // E.g. a 1080-wide screen with XMaxSize 10 gives a goal of 108. With scaleDownOnly,
        // narrower objects are left as they are.
        float sX = (float)Screen.width / 100 * XMaxSize;
        if (r.width < sX && scaleDownOnly == true)
            return;

        float scaleKoef = sX / r.width;
        transform.localScale = transform.localScale * scaleKoef;
    }
   
}
