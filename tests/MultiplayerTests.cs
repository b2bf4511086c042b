using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Two players on one matchmaking folder: A is the host in this process (a Harness, stepped at 60 frames a
/// second), B a second host process with its own data folder, driven through its standard input and read
/// from its standard output.
/// </summary>
public sealed class Duel : IDisposable
{
	public readonly Harness a;
	readonly Process b;
	readonly List<string> output = new List<string>();
	readonly string matchDir, bDir;
	readonly Stopwatch clock = Stopwatch.StartNew();
	int frames;

	public Duel()
	{
		matchDir = Path.Combine(Path.GetTempPath(), "game-matches-" + Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("GAME_MATCH_DIR", matchDir);
		bDir = Pilot("Bravo");
		a = new Harness(Pilot("Alpha"));
		var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
		{
			RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
		};
		start.Environment["GAME_DATA_DIR"] = bDir;
		start.Environment["GAME_MATCH_DIR"] = matchDir;
		b = Process.Start(start);
		b.StandardInput.AutoFlush = true;
		b.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (output) output.Add(e.Data); };
		b.BeginOutputReadLine();
	}

	/// <summary>A data folder holding a pilot with one battle plan: a simple boss and two units before it.</summary>
	static string Pilot(string name)
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		var plan = new BattlePlan
		{
			name = "Plan " + name,
			bosses = new List<GameController.BossType> { GameController.BossType.SimpleBoss },
			defenders = new List<List<GameController.DeployableUnitType>>
			{
				new List<GameController.DeployableUnitType> { GameController.DeployableUnitType.SimpleTurret, GameController.DeployableUnitType.SimpleAirplane }
			}
		};
		new PlayerSpecificData { playerName = name, shortcuts = new Dictionary<string, KeyCode>(), battlePlans = new List<BattlePlan> { plan } }.Save();
		var game = new GameSpecificData { lastPlayer = name };
		game.existingPlayers.Add(name);
		game.Save();
		return dir;
	}

	/// <summary>One frame of A, kept to the clock so that both players' game clocks run alike.</summary>
	public void Step()
	{
		a.Frames(1);
		frames++;
		int sleep = (int)(frames * GameHost.FrameTime * 1000 - clock.ElapsedMilliseconds);
		if (sleep > 0) Thread.Sleep(sleep);
	}

	/// <summary>Steps A until the condition holds; fails after the timeout.</summary>
	public void Until(Func<bool> condition, string what, double seconds = 20)
	{
		var deadline = Stopwatch.StartNew();
		while (!condition())
		{
			if (deadline.Elapsed.TotalSeconds > seconds)
				Assert.Fail("timed out waiting for " + what + "\nB said:\n" + string.Join("\n", Lines(0).Distinct().TakeLast(60)) + "\nA said:\n" + a.log);
			Step();
		}
	}

	public void Wait(double seconds)
	{
		var watch = Stopwatch.StartNew();
		while (watch.Elapsed.TotalSeconds < seconds) Step();
	}

	public List<string> Lines(int from)
	{
		lock (output) return output.Skip(from).ToList();
	}

	/// <summary>A command typed into B.</summary>
	public void B(string command)
	{
		b.StandardInput.WriteLine(command);
	}

	/// <summary>B's answer to `show PATH`, asked again until it contains the text.</summary>
	public void BShows(string path, string text, double seconds = 20)
	{
		string last = null;
		Until(() =>
		{
			int mark = Lines(0).Count;
			B("show " + path);
			Until(() => (last = Lines(mark).FirstOrDefault(l => l.StartsWith(path + " ") || l.StartsWith("? show " + path))) != null, "B's show " + path, 5);
			return last.Contains(text);
		}, path + " to contain " + text + " on B (last: " + last + ")", seconds);
	}

	/// <summary>B's answer to `ls PATH`: the lines up to its answer to `show PATH` sent after it.</summary>
	public List<string> BList(string path)
	{
		int mark = Lines(0).Count;
		B("ls " + path);
		B("show " + path);
		Until(() => Lines(mark).Any(l => l.StartsWith(path + " ")), "B's list of " + path, 5);
		return Lines(mark).TakeWhile(l => !l.StartsWith(path + " ")).ToList();
	}

	/// <summary>A creates a private match, B finds it in the list and joins with the password; both wait.</summary>
	public void Meet(string name = "duel", string password = "pw")
	{
		a.Do("click Canvas/MainMenu/Multiplayer");
		a.Do("click Canvas/MultiplayerMenu/GameLister/Create");
		a.Do("type Canvas/CreateMatchMenu/Name " + name);
		a.Do("type Canvas/CreateMatchMenu/Password " + password);
		a.Do("click Canvas/CreateMatchMenu/Create");
		Until(() => a.Shown("Canvas/WaitForPlayersController"), "A's waiting screen");
		B("click Canvas/MainMenu/Multiplayer");
		BShows("Canvas/MultiplayerMenu/GameLister/Games/Game(Clone)/Name", "\"" + name + "\"");
		B("toggle Canvas/MultiplayerMenu/GameLister/Games/Game(Clone) on");
		B("click Canvas/MultiplayerMenu/GameLister/Join");
		BShows("Canvas/MultiplayerMenu/PasswordPrompt", " shown");
	}

	/// <summary>A command typed into A, then its holds run out at the pace of the clock.</summary>
	public void A(string command, double seconds = 0)
	{
		a.host.Execute(command);
		Wait(seconds + 0.05);
	}

	/// <summary>The match is joined and both players are ready: both load the level, which starts. True when A attacks.</summary>
	public bool Play()
	{
		Meet();
		JoinWith("pw");
		BShows("Canvas/WaitForPlayersController/OtherName", "\"Alpha\"");
		a.Do("click Canvas/WaitForPlayersController/Ready");
		B("click Canvas/WaitForPlayersController/Ready");
		return Started();
	}

	/// <summary>Waits for a round to start on both sides; the roles are each other's. True when A attacks.</summary>
	public bool Started()
	{
		Until(() => SceneManager.GetActiveScene().buildIndex == 1 && a.At<GameController>("GameController").gameRunning, "A's round to start");
		bool attacks = a.At<GameController>("GameController").windowConfigurationType == GameController.WindowConfigurationType.Attacker;
		Assert.Equal(attacks, a.Shown("Canvas/AttackerSpecific"));
		BShows("Canvas/DefenderSpecific", attacks ? " shown" : " hidden");
		return attacks;
	}

	public void JoinWith(string password)
	{
		B("type Canvas/MultiplayerMenu/PasswordPrompt/Password " + password);
		B("click Canvas/MultiplayerMenu/PasswordPrompt/OK");
	}

	public void Dispose()
	{
		try { b.Kill(); b.WaitForExit(); } catch (InvalidOperationException) { }
		NetworkServer.Shutdown();
		try { Directory.Delete(bDir, true); Directory.Delete(matchDir, true); } catch (IOException) { }
		Assert.DoesNotContain(Lines(0), l => l.Contains("Exception"));
		Assert.True(Engine.exceptions == 0, string.Join("\n", a.log.ToString().Split('\n').SkipWhile(l => !l.StartsWith("Error:")).Take(8)));
		a.Dispose();
	}
}

/// <summary>Job 9: matchmaking, the lobby and a networked match, with two players.</summary>
public class MultiplayerTests
{
	[Fact]
	public void PrivateMatchRefusesWrongPasswordJoinsWithItAndCancelRemovesIt()
	{
		using (var d = new Duel())
		{
			d.Meet();
			Assert.Equal("Alpha", d.a.At<Text>("Canvas/WaitForPlayersController/MyName").text);

			d.JoinWith("nope");
			d.Wait(1);
			d.BShows("Canvas/MultiplayerMenu/PasswordPrompt", " shown");
			d.BShows("Canvas/WaitForPlayersController", " hidden");
			Assert.Equal("", d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text);

			d.JoinWith("pw");
			d.BShows("Canvas/WaitForPlayersController/OtherName", "\"Alpha\"");
			d.BShows("Canvas/WaitForPlayersController/MyName", "\"Bravo\"");
			d.Until(() => d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text == "Bravo", "Bravo's name on A");

			// The host cancels: B is sent back to the match list, where the match is gone.
			d.a.Do("click Canvas/WaitForPlayersController/Cancel");
			Assert.True(d.a.Shown("Canvas/MultiplayerMenu"));
			d.BShows("Canvas/MultiplayerMenu", " shown");
			d.BShows("Canvas/WaitForPlayersController", " hidden");
			d.Until(() => !d.BList("Canvas/MultiplayerMenu/GameLister/Games").Any(l => l.Contains("Game(Clone)")), "the match to leave B's list", 10);
		}
	}

	[Fact]
	public void PublicMatchIsJoinedAtRandom()
	{
		using (var d = new Duel())
		{
			d.a.Do("click Canvas/MainMenu/Multiplayer");
			d.a.Do("click Canvas/MultiplayerMenu/GameLister/Create");
			d.a.Do("toggle Canvas/CreateMatchMenu/Public on");
			Assert.False(d.a.At<InputField>("Canvas/CreateMatchMenu/Name").interactable);
			d.a.Do("click Canvas/CreateMatchMenu/Create");
			d.Until(() => d.a.Shown("Canvas/WaitForPlayersController"), "A's waiting screen");

			// Public matches are not listed: B finds it by joining at random.
			d.B("click Canvas/MainMenu/Multiplayer");
			d.B("click Canvas/MultiplayerMenu/GameLister/JoinRandom");
			d.BShows("Canvas/WaitForPlayersController/OtherName", "\"Alpha\"");
			d.Until(() => d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text == "Bravo", "Bravo's name on A");
		}
	}

	[Fact]
	public void RandomSearchGoesOnPastMatchesNamedLikePublicOnes()
	{
		using (var d = new Duel())
		{
			Action<string> bHosts = name =>
			{
				d.B("click Canvas/MultiplayerMenu/GameLister/Create");
				d.B("type Canvas/CreateMatchMenu/Name " + name);
				d.B("type Canvas/CreateMatchMenu/Password pw");
				d.B("click Canvas/CreateMatchMenu/Create");
				d.BShows("Canvas/WaitForPlayersController", " shown");
			};
			// B hosts a private match named like a public one but with no number: A's list still comes back.
			d.B("click Canvas/MainMenu/Multiplayer");
			bHosts("public-b#");
			d.a.Do("click Canvas/MainMenu/Multiplayer");
			var lister = d.a.At<GameLister>("Canvas/MultiplayerMenu/GameLister");
			d.Wait(1);
			Assert.Equal(GameLister.State.Idle, lister.state);

			// A finds nothing to join at random and hosts; B's next match looks older, and A fails to join it.
			d.a.Do("click Canvas/MultiplayerMenu/GameLister/JoinRandom");
			d.Until(() => lister.userCommand == GameLister.UserCommand.JoinRandomGameWaitForPeers, "A's own public match");
			d.B("click Canvas/WaitForPlayersController/Cancel");
			bHosts("public-b#1");
			d.Until(() => lister.state == GameLister.State.JoiningGame, "A's join of B's match");
			d.Until(() => lister.state != GameLister.State.JoiningGame, "A's join to fail");
			// A keeps waiting on its own match, which it skips.
			Assert.Equal(GameLister.UserCommand.JoinRandomGameWaitForPeers, lister.userCommand);
		}
	}

	[Fact]
	public void APlayerWhoLeavesTheLobbyReadyFreesASlotThatIsNotReady()
	{
		using (var d = new Duel())
		{
			d.Meet();
			d.JoinWith("pw");
			var network = d.a.At<NetworkController>("NetworkController");
			d.Until(() => d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text == "Bravo", "Bravo's name on A");
			d.B("click Canvas/WaitForPlayersController/Ready");
			d.Until(() => network.readyStates[1], "B's ready on A");
			// B cancels: A keeps its match and waits on, with the slot free and not ready; B can join it again.
			d.B("click Canvas/WaitForPlayersController/Cancel");
			d.Until(() => network.playerClients[1] == null, "B's leaving on A");
			d.Wait(1);
			Assert.True(d.a.Shown("Canvas/WaitForPlayersController"));
			Assert.False(network.readyStates[1]);
			d.BShows("Canvas/MultiplayerMenu/GameLister/Games/Game(Clone)/Name", "\"duel\"");
			d.B("toggle Canvas/MultiplayerMenu/GameLister/Games/Game(Clone) on");
			d.B("click Canvas/MultiplayerMenu/GameLister/Join");
			d.BShows("Canvas/MultiplayerMenu/PasswordPrompt", " shown");
			d.JoinWith("pw");
			d.Until(() => d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text == "Bravo", "Bravo's name on A again");
			d.B("click Canvas/WaitForPlayersController/Ready");
			d.Until(() => network.readyStates[1], "B's ready on A again");
			// B quits the program.
			d.B("quit");
			d.Until(() => network.playerClients[1] == null, "B's leaving on A");
			// Whoever takes the slot next must ready up again.
			Assert.False(network.readyStates[1]);
		}
	}

	[Fact]
	public void MatchStartsOnPlansWithNoBoss()
	{
		using (var d = new Duel())
		{
			// Each player saves a new, empty plan and picks it in the lobby.
			foreach (Action<string> player in new Action<string>[] { c => d.a.Do(c), d.B })
				foreach (string c in new[] { "click Canvas/MainMenu/BattlePlanner", "click Canvas/BattlePlanner/Presets/NewPreset", "click Canvas/BattlePlanner/Save", "click Canvas/BattlePlanner/Back" })
					player(c);
			d.Meet();
			d.JoinWith("pw");
			d.BShows("Canvas/WaitForPlayersController/OtherName", "\"Alpha\"");
			d.a.Do("select Canvas/WaitForPlayersController/BattlePlan 1");
			d.a.Do("click Canvas/WaitForPlayersController/Ready");
			d.B("select Canvas/WaitForPlayersController/BattlePlan 1");
			d.B("click Canvas/WaitForPlayersController/Ready");
			d.Started();
		}
	}

	[Fact]
	public void MatchRelaysBothSidesAndPlaysTwoRoundsWithRolesSwapped()
	{
		using (var d = new Duel())
		{
			bool aAttacks = d.Play();
			Round(d, aAttacks, "Round one is over");
			d.A("click Canvas/EndGameReport/ReadyForNextRound");
			d.B("click Canvas/EndGameReport/ReadyForNextRound");
			Assert.NotEqual(aAttacks, d.Started());
			Round(d, !aAttacks, "Game over");
			Assert.True(d.a.Shown("Canvas/EndGameReport/ReturnToMenu"));
			d.BShows("Canvas/EndGameReport/ReturnToMenu", " shown");
			// Each defender's world stood where the attacker's did at the same clock time, so it found what hit the ship.
			Assert.DoesNotContain("Fail to get object that hit the ship", d.a.log.ToString());
			Assert.DoesNotContain(d.Lines(0), l => l.Contains("Fail to get object that hit the ship"));
		}
	}

	[Fact]
	public void ResigningFromThePauseMenuEndsTheMatchAsAForfeitOnTheOtherSideAndTheyMeetAgain()
	{
		using (var d = new Duel())
		{
			d.Play();
			d.B("key Escape");
			d.B("click Canvas/PauseMenu/QuitToMenu");
			d.Until(() => d.a.Shown("Canvas/EndGameReport"), "A's report");
			Assert.Equal("Game forfeited ", d.a.At<Text>("Canvas/EndGameReport/Title").text);
			Assert.True(d.a.Shown("Canvas/EndGameReport/ReturnToMenu"));
			Assert.False(d.a.Shown("Canvas/EndGameReport/ReadyForNextRound"));
			d.BShows("Canvas/EndGameReport/Title", "text=\"Game forfeited \"");

			// Back in the menu, the finished match is gone from the list and the two meet again.
			d.a.Do("click Canvas/EndGameReport/ReturnToMenu");
			Assert.True(d.a.Shown("Canvas/MainMenu"));
			d.B("click Canvas/EndGameReport/ReturnToMenu");
			d.Meet("rematch");
			d.JoinWith("pw");
			d.BShows("Canvas/WaitForPlayersController/OtherName", "\"Alpha\"");
			d.Until(() => d.a.At<Text>("Canvas/WaitForPlayersController/OtherName").text == "Bravo", "Bravo's name on A");
		}
	}

	[Fact]
	public void ClosingOneHostShowsTheOtherThatThePlayerLeft()
	{
		using (var d = new Duel())
		{
			d.Play();
			Assert.False(d.a.Shown("Canvas/PlayerDisconnected"));
			d.B("quit");
			d.Until(() => d.a.Shown("Canvas/PlayerDisconnected"), "A's player-disconnected menu");
			Assert.False(d.a.At<GameController>("GameController").gameRunning);
			d.a.Do("click Canvas/PlayerDisconnected/ReturnToMenu");
			Assert.True(d.a.Shown("Canvas/MainMenu"));
		}
	}

	const string Slots = "Canvas/DefenderSpecific/DefenderUnitPanel/DefenderDeploymentsList/";
	const string Drop = "Canvas/Middle/Defender/DropArea";

	static bool Exists(string name)
	{
		return Engine.Active<Transform>().Any(t => t.name == name);
	}

	/// <summary>
	/// A round seen from A: what the other player does shows here, and the attacker shoots a turret down. Round
	/// one ends with the attacker giving up, round two with the ship flying into the boss; both reports agree.
	/// </summary>
	static void Round(Duel d, bool aAttacks, string title)
	{
		var game = d.a.At<GameController>("GameController");
		var ship = d.a.At<ShipControls>("AttackerShip");
		if (aAttacks)
		{
			// B's turret comes in ahead of the ship and fires, and is shot down; B's airplanes retreat on B's order.
			d.B("mouse 960 1060");
			d.B("drag " + Slots + "SimpleTurret " + Drop);
			d.B("drag " + Slots + "SimpleAirplane " + Drop);
			d.Until(() => Exists("dragNdrop-0"), "B's turret on A");
			d.Until(() => Engine.Active<DamageDealer>().Any(dd => dd.objectProps.name == "TurretBullet"), "the turret's shots on A");
			d.A("button Fire1 2");
			d.Until(() => Engine.Active<AirplaneFormationController>().Any(), "B's airplanes on A");
			d.B("click Canvas/DefenderSpecific/SpecialAbilities/SimpleAirplane/Retreat");
			d.Until(() => Engine.Active<AirplaneFormationController>().Any(f => f.state == AirplaneFormationController.State.Retreating), "the retreat on A");
		}
		else
		{
			// A's turret comes in ahead of B's ship; B's ship goes right and back, and shoots the turret down.
			Vector3 ahead = game.defenderCameraMonitor.WorldToScreenPoint(ship.transform.position + new Vector3(0, -2.5f, 24));
			d.A("mouse " + (int)ahead.x + " " + (int)ahead.y);
			d.A("drag " + Slots + "SimpleTurret " + Drop);
			d.B("axis ShipHorizontal 1 0.1");
			// B sends where its ship is a quarter of a second apart; on A the ship glides between, it does not jump.
			var xs = new List<float>();
			d.Until(() => { xs.Add(ship.transform.position.x); return xs.Last() > 4; }, "B's ship moving on A");
			Assert.Contains(xs, x => x > 1.5f && x < 4);
			d.B("axis ShipHorizontal -1 0.1");
			d.B("button Fire1 8");
			d.Until(() => Mathf.Abs(ship.transform.position.x) < 0.5f, "B's ship moving back on A");
			d.Until(() => Engine.Active<Transform>().Any(t => t.name.StartsWith("A-")), "B's shots on A");
		}
		d.Until(() => game.attackerScore.kills.ContainsKey(GameController.DeployableUnitType.SimpleTurret), "the turret's kill on A");

		Action<string> attacker = aAttacks ? (Action<string>)(c => d.A(c)) : d.B;
		if (title == "Round one is over")
		{
			// Giving up reaches the other side at once, what came before it only after the defender's delay.
			d.Wait(3.5);
			attacker("key Escape");
			attacker("click Canvas/PauseMenu/GiveUp");
		}
		else
		{
			d.Until(() => Engine.Active<VulnerableBoss>().Any(), "the boss on A", 30);
			attacker("axis ShipVertical 1 4");
		}
		d.Until(() => d.a.Shown("Canvas/EndGameReport"), "A's report");
		Assert.Equal(title, d.a.At<Text>("Canvas/EndGameReport/Title").text);
		d.BShows("Canvas/EndGameReport/Title", "text=\"" + title + "\"");
		d.BShows("Canvas/EndGameReport", " shown");
		foreach (string figure in new[] { "Attacker/Score", "Attacker/BossesDestroyed", "Defender/ScoreDeployed" })
			d.BShows("Canvas/EndGameReport/" + figure, "text=\"" + d.a.At<Text>("Canvas/EndGameReport/" + figure).text + "\"");
	}
}
