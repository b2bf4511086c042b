using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu button handlers for loading scenes and telling the network the local player is ready.
/// </summary>
public class SceneChanger : MonoBehaviour {
    public enum SceneChosen { MainMenu, Level};

    public void ChangeScene(int scene)
    {
        // Resets time scale so a scene loaded from a paused state does not start frozen.
        Time.timeScale = 1;
        SceneManager.LoadScene(scene);
    }

    public void ReadyForNextRound()
    {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        ReadyToPlayEvent readyEvent = new ReadyToPlayEvent();
        // The role asked for is the one this player takes in the next round: the roles swap.
        if (gameController.windowConfigurationType == GameController.WindowConfigurationType.Defender)
            readyEvent.roleType = ReadyToPlayEvent.Role.Attacker;
        else
            readyEvent.roleType = ReadyToPlayEvent.Role.Defender;
        // With no client connection the ready message is skipped; single player starts the next
        // round here, in the role asked for, as GameController.Start starts the first.
        if (gameController.networkController.myClient != null)
            gameController.networkController.myClient.Send(MyMessageType.ClientReady, readyEvent);
        else if (gameController.singlePlayer)
        {
            GameStartedEvent gameStarted = new GameStartedEvent();
            gameStarted.roleType = readyEvent.roleType == ReadyToPlayEvent.Role.Attacker ? GameStartedEvent.Role.Attacker : GameStartedEvent.Role.Defender;
            gameController.eventCore.ForwardEvent(gameStarted);
            gameController.EnqueueRandomRound();
        }
    }
}
