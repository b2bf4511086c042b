using System;

/// <summary>
/// Starts the game: the menu scene loads and typed commands drive it (see README). The data folder is
/// GAME_DATA_DIR, the matchmaking folder GAME_MATCH_DIR.
/// </summary>
public static class Program
{
	public static void Main()
	{
		var host = new GameHost(Console.Out);
		host.Start();
		host.Run(Console.In);
	}
}
