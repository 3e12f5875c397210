/*
 * Builds the whole game scene in code and then drives it with typed commands that act as a
 * player's finger. load resets the engine, optionally seeds Random, builds every object and wires
 * the components to each other, and only then calls Engine.load and runs one frame. command splits
 * a line into a verb and an argument. A press or release goes to Input. A button command goes
 * through tap, which calls the handler only when the target would accept a real touch. Most
 * commands then advance exactly one frame. state reads the HUD texts, saved prefs, the player's
 * position and the nearest platforms into one line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The game's scene, built in code as the editor would have wired it, and the commands that stand
/// for a player's finger and the scene's buttons.
/// </summary>
public class GameScene {
	/// <summary>
	/// Paired with cratePrices by index: build gives crateNames[i] the price cratePrices[i], so
	/// both arrays must keep the same length and order; for example "Target" costs 50 and "ValriRo"
	/// costs 0.
	/// </summary>
	static readonly string[] crateNames = { "Duck", "Brofist", "PugLife", "ValriRo", "Target", "FlappyClone", "NewPug" };
	static readonly int[] cratePrices = { 100, 200, 300, 0, 50, 150, 250 };
	/// <summary>
	/// The order sets both game.possibleCharacters and each platform's barrel sprites (name +
	/// "Barrel"), so index 0, "Pug", supplies the barrel sprite every platform shows first.
	/// </summary>
	static readonly string[] characterNames = { "Pug", "Duck", "Brofist", "PugLife", "ValriRo", "FlappyClone", "NewPug", "LunaticDonkey" };

	public Game game;
	public IngameInterface ingame;
	public TextMeshProUGUI pies;
	public CanvasGroup menu;
	public Dictionary<string, BoxUnlock> crates = new Dictionary<string, BoxUnlock>();
	/// <summary>
	/// Five buttons: build casts each index to Purchase.Products, "buy 1" to "buy 4" use indexes 0
	/// to 3, and "restore" uses index 4.
	/// </summary>
	public Purchase[] purchases = new Purchase[5];
	public SavemePopup saveme;
	public UnlockPopup unlock;
	public DailyRewardPopup wheel;
	public Promo promo;
	public Illuminati illuminati;
	public tk2dTiledSprite tiles;
	public GameObject playButton, airplane, logo;
	public GameObject[] clouds;

	/// <summary>Starts from a clean engine, builds and loads the scene, and runs its first frame.</summary>
	public static GameScene load(int? seed = null) {
		Engine.reset();
		PaymentManagerAndroid.setCanInit();
		// Without a seed, this call leaves Random's state as it is.
		if (seed != null) UnityEngine.Random.InitState(seed.Value);
		var scene = new GameScene();
		scene.build();
		// Every object and reference is already in place when Engine.load runs, and the first
		// frame follows it.
		Engine.load();
		Engine.frame();
		return scene;
	}

	static GameObject add(string name, Transform parent, params Type[] types) {
		var g = new GameObject(name, types);
		// A null parent leaves the object at the scene root.
		g.transform.parent = parent;
		return g;
	}

	static T add<T>(string name, Transform parent, bool active = true) where T : Component {
		GameObject g = add(name, parent, typeof(T));
		// Set active or inactive before the component is fetched; GetComponent still finds
		// components on an inactive object.
		g.SetActive(active);
		return g.GetComponent<T>();
	}

	static Sprite[] sprites(params string[] names) => names.Select(n => new Sprite(n)).ToArray();

	/// <summary>A platform: its solid top lies 1.4 below its origin, from x - 2 to x + 1.5, down past y -8.</summary>
	static Platform platform(string name, bool start, Vector3 at) {
		GameObject g = add(name, null, typeof(Platform), typeof(BoxCollider2D));
		g.tag = "Platform";
		g.transform.position = at;
		var box = g.GetComponent<BoxCollider2D>();
		// With the box centred at (-0.25, -6.4) and 3.5 by 10 in size, the top is -6.4 + 5 = -1.4
		// and the bottom is -11.4. The left edge is -0.25 - 1.75 = -2 and the right edge is 1.5.
		box.offset = new Vector2(-0.25f, -6.4f);
		box.size = new Vector2(3.5f, 10f);
		var p = g.GetComponent<Platform>();
		p.startPlatform = start;
		p.barrel = add("barrel", g.transform, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
		p.barrel.transform.localPosition = new Vector3(0.66f, -0.2f, 0f);
		p.sprites = sprites(characterNames.Select(n => n + "Barrel").ToArray());
		p.barrel.sprite = p.sprites[0];
		p.particles = add<ParticleSystem>("particles", g.transform, false).transform;
		p.gras = add<SpriteRenderer>("gras", g.transform);
		p.tombStone = add("tombStone", g.transform);
		p.tombStone.SetActive(false);
		// The start platform gets no pie. Every other platform gets a trigger collider 1 wide and
		// 2 tall.
		if (!start) {
			GameObject pie = add("pie", g.transform, typeof(Pie), typeof(BoxCollider2D));
			pie.GetComponent<BoxCollider2D>().isTrigger = true;
			pie.GetComponent<BoxCollider2D>().size = new Vector2(1f, 2f);
			pie.GetComponent<Pie>().min = -2f;
			pie.GetComponent<Pie>().max = 2f;
		}
		return p;
	}

	static GameObject character(string name) {
		// The character is made a template and tagged. Its propeller child, trajectory predictor
		// and line renderer start off.
		GameObject g = Engine.template(add(name, null, typeof(Character), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Animator), typeof(TrajectoryPredictor), typeof(LineRenderer)));
		g.tag = "Character";
		add("propeller", g.transform).SetActive(false);
		g.GetComponent<TrajectoryPredictor>().enabled = false;
		g.GetComponent<LineRenderer>().enabled = false;
		return g;
	}

	static TextMeshProUGUI text(string name, Transform parent, string value = "") {
		var t = add<TextMeshProUGUI>(name, parent);
		t.text = value;
		return t;
	}

	static GameObject button(string name, Transform parent) {
		GameObject g = add(name, parent, typeof(RectTransform), typeof(Button));
		// Child order matters: icon is child 0 and label is child 1. build and state both read a
		// button's text as GetChild(1).
		add("icon", g.transform);
		text("label", g.transform);
		return g;
	}

	void build() {
		// The store stub's price map is filled before Engine.load, so a later
		// retrieveProducDetails finds a price for each of these SKUs.
		AndroidInAppPurchaseManager.storePrices[PaymentManagerAndroid.NOADS_1] = "0,99 €";
		AndroidInAppPurchaseManager.storePrices[PaymentManagerAndroid.NOADS_2] = "1,99 €";
		AndroidInAppPurchaseManager.storePrices[PaymentManagerAndroid.NOADS_3] = "2,99 €";
		AndroidInAppPurchaseManager.storePrices[PaymentManagerAndroid.NOADS_4] = "9,99 €";
		add("EventSystem", null, typeof(EventSystem));

		GameObject rig = add("GameCam", null, typeof(GameCam));
		rig.tag = "GameCam";
		rig.transform.position = new Vector3(0f, 0f, -10f);
		// Tagged MainCamera so that Camera.main, as used by PreviewScreenUtil, resolves to this
		// camera.
		add("Main Camera", rig.transform, typeof(Camera)).tag = "MainCamera";

		GameObject gameObject = add("Game", null, typeof(Game), typeof(VideoCallback), typeof(LinkOpener));
		gameObject.tag = "Game";
		game = gameObject.GetComponent<Game>();
		game.cam = rig.GetComponent<GameCam>();
		// A single platform template is built at the origin from a non-start platform.
		game.platforms = new[] { Engine.template(platform("Platform", false, Vector3.zero).gameObject) };
		// At y -1.97, the start platform's solid top lies at -1.97 - 1.4 = -3.37, from x -9 to
		// -5.5. It is also the first lastPlatform.
		game.startPlatform = game.lastPlatform = platform("StartPlatform", true, new Vector3(-7f, -1.97f, 0f)).transform;
		game.possibleCharacters = characterNames.Select(character).ToArray();
		game.instruction1 = add("instruction1", null);
		game.instruction2 = add("instruction2", null);
		game.instruction1.SetActive(false);
		game.instruction2.SetActive(false);
		// One VideoCallback is shared by the wheel and the save-me popup.
		VideoCallback video = gameObject.GetComponent<VideoCallback>();

		GameObject menuObject = add("Menu", null, typeof(RectTransform), typeof(CanvasGroup), typeof(MenuScroller), typeof(LeaderBoards));
		menuObject.tag = "Menu";
		menu = menuObject.GetComponent<CanvasGroup>();
		var scroller = menuObject.GetComponent<MenuScroller>();
		scroller.menu = menu;
		scroller.pages = add("pages", menuObject.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		game.menuscroller = scroller;
		for (int i = 0; i < crateNames.Length; i++) {
			var crate = add("crate" + crateNames[i], scroller.pages, typeof(RectTransform), typeof(BoxUnlock)).GetComponent<BoxUnlock>();
			crate.character = crateNames[i];
			crate.price = cratePrices[i];
			crate.chain = add("chain", crate.transform);
			crate.crate = add("crate", crate.transform);
			crate.pie = add("pie", crate.transform);
			// Keyed by name for the "crate NAME" command; a repeated name would replace the
			// earlier entry.
			crates[crateNames[i]] = crate;
		}
		GameObject iap = add("IAP", menuObject.transform, typeof(PaymentManagerAndroid));
		iap.tag = "IAP";
		for (int i = 0; i < purchases.Length; i++) {
			GameObject b = button("purchase" + (i + 1), iap.transform);
			purchases[i] = b.AddComponent<Purchase>();
			purchases[i].priceList = (Purchase.Products)i;
			// Child 1 of the button is its label, as created by button().
			purchases[i].price = b.transform.GetChild(1).GetComponent<TextMeshProUGUI>();
			purchases[i].preprendString = " €";
		}
		illuminati = add<Illuminati>("Illuminati", menuObject.transform);
		illuminati.eye = add<Animator>("eye", illuminati.transform);
		illuminati.tear = add("tear", illuminati.transform);
		illuminati.mouth = add("mouth", illuminati.transform).transform;
		illuminati.money = add("money", illuminati.transform);
		illuminati.heart = add("heart", illuminati.transform);
		illuminati.texts = new[] { add("text1", illuminati.transform), add("text2", illuminati.transform), add("text3", illuminati.transform) };
		add("bubble", illuminati.texts[0].transform).SetActive(false);
		pies = text("pieCounter", menuObject.transform);
		pies.gameObject.tag = "PiePoints";
		playButton = add("playButton", menuObject.transform, typeof(RectTransform), typeof(Pulsating));

		// The same IngameInterface is assigned to both the Game and this scene.
		game.ingame = ingame = add<IngameInterface>("Ingame", null);
		ingame.bar = add("bar", ingame.transform);
		ingame.progress = add<Image>("progress", ingame.bar.transform);
		ingame.arrow = add("arrow", ingame.bar.transform, typeof(RectTransform)).GetComponent<RectTransform>();
		ingame.score = text("score", ingame.transform, "0");
		ingame.best = text("best", ingame.transform);
		ingame.rescueBtn = button("rescueBtn", ingame.transform);
		ingame.targetBtn = button("targetBtn", ingame.transform);
		// Both buttons start hidden and not interactable, so "rescue" and "target" print "does not
		// respond" until the game turns them on.
		ingame.rescueBtn.SetActive(false);
		ingame.targetBtn.SetActive(false);
		ingame.rescueBtn.GetComponent<Button>().interactable = false;
		ingame.targetBtn.GetComponent<Button>().interactable = false;

		game.bg = add<Background>("Background", null);
		game.bg.game = game;
		var themes = new List<ThemeObject>();
		// Adds a ThemeObject under the background and records it in creation order, so
		// themeObjects ends up as sky, sun, hill, gras1, gras2.
		ThemeObject theme(string name, Type type) {
			themes.Add(add(name, game.bg.transform, type, typeof(ThemeObject)).GetComponent<ThemeObject>());
			return themes.Last();
		}
		ThemeObject tiled = theme("sky", typeof(tk2dTiledSprite)), sun = theme("sun", typeof(SpriteRenderer)), hill = theme("hill", typeof(SpriteRenderer));
		tiled.tiled = true;
		tiled.tiledSprites = new[] { "sky_day", "sky_dusk", "sky_desert" };
		// Kept so that state can report the sky's current sprite name as the theme.
		tiles = tiled.GetComponent<tk2dTiledSprite>();
		theme("gras1", typeof(tk2dTiledSprite)).gras1 = true;
		theme("gras2", typeof(tk2dTiledSprite)).gras2 = true;
		sun.rotating = true;
		sun.objectSprites = sprites("moon", "star", "sun");
		hill.objectSprites = sprites("hill_day", "hill_dusk", "dune");
		game.bg.themeObjects = themes.ToArray();

		clouds = new[] { add("cloud1", null, typeof(Cloud)), add("cloud2", null, typeof(Cloud)) };
		clouds[0].transform.position = new Vector3(-4f, 3.5f, 0f);
		clouds[1].transform.position = new Vector3(6f, 2.5f, 0f);
		airplane = add("airplane", null, typeof(AirPLane));
		airplane.transform.position = new Vector3(80f, 3f, 0f);
		logo = add("logo", null, typeof(SpriteRenderer));
		logo.GetComponent<SpriteRenderer>().sprite = new Sprite("logo");
		logo.ScreenPlacement(ScreenPosition.UpperMiddle, new Vector2(0f, 150f));
		logo.AddComponent<XScaleModifayer>().XMaxSize = 40f;

		wheel = add<DailyRewardPopup>("Wheel", null);
		wheel.content = add("content", wheel.transform);
		wheel.wheel = add("wheel", wheel.content.transform, typeof(RectTransform), typeof(EventTrigger)).GetComponent<RectTransform>();
		wheel.videoBtn = add<Button>("videoBtn", wheel.content.transform);
		wheel.points = text("points", wheel.content.transform);
		wheel.video = video;
		wheel.startMenu = menu;
		// MenuScroller.Start opens this wheel when at least 1440 minutes have passed since the
		// saved DailyRewardTime.
		scroller.dailyReward = wheel;

		promo = add("Promo", null, typeof(Canvas), typeof(Promo)).GetComponent<Promo>();
		promo.panel = add("panel", promo.transform);
		promo.promo1 = add("promo1", promo.panel.transform);
		promo.promo2 = add("promo2", promo.panel.transform);
		// The popup panels start inactive. popups treats a panel as open only while it is active
		// in the hierarchy.
		promo.panel.SetActive(false);
		promo.promo1.SetActive(false);
		promo.promo2.SetActive(false);

		saveme = add<SavemePopup>("Saveme", null);
		saveme.gameObject.tag = "Saveme";
		saveme.panel = add("panel", saveme.transform);
		saveme.panel.SetActive(false);
		saveme.video = video;

		unlock = add<UnlockPopup>("Unlock", null);
		unlock.gameObject.tag = "Unlock";
		unlock.panel = add("panel", unlock.transform);
		unlock.item = text("item", unlock.panel.transform);
		unlock.price = text("price", unlock.panel.transform);
		unlock.panel.SetActive(false);
	}

	/// <summary>
	/// Looked up by the Character tag on every read rather than stored.
	/// </summary>
	public GameObject player => GameObject.FindWithTag("Character");

	/// <summary>Runs seconds of frames.</summary>
	public void wait(float seconds) {
		// At 60 frames a second: 0.5 s gives 30 frames, 0.004 s rounds to 0 frames, and a negative
		// time runs none.
		for (int i = (int)Math.Round(seconds * 60f); i > 0; i--) Engine.frame();
	}

	/// <summary>Whether a CanvasGroup on the part or above it is not interactable, which blocks its buttons.</summary>
	static bool blocked(Transform t) => t != null && (t.GetComponent<CanvasGroup>()?.interactable == false || blocked(t.parent));

	/// <summary>Taps a part of the scene: one that is hidden, not interactable or not listening does nothing.</summary>
	static void tap(GameObject target, Action onClick) {
		// A target without a Button or EventTrigger counts as accepting, so only its active state
		// and CanvasGroup ancestors decide.
		Button button = target.GetComponent<Button>();
		EventTrigger trigger = target.GetComponent<EventTrigger>();
		// For example, after MenuScroller.fadeMenu sets the menu CanvasGroup's interactable to
		// false, every crate and purchase button under Menu is blocked.
		if (target.activeInHierarchy && !blocked(target.transform) && (button == null || button.interactable) && (trigger == null || trigger.enabled)) onClick();
		else Console.WriteLine("[tap] " + target.name + " does not respond");
	}

	/// <summary>Runs one typed command; each but state and wait takes effect in one frame.</summary>
	public void command(string line) {
		// The line splits into at most two parts, so the argument keeps its inner spaces; it is
		// trimmed again because it may begin with extra spaces.
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		// An empty or blank line matches no case and prints the usage.
		switch (words.Length == 0 ? "" : words[0]) {
			// Invariant culture means "0.5" is parsed and "0,5" is not. An unparsable time falls
			// through to the usage text.
			case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds): wait(seconds); return;
			case "state": Console.WriteLine(state()); return;
			// The pointer counts as over UI exactly when some popup panel is open. This is set
			// before the press reaches Input.
			case "press": EventSystem.current.pointerOverUI = popups.Length > 0; Input.press(); break;
			case "release": EventSystem.current.pointerOverUI = popups.Length > 0; Input.release(); break;
			case "play": tap(playButton, game.init); break;
			// The menu object itself is tapped, so this fails while the menu's CanvasGroup is not
			// interactable.
			case "switch": tap(menu.gameObject, game.switchCharacter); break;
			case "rescue": tap(ingame.rescueBtn, ingame.usePropeller); break;
			case "target": tap(ingame.targetBtn, ingame.useTrajectory); break;
			// An unknown crate name falls through to the usage text and runs no frame.
			case "crate" when crates.ContainsKey(arg): tap(crates[arg].gameObject, crates[arg].purchase); break;
			case "unlock-buy": tap(unlock.panel, unlock.buy); break;
			case "unlock-close": tap(unlock.panel, unlock.close); break;
			case "saveme-continue": tap(saveme.panel, saveme.continueGame); break;
			case "saveme-giveup": tap(saveme.panel, saveme.giveUp); break;
			// This does not go through tap, so the wheel opens whatever the menu's state.
			case "wheel": wheel.show(); break;
			case "spin": tap(wheel.wheel.gameObject, wheel.spin); break;
			case "video": tap(wheel.videoBtn.gameObject, wheel.watchVideo); break;
			case "wheel-close": tap(wheel.content, wheel.close); break;
			case "leaderboard": tap(menu.gameObject, menu.GetComponent<LeaderBoards>().openLeaderBoard); break;
			// For "buy 3", arg[0] - '1' gives 2, so purchases[2] is used. "buy 5" and "buy 12"
			// fail the guard and print the usage.
			case "buy" when arg.Length == 1 && arg[0] >= '1' && arg[0] <= '4': tap(purchases[arg[0] - '1'].gameObject, purchases[arg[0] - '1'].purchase); break;
			case "restore": tap(purchases[4].gameObject, purchases[4].restore); break;
			case "promo-open": tap(promo.panel, promo.onClick); break;
			case "promo-close": tap(promo.panel, promo.close); break;
			// The illuminati commands call their methods directly, with no tap check.
			case "illuminati" when arg == "sad": illuminati.setSad(); break;
			case "illuminati" when arg == "happy": illuminati.sethappy(); break;
			case "illuminati" when arg == "reset": illuminati.reset(); break;
			case "facebook": tap(menu.gameObject, game.GetComponent<LinkOpener>().openFacebook); break;
			// Adds the package name to the list the Java-bridge stub answers getInstalledPackages
			// with.
			case "install" when arg != "": AndroidJavaObject.installedPackages.Add(arg); break;
			default:
				Console.WriteLine("usage: wait S | press | release | play | switch | rescue | target | crate " + string.Join("|", crateNames)
					+ " | unlock-buy | unlock-close | saveme-continue | saveme-giveup | wheel | spin | video | wheel-close | leaderboard"
					+ " | buy 1-4 | restore | promo-open | promo-close | illuminati sad|happy|reset | facebook | install PACKAGE | state");
				// The usage text returns without advancing a frame.
				return;
		}
		// Every command that reaches this point, tapped or refused, advances exactly one frame.
		Engine.frame();
	}

	/// <summary>
	/// Two decimals with invariant culture, so -7 prints as "-7.00" whatever the machine's locale.
	/// </summary>
	static string f(float v) => v.ToString("0.00", CultureInfo.InvariantCulture);

	/// <summary>The open popups, whose panels catch the finger.</summary>
	string[] popups => new[] { saveme.panel, unlock.panel, wheel.content, promo.panel }.Where(p => p.activeInHierarchy)
		.Select(p => p.transform.parent.gameObject.name.ToLower()).ToArray();

	/// <summary>One line of what the player sees and keeps.</summary>
	public string state() {
		// state needs an object tagged Character to exist.
		GameObject c = player;
		Vector3 at = c.transform.position;
		string[] open = popups;
		// Up to three platforms lying strictly to the right of the player, nearest first.
		IEnumerable<string> ahead = GameObject.FindGameObjectsWithTag("Platform").Select(p => p.transform.position)
			.Where(p => p.x > at.x).OrderBy(p => p.x).Take(3).Select(p => "(" + f(p.x) + "," + f(p.y) + ")");
		// Best is read from ObscuredPrefs, which MenuScroller.showMenu raises when Score exceeds
		// it. The menu reads as shown from alpha 0.5, about halfway through its 0.3 s fade.
		return "score=" + ingame.score.text + " best=" + ObscuredPrefs.GetInt("Best") + " pies=" + pies.text
			+ " rescues=" + ingame.rescueBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text
			+ " targets=" + ingame.targetBtn.transform.GetChild(1).GetComponent<TextMeshProUGUI>().text
			+ " character=" + c.name + " x=" + f(at.x) + " y=" + f(at.y) + " ready=" + c.GetComponent<Character>().canShoot()
			+ " menu=" + (menu.alpha >= 0.5f ? "shown" : "hidden") + " popup=" + (open.Length == 0 ? "none" : string.Join(",", open))
			+ " theme=" + tiles.spriteName + " next=" + string.Join(" ", ahead);
	}
}
