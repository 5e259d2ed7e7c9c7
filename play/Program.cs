/*
 * Drives the engine from a console: the static constructor registers two scene builders, Main
 * loads one and then turns each input line into one or more frames, printing the shown objects
 * after each. Command maps click to the button's click, run as the frame's touch, and maps tap and
 * back to input flags that last one frame. It maps wait to a count of fixed-step frames. Rock and
 * Demo build their scenes with Make, Sprite and Bar, which create each object already parented,
 * placed and activated before its component is added.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The host's part of the engine: loads a scene (Rock unless the argument names another), then runs
/// frames for the commands on standard input and prints the screen after each.
/// </summary>
public static class Program {

	/// <summary>
	/// Registration order fixes the scene indices, Rock 0 and Demo 1, which
	/// Application.LoadLevel(int) and loadedLevel use.
	/// </summary>
	static Program () {
		Engine.AddScene("Rock", Rock);
		Engine.AddScene("Demo", Demo);
	}

	public static void Main (string[] args) {
		Start(args.Length > 0 ? args[0] : "Rock");
		// Printed once before any command, so the freshly loaded scene shows first.
		Console.Write(Screen());
		string line;
		// Engine.quit is checked before ReadLine, so once a frame quits, no further line is read
		// or run.
		while (!Engine.quit && (line = Console.ReadLine()) != null) {
			Command(line);
			Console.Write(Screen());
		}
	}

	public static void Start (string scene) {
		Engine.Load(scene);
	}

	/// <summary>click NAME, tap, back or wait SECONDS.</summary>
	public static void Command (string line) {
		// A count of 2 keeps everything after the first space as one word, so a name with spaces
		// stays whole; an empty line gives words[0] == "" and falls to the help text.
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		if (words[0] == "click" && words.Length > 1) {
			// Find matches only objects active in the hierarchy, so clicking a hidden button
			// prints the message and runs no frame.
			GameObject target = GameObject.Find(words[1]);
			tk2dUIItem item = target == null ? null : target.GetComponent<tk2dUIItem>();
			if (item == null) {
				Console.WriteLine("no button " + words[1]);
				return;
			}
			// The click runs as the frame's touch, after every Start and Update and before
			// coroutines resume.
			Engine.Frame(item.SimulateClick);
		}
		else if (words[0] == "tap") {
			// Frame clears the flag at its end, so it holds for exactly this frame.
			Input.mouseDown = true;
			Engine.Frame();
		}
		else if (words[0] == "back") {
			Input.escapeDown = true;
			Engine.Frame();
		}
		else if (words[0] == "wait" && words.Length > 1) {
			// Seconds become frames at the current step, rounded, at least one: at 1/60, "wait
			// 1.6" gives 96 frames and "wait 0" gives 1. The invariant culture makes "0.55" parse
			// the same on any locale.
			int frames = Math.Max(1, (int)Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / Time.deltaTime));
			// Stops early if a frame quits, such as the back key's Application.Quit.
			for (int i = 0; i < frames && !Engine.quit; i++) {
				Engine.Frame();
			}
		}
		else {
			Console.WriteLine("commands: click NAME, tap, back, wait SECONDS");
		}
	}

	/// <summary>Each active object that shows a sprite, a text or a button, in the order they were made.</summary>
	public static string Screen () {
		StringBuilder screen = new StringBuilder();
		foreach (GameObject o in Engine.objects) {
			tk2dBaseSprite sprite = o.GetComponent<tk2dBaseSprite>();
			tk2dTextMesh text = o.GetComponent<tk2dTextMesh>();
			// The first kind found wins: the sprite's name, else the quoted text, else "button";
			// an object with none of these is never listed.
			string shows = sprite != null ? sprite.spriteName : text != null ? "\"" + text.text + "\"" : o.GetComponent<tk2dUIItem>() != null ? "button" : null;
			if (shows == null || !o.activeInHierarchy) {
				continue;
			}
			Vector3 p = o.transform.position;
			float turned = o.transform.eulerAngles.y;
			// The third format section prints a value that rounds to zero as "0", not "-0", and
			// one decimal at most: Player1 prints as "Player1: human_body (-85, -75)". The turn is
			// added only when nonzero, as " turned 36°".
			screen.AppendFormat(CultureInfo.InvariantCulture, "{0}: {1} ({2:0.#;-0.#;0}, {3:0.#;-0.#;0}){4}\n", o.name, shows, p.x, p.y,
				turned == 0 ? "" : string.Format(CultureInfo.InvariantCulture, " turned {0:0.#}°", turned));
		}
		// The trailing blank line separates successive screens in the output.
		return screen.Append('\n').ToString();
	}

	/// <summary>
	/// The parent is set before the position, so x and y are world coordinates and the stored
	/// offset is derived from them. SetActive comes before AddComponent, so a component added to a
	/// hidden object is not enabled.
	/// </summary>
	static T Make<T> (string name, Transform parent, float x, float y, bool active = true) where T : Component, new() {
		GameObject o = new GameObject(name);
		o.transform.parent = parent;
		o.transform.position = new Vector3(x, y, 0);
		o.SetActive(active);
		return o.AddComponent<T>();
	}

	static T Sprite<T> (string name, Transform parent, float x, float y, bool active, string sprite) where T : tk2dBaseSprite, new() {
		T made = Make<T>(name, parent, x, y, active);
		made.SetSprite(sprite);
		return made;
	}

	static tk2dSprite Sprite (string name, Transform parent, float x, float y, bool active = true, string sprite = null) {
		// With no sprite given, the object's name is used as the sprite name.
		return Sprite<tk2dSprite>(name, parent, x, y, active, sprite ?? name);
	}

	/// <summary>
	/// Each bar sits at x 200 with a mesh 100 wide and height tall, which the renderer bounds then
	/// multiply by localScale.
	/// </summary>
	static tk2dSprite Bar (string name, Transform parent, float y, float height) {
		tk2dSprite bar = Sprite(name, parent, 200, y);
		bar.scale = new Vector3(100, height, 1);
		return bar;
	}

	/// <summary>The scene Rock as its scene file would hold it: the objects that the scripts' fields
	/// name, joined, with what the code shows later hidden. Sprites are placeholders.</summary>
	static void Rock () {
		// One object holds both managers.
		GameObject game = new GameObject("Game");
		ButtonManager buttons = game.AddComponent<ButtonManager>();
		GameManager manager = game.AddComponent<GameManager>();
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<EffectMusicController>();
		// The camera's Animation is what the hit's camera shake plays on.
		manager.TKCamera = Make<tk2dCamera>("Camera", null, 0, 0);
		manager.TKCamera.gameObject.AddComponent<Animation>();

		buttons.StartBG = Sprite<tk2dSlicedSprite>("StartBG", null, 0, 0, true, "StartBG");
		buttons.Title = Sprite("Title", null, 0, 300);
		buttons.RockShow = Sprite("RockShow", null, 0, 0);
		buttons.LeftHalf = Sprite("LeftHalf", null, -30, 0, false);
		buttons.RightHalf = Sprite("RightHalf", null, 30, 0, false);
		buttons.Boom = Sprite("Boom", null, 0, 0, false);
		buttons.Begin = Make<tk2dUIItem>("Begin", null, 0, -200);
		buttons.Begin.gameObject.AddComponent<Animation>();

		// Made before Player, so a tap is judged and played in the same frame.
		manager.Bar = Make<MoveControl>("Bar", null, 0, 0, false).transform;
		MoveControl move = manager.Bar.GetComponent<MoveControl>();
		move.White = Bar("White", manager.Bar, -100, 400);
		move.Gray = Bar("Gray", manager.Bar, -50, 100);
		// Black is Gray's child, so it rides along as Gray moves; the 0.2 scale shrinks its bounds
		// to 130 × 0.2 = 26 high.
		move.Black = Bar("Black", move.Gray.transform, -50, 130);
		move.Black.transform.localScale = new Vector3(1, 0.2f, 1);
		move.Red = Bar("Red", manager.Bar, -272, 6);

		manager.Player = Make<PlayerControl>("Player", null, 0, 0, false).transform;
		PlayerControl player = manager.Player.GetComponent<PlayerControl>();
		player.Player1 = Sprite("Player1", manager.Player, -85, -75, true, "human_body");
		player.Player1.gameObject.AddComponent<tk2dSpriteAnimator>();
		player.Player2 = Sprite("Player2", manager.Player, -70, -240, true, "sleep_nosuccess");
		player.Arm = Sprite("Arm", manager.Player, -60, -70);
		player.Arm.gameObject.AddComponent<Animation>();
		player.Eye = Sprite("Eye", manager.Player, -85, -50);
		player.Good = Sprite("Good", manager.Player, -85, 0, false);
		player.Star = Sprite("Star", manager.Player, -85, -20, false);
		player.Rock = Sprite("Rock", manager.Player, -85, -150, true, "Level_1");
		player.RockSmall = Sprite("RockSmall", manager.Player, -85, -165, false, "Level_1_3");
		player.RockPiece1 = Sprite("RockPiece1", manager.Player, -110, -150, false, "Level_1_1");
		player.RockPiece2 = Sprite("RockPiece2", manager.Player, -60, -150, false, "Level_1_2");
		player.RockName = Make<tk2dTextMesh>("RockName", manager.Player, -85, 400);
		player.MoneyPlus = Make<tk2dTextMesh>("MoneyPlus", manager.Player, -85, 50, false);
		// The clip's name is what AudioSource prints as "sound: BeatSound".
		player.BeatSound = new AudioClip { name = "BeatSound" };

		// Gold and Coin start at the bar's origin, which is Money's position.
		manager.Money = Make<MoneyControl>("Money", null, -239, 250, false).transform;
		MoneyControl money = manager.Money.GetComponent<MoneyControl>();
		money.Frame = Sprite("Frame", manager.Money, 0, 250);
		money.Gold = Sprite("Gold", manager.Money, -239, 250);
		// An x scale of 0 starts the gold bar empty.
		money.Gold.transform.localScale = new Vector3(0, 1, 1);
		money.Coin = Sprite("Coin", manager.Money, -239, 250);

		manager.EndShow = Sprite("EndShow", null, 0, 0, false);
		// Gain, Div and Words are EndShow's children, so none shows while EndShow is hidden,
		// although Div is itself active.
		money.Gain = Make<tk2dTextMesh>("Gain", manager.EndShow.transform, 0, 60, false);
		money.Div = Make<tk2dTextMesh>("Div", manager.EndShow.transform, 0, 20);
		money.Div.text = "----------";
		money.Words = Make<tk2dTextMesh>("Words", manager.EndShow.transform, 0, -40, false);

		buttons.Retry = Make<tk2dUIItem>("Retry", null, -100, -250, false);
		// The background is placed at its button's own world position, so its offset from Retry is
		// zero.
		buttons.RetryBG = Sprite<tk2dSlicedSprite>("RetryBG", buttons.Retry.transform, -100, -250, true, "再劈一次1");
		buttons.Share = Make<tk2dUIItem>("Share", null, 100, -250, false);
		buttons.ShareBG = Sprite<tk2dSlicedSprite>("ShareBG", buttons.Share.transform, 100, -250, true, "火速围观1");
		manager.Line1 = Sprite("Line1", null, -200, 0, false);
		manager.Line2 = Sprite("Line2", null, 200, 0, false);
	}

	/// <summary>The toolkit's demo: an object to spin and the buttons that message it, and Reload.</summary>
	static void Demo () {
		// The controller sits on the spinner, which the three buttons message by method name.
		GameObject spinner = Sprite("Spinner", null, 0, 0).gameObject;
		spinner.AddComponent<tk2dDemoButtonController>();
		string[] spins = { "SpinLeft", "SpinRight", "StopSpinning" };
		for (int i = 0; i < spins.Length; i++) {
			// The buttons land at x -150, 0 and 150.
			tk2dUIItem button = Make<tk2dUIItem>(spins[i], null, -150 + 150 * i, -200);
			button.sendMessageTarget = spinner;
			button.SendMessageOnClickMethodName = spins[i];
		}
		tk2dUIItem reload = Make<tk2dUIItem>("Reload", null, 0, -300);
		reload.gameObject.AddComponent<tk2dDemoReloadController>();
		// Reload messages its own object, where its controller is.
		reload.sendMessageTarget = reload.gameObject;
		reload.SendMessageOnClickMethodName = "Reload";
	}
}
