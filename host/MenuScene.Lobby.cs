using UnityEngine;
using static Parts;

public static partial class MenuScene
{
	/// <summary>The multiplayer lobby's parts under its root.</summary>
	static void Lobby(GameObject multiplayer, GameObject main, NetworkController network)
	{
		Button("Back", multiplayer.transform, Swap(main, multiplayer));
	}
}
