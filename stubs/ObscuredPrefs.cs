// Stand-ins for the Anti-Cheat prefs (plain, no encryption), the TextMeshPro UI text
// and the 2D Toolkit tiled sprite.
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes {
	public static class ObscuredPrefs {
		public static int GetInt(string key, int defaultValue = 0) => PlayerPrefs.GetInt(key, defaultValue);
		public static void SetInt(string key, int value) => PlayerPrefs.SetInt(key, value);
		public static double GetDouble(string key, double defaultValue = 0) =>
			double.TryParse(PlayerPrefs.GetString(key, ""), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : defaultValue;
		public static void SetDouble(string key, double value) => PlayerPrefs.SetString(key, value.ToString("R", CultureInfo.InvariantCulture));
	}
}

namespace TMPro {
	public class TextMeshProUGUI : Behaviour { public string text = ""; }
}

public class tk2dTiledSprite : Behaviour {
	public Color color;
	public string spriteName;
	public void SetSprite(string name) => spriteName = name;
}
