using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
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
				Assert.Fail("timed out waiting for " + what + "\nB said:\n" + string.Join("\n", Lines(0).TakeLast(40)) + "\nA said:\n" + a.log);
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

	/// <summary>Waits for a line from B containing the text, after the line numbered from.</summary>
	public void BSays(string text, int from = 0, double seconds = 20)
	{
		Until(() => Lines(from).Any(l => l.Contains(text)), "B to say " + text, seconds);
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
}
