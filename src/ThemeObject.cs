/*
 * Applies a theme index 0 to 2 to a background piece, chosen by its flags: grass pieces get a
 * tint, tiled pieces a named tiled sprite, and the rest a sprite, height and rotation. Rotating
 * pieces in theme 2 sit at -2.5 and spin 30 degrees a second in Update; the others have their
 * rotation cleared and sit at -3.19, or -3.5 in theme 2.
 */
using UnityEngine;

public class ThemeObject : MonoBehaviour {
	public bool tiled;
	public bool rotating;
	public bool gras1;
	public bool gras2;
	public string[] tiledSprites;
	public Sprite[] objectSprites;

	private int theme;

	public void setTheme(int val){
		theme = val;

		// The grass flags take precedence over tiled.
		if(gras1 || gras2){
			setColor(val);
		}else if(tiled) {
			GetComponent<tk2dTiledSprite>().SetSprite(tiledSprites[val]);
		} else {
			if( theme == 2 && rotating){
				transform.localPosition = new Vector3(transform.localPosition.x, -2.5f, 0f);
			}else{
				transform.localEulerAngles = new Vector3(0f, 0f, 0f);
				if( theme != 2 ){
					transform.localPosition = new Vector3(transform.localPosition.x, -3.19f, 0f);
				}else{
					transform.localPosition = new Vector3(transform.localPosition.x, -3.5f, 0f);
				}
			}

			GetComponent<SpriteRenderer>().sprite = objectSprites[val];
		}
	}

	void setColor(int val){
		switch(val){
		case 0:
			if(gras1){
				GetComponent<tk2dTiledSprite>().color = new Color32(82, 173, 174, 255);
			}else if(gras2){
				GetComponent<tk2dTiledSprite>().color = new Color32(103, 153, 154, 255);
			}
			break;
		case 1:
			if(gras1){
				GetComponent<tk2dTiledSprite>().color = new Color32(170, 120, 171, 255);
			}else if(gras2){
				GetComponent<tk2dTiledSprite>().color = new Color32(152, 102, 153, 255);
			}
			break;
		case 2:
			if(gras1){
				GetComponent<tk2dTiledSprite>().color = new Color32(223, 166, 89, 255);
			}else if(gras2){
				GetComponent<tk2dTiledSprite>().color = new Color32(205, 153, 103, 255);
			}
			break;
		}
	}

	void Update(){
		if(rotating && theme == 2) {
			transform.Rotate(0f, 0f, 30f * Time.deltaTime, Space.Self);
		}
	}
}
