/*
 * Drives the game through Scene commands and checks the printed screen, the game's statics and a
 * local score server. The server's entry point runs once on a background thread at a free loopback
 * port, with HttpClient's default proxy aimed at it so the game's requests land there. Each test
 * resets the statics a fresh process would have and builds a scene with its own prefs file.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	static readonly string server = StartServer();

	static string StartServer() {
		// Port 0 asks the system for a free port, which is freed again for the server to bind.
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		var args = new[] { "--urls", url, "--message", "Hello players" };
		new Thread(() => Assembly.Load("Server").EntryPoint.Invoke(null, new object[] { args })) { IsBackground = true }.Start();
		HttpClient.DefaultProxy = new WebProxy(url);
		// Polls up to 100 times, 100 ms apart (about 10 s), until the daily board answers; a
		// refused connection leaves the task faulted.
		for (int i = 0; i < 100 && !Get(url + "/getTopDaily.php").IsCompletedSuccessfully; i++) Thread.Sleep(100);
		return url;
	}

	/// <summary>
	/// Waits for the request to end either way and returns the task, so callers check success
	/// without catching.
	/// </summary>
	static Task<string> Get(string url) {
		var answer = new HttpClient().GetStringAsync(url);
		((IAsyncResult)answer).AsyncWaitHandle.WaitOne();
		return answer;
	}

	// A fresh start of the game, as a new process would have it, with its prefs in the given file.
	static Scene Start(string prefs) {
		// Reading the field makes sure the server is started before the game sends anything.
		_ = server;
		PlayerPrefs.file = prefs;
		// 1200 seconds is the "20:00" the timer shows on a fresh start.
		PurchaseManager.timeLeft = 1200;
		PurchaseManager.unlocked = PurchaseManager.purchaseable = StartGame.going = PauseMenu.paused = false;
		Time.timeScale = 1;
		var scene = new Scene(false);
		scene.Run("wait 0");
		return scene;
	}

	static Scene NewScene(string prefs = "") {
		string file = Path.GetTempFileName();
		File.WriteAllText(file, prefs);
		return Start(file);
	}

	/// <summary>
	/// Up to 100 tries 50 ms apart, each running a frame so routines waiting on web answers can
	/// move on.
	/// </summary>
	static bool Until(Scene scene, Func<bool> done) {
		for (int i = 0; i < 100 && !done(); i++) {
			Thread.Sleep(50);
			scene.Run("wait 0");
		}
		return done();
	}

	[Fact]
	public void MainMenuMovesOpensPanelsAndStartsAGame() {
		using var scene = NewScene();
		Assert.Contains("Unlock  <", scene.Run("up"));
		scene.Run("down");
		Assert.Contains("Instructions  <", scene.Run("down"));
		Assert.Contains("Instructions panel", scene.Run("Return"));
		Assert.Contains("Play: Play", scene.Run("Backspace"));
		scene.Run("up");
		Assert.DoesNotContain("Play", scene.Run("Return"));
		Assert.True(StartGame.going);
	}

	[Fact]
	public void PlayDoesNotStartWhenTheTrialIsOutOfTime() {
		using var scene = NewScene("timeLeft\t0");
		string screen = scene.Run("Return");
		Assert.Contains("Play: Out Of Time  <", screen);
		Assert.Contains("Timer: 00:00", screen);
		Assert.False(StartGame.going);
	}

	[Fact]
	public void AxesAndHoverKeysReachThePlayer() {
		using var scene = NewScene();
		// Set directly and run one Engine frame, so both axes and Space are held in the same
		// frame, which single commands cannot do.
		Input.axes["Horizontal"] = -1;
		Input.axes["Vertical"] = 1;
		Input.down.Add(KeyCode.Space);
		Engine.Frame(Scene.frameLength);
		Input.axes.Clear();
		Input.down.Clear();
		Assert.Equal((-1f, 1f, true), (StartGame.xInput, StartGame.yInput, StartGame.hover));
		scene.Run("LeftControl");
		Assert.False(StartGame.hover);
	}

	[Fact]
	public void PauseMenuStopsTimeTogglesSoundAndExitsToTheMenu() {
		using var scene = NewScene();
		Assert.DoesNotContain("Resume", scene.Run("P"));
		scene.Run("Return");
		Assert.Contains("Resume  <", scene.Run("P"));
		Assert.Equal(0, Time.timeScale);
		scene.Run("down");
		Assert.Contains("Sound: Sound Off  <", scene.Run("Return"));
		Assert.Equal(0, AudioListener.volume);
		Assert.Contains("Sound: Sound On  <", scene.Run("Return"));
		Assert.Equal(1, AudioListener.volume);
		scene.Run("up");
		Assert.DoesNotContain("Resume", scene.Run("Return"));
		Assert.Equal(1, Time.timeScale);
		scene.Run("P");
		scene.Run("up");
		Assert.Contains("Play: Play", scene.Run("Return"));
		Assert.False(StartGame.going);
	}

	[Fact]
	public void ScoreLabelShowsTheManagersScore() {
		using var scene = NewScene();
		Assert.Contains("Score: 42", scene.Run("score 42"));
	}

	[Fact]
	public void TrialCountsDownOnlyInPlayIsKeptAndOnlyAPurchaseUnlocks() {
		string prefs;
		float left;
		using (var scene = NewScene()) {
			prefs = PlayerPrefs.file;
			string screen = scene.Run("wait 2");
			Assert.Contains("Timer: 20:00", screen);
			Assert.Contains("Purchase: Unlock ", screen);
			scene.Run("Return");
			scene.Run("P");
			string paused = scene.Run("wait 2");
			Assert.DoesNotContain("Timer: 20:00", paused);
			// Paused, the screen stays the same however long game time runs.
			Assert.Equal(paused, scene.Run("wait 2"));
			scene.Run("suspend");
			scene.Run("resume");
			Assert.Equal(paused, scene.Run("wait 2"));
			scene.Run("Return");
			string suspended = scene.Run("suspend");
			Assert.Equal(suspended, scene.Run("wait 2"));
			scene.Run("resume");
			Assert.NotEqual(suspended, scene.Run("wait 2"));
			left = PurchaseManager.timeLeft;
		}
		// Same prefs file, as a restarted game would read it.
		using (var scene = Start(prefs)) {
			Assert.Equal(left, PurchaseManager.timeLeft);
			scene.Run("up");
			Assert.Contains("Unlock  <", scene.Run("Return"));
			Assert.False(PurchaseManager.unlocked);
			// The stub store always fails a purchase, so success is delivered by hand.
			scene.purchaseManager.OuyaPurchaseOnSuccess(new OuyaSDK.Product());
			string screen = scene.Run("down");
			// The leading newline matches the Unlock button's line, not "Purchase: Unlock".
			Assert.DoesNotContain("\nUnlock", screen);
			Assert.DoesNotContain("Timer", screen);
			Assert.Contains("Leaderboard  <", scene.Run("up"));
			Assert.Contains("Unlocked\t1", File.ReadAllText(prefs));
		}
	}

	[Fact]
	public void LeaderboardShowsTheBestMarksDevsAndSendsOnlySignedInScores() {
		// Server scores live for the whole run, so this seed is there before the scene asks.
		new HttpClient().PostAsync(server + "/sendScore.php", new FormUrlEncodedContent(
			new Dictionary<string, string> { ["username"] = "calberio", ["score"] = "5000000" })).Wait();
		using var scene = NewScene();
		Assert.Equal("Loading...", scene.leaderBoard.names[0].text);
		Assert.True(Until(scene, () => scene.leaderBoard.names[3].text == "calberio(dev)"));
		Assert.Contains("Top daily: calberio(dev)", scene.Run("wait 0"));
		// The Guest score of 7000000 should not reach the server; the signed-in 6000000 should,
		// and top the board.
		PurchaseManager.playerName = "Guest";
		scene.Run("score 7000000");
		scene.healthManager.SendEvent("Death");
		PurchaseManager.playerName = Environment.UserName;
		scene.Run("score 6000000");
		scene.healthManager.SendEvent("Death");
		// Moves the engine clock about 30 seconds on, so Invoke calls due within it are run.
		scene.Run("wait 30");
		Assert.True(Until(scene, () => scene.leaderBoard.names[0].text == Environment.UserName));
		Assert.Equal("6000000", scene.leaderBoard.scores[0].text);
		Assert.Equal("calberio(dev)", scene.leaderBoard.names[1].text);
	}

	[Fact]
	public void MessageLabelShowsTheServersMessage() {
		using var scene = NewScene();
		Assert.True(Until(scene, () => scene.Screen().Contains("Message: Hello players")));
	}
}
