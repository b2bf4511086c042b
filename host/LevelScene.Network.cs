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

		// The defender's clock runs defenderDelay behind the attacker's, so it learns of the round's end that
		// much later; the host stops serving once its own fade is over, so the fade has to outlast the delay
		// or the defender would see a disconnection instead of the end.
		GameObject network = GameObject.FindGameObjectWithTag("NetworkController");
		if (network != null && !network.GetComponent<NetworkController>().singlePlayer)
			game.GetComponent<EndGameSequence>().animationDuration = network.GetComponent<NetworkController>().defenderDelay + 1;
	}
}
