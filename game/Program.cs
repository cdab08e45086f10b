// The engine's part: builds the scene that the scripts in src/ expect, wires their fields, and runs frames from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>
/// The engine's lists are static, so a Scene must be disposed before another is built, or its
/// behaviours keep getting Update.
/// </summary>
public class Scene : IDisposable {
	/// <summary>
	/// Game seconds per frame: 20 frames make one second at Time.timeScale 1.
	/// </summary>
	public const float frameLength = 0.05f;
	public StartGame startGame;
	public PurchaseManager purchaseManager;
	public LeaderBoard leaderBoard;
	public PlayMakerFSM manager, healthManager;
	/// <summary>
	/// True sleeps each frame's length in real time, giving web requests wall time to match game
	/// time; tests pass false.
	/// </summary>
	bool paced;
	List<GameObject> objects = new();

	public Scene(bool paced) {
		this.paced = paced;
		GameObject game = Make("Game"), topPanel = Make("TopPanel"), infoPanel = Make("InfoPanel"), menu = Make("PauseMenu");
		// manager is added first, so GetComponent<PlayMakerFSM>() on this object finds it, not
		// healthManager.
		manager = game.AddComponent<PlayMakerFSM>();
		healthManager = game.AddComponent<PlayMakerFSM>();
		startGame = game.AddComponent<StartGame>();
		startGame.manager = manager;
		startGame.play = Button("Play");
		startGame.playLabel = startGame.play.AddComponent<UILabel>();
		startGame.playLabel.text = "Play";
		startGame.instructionsButton = Button("Instructions");
		startGame.leaderboardButton = Button("Leaderboard");
		startGame.unlockButton = Button("Unlock");
		startGame.topPanel = topPanel;
		startGame.infoPanel = infoPanel;
		UILabel scoreLabel = Label("Score"), timerLabel = Label("Timer");
		startGame.score = scoreLabel.gameObject;
		startGame.timer = timerLabel.gameObject;
		startGame.health = Button("Health");
		startGame.instructions = Button("Instructions panel");
		startGame.leaderboard = Make("Leaderboard panel");
		startGame.instructions.SetActive(false);
		// Hidden at start; the labels later made under them hide too, since activeInHierarchy
		// checks parents.
		startGame.leaderboard.SetActive(false);

		var pauseMenu = game.AddComponent<PauseMenu>();
		pauseMenu.menuObject = menu;
		pauseMenu.score = startGame.score;
		pauseMenu.health = startGame.health;
		pauseMenu.healthManager = healthManager;
		pauseMenu.resume = Button("Resume", menu);
		pauseMenu.sound = Button("Sound", menu);
		pauseMenu.soundLabel = pauseMenu.sound.AddComponent<UILabel>();
		pauseMenu.soundLabel.text = "Sound On";
		pauseMenu.exit = Button("Exit", menu);
		menu.SetActive(false);

		purchaseManager = game.AddComponent<PurchaseManager>();
		purchaseManager.timer = timerLabel;
		purchaseManager.purchaselabel = Label("Purchase", infoPanel);

		leaderBoard = game.AddComponent<LeaderBoard>();
		for (int i = 0; i < 6; i++) {
			leaderBoard.names[i] = Label("Name " + (i + 1), startGame.leaderboard);
			leaderBoard.scores[i] = Label("Score " + (i + 1), startGame.leaderboard);
		}
		var topDaily = game.AddComponent<TopDaily>();
		topDaily.board = leaderBoard;
		topDaily.label = Label("Top daily", topPanel);
		game.AddComponent<GetScoreFromPlayMaker>().manager = manager;
		game.AddComponent<SetGUIscore>().scoreLabel = scoreLabel;
		Label("Message").gameObject.AddComponent<ServerMessage>();

		// Death reads the score at that moment for the leaderboard, then shows the menu.
		manager.events["StartGame"] = startGame.MenuOff;
		healthManager.events["Death"] = () => {
			leaderBoard.GameOver(manager.FsmVariables.GetFsmInt("score").Value);
			startGame.MenuOn();
		};
	}

	GameObject Make(string name, GameObject parent = null) {
		var made = new GameObject(name) { parent = parent };
		objects.Add(made);
		return made;
	}
	GameObject Button(string name, GameObject parent = null) {
		var button = Make(name, parent);
		button.AddComponent<UISprite>();
		return button;
	}
	UILabel Label(string name, GameObject parent = null) => Make(name, parent).AddComponent<UILabel>();

	void Frame() {
		Engine.Frame(frameLength);
		if (paced) Thread.Sleep(TimeSpan.FromSeconds(frameLength));
	}

	// Runs one typed command, then one more frame, and tells what the screen shows.
	public string Run(string command) {
		string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string name = words.FirstOrDefault() ?? string.Empty;
		float number = 0;
		if (words.Length > 1) float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
		// Names match KeyCode case-insensitively; the letter check rejects numeric text like "3",
		// which Enum.TryParse accepts, and an empty name fails TryParse before name[0] is read.
		if (Enum.TryParse(name, true, out KeyCode key) && char.IsLetter(name[0])) {
			// Down for this frame only, then up for the closing frame, which clears it.
			Input.down.Add(key);
			Frame();
			Input.down.Clear();
			Input.up.Add(key);
		} else if (name == "up" || name == "down" || name == "left" || name == "right") {
			// up and right give +1, down and left -1, held for one frame.
			Input.axes[name == "up" || name == "down" ? "Vertical" : "Horizontal"] = name == "up" || name == "right" ? 1 : -1;
			Frame();
			Input.axes.Clear();
		} else if (name == "wait") {
			// "wait 2" runs about 40 frames of 0.05 s (float sums may add one), plus the closing
			// frame; a missing number waits none.
			for (float waited = 0; waited < number; waited += frameLength) Frame();
		} else if (name == "score") {
			// No frame here; the closing frame lets Update readers such as GetScoreFromPlayMaker
			// pick it up.
			manager.FsmVariables.GetFsmInt("score").Value = (int)number;
		} else if (name == "suspend") {
			OuyaSDK.onPause();
		} else if (name == "resume") {
			OuyaSDK.onResume();
		}
		// Every command, known or not, ends with this frame, so "wait 0" is exactly one frame.
		Frame();
		Input.up.Clear();
		return Screen();
	}

	// Each active object that shows a label or a sprite; "<" marks the highlighted menu entry.
	public string Screen() {
		var screen = new StringBuilder();
		foreach (GameObject shown in objects.Where(o => o.activeInHierarchy)) {
			UILabel label = shown.GetComponent<UILabel>();
			UISprite sprite = shown.GetComponent<UISprite>();
			if (label == null && sprite == null) continue;
			// Lines read like "Play: Play  <"; "  <" means a sprite not coloured white.
			screen.AppendLine(shown.name + (label == null ? string.Empty : ": " + label.text)
				+ (sprite == null || sprite.color.Equals(Color.white) ? string.Empty : "  <"));
		}
		return screen.ToString();
	}

	/// <summary>
	/// Runs OnDestroy on each behaviour that has been through a frame and empties the engine's
	/// lists.
	/// </summary>
	public void Dispose() => Engine.Quit();
}

public static class Program {
	public static void Main() {
		// The first "wait 0" runs Awake and Start on every component and prints the first screen;
		// input runs until end of stream.
		using var scene = new Scene(true);
		Console.WriteLine(scene.Run("wait 0"));
		string command;
		while ((command = Console.ReadLine()) != null) Console.WriteLine(scene.Run(command));
	}
}
