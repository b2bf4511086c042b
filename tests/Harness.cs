using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the host's own scenes and commands in a fresh data folder, stepping frames without the clock.</summary>
public sealed class Harness : IDisposable
{
	public readonly string dataDir;
	public StringWriter log = new StringWriter();
	public GameHost host;

	public Harness(string dataDir = null)
	{
		this.dataDir = dataDir ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(this.dataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", this.dataDir);
		Restart();
	}

	/// <summary>A new start of the program on the same data folder.</summary>
	public void Restart()
	{
		log = new StringWriter();
		host = new GameHost(log);
		host.Start();
		Frames(3);
	}

	public void Frames(int n)
	{
		for (int i = 0; i < n; i++) host.Step();
	}

	/// <summary>Carries out a command as typed, then lets its waits and holds run out and two more frames pass.</summary>
	public void Do(string command)
	{
		host.Execute(command);
		host.Settle();
		Frames(2);
	}

	public GameObject At(string path) { return GameHost.Resolve(path); }

	public T At<T>(string path) where T : Component { return GameHost.Resolve(path).GetComponent<T>(); }

	public bool Shown(string path) { return At(path).activeInHierarchy; }

	public void Dispose()
	{
		Assert.Equal(0, Engine.exceptions);
		Engine.Reset();
		try { Directory.Delete(dataDir, true); } catch (IOException) { }
	}
}
