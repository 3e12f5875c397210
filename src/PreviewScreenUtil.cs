using UnityEngine;

public static class PreviewScreenUtil {
	/// <summary>
	/// Gets the object's renderer bounds in screen pixels, through the main camera.
	/// </summary>
	/// <param name="go">Object.</param>
	public static Rect getObjectBounds(GameObject go){
		Bounds bounds = go.GetComponent<SpriteRenderer>().bounds;
		Vector3 min = Camera.main.WorldToScreenPoint(bounds.min);
		Vector3 max = Camera.main.WorldToScreenPoint(bounds.max);
		return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
	}
}
