/*
 * Main registers a builder for each scene name in Engine.scenes, loads the scene named by the
 * first argument or else preview, then reads commands from standard input, one a line, until input
 * ends. Each builder makes the scene's objects with Make and Ui, adds the game's components and
 * fills their public fields. Execute turns each command into engine actions: frames of frameTime
 * seconds, a key or touches held for a frame, messages sent to a named object, a scene load, or a
 * printout of the live object tree. Register has to run before any load, because Engine.LoadLevel
 * only logs a name it does not know.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part that the Unity engine does in the game: builds each scene from the game's
/// classes with their inspector values, runs frames and takes typed commands.
/// </summary>
public static class Program
{
	/// <summary>
	/// Seconds per stepped frame, before Time.timeScale is applied; "wait 1" runs 50 frames.
	/// </summary>
	const float frameTime = 0.02f;

	public static void Main(string[] args)
	{
		Register();
		// The start goes through Execute so that the scene's first frame runs before any typed
		// command.
		Execute("load " + (args.Length > 0 ? args[0] : "preview"));
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// The command is echoed so that the output shows each command ahead of what it
			// printed.
			Console.WriteLine("> " + line);
			try
			{
				Execute(line);
			}
			catch (Exception e)
			{
				// A bad command is reported and the loop goes on; for example, a missing word
				// gives an index error and a number that does not parse gives a format error.
				Console.WriteLine("can't follow '" + line + "': " + e.Message);
			}
		}
	}

	public static void Register()
	{
		Engine.scenes["preview"] = () =>
		{
			// Step calls Awake on every new component before any Start, so AdsManager.Instance is
			// set before the scene's scripts start.
			new GameObject("ads", typeof(AdsManager));
			Make("preview").AddComponent<PreviewSceneController>().levelName = "menu";
		};
		Engine.scenes["menu"] = () => Make("link").AddComponent<CalbetorLink>();
		Engine.scenes["loading"] = () => Make("loader").AddComponent<LevelLoader>().readLevelFromPrefs = true;
		Engine.scenes["garage"] = BuildGarage;
		Engine.scenes["race"] = () => BuildRace(false);
		Engine.scenes["race-test"] = () => BuildRace(true);
	}

	static void BuildGarage()
	{
		new GameObject("ads", typeof(AdsManager));
		var garage = Make("garage");
		var controller = garage.AddComponent<GarageController>();
		var gui = garage.AddComponent<GarageGUIController>();
		garage.AddComponent<PlayerMoney>().preface = "Coins: ";
		var podium = Make("podium");
		controller.cars = new GameObject[4];
		// Car0 is unlocked and free; car1 to car3 are locked at 500, 1000 and 1500.
		for (int i = 0; i < 4; i++)
		{
			controller.cars[i] = Make("car" + i, podium);
			var carLock = controller.cars[i].AddComponent<CarLocked>();
			carLock.carLocked = i > 0;
			carLock.carPrice = i * 500;
		}
		var camera = new GameObject("camera", typeof(Camera), typeof(MouseOrbitImproved));
		camera.transform.rotation = Quaternion.Euler(20f, 0f, 0f);
		var orbit = camera.GetComponent<MouseOrbitImproved>();
		orbit.target = podium.transform;
		orbit.pinchSpeed = 0.1f;

		var canvas = Make("canvas");
		gui.selectBtn = Ui("selectBtn", canvas, "SELECT");
		gui.selectLbl = Ui("selectedLbl", canvas, "SELECTED");
		// The price label sits inside an empty panel, which Ui returns and which becomes the
		// label's parent.
		gui.priceLbl = Ui("priceLbl", Ui("pricePanel", canvas, ""), "");
		gui.buyBtn = Ui("buyBtn", canvas, "BUY");
		gui.lockIcon = Ui("lockIcon", canvas, "LOCKED");
		// Dialogs start inactive, so Step runs none of their scripts and "show" leaves them out
		// until something activates them.
		gui.dialogBuying = Ui("dialogBuying", canvas, "Buy this car?", false);
		gui.dialogNoMoney = Ui("dialogNoMoney", canvas, "Not enough coins", false);
		gui.dialogNoVideo = Ui("dialogNoVideo", canvas, "No video available", false);
		gui.dialogFreeCoins = Ui("dialogFreeCoins", canvas, "Watch a video for coins?", false);
		// The money field takes the Text component, not its object.
		gui.moneyTxt = Ui("coinsTxt", canvas, "").GetComponent<Text>();
	}

	static void BuildRace(bool testMode)
	{
		var game = Make("game");
		var controller = game.AddComponent<GameController>();
		var gui = game.AddComponent<GUIController>();
		game.AddComponent<Timer>().testMode = testMode;
		game.AddComponent<PlayerMoney>().preface = "Coins: ";
		game.AddComponent<InputManager>();
		controller.timeToWin = 60f;
		controller.rewardForCheckpoint = 10;
		controller.rewardForWin = 100;
		controller.cars = new GameObject[3];
		for (int i = 0; i < 3; i++)
			controller.cars[i] = Make("car" + i, null, new Vector3(i * 5f, 0f, -20f));
		controller.startPoint = Make("start", null, new Vector3(0f, 0f, 10f), 90f).transform;
		controller.carArrow = new GameObject("arrow", typeof(CarArrow)).transform;
		Make("checkpoint", null, new Vector3(50f, 0f, 20f), 45f);
		Make("tower", null, new Vector3(50f, 30f, 60f));
		new GameObject("windmill", typeof(Spinner));

		var canvas = Make("canvas");
		gui.controlGUICommon = Ui("controlsCommon", canvas, "");
		gui.controlGUI1 = Ui("controlsButtons", canvas, "", false);
		gui.controlGUI2 = Ui("controlsTilt", canvas, "", false);
		gui.controlGUI3 = Ui("controlsWheel", canvas, "", false);
		gui.selectControl = Ui("controlChooser", canvas, "");
		gui.pauseGUI = Ui("pausePanel", canvas, "PAUSE", false);
		var gameOver = Ui("gameOverPanel", canvas, "");
		// The menu button is not stored on the GUI controller; commands reach it by its name.
		Ui("menuBtn", gameOver, "MENU", false);
		gui.restartBtn = Ui("restartBtn", gameOver, "RESTART", false);
		gui.gameOverGUI = gameOver;
		gui.messagesGUI = Ui("messagesPanel", canvas, "");
		gui.messages = Ui("message", gui.messagesGUI, "", false);
		var hud = gui.hudGUI = Ui("hud", canvas, "");
		gui.cpCounter = Ui("cpCounter", hud, "");
		gui.timer = Ui("timer", hud, "");
		gui.money = Ui("coinsTxt", hud, "");
		// The toggle is built by hand because Ui gives a Text, not a Toggle; its listener ignores
		// the new value, so every flip, including one from "click", calls OnToggleConfig.
		var config = gui.toggleConfigGO = new GameObject("configToggle", typeof(RectTransform), typeof(Toggle));
		config.transform.SetParent(canvas.transform);
		config.GetComponent<Toggle>().onValueChanged += on => gui.OnToggleConfig();
		gui.toggleAbsGO = new GameObject("absToggle", typeof(RectTransform), typeof(Toggle));
		gui.toggleTcGO = new GameObject("tcToggle", typeof(RectTransform), typeof(Toggle));
		gui.toggleEspGO = new GameObject("espToggle", typeof(RectTransform), typeof(Toggle));
		// These toggles are made at the root and then moved under the config toggle; SetParent
		// keeps their world position.
		foreach (var toggle in new[] { gui.toggleAbsGO, gui.toggleTcGO, gui.toggleEspGO })
			toggle.transform.SetParent(config.transform);

		// Prefab takes the object out of the scene list, so it neither runs nor shows, and
		// Instantiate later copies it with its field values.
		gui.floatingMessages = Engine.Prefab(new GameObject("floatingMessage", typeof(RectTransform), typeof(Text), typeof(FloatingMessages)));
		gui.expandingMessages = Engine.Prefab(new GameObject("expandingMessage", typeof(RectTransform), typeof(Text), typeof(ExpandingMessages)));
		// The colour is set on the prefab, so every copy starts with it.
		gui.expandingMessages.GetComponent<ExpandingMessages>().color = new Color(1f, 0.8f, 0f, 1f);
	}

	/// <summary>
	/// The parent is tested as a bool, so a null or destroyed parent leaves the object at the root;
	/// position and yaw are set after parenting and so are world values.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, Vector3 position = default(Vector3), float yaw = 0f)
	{
		var made = new GameObject(name);
		made.transform.SetParent(parent ? parent.transform : null);
		made.transform.position = position;
		made.transform.rotation = Quaternion.Euler(0f, yaw, 0f);
		return made;
	}

	/// <summary>
	/// The parent must not be null, since its transform is read.
	/// </summary>
	static GameObject Ui(string name, GameObject parent, string text, bool active = true)
	{
		var made = new GameObject(name, typeof(RectTransform), typeof(Text));
		made.transform.SetParent(parent.transform);
		made.GetComponent<Text>().text = text;
		made.SetActive(active);
		return made;
	}

	/// <summary>
	/// Follows one typed command; throws on one it can't follow.
	/// </summary>
	public static void Execute(string line)
	{
		// Empty entries are dropped, so runs of spaces are fine and a blank line does nothing.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return;
		switch (words[0])
		{
			case "wait":
				// The seconds are rounded to whole frames: 0.05 gives 3 frames, and 0.01 gives
				// 0.5, which Math.Round takes to 0, so no frame runs.
				for (int i = (int)Math.Round(Number(words[1]) / frameTime); i > 0; i--)
					Engine.Step(frameTime);
				break;
			case "key":
				// An unknown key name makes Enum.Parse throw; otherwise the key is down in one
				// frame and up in the next.
				var key = Enum.Parse<KeyCode>(words[1]);
				Engine.keysDown.Add(key);
				Engine.Step(frameTime);
				Engine.keysUp.Add(key);
				Engine.Step(frameTime);
				break;
			case "touch":
				// The words after "touch" are read in groups of x, y, dx and dy; a short last
				// group is ignored, and all touches share one frame.
				for (int i = 1; i + 3 < words.Length; i += 4)
					Engine.touches.Add(new Touch { position = new Vector2(Number(words[i]), Number(words[i + 1])), deltaPosition = new Vector2(Number(words[i + 2]), Number(words[i + 3])), phase = TouchPhase.Moved });
				Engine.Step(frameTime);
				break;
			case "call":
				// Everything after the method name is joined back into one argument, so "call game
				// Foo 3" passes the int 3.
				if (words.Length > 3)
					Named(words[1]).SendMessage(words[2], Argument(string.Join(" ", words, 3, words.Length - 3)));
				else
					Named(words[1]).SendMessage(words[2]);
				break;
			case "click":
				// A toggle is flipped, which fires its listeners; any other object gets
				// OnMouseDown on each of its components.
				var toggle = Named(words[1]).GetComponent<Toggle>();
				if (toggle)
					toggle.isOn = !toggle.isOn;
				else
					Named(words[1]).SendMessage("OnMouseDown");
				break;
			case "load":
				// The scene's first frame runs at once, as it does in the engine.
				Engine.LoadLevel(words[1]);
				// LoadLevel does nothing for an unknown name, so this frame then runs in the old
				// scene.
				Engine.Step(frameTime);
				break;
			case "show":
				Console.WriteLine("scene " + Application.loadedLevelName + ", time " + Time.timeSinceLevelLoad.ToString("F2", CultureInfo.InvariantCulture) + ", timeScale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
				// Only root objects are started here; Show walks down to the children.
				foreach (var o in Engine.objects)
					if (!o.transform.parent)
						Show(o, "  ");
				break;
			default:
				throw new Exception("unknown command");
		}
	}

	/// <summary>
	/// Engine.Find gives the first object in the scene list with that name, so prefabs are never
	/// found.
	/// </summary>
	static GameObject Named(string name) => Engine.Find(name) ?? throw new Exception("no object named " + name);

	/// <summary>
	/// The invariant culture makes a dot the decimal sign whatever the machine's settings.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>
	/// An int, a float, a bool, the transform of the object of that name, else the text itself.
	/// </summary>
	static object Argument(string text)
	{
		// The order matters: "3" becomes an int rather than a float, "2.5" a float, and "true" a
		// bool; only then is the text looked up as an object name.
		if (int.TryParse(text, out var whole))
			return whole;
		if (float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
			return number;
		if (bool.TryParse(text, out var flag))
			return flag;
		var named = Engine.Find(text);
		return named ? named.transform : (object)text;
	}

	static void Show(GameObject o, string indent)
	{
		// An inactive object is skipped together with all its children.
		if (!o.activeSelf)
			return;
		var line = indent + o.name + " " + o.transform.position + " " + o.transform.eulerAngles;
		// The scale is compared by its printed text, so it is listed only when it differs from one
		// at two decimals.
		if (o.transform.localScale.ToString() != "(1.00, 1.00, 1.00)")
			line += " scale " + o.transform.localScale;
		var text = o.GetComponent<Text>();
		if (text)
			line += " \"" + text.text + "\" " + text.color;
		var toggle = o.GetComponent<Toggle>();
		if (toggle)
			line += toggle.isOn ? " on" : " off";
		// Every public bool field that is true is appended by name; for example, a locked car
		// shows " carLocked".
		foreach (var script in o.GetComponents<MonoBehaviour>())
			foreach (var field in script.GetType().GetFields())
				if (field.FieldType == typeof(bool) && (bool)field.GetValue(script))
					line += " " + field.Name;
		Console.WriteLine(line);
		foreach (Transform child in o.transform)
			Show(child.gameObject, indent + "  ");
	}
}
