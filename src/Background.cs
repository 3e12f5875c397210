/*
 * Applies one of three themes in turn to the theme objects, the tagged platforms and the game. It
 * starts with theme 0 at Start.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
	public ThemeObject[] themeObjects;

	public Game game;

	private int curTheme;

	private void Start()
	{
		this.setRandomTheme();
	}

	public void setRandomTheme()
	{
		for (int i = 0; i < this.themeObjects.Length; i++)
		{
			this.themeObjects[i].setTheme(this.curTheme);
		}
		GameObject[] platforms = GameObject.FindGameObjectsWithTag("Platform");
		for (int i = 0; i < platforms.Length; i++)
		{
			platforms[i].GetComponent<Platform>().setColor(this.curTheme);
		}
		this.game.setCurrentTheme(this.curTheme);
		// The counter advances after the theme is applied, so successive calls give 0, 1, 2, 0 and
		// so on.
		this.curTheme++;
		if (this.curTheme == 3)
		{
			this.curTheme = 0;
		}
	}
}
