/*
 * Drives the menu for hosting a match. Each edit re-checks whether Create may be pressed.
 * CreateMatchNow asks NetworkController to create the match, with GameCreated and
 * GameCreationError as callbacks. On success the host starts as server. Once connected, it
 * registers message handlers on the client, sends a join message carrying the player's name plus a
 * request for the other player's name, then swaps to the waiting menu.
 */
using UnityEngine;
using UnityEngine.Networking.Match;
using UnityEngine.Networking;
using UnityEngine.UI;

using Toggle = UnityEngine.UI.Toggle;

public class CreateMatchMenuController : MonoBehaviour
{
    public InputField gameName;
    public InputField password;
    public Toggle publicGameToggle;
    public Text errorArea;
    public Button createButtonToggle;
    public GameObject waitForOthersMenu;

    private NetworkController networkController;

    // Start is called before the first frame update
    void Start()
    {
        errorArea.text = string.Empty;
        networkController = GameObject.FindGameObjectWithTag("NetworkController").GetComponent<NetworkController>();
    }

    /// <summary>
    /// Create is enabled when the game is public or a name is typed; a password is never required.
    /// A private game with an empty name leaves it disabled.
    /// </summary>
    public void ValuesUpdated()
    {
        bool interactable = false;

        if (publicGameToggle.isOn)
        {
            interactable = true;
        }

        if (gameName.text != string.Empty)
        {
            interactable = true;
        }

        createButtonToggle.interactable = interactable;
    }

    public void CreateMatchNow()
    {
        // The result arrives later through one of the two callbacks passed here.
        GameObject.FindGameObjectWithTag("NetworkController").GetComponent<NetworkController>().CreateMatch(gameName.text, password.text, publicGameToggle.isOn, GameCreated, GameCreationError);
    }

    public void GameCreated(MatchInfo matchInfo)
    {
        networkController.StartAsServer(matchInfo, OnConnected);
    }

    public void OnConnected(NetworkMessage netMsg)
    {
        WaitForPlayersController pc = waitForOthersMenu.GetComponent<WaitForPlayersController>();

        // Handlers are registered before any message is sent, so replies from the server already
        // have somewhere to go.
        networkController.myClient.RegisterHandler(MyMessageType.ProvideOtherPlayerName, pc.OtherPlayerNameReceived);
        networkController.myClient.RegisterHandler(MyMessageType.ChangeScene, pc.ChangeSceneHandler);
        networkController.myClient.RegisterHandler(MyMessageType.ServerClosed, pc.GameCanceled);

        ClientJoinedMatch myMessage = new ClientJoinedMatch();
        // Requires playerData on the InterSceneDataTransfer object to be set already.
        myMessage.playerName = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData.playerName;
        pc.SetMyName(myMessage.playerName);

        networkController.myClient.Send(MyMessageType.JoinedMatch, myMessage);

        RequestOtherPlayerName nameRequest = new RequestOtherPlayerName();

        networkController.myClient.Send(MyMessageType.RequestOtherPlayerName, nameRequest);

        waitForOthersMenu.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void GameCreationError(string errorDetails)
    {
        errorArea.text = errorDetails;
    }

    public void ToggleUpdated(bool newValue)
    {
        // A public game disables the name and password fields, but their current text is still
        // passed to CreateMatch.
        gameName.interactable = !newValue;
        password.interactable = !newValue;

        ValuesUpdated();
    }
}
