/*
 * Each test drives the example scene the way a player would, through GameTest's helpers. It stores
 * ObscuredPrefs values, loads the scene with a seed, sends text commands and advances simulated
 * time with scene.wait. It then checks the state words, the console lines taken by printed(),
 * component fields and stored prefs. printed() empties the captured output, so a test that calls
 * it only to discard text makes the next check see just what came after.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, driven as a player drives the example.</summary>
public class JobTests : GameTest {
	[Fact]
	public void launchLaysOutTheCourseAndLoadsTheStore() {
		// The value is stored before GameScene.load rather than through launch, so the store and
		// pie count can be read on the very first frame.
		ObscuredPrefs.SetInt("PiePoints", 7);
		scene = GameScene.load(3);
		// Before any wait the price still reads "Loading". It switches to the formatted price only
		// after the 0.1 s wait, so the store answers during the first simulated frames.
		Assert.Equal("Loading", scene.purchases[0].price.text);
		scene.wait(0.1f);
		// Nothing stored "Pug" before the load, so the launch itself records the default character
		// as owned.
		Assert.Equal(1, ObscuredPrefs.GetInt("Pug"));
		Assert.Equal("-7.30 -2.87", state("x") + " " + state("y"));
		Assert.Equal(9, platforms.Length);
		Assert.All(platforms, p => Assert.Equal("PugBarrel", p.GetComponent<Platform>().barrel.sprite.name));
		// Color is cast to Color32 so the check compares whole bytes rather than floats.
		Assert.All(platforms, p => Assert.Equal(new Color32(52, 204, 153, 255), (Color32)p.GetComponent<Platform>().gras.color));
		Assert.False(scene.ingame.score.gameObject.activeSelf);
		Assert.Equal("7", state("pies"));
		Assert.Equal("0,99 €", scene.purchases[0].price.text);
		Assert.Equal("<#65A266FF>Best </color>9,99 €<#65A266FF> Deal!</color>", scene.purchases[3].price.text);
		Assert.Contains("[leaderboard] signed in", printed());
		Assert.True(Heyzap.HZIncentivizedAd.IsAvailable() && Heyzap.HZInterstitialAd.IsAvailable());
	}

	[Fact]
	public void playFadesTheMenuAndReadiesTheCharacter() {
		launch();
		run("play");
		// These checks run straight after "play", before any wait. The target button exists at
		// once but only becomes interactable once the 1.5 s fade has finished.
		Assert.True(scene.game.instruction1.activeSelf && scene.ingame.rescueBtn.activeSelf && scene.ingame.targetBtn.activeSelf);
		Assert.False(scene.ingame.targetBtn.GetComponent<Button>().interactable);
		Assert.Equal("0 Best: 0", state("score") + " " + scene.ingame.best.text);
		scene.wait(1.5f);
		Assert.Equal("hidden True", state("menu") + " " + state("ready"));
		Assert.Equal(45f, player.transform.eulerAngles.z, 3);
		Assert.True(scene.ingame.targetBtn.GetComponent<Button>().interactable);
		// The camera keeps 7.3 units ahead of the character, both here at the start and after a
		// landing further down.
		Assert.Equal(player.transform.position.x + 7.3f, scene.game.cam.transform.position.x, 3);
	}

	[Fact]
	public void aChargedShotLandsOnTheNextPlatform() {
		launch();
		play();
		Transform next = ahead[0];
		run("press");
		// One frame short of 0.5 s the meter is full. Another 0.5 s brings it back to empty, so
		// the charge rises and falls instead of holding at the top.
		scene.wait(0.5f - 1f / 60f);
		Assert.Equal(1f, scene.ingame.progress.fillAmount, 1);
		scene.wait(0.5f);
		Assert.Equal(0f, scene.ingame.progress.fillAmount, 1);
		run("release");
		Assert.InRange(body.velocity.x, 3f, 4f);
		// Equal x and y velocity at 0 decimals means the shot leaves at 45 degrees, matching the
		// 45-degree rest angle checked in the play test.
		Assert.Equal(body.velocity.x, body.velocity.y, 0);
		scene.wait(3f);
		// The weak shot falls short and the save-me popup opens. Continuing respawns the
		// character, so land can then reach the same platform for the first point.
		run("saveme-continue");
		scene.wait(3f);
		land(next);
		scene.wait(0.1f);
		Assert.Equal("1", state("score"));
		Assert.Contains("landing_win_grass", printed());
		// land aims 0.25 left of the platform centre, yet the character settles 0.66 right of it,
		// in the barrel.
		Assert.Equal(next.position.x + 0.66f, player.transform.position.x, 2);
		Assert.Equal(player.transform.position.x + 7.3f, scene.game.cam.transform.position.x, 3);
	}

	[Fact]
	public void aSkippedPlatformAddsThreeToTheNextLanding() {
		launch();
		play();
		land(ahead[1]);
		// Landing two platforms ahead scores 4: one for the landing and three for the platform
		// passed over.
		Assert.Equal("4", state("score"));
		Assert.Contains("double platform jump", printed());
	}

	[Fact]
	public void saveMeRespawnsOnceARun() {
		launch();
		play();
		fall();
		Assert.Equal("saveme", state("popup"));
		run("saveme-continue");
		scene.wait(3f);
		Assert.Contains("[ad] rewarded video shown", printed());
		// After the rewarded video the character is back at x -6.34 and ready to shoot, with no
		// popup open.
		Assert.Equal("none -6.34 True", state("popup") + " " + state("x") + " " + state("ready"));
		fall();
		// The second fall in the same run skips the popup and goes straight to the menu.
		Assert.Equal("none shown", state("popup") + " " + state("menu"));
	}

	[Fact]
	public void gameOverRecordsBestAndRebuildsTheCourse() {
		launch();
		play();
		land(ahead[0]);
		GameObject[] before = platforms;
		// Discards the output of the landing so the leaderboard check below sees only the game
		// over.
		printed();
		gameOver();
		Assert.Equal("shown 1", state("menu") + " " + state("best"));
		Assert.Contains("[leaderboard] submitted 1", printed());
		Assert.Equal(9, platforms.Length);
		// Platforms are compared by reference, so exactly one object of the old course survives
		// the rebuild and the other eight are new.
		Assert.Single(platforms.Intersect(before));
		Assert.Equal("sky_dusk", state("theme"));
		// The tombstone sits on ahead[best]. Here best is 1, so ahead[1] has it and ahead[2] does
		// not; RuleTests shows ahead[5] for a best of 5.
		Assert.True(ahead[1].GetComponent<Platform>().tombStone.activeSelf);
		Assert.False(ahead[2].GetComponent<Platform>().tombStone.activeSelf);
	}

	[Fact]
	public void platformsFarBehindMakeWayForNewOnes() {
		launch();
		play();
		GameObject first = ahead[0].gameObject;
		float last = platforms.Max(p => p.transform.position.x);
		// A destroyed GameObject compares equal to null under Unity's overloaded ==, so the loop
		// ends once the first platform has been recycled. The count stays 9 after every landing.
		while (first != null) {
			land(ahead[0]);
			Assert.Equal(9, platforms.Length);
		}
		Assert.True(platforms.Max(p => p.transform.position.x) > last);
	}

	[Fact]
	public void aRescueSlowsTheFlight() {
		launch(("Rescues", 2));
		play();
		run("rescue");
		// A rescue asked for before any shot leaves the count at 2. Only the second request,
		// during flight, spends one.
		Assert.Equal("2", state("rescues"));
		run("press");
		scene.wait(0.3f);
		run("release");
		scene.wait(0.2f);
		float vx = body.velocity.x;
		run("rescue");
		// In flight a rescue divides the horizontal speed by 5, sets gravity scale to 0.2 and
		// turns on the character's first child.
		Assert.Equal(vx / 5f, body.velocity.x, 3);
		Assert.Equal(0.2f, body.gravityScale, 3);
		Assert.True(player.transform.GetChild(0).gameObject.activeSelf);
		Assert.Equal("1", state("rescues"));
	}

	[Fact]
	public void aTargetShowsThePathOfTheNextCharge() {
		launch(("Targets", 2));
		play();
		run("target", "press");
		scene.wait(0.2f);
		var line = player.GetComponent<LineRenderer>();
		Vector3 from = line.GetPosition(0), at = line.GetPosition(10);
		// Point 10 of the line is treated as 0.5 s into the flight, so the points are 0.05 s
		// apart. The horizontal distance over 0.5 gives the horizontal speed.
		float speed = (at.x - from.x) / 0.5f;
		Assert.True(line.enabled);
		Assert.Equal(player.transform.position, from);
		// For a 45-degree shot each component is velocity·√0.5; for a velocity of 10 that is about
		// 7.07, within 0.3.
		Assert.Equal(player.GetComponent<TrajectoryPredictor>().velocity * MathF.Sqrt(0.5f), speed, 0.3f);
		// 0.125 is ½·0.5², so this is y = y0 + v·t − ½·g·t² at t = 0.5, using the horizontal speed
		// as the vertical one at 45 degrees.
		Assert.Equal(from.y + speed * 0.5f - 9.81f * 0.125f, at.y, 3);
		Assert.Equal("1", state("targets"));
		run("release");
		Assert.False(line.enabled);
	}

	[Fact]
	public void switchingReplacesTheCharacterAndTheBarrels() {
		launch(("Duck", 1));
		run("switch");
		Assert.Equal("Duck(Clone)", state("character"));
		Assert.All(platforms, p => Assert.Equal("DuckBarrel", p.GetComponent<Platform>().barrel.sprite.name));
	}

	[Fact]
	public void aCrateUnlocksItsCharacterForItsPrice() {
		launch(("PiePoints", 120));
		run("crate Duck");
		// With 120 pies the Duck crate offers an unlock for 100. Buying leaves 20 pies and hides
		// the crate's pie and chain.
		Assert.Equal("unlock DUCK 100", state("popup") + " " + scene.unlock.item.text + " " + scene.unlock.price.text);
		run("unlock-buy");
		Assert.Equal("none 20", state("popup") + " " + state("pies"));
		Assert.Equal(1, ObscuredPrefs.GetInt("Duck"));
		Assert.False(scene.crates["Duck"].pie.activeSelf || scene.crates["Duck"].chain.activeSelf);
		run("switch");
		Assert.Equal("Duck(Clone)", state("character"));
	}

	[Fact]
	public void theDailyWheelPaysOnceAndAgainForAVideo() {
		// A stored time of one minute past the epoch is far older than a day, so this launch opens
		// the wheel; launch leaves a non-zero value untouched.
		ObscuredPrefs.SetDouble("DailyRewardTime", 1);
		launch();
		Assert.Equal("wheel", state("popup"));
		run("spin");
		scene.wait(5.1f);
		int pies = int.Parse(state("pies"));
		// The smallest wheel sector pays 10, so any spin gives at least that much.
		Assert.True(pies >= 10);
		Assert.InRange(minutesNow - ObscuredPrefs.GetDouble("DailyRewardTime"), 0, 1);
		run("video");
		scene.wait(0.2f);
		// Watching the video pays the spin's winnings a second time, doubling the pies gained.
		Assert.Equal(2 * pies, int.Parse(state("pies")));
		run("wheel-close");
		Assert.Equal("none", state("popup"));
		Assert.True(scene.menu.interactable);
	}

	[Fact]
	public void flyingThroughAPieCollectsIt() {
		launch();
		play();
		run("press", "release");
		Pie pie = platforms.Select(p => p.GetComponentInChildren<Pie>()).First(p => p != null);
		// The pie is placed 0.2 right of the flying character so that the next physics frames
		// bring them together.
		pie.transform.position = player.transform.position + new Vector3(0.2f, 0f, 0f);
		scene.wait(0.1f);
		Assert.Equal("1", state("pies"));
		Assert.Equal(1, ObscuredPrefs.GetInt("PiePoints"));
		// Unity's overloaded == makes a destroyed pie equal null, which shows the pie was removed
		// on pickup.
		Assert.True(pie == null);
	}

	[Fact]
	public void theLeaderboardSignsInThenShows() {
		ObscuredPrefs.SetDouble("DailyRewardTime", minutesNow);
		scene = GameScene.load(3);
		// Best is written after the load, so the value submitted on sign-in is read when the
		// button is tapped.
		ObscuredPrefs.SetInt("Best", 4);
		run("leaderboard");
		scene.wait(0.1f);
		// Only the text before "submitted 4" is searched, so signing in must be printed before the
		// submission.
		Assert.Contains("[leaderboard] signed in", printed().Split("[leaderboard] submitted 4")[0]);
		run("leaderboard");
		Assert.Contains("[leaderboard] shown", printed());
	}

	[Fact]
	public void aPurchaseIsAnsweredUnpaid() {
		launch();
		run("buy 2");
		scene.wait(0.1f);
		Assert.Contains("[dialog] Fail: Purchase failed, please try again", printed());
		// A failed purchase leaves both PiePoints and NoAds at 0, so the sum is 0.
		Assert.Equal(0, ObscuredPrefs.GetInt("PiePoints") + ObscuredPrefs.GetInt("NoAds"));
	}

	[Fact]
	public void everySixthGameOverShowsAnInterstitial() {
		// A stored count of 5 makes this game over the sixth. The interstitial mutes the music
		// while it shows and then resets the count to 0.
		launch(("HZI", 5));
		play();
		gameOver();
		string shown = printed();
		Assert.Contains("[ad] interstitial shown", shown);
		Assert.Contains("[mute] Music", shown);
		Assert.Contains("[unmute] Music", shown);
		Assert.Equal(0, PlayerPrefs.GetInt("HZI"));
	}

	[Fact]
	public void eachGameOverMovesToTheNextTheme() {
		launch();
		ThemeObject[] objects = scene.game.bg.themeObjects;
		Assert.Equal(new Color32(82, 173, 174, 255), (Color32)objects[3].GetComponent<tk2dTiledSprite>().color);
		play();
		gameOver();
		Assert.Equal("sky_dusk", state("theme"));
		// After one game over the day theme gives way to dusk, which recolours the sky sprite, the
		// hill sprite and every platform's grass.
		Assert.Equal(new Color32(152, 102, 153, 255), (Color32)objects[4].GetComponent<tk2dTiledSprite>().color);
		Assert.Equal("hill_dusk", objects[2].GetComponent<SpriteRenderer>().sprite.name);
		Assert.All(platforms, p => Assert.Equal(new Color32(204, 153, 254, 255), (Color32)p.GetComponent<Platform>().gras.color));
	}

	[Fact]
	public void cloudsPlaneButtonAndCratesMove() {
		launch();
		scene.clouds[0].transform.position = new Vector3(-12.99f, 3f, 0f);
		scene.wait(0.5f);
		// A cloud placed just inside the left edge at −12.99 wraps to the right side, between 12.7
		// and 13, within half a second.
		Assert.InRange(scene.clouds[0].transform.position.x, 12.7f, 13f);
		Assert.True(scene.playButton.transform.localScale.x < 1f);
		// The play button pulses below full scale and the crate bobs downward on its anchor, both
		// while the menu idles.
		Assert.InRange(scene.crates["Duck"].GetComponent<RectTransform>().anchoredPosition.y, -30f, -0.1f);
		scene.wait(90f);
		Assert.Contains("[sound] Airplane", printed());
		// By 90 s the airplane has been sent off and is still short of x 80; after 20 s more it
		// rests exactly at 80.
		Assert.True(scene.airplane.transform.position.x < 80f);
		scene.wait(20f);
		Assert.Equal(80f, scene.airplane.transform.position.x);
	}

	[Fact]
	public void theMascotChangesMood() {
		launch();
		Illuminati mascot = scene.illuminati;
		run("illuminati sad");
		Assert.True(mascot.tear.activeSelf && mascot.money.activeSelf && !mascot.heart.activeSelf);
		Assert.Equal(-1f, mascot.mouth.localScale.y);
		Assert.Contains("[sound] IlluminatiCrying", printed());
		run("illuminati happy");
		Assert.True(mascot.eye.GetBool("happy") && mascot.heart.activeSelf && !mascot.texts[1].activeSelf);
		Assert.Contains("illuminati_happy_heartbeat", printed());
		run("illuminati reset");
		Assert.Contains("[fade] IlluminatiWhistle", printed());
		scene.wait(6f);
		// Six seconds after the reset, no further whistle is printed.
		Assert.DoesNotContain("IlluminatiWhistle", printed());
		run("illuminati happy", "illuminati reset", "illuminati happy");
		scene.wait(5f);
		// Splitting on the marker gives one more piece than the number of matches, so this counts
		// exactly three whistles in the five seconds after the happy, reset, happy sequence.
		Assert.Equal(3, printed().Split("[sound] IlluminatiWhistle").Length - 1);
	}

	[Fact]
	public void thePromoOpensFromTheSecondLaunch() {
		launch();
		Assert.Equal("none", state("popup"));
		// The prefs file stays the same for the whole test, so each launch here counts as one more
		// launch: the first shows no promo, the second shows it.
		launch();
		Assert.Equal("promo", state("popup"));
		run("promo-open");
		Assert.Contains("[url] market://details?id=com.example.promoone", printed());
		Assert.Equal("none", state("popup"));
		launch();
		// The third launch shows the second promo in place of the first.
		Assert.True(scene.promo.promo2.activeSelf && !scene.promo.promo1.activeSelf);
		run("promo-close");
		Assert.Equal("none", state("popup"));
	}

	[Fact]
	public void facebookOpensTheAppWhenInstalled() {
		launch();
		printed();
		run("facebook", "install com.facebook.katana", "facebook");
		// The first tap opens the page's web address. Once the app's package is reported
		// installed, the second tap opens the app link instead. Carriage returns are stripped so
		// the check holds whatever the platform's line endings are.
		Assert.Equal("[url] http://www.facebook.com/100000000000001\n[url] fb://page/100000000000001\n", printed().Replace("\r", ""));
	}

	[Fact]
	public void screenPlacementPutsAnObjectAtEachScreenPosition() {
		launch();
		float[] xs = { 100f, 1060f, 1820f }, ys = { 1030f, 490f, 50f };
		for (int i = 0; i < 9; i++) {
			scene.logo.transform.ScreenPlacement((ScreenPosition)i, new Vector2(100f, 50f), Camera.main);
			Vector3 at = Camera.main.WorldToScreenPoint(scene.logo.transform.position);
			// i % 3 picks the column and i / 3 the row. For example i = 5 gives column 2 and row
			// 1, which must land at screen (1820, 490) with world z rounded to 0.
			Assert.Equal(xs[i % 3] + " " + ys[i / 3] + " 0", Math.Round(at.x) + " " + Math.Round(at.y) + " " + Math.Round(scene.logo.transform.position.z));
		}
	}

	[Fact]
	public void theLogoTakesItsShareOfTheScreenWidth() {
		launch();
		Assert.Equal(0.4f * Screen.width, PreviewScreenUtil.getObjectBounds(scene.logo).width, 1);
		var scaler = scene.logo.GetComponent<XScaleModifayer>();
		scaler.scaleDownOnly = true;
		scaler.XMaxSize = 60f;
		scene.wait(0.1f);
		// With scaleDownOnly set, a cap of 60 leaves the logo at 0.4 of the screen width. A cap of
		// 20 shrinks it to 0.2.
		Assert.Equal(0.4f * Screen.width, PreviewScreenUtil.getObjectBounds(scene.logo).width, 1);
		scaler.XMaxSize = 20f;
		scene.wait(0.1f);
		Assert.Equal(0.2f * Screen.width, PreviewScreenUtil.getObjectBounds(scene.logo).width, 1);
	}
}
