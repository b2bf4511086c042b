using UnityEngine;
using static Parts;

/// <summary>
/// The level's parts for a networked match. EventCore already sends through UnityNetworkEventDispatcher,
/// and InLevelNetworkHandler finds the event core and the clock by their tags.
/// </summary>
public static partial class LevelScene
{
	static partial void Multiplayer()
	{
		Label("Message", eventCore.playerDisconnectedMenu.transform, "The other player has left the match");
	}
}
