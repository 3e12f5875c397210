using System;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the example's scene with a prefs file of its own and reads what it printed.</summary>
public abstract class GameTest : IDisposable {
	readonly StringWriter output = new StringWriter();
	readonly string prefs = Path.GetTempFileName();
	protected GameScene scene;
	protected int seed = 3;

	protected GameTest() {
		PlayerPrefs.path = prefs;
		Console.SetOut(output);
	}

	public void Dispose() {
		Console.SetOut(new StreamWriter(Console.OpenStandardOutput()) { AutoFlush = true });
		File.Delete(prefs);
	}

	protected static double minutesNow => (DateTime.Now - new DateTime(2015, 1, 1)).TotalMinutes;

	/// <summary>Launches with these stored values; the wheel stays shut unless a test set DailyRewardTime.</summary>
	protected void launch(params (string key, int value)[] stored) {
		foreach (var (key, value) in stored) ObscuredPrefs.SetInt(key, value);
		if (ObscuredPrefs.GetDouble("DailyRewardTime") == 0) ObscuredPrefs.SetDouble("DailyRewardTime", minutesNow);
		scene = GameScene.load(seed);
		scene.wait(0.1f);
	}

	protected void run(params string[] commands) {
		foreach (string c in commands) scene.command(c);
	}

	/// <summary>What was printed since the last call.</summary>
	protected string printed() {
		string s = output.ToString();
		output.GetStringBuilder().Clear();
		return s;
	}

	protected string state(string key) => scene.state().Split(' ').First(w => w.StartsWith(key + "=")).Substring(key.Length + 1);

	protected GameObject player => scene.player;
	protected Rigidbody2D body => player.GetComponent<Rigidbody2D>();
	protected GameObject[] platforms => GameObject.FindGameObjectsWithTag("Platform");
	protected Transform[] ahead => platforms.Select(p => p.transform).Where(p => p.position.x > player.transform.position.x).OrderBy(p => p.position.x).ToArray();

	protected void play() {
		run("play");
		scene.wait(1.5f);
	}

	/// <summary>Charges just long enough for the centre of the character to pass through (x, y) on the way down, and fires.</summary>
	protected void shootTo(float x, float y) {
		Vector3 from = player.transform.position;
		x -= from.x;
		y -= from.y;
		float speed = MathF.Sqrt(9.81f * x * x / (x - y));
		run("press");
		scene.wait((speed - 5f) / 20f - 1f / 60f);
		run("release");
	}

	/// <summary>Lands on the platform's middle and waits until the character stands ready in its barrel.</summary>
	protected void land(Transform platform) {
		shootTo(platform.position.x - 0.25f, platform.position.y - 0.9f);
		for (int i = 0; i < 600 && !player.GetComponent<Character>().canShoot(); i++) scene.wait(1f / 60f);
	}

	protected void fall() {
		run("press", "release");
		scene.wait(3f);
	}

	protected void gameOver() {
		fall();
		if (state("popup") == "saveme") run("saveme-giveup");
		scene.wait(0.5f);
	}
}
