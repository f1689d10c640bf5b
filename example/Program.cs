// The start: plays Unity's part. It loads the chooser's scene through the game's own classes, feeds it a
// player's input from standard input, one command a line, and prints what the screen shows after each.
// Art and sound are blank placeholders. It unlocks nothing by itself: purchases go through the pay stand-in.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {

	/// <summary>
	/// Every Open replaces it; Show, the tap command and the tests all act on whichever chooser
	/// Open made last.
	/// </summary>
	public static ChooseSmashy chooser;

	/// <summary>
	/// Shows the first screen, then handles each input line and shows the screen again, until
	/// ReadLine gives null at the end of input.
	/// </summary>
	public static void Main() {
		Load();
		Show();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Do(line);
			Show();
		}
	}

	// the game's scene: its managers, then the chooser
	public static void Load() {
		// FindObjectsOfTypeAll returns a snapshot array, so objects can be destroyed while looping
		// over it; clearing the old scene lets Load run again, as each test does.
		foreach (UnityEngine.Object o in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
			UnityEngine.Object.Destroy(o);
		}
		// The managers come first because AddComponent runs Awake at once, and that sets each
		// manager's static instance before the chooser exists.
		new GameObject("LevelManager").AddComponent<LevelManager>();
		new GameObject("GameplayManager").AddComponent<GameplayManager>();
		AudioManager audio = new GameObject("AudioManager").AddComponent<AudioManager>();
		// Twenty clips, named "sound 0" to "sound 19", so playSound(i) works for indices 0 through
		// 19.
		audio.clips = Clips("sound", 20);
		GUIManager gui = new GameObject("GUIManager").AddComponent<GUIManager>();
		gui.loveParticle = Make("loveParticle", gui.gameObject).GetComponent<ParticleSystem>();
		gui.chooseSmashyButton = Make("chooseSmashyButton", gui.gameObject);
		gui.fader = Make("fader", gui.gameObject).GetComponent<Image>();
		// The tutorial panels start hidden; showing them only activates them, which the tests read
		// back through activeSelf.
		gui.tutorialWindow = Make("tutorialWindow", gui.gameObject, false);
		gui.tutorialDunky = Make("tutorialDunky", gui.gameObject, false);
		gui.tutorialSmashy = Make("tutorialSmashy", gui.gameObject, false);
		Open();
	}

	// the chooser, as the game's choose-smashy button opens it
	public static void Open() {
		GUIManager.smashymenu = true;
		GameObject root = new GameObject("ChooseSmashy");
		GameObject canvas = Make("Canvas", root);
		GameObject button = Make("Button", canvas);
		Make("Text 1", button);
		GameObject share = Make("Share", canvas);
		Make("Text 1", share);
		Make("X", canvas);
		Make("screen", root);
		GameObject slider = Make("slider", root);
		// Any Awake runs here, before the fields below are set; any Start waits for the first
		// frame of Frames at the end, when every field is in place.
		chooser = root.AddComponent<ChooseSmashy>();
		ChooseSmashy c = chooser;
		c.slider = slider.transform;
		// GetComponent adds the body to the blank slider; with drag 1 its velocity is scaled by
		// 60/61 each 1/60 s frame, about 0.37 of it after one second.
		c.sliderrigid = slider.GetComponent<Rigidbody2D>();
		c.sliderrigid.drag = 1;
		c.button = button;
		c.sharebutton = share;
		c.paybutton = Make("pay", canvas);
		c.adbutton = Make("ad", canvas);
		c.coinbutton = Make("coin", canvas);
		// An inactive "coins needed" object under the coin button's "label" child.
		Make("coins needed", Make("label", c.coinbutton), false);
		// Each label starts with its own name as text, so one that nothing writes to shows, for
		// example, "price".
		c.text = Label("title", canvas);
		c.flavor = Label("flavour", canvas);
		c.price = Label("price", canvas);
		c.revivetext = Label("revive", canvas);
		c.revivealltext = Label("revive all", canvas);
		// One placeholder line per smashy, in GameManager.smashies order, for example "(flavour
		// text of Bomby)" at index 1.
		c.flavorText = GameManager.smashies.Select(s => "(flavour text of " + s + ")").ToArray();
		// These materials are named so that Show and the tests can tell by name what a slot or
		// heart uses; a renderer's default material has no name.
		c.greyout = new Material { name = "greyout" };
		c.steveout = new Material { name = "steveout" };
		c.brokenheart = new Material { name = "brokenheart" };
		c.beatingheart = new Material { name = "beatingheart" };
		c.menuScrollSFX = Clips("menuScroll", 1)[0];
		c.buttonFX = Clips("button", 1)[0];
		c.cash = Clips("cash", 1)[0];
		// One clip per smashy, "smashy 0" to "smashy 12"; the tests look for "[sound] smashy 3" in
		// the output.
		c.sounds = Clips("smashy", GameManager.smashies.Length);
		c.dunkeysounds = Clips("dunkey", 3);
		GameObject hearts = Make("hearts", root);
		// Five heart renderers under one "hearts" parent; Show prints one mark for each enabled
		// heart.
		c.hearts = Enumerable.Range(0, 5).Select(i => Make("heart", hearts).GetComponent<MeshRenderer>()).ToArray();
		c.infiniteheart = Make("infiniteheart", hearts);
		c.yellow = new Color(1, .9f, .2f, 1);
		c.grey = Color.grey;
		c.pink = new Color(1, .6f, .8f, 1);
		c.green = new Color(.4f, 1, .4f, 1);
		c.greedy = Make("greedy", root).GetComponent<ParticleSystem>();
		c.exclusive = Make("exclusive", root).GetComponent<ParticleSystem>();
		c.loveParticle = Make("loveParticle", root).GetComponent<ParticleSystem>();
		// At 1/60 s a frame this runs 30 frames, so the chooser's Start and first updates happen
		// before the first Show.
		Frames(.5f);
	}

	public static void Do(string line) {
		// Splits on single spaces, so "swipe -400" gives "swipe" and "-400"; whether a command
		// applies depends on the menu state taken before it runs.
		string[] words = line.Trim().Split(' ');
		bool open = MenuOpen();
		if (words[0] == "swipe" && open) {
			// the finger moves up to 20 pixels a frame, then the slider comes to rest
			for (float pixels = float.Parse(words[1]); pixels != 0; ) {
				// Each frame moves at most 20 pixels either way, so "swipe -50" runs frames of
				// -20, -20 and -10; the last step equals what is left, so pixels reaches exactly
				// 0.
				float step = Math.Clamp(pixels, -20, 20);
				// RunFrame clears touchCount after every frame, so the touch has to be fed again
				// on each step.
				Input.touchCount = 1;
				Input.touch = new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(step, 0) };
				MonoBehaviour.RunFrame();
				pixels -= step;
			}
			// 180 more frames with no touch, so drag can slow the slider before the screen is
			// shown.
			Frames(3);
			return;
		}
		if (words[0] == "tap" && open) {
			// Calls the chooser's public method of that name by reflection, with no arguments, for
			// example "tap pressButton".
			typeof(ChooseSmashy).GetMethod(words[1]).Invoke(chooser, null);
		} else if (words[0] == "escape") {
			// GetKeyDown sees Escape only during the next frame, because RunFrame resets keyDown
			// after it.
			Input.keyDown = KeyCode.Escape;
		} else if (words[0] == "buyall" && open) {
			// SendMessage calls BuyAllSkin("buyall") on every script of the ChooseSmashy object
			// that has such a method.
			GameObject.Find("ChooseSmashy").SendMessage("BuyAllSkin", "buyall");
		} else if (words[0] == "open" && !open) {
			// "open" works only while the menu is closed; "open" while it is open, like "tap",
			// "swipe" or "buyall" while it is closed, falls through to the help text.
			Open();
		} else if (words[0] == "coins") {
			GUIManager.instance.addCoin(int.Parse(words[1]));
		} else if (words[0] == "lose") {
			// Takes one heart from the current smashy without going below zero: 3 becomes 2, and 0
			// stays 0.
			GameManager.smashyhearts[GameManager.currentSmashy] = Math.Max(0, GameManager.smashyhearts[GameManager.currentSmashy] - 1);
			ChooseSmashy.recentdeath = true;
		} else {
			Console.WriteLine("commands: swipe N, tap NAME, escape, buyall, open, coins N, lose");
		}
		// Every command except swipe, the help text included, ends with 90 frames, so coroutines
		// and delayed Invokes it starts get up to 1.5 s before the screen is shown.
		Frames(1.5f);
	}

	public static void Frames(float seconds) {
		// Turns seconds into a frame count at deltaTime 1/60: 0.5 gives 30, 1.5 gives 90 and 3
		// gives 180.
		for (int i = 0; i < Math.Round(seconds / Time.deltaTime); i++) {
			MonoBehaviour.RunFrame();
		}
	}

	public static bool MenuOpen() {
		// Find matches by name only, so this stays true while any object named ChooseSmashy
		// exists, active or not.
		return GameObject.Find("ChooseSmashy") != null;
	}

	static void Show() {
		int i = GameManager.currentSmashy;
		if (!MenuOpen()) {
			// With the menu closed, one line names the smashy in play, the ball count and the
			// coins.
			Console.WriteLine("== menu closed: " + GameManager.smashies[i] + " in play, balls " + LevelManager.instance.balls + ", coins " + GameManager.coins);
			return;
		}
		ChooseSmashy c = chooser;
		var buttons = new[] { ("use", c.button), ("pay", c.paybutton), ("ad", c.adbutton), ("coin", c.coinbutton), ("share", c.sharebutton) };
		Console.WriteLine("== " + i + " " + GameManager.smashies[i] + " | " + c.text.text + " | " + c.flavor.text + " | " + c.price.text + " | " + c.revivetext.text);
		// Lists only the buttons whose objects are active; the hearts print as "infinite" while
		// infiniteheart is active, otherwise one ♥ for each enabled heart that uses beatingheart
		// and x for any other.
		Console.WriteLine("   buttons: " + string.Join(" ", buttons.Where(b => b.Item2.activeSelf).Select(b => b.Item1))
			+ " | hearts: " + (c.infiniteheart.activeSelf ? "infinite" : string.Concat(c.hearts.Where(h => h.enabled).Select(h => h.material == c.beatingheart ? "♥" : "x")))
			+ " | coins: " + GameManager.coins);
		// One word per slider child, in order: its renderer's material name, or "normal" when that
		// material was never named.
		Console.WriteLine("   slots: " + string.Join(" ", c.slider.Cast<Transform>().Select(t => t.GetComponent<MeshRenderer>().material.name ?? "normal")));
	}

	static GameObject Make(string name, GameObject parent, bool active = true) {
		GameObject g = new GameObject(name);
		// A null parent makes a root object.
		g.transform.SetParent(parent == null ? null : parent.transform);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, GameObject parent) {
		Text t = Make(name, parent).GetComponent<Text>();
		t.text = name;
		return t;
	}

	static AudioClip[] Clips(string name, int count) {
		// Names run from "name 0" to "name count-1"; a count of 0 gives an empty array.
		return Enumerable.Range(0, count).Select(i => new AudioClip { name = name + " " + i }).ToArray();
	}
}
