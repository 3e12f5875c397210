/*
 * Checks the edge cases behind each player action, using the same launch, command and wait helpers
 * as the job tests. It covers bonuses lost to falls, best scores, crate prices, out-of-stock buys,
 * blocked input, wheel odds and timing, ad counting, purchase callbacks and the theme cycle. The
 * asserts compare state words, printed console lines and stored prefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : GameTest {
	[Fact]
	public void aFallDropsAPendingBonus() {
		// Seed 7 gives a course where a shot 2.6 left and 2.5 below the second platform hits the
		// edge and fails.
		seed = 7;
		launch();
		play();
		Transform first = ahead[0], second = ahead[1];
		shootTo(second.position.x - 2.6f, second.position.y - 2.5f);
		scene.wait(3f);
		Assert.Contains("landing_fail_edge", printed());
		run("saveme-continue");
		scene.wait(3f);
		land(first);
		Assert.Equal("1", state("score"));
		// The score is 1, not 4, and no bonus line appears, so the failed skip did not carry its
		// three points into this landing.
		Assert.DoesNotContain("double platform jump", printed());
	}

	[Fact]
	public void bestKeepsTheHigherScore() {
		launch(("Best", 5));
		play();
		land(ahead[0]);
		gameOver();
		Assert.Equal("5", state("best"));
		// The stored 5 beats this run's 1, so both the best and the submitted score are 5.
		Assert.Contains("[leaderboard] submitted 5", printed());
		Assert.True(ahead[5].GetComponent<Platform>().tombStone.activeSelf);
	}

	[Fact]
	public void tooFewPiesShakeTheCrate() {
		launch(("PiePoints", 40));
		Transform crate = scene.crates["Target"].crate.transform;
		run("crate Target");
		scene.wait(0.1f);
		Assert.Contains("wooden crate_locked", printed());
		// 40 pies are too few for this crate, so it shakes instead of opening a popup. Within 0.5
		// s its angle returns to 0.
		Assert.NotEqual(0f, crate.localEulerAngles.z);
		scene.wait(0.5f);
		Assert.Equal(0f, crate.localEulerAngles.z, 3);
		Assert.Equal("none", state("popup"));
	}

	[Fact]
	public void theTargetCrateGivesFiftyTargets() {
		launch(("PiePoints", 60));
		run("crate Target", "unlock-buy", "switch");
		Assert.Equal(50, ObscuredPrefs.GetInt("Targets"));
		// 60 pies drop to 10, so this crate costs 50. It gives 50 targets, and switching keeps the
		// Pug because no character comes with it.
		Assert.Equal("10 Pug(Clone)", state("pies") + " " + state("character"));
	}

	[Fact]
	public void anOwnedCrateSelectsItsCharacter() {
		launch(("Brofist", 1), ("PiePoints", 5));
		var pages = scene.crates["Brofist"].transform.parent.GetComponent<RectTransform>();
		pages.anchoredPosition = new Vector2(-800f, 0f);
		run("crate Brofist");
		Assert.Equal("Select", scene.unlock.price.text);
		run("unlock-buy");
		// Selecting an owned crate spends no pies. It also scrolls the crate pages from −800 back
		// to zero within 0.4 s.
		scene.wait(0.4f);
		Assert.Equal("Brofist(Clone) 5", state("character") + " " + state("pies"));
		Assert.Equal(Vector2.zero, pages.anchoredPosition);
	}

	[Fact]
	public void theFreeCrateUnlocksAndOpensTheFacebookPage() {
		launch();
		run("crate ValriRo", "unlock-buy", "switch");
		Assert.Contains("[url] http://www.facebook.com/", printed());
		// The free crate leaves pies at 0, unlocks its character and opens the Facebook page.
		Assert.Equal("ValriRo(Clone) 0", state("character") + " " + state("pies"));
	}

	[Fact]
	public void withNoneLeftRescuesAndTargetsCostTenPiesForTen() {
		launch(("PiePoints", 25));
		play();
		run("rescue");
		Assert.Equal("unlock RESCUEBUY 10", state("popup") + " " + scene.unlock.item.text + " " + scene.unlock.price.text);
		run("unlock-buy", "target");
		Assert.Equal("TARGETBUY", scene.unlock.item.text);
		run("unlock-buy");
		// Starting from 25 pies, two 10-pie buys of 10 each leave 5.
		Assert.Equal("10 10 5", state("rescues") + " " + state("targets") + " " + state("pies"));
		ObscuredPrefs.SetInt("Rescues", 0);
		run("rescue", "unlock-buy");
		// With 5 pies, short of the 10 needed, the buy popup stays open and nothing is spent or
		// given.
		Assert.Equal("unlock 5 0", state("popup") + " " + state("pies") + " " + ObscuredPrefs.GetInt("Rescues"));
	}

	[Fact]
	public void theMenuRefusesItsButtonsWhileNotInteractable() {
		ObscuredPrefs.SetDouble("DailyRewardTime", 1);
		launch(("PiePoints", 300));
		run("crate Brofist", "unlock-buy");
		Assert.Contains("[tap] crateBrofist does not respond", printed());
		// While the wheel popup is open, menu taps are refused: pies stay 300 and the popup stays
		// on the wheel.
		Assert.Equal("300 wheel", state("pies") + " " + state("popup"));
		run("wheel-close");
		play();
		land(ahead[0]);
		run("press", "release", "play");
		Assert.Contains("[tap] playButton does not respond", printed());
		// During flight the play button is refused; the score stays 1 and the character is not
		// ready.
		Assert.Equal("1 False", state("score") + " " + state("ready"));
	}

	[Fact]
	public void aFingerOnAnOpenPopupDoesNotReachTheGame() {
		launch();
		play();
		run("rescue", "press", "release");
		// An open buy popup swallows press and release, so no cannon sound plays until the popup
		// is closed.
		Assert.DoesNotContain("Cannon", printed());
		run("unlock-close", "press", "release");
		Assert.Contains("[sound] Cannon", printed());
	}

	[Fact]
	public void aWaitWithoutSecondsPrintsTheUsage() {
		launch();
		printed();
		run("wait");
		Assert.StartsWith("usage: wait S", printed());
	}

	[Fact]
	public void eachWheelSectorPaysItsPies() {
		int[] pays = { 20, 25, 50, 30, 10, 15, 20, 25, 50, 200, 10, 15 };
		launch();
		var seen = new HashSet<int>();
		// Spins until every sector has paid at least once, giving up after 100 tries.
		for (int i = 0; i < 100 && seen.Count < 12; i++) {
			float before = scene.wheel.wheel.localEulerAngles.z;
			int pies = ObscuredPrefs.GetInt("PiePoints");
			scene.wheel.spin();
			scene.wait(5.05f);
			// Each of the 12 sectors spans 30 degrees. The turn is wrapped into 0–360, divided by
			// 30, rounded and taken modulo 12. For example, 10 degrees before and 280 after gives
			// −270, wrapped to 90, which is sector 3 and pays 30.
			int sector = (int)MathF.Round(((before - scene.wheel.wheel.localEulerAngles.z) % 360f + 360f) % 360f / 30f) % 12;
			Assert.Equal(pays[sector], ObscuredPrefs.GetInt("PiePoints") - pies);
			seen.Add(sector);
		}
		Assert.Equal(12, seen.Count);
	}

	[Fact]
	public void theWheelOpensAgainOnlyAfterADay() {
		ObscuredPrefs.SetDouble("DailyRewardTime", minutesNow - 1439);
		launch();
		Assert.Equal("none", state("popup"));
		// A day is 1440 minutes: 1439 minutes ago keeps the wheel shut, while 1441 opens it.
		ObscuredPrefs.SetDouble("DailyRewardTime", minutesNow - 1441);
		launch();
		Assert.Contains("wheel", state("popup"));
	}

	[Fact]
	public void noInterstitialWithNoAds() {
		launch(("HZI", 5), ("NoAds", 1));
		play();
		gameOver();
		Assert.DoesNotContain("[ad]", printed());
		// With NoAds set the game over shows no ad and leaves HZI at 5.
		Assert.Equal(5, PlayerPrefs.GetInt("HZI"));
	}

	[Fact]
	public void anInterstitialThatWasNotReadyIsTriedAtTheNextGameOver() {
		launch(("HZI", 5));
		play();
		fall();
		// The ad is shown directly before giving up. That game over then prints no ad and leaves
		// HZI at 5, so the next game over still counts as due and shows it.
		Heyzap.HZInterstitialAd.Show();
		printed();
		run("saveme-giveup");
		Assert.DoesNotContain("[ad]", printed());
		Assert.Equal(5, PlayerPrefs.GetInt("HZI"));
		play();
		gameOver();
		Assert.Contains("[ad] interstitial shown", printed());
	}

	[Fact]
	public void restoreWithNothingBoughtChangesNothing() {
		launch();
		printed();
		run("restore");
		scene.wait(0.1f);
		Assert.DoesNotContain("[dialog]", printed());
		Assert.Equal(0, ObscuredPrefs.GetInt("NoAds"));
		// A restore with nothing bought shows no dialog and leaves the first store button usable.
		Assert.True(scene.purchases[0].GetComponent<Button>().interactable);
	}

	[Fact]
	public void aPaidAnswerAddsThePiesAndRemovesTheAds() {
		launch();
		// The pie totals add up across the four products: 0, then +300, +500 and +2000.
		int[] pies = { 0, 300, 800, 2800 };
		string[] products = { PaymentManagerAndroid.NOADS_1, PaymentManagerAndroid.NOADS_2, PaymentManagerAndroid.NOADS_3, PaymentManagerAndroid.NOADS_4 };
		for (int i = 0; i < 4; i++) {
			AndroidInAppPurchaseManager.ActionProductPurchased(new BillingResult { isSuccess = true, purchase = new GooglePurchaseTemplate { SKU = products[i] } });
			Assert.Equal(pies[i].ToString(), state("pies"));
		}
		Assert.Equal(1, ObscuredPrefs.GetInt("NoAds"));
		// Every one of the first four store buttons ends disabled with empty price text.
		Assert.All(scene.purchases.Take(4), p => Assert.False(p.GetComponent<Button>().interactable || p.price.text != ""));
		Assert.Contains("[dialog] Success: The purchase was successful", printed());
	}

	[Fact]
	public void themesCycleThroughThree() {
		launch();
		ThemeObject[] objects = scene.game.bg.themeObjects;
		play();
		gameOver();
		play();
		gameOver();
		Assert.Equal("sky_desert", state("theme"));
		Assert.Equal(new Color32(223, 166, 89, 255), (Color32)objects[3].GetComponent<tk2dTiledSprite>().color);
		Assert.Equal(new Color32(205, 153, 103, 255), (Color32)objects[4].GetComponent<tk2dTiledSprite>().color);
		Assert.All(platforms, p => Assert.Equal(new Color32(255, 204, 0, 255), (Color32)p.GetComponent<Platform>().gras.color));
		Assert.Equal("-2.50 -3.50 dune", objects[1].transform.localPosition.y.ToString("0.00") + " " + objects[2].transform.localPosition.y.ToString("0.00") + " " + objects[2].GetComponent<SpriteRenderer>().sprite.name);
		float sun = objects[1].transform.localEulerAngles.z;
		scene.wait(1f);
		// In the desert theme the sun turns 30 degrees each second.
		Assert.Equal(30f, (objects[1].transform.localEulerAngles.z - sun + 360f) % 360f, 1);
		play();
		gameOver();
		Assert.Equal("sky_day", state("theme"));
		// The third game over returns to the day theme, with the sun reset to angle 0 at height
		// −3.19.
		Assert.Equal("0 -3.19", objects[1].transform.localEulerAngles.z + " " + objects[1].transform.localPosition.y.ToString("0.00"));
		Assert.Equal(new Color32(82, 173, 174, 255), (Color32)objects[3].GetComponent<tk2dTiledSprite>().color);
	}
}
