/*
 * Drives the waiting screen shown before a networked match starts. On enable it resets the ready
 * state and fills the battle plan dropdown from shared player data. ToggleReady flips readiness,
 * sends the new state through the network controller's client and, on becoming ready, records the
 * chosen plan. Message handlers show the other player's name, load the level scene, or return to
 * the multiplayer menu when the game is canceled or the connection drops. The network controller
 * is found in Start, and every method except SetMyName, SetOtherName and the logging callbacks
 * relies on that lookup.
 */
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine;
using UnityEngine.UI;

public class WaitForPlayersController : MonoBehaviour
{
    public Text myPlayerName;
    public Text otherPlayerName;
    public Button readyButton;
    public bool ready;
    public Color readyColor;
    public Color notReadyColor;
    public float remainingUntilRefresh;
    public NetworkController networkController;
    public GameObject multiplayerMenu;
    public Dropdown battlePlanDropdown;

    void Start()
    {
        networkController = GameObject.FindGameObjectWithTag("NetworkController").GetComponent<NetworkController>();
    }

    void OnEnable()
    {
        // Each time the screen is shown it starts in the not-ready state, so a ready state from an
        // earlier wait does not carry over.
        ready = false;
        readyButton.GetComponent<Image>().color = notReadyColor;
        readyButton.GetComponentInChildren<Text>().text = "Click when ready to play";
        InterSceneDataTransfer interScenceDataTransfer = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();
        // The options are cleared before refilling so that showing the screen again does not
        // duplicate plan names.
        battlePlanDropdown.options.Clear();
        foreach (BattlePlan battlePlan in interScenceDataTransfer.playerData.battlePlans)
        {
            Dropdown.OptionData opd = new Dropdown.OptionData();
            opd.text = battlePlan.name;
            battlePlanDropdown.options.Add(opd);
        }
        // This is a dirty haxx hack <3
        battlePlanDropdown.value = 1;
        // Changing the value to 1 and then back to 0 makes the dropdown refresh its shown caption
        // for the new option list, even when the value was already 0.
        battlePlanDropdown.value = 0;
    }

    public void GameCanceled(NetworkMessage netMsg)
    {
        gameObject.SetActive(false);
        multiplayerMenu.SetActive(true);
        // Only the hosting side cancels the match itself; a client just goes back to the menu.
        if(networkController.iAmServer) {
            networkController.CancelActiveMatch();
        }
    }

    void Update()
    {
        
    }

    void UpdateOk (bool success, string extendedInfo)
    {
    }

    public void ToggleReady()
    {
        ready = !ready;
        if (ready)
        {
            readyButton.GetComponent<Image>().color = readyColor;
            readyButton.GetComponentInChildren<Text>().text = "You are ready!";

            ReadyToPlay readyToPlay = new ReadyToPlay();
            readyToPlay.state = ready;
            // Both branches send a ReadyToPlay message that carries the new state, so withdrawing
            // readiness is announced as well as gaining it.
            networkController.myClient.Send(MyMessageType.ReadyToPlay, readyToPlay);

            InterSceneDataTransfer idt = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();
            // The plan is looked up by the selected option's text, so plan names serve as the key,
            // and it is recorded only when becoming ready.
            idt.battlePlan = idt.playerData.GetBattlePlanByName(battlePlanDropdown.options[battlePlanDropdown.value].text);
        }
        else
        {
            readyButton.GetComponent<Image>().color = notReadyColor;
            readyButton.GetComponentInChildren<Text>().text = "Click when ready to play";

            ReadyToPlay readyToPlay = new ReadyToPlay();
            readyToPlay.state = ready;
            networkController.myClient.Send(MyMessageType.ReadyToPlay, readyToPlay);
        }
    }

    public void ChangeSceneHandler(NetworkMessage netMsg)
    {
        networkController.ChangeToLevelMode();
        networkController.RegisterClientSpecificListeners();
        networkController.singlePlayer = false;
        // Level mode, client listeners and the multiplayer flag are all set on the controller
        // before the scene loads.
        SceneManager.LoadScene("levelScene");
    }

    public void OtherPlayerNameReceived(NetworkMessage netMsg)
    {
        ProvideOtherPlayerName msg = netMsg.ReadMessage<ProvideOtherPlayerName>();
        // Fills the other player's name from the message body, as SetOtherName does for a plain
        // string.
        otherPlayerName.text = msg.otherPlayerName;
    }

    public void SetMyName(string name)
    {
        myPlayerName.text = name;
    }

    public void SetOtherName(string name)
    {
        otherPlayerName.text = name;
    }

    public void CancelGame()
    {
        if (networkController.iAmServer)
        {
            ServerClosed serverClosed = new ServerClosed();
            // The host tells all clients that the server is closing before cancelling the match,
            // so the message goes out while they are still connected.
            NetworkServer.SendToAll(MyMessageType.ServerClosed, serverClosed);
            networkController.CancelActiveMatch();
            multiplayerMenu.SetActive(true);
            gameObject.SetActive(false);
        }
        else
        {
            ClientLeaving clientLeaving = new ClientLeaving();
            // The client announces that it is leaving before it disconnects, for the same reason.
            networkController.myClient.Send(MyMessageType.ClientLeaving, clientLeaving);
            networkController.myClient.Disconnect();
            multiplayerMenu.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    public void MatchDestroyed(bool success, string extendedInfo)
    {
        Debug.Log("Match destroyed");
    }

    void OnDisconnectedFromServer(NetworkDisconnection info)
    {
        if (Network.isServer)
        {
            Debug.Log("Server disconnect");
        }
        else
        {
            // A lost connection is only logged and this screen stays open; any other disconnect
            // reason on a client is handled as a canceled game.
            if (info == NetworkDisconnection.LostConnection)
            {
                Debug.Log("Lost connection to the server");
            } else
            {
                // GameCanceled does not read its message argument, so null is passed here.
                GameCanceled(null);
            }
        }
    }

    public void DisconnectHandler(NetworkMessage netMsg)
    {
        // A disconnect message takes the same path back to the multiplayer menu as a canceled
        // game.
        GameCanceled(null);
    }
}
