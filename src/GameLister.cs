using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Networking.Match;

/// <summary>
/// Class in charge of listing the games and connecting to the match
/// choosen by the user. Matches PVP and training are connected different and
/// hence are using different classes.
/// </summary>
public class GameLister : MonoBehaviour
{
    public NetworkController networkController;

    public GameObject bufferPrefab;
    public GameObject gameItemPrefab;
    public GameObject gameListObject;
    public ToggleGroup gameListToggleGroup;

    public GameObject createGameButton;
    public GameObject joinRandomGameButton;
    public GameObject joinGameButton;
    public GameObject backButton;

    public Button joinGameButtonComponent;

    public GameObject waitForPlayersMenu;

    public float timeUntilRefresh;
    public State state;
    public UserCommand userCommand;
    /// <summary>
    /// -1 means no match has been created by this client yet; once set, public matches whose name
    /// timestamp is at or above it are skipped while waiting for peers, so the client does not join
    /// its own or a later match.
    /// </summary>
    private long myGameTimestamp = -1;      // client creation game timestamp; if a 
                                            // match is being created, following match creations
                                            // with a different timestamp are to ignored.

    public string selectedRoom = string.Empty;
    public float waitTime;
    public float timeoutRemaining;
    public GameObject waitForOthersMenu;

    public GameObject blockingPanel;
    public Text informationBox;
    public Button cancelGameButton;
    public Text waitTimeText;

    public GameObject requestPasswordMenu;
    public InputField requestPasswordField;

    public MatchInfoSnapshot selectedMatch;

    public enum State
    {
        Idle,
        ListGamesPending,
        WaitingForPassword,
        JoiningGame,
        LeavingGame
    }

    public enum UserCommand
    {
        Idle,
        JoinRandomGameFirstAttempt,
        JoinRandomGameWaitForPeers,
        JoinGame
    }

    // Use this for initialization
    void Start()
    {
        networkController = GameObject.FindGameObjectWithTag("NetworkController").GetComponent<NetworkController>();
        state = State.Idle;
    }

    // Update is called once per frame
    void Update()
    {
        // The list refreshes every five seconds, but only when idle, so a pending list or join is
        // never overlapped by a new request. timeUntilRefresh grows by five instead of being
        // reset, which keeps the interval steady.
        if (timeUntilRefresh <= 0 && state == State.Idle)
        {
            timeUntilRefresh += 5f;
            ListMatches();
        }
        timeUntilRefresh -= Time.deltaTime;

        if (joinGameButtonComponent == null)
        {
            joinGameButtonComponent = joinGameButton.GetComponent<Button>();
        }
        // Join is only clickable while a match toggle is on.
        joinGameButtonComponent.interactable = gameListToggleGroup.AnyTogglesOn();

        /**
         * Several mechanisms at work here.
         * When in training mode the client must trigger the level change himself.
         * Since the connections have been bypassed to land on the training client code.
         */
        if (networkController.levelMode == true)
        {
            // Training mode resets the controller to two fresh, empty player slots so the check
            // below treats both players as not yet connected.
            networkController.levelMode = false;
            networkController.playerClients = new NetworkConnection[2];
            networkController.nodeId = new int[2];
            networkController.readyStates = new bool[2];
        }

        /**
         * Servers must wait for the both client clients to be connected before moving to the 
         * next screen where the game starts.
         */
        if (networkController.playerClients != null && networkController.playerClients[0] != null && networkController.playerClients[1] != null)
        {
            // Synchronous processing on server side
            userCommand = UserCommand.Idle;
            if (state == State.JoiningGame)
            {
                // A join still in flight is marked as leaving, so OnMatchJoined drops that
                // connection instead of connecting.
                state = State.LeavingGame; // Wait for the drop new game to be processed
                                           // before moving on.
            }
            else
            {
                state = State.Idle;
            }

            WaitForPlayersController wfpc = waitForOthersMenu.GetComponent<WaitForPlayersController>();
            waitForOthersMenu.SetActive(true);

            gameObject.transform.parent.gameObject.SetActive(false);
            blockingPanel.SetActive(false);
        }


        if (blockingPanel.activeSelf)
        {
            // Display-related stuffs
            waitTimeText.text = Mathf.FloorToInt(waitTime / 60).ToString("00") + ":" + Mathf.FloorToInt(waitTime % 60).ToString("00");
            waitTime += Time.deltaTime;
            if (state == State.JoiningGame)
            {
                informationBox.text = "Joining a game";
                // Cancel is disabled while joining, since CancelLookForRandomGame ignores this
                // state anyway.
                cancelGameButton.interactable = false;
            }
            else if (!cancelGameButton.interactable)
            {
                informationBox.text = "Looking for a game";
                cancelGameButton.interactable = true;
            }
            else
            {
                informationBox.text = "Looking for a game";
            }
        }

        // Here the server is selecting a game. If the game is already full then
        // the corresponding callback is activating the Game Lister again
        if (state == State.JoiningGame)
        {
            timeoutRemaining -= Time.deltaTime;
            // A join that gets no answer within ten seconds shuts the client down and goes back to
            // listing, so a full or stale match cannot hold the lobby forever.
            if (timeoutRemaining < 0)
            {
                // Abort this one forcing refresh
                networkController.myClient.Shutdown();
                state = State.Idle;
                ListMatches();
            }
        }
    }

    // Required to detect when the user is coming back to this menu
    void OnEnable()
    {
        // Runs each time this menu is shown again, so a stale state or command from an earlier
        // visit cannot start a join.
        ResetWindowState();
    }

    public void ResetWindowState()
    {
        /**
         * Reset user interface 
         */
        createGameButton.GetComponent<Button>().interactable = true;
        joinRandomGameButton.GetComponent<Button>().interactable = true;
        joinRandomGameButton.GetComponentInChildren<Text>().text = "Join random game";
        backButton.GetComponent<Button>().interactable = true;
        joinGameButton.GetComponent<Button>().interactable = false;

        // Reset the service automaton
        selectedRoom = string.Empty;
        timeUntilRefresh = 0;
        state = State.Idle;
        userCommand = UserCommand.Idle;
    }

    public void JoinSelectedMatch()
    {
        userCommand = UserCommand.JoinGame;
        ListMatches();
    }


    public void JoinRandomGame()
    {
        if (userCommand == UserCommand.Idle)
        {
            userCommand = UserCommand.JoinRandomGameFirstAttempt;
            blockingPanel.SetActive(true);
            waitTime = 0f;
            ListMatches();
        }
    }

    public void ListMatches()
    {
        // Asks for the first page of up to 20 matches with no name filter; the reply arrives later
        // in OnMatchList.
        networkController.networkMatch.ListMatches(0, 20, string.Empty, false, 0, 0, OnMatchList);
        state = State.ListGamesPending;
    }

    public void OnMatchList(bool success, string extendedInfo, List<MatchInfoSnapshot> matches)
    {
        // Old rows are removed first, so each reply rebuilds the list from scratch.
        foreach (Transform child in gameListObject.transform)
        {
            Destroy(child.gameObject);
        }

        if (success && matches != null && matches.Count > 0)
        {
            foreach (MatchInfoSnapshot match in matches)
            {
                // Random-mode matches are named "public-" with the creator's millisecond timestamp
                // after '#'; these are joined automatically and never shown in the list.
                if (match.name.StartsWith("public-"))
                {
                    // A name with no number after '#' is no random-mode match, and is skipped.
                    long matchTimestamp;
                    if (!long.TryParse(match.name.Substring(match.name.IndexOf('#') + 1), out matchTimestamp))
                    {
                        continue;
                    }
                    // While waiting for peers, matches created at or after our own are skipped, so
                    // only an older match is joined; this keeps two waiting clients from both
                    // joining each other.
                    if (myGameTimestamp <= matchTimestamp &&
                        userCommand == UserCommand.JoinRandomGameWaitForPeers)
                    {
                        continue;
                    }
                    else if (userCommand == UserCommand.JoinRandomGameFirstAttempt ||
                        userCommand == UserCommand.JoinRandomGameWaitForPeers)
                    {
                        networkController.networkMatch.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoined);
                        timeoutRemaining = 10f;
                        state = State.JoiningGame;
                        // Only the first acceptable public match is joined per listing.
                        break;
                    }
                }
                else
                {
                    // Just display games for testing purpose; but random mode must prevail!
                    var newGame = Instantiate(gameItemPrefab);
                    newGame.transform.SetParent(gameListObject.transform, false);

                    Debug.Log("Match:" + match.ToString());
                    newGame.GetComponentInChildren<Text>().text = match.name;
                    Toggle t = newGame.GetComponentInChildren<Toggle>();
                    gameListToggleGroup.RegisterToggle(t);
                    t.group = gameListToggleGroup;
                    

                    // The selected room is matched by name, so two matches with the same name
                    // resolve to the first one listed.
                    if (match.name == selectedRoom && userCommand == UserCommand.JoinGame)
                    {
                        if (match.isPrivate == true)
                        {
                            PrepareJoinPrivateGame(match);
                        }
                        else
                        {
                            networkController.networkMatch.JoinMatch(match.networkId, string.Empty, string.Empty, string.Empty, 0, 0, OnMatchJoined);
                            timeoutRemaining = 10f;
                            state = State.JoiningGame;

                            // Launch game
                            blockingPanel.SetActive(true);
                            waitTime = 0f;
                        }
                    }
                    // Restores the checked row after the list is rebuilt.
                    t.isOn = match.name == selectedRoom;
                }
            }

            // A spacer is added after the rows, and only when at least one match came back.
            var buffer = Instantiate(bufferPrefab);
            buffer.transform.SetParent(gameListObject.transform, false);
        }
        else if (!success)
        {
            Debug.LogError("List match failed: " + extendedInfo);
        }

        // Only a pending listing returns to idle; a join or password state started inside this
        // callback is kept.
        if (state == State.ListGamesPending)
        {
            state = State.Idle;
        }

        // A first random attempt that found nothing to join hosts a public match stamped with the
        // current time, then waits for peers; later listings may still join an older public match.
        if (userCommand == UserCommand.JoinRandomGameFirstAttempt && state == State.Idle)
        {
            userCommand = UserCommand.JoinRandomGameWaitForPeers;

            // Milliseconds since the Unix epoch, for example 1.5 s after epoch gives 1500, to
            // compare with the number in match names.
            TimeSpan timeSinceEpoch = (DateTime.UtcNow - new DateTime(1970, 1, 1));
            myGameTimestamp = (long)timeSinceEpoch.TotalMilliseconds;

            networkController.CreateMatch(string.Empty, string.Empty, true, TempGameCreated, null);
        }
    }

    private void PrepareJoinPrivateGame(MatchInfoSnapshot snapshot)
    {
        // If the user selects a match that is set to require a password
        // this requires filling in the password panel first in non debug mode.
        state = State.WaitingForPassword;
        selectedMatch = snapshot;
        requestPasswordMenu.SetActive(true);
        requestPasswordField.text = string.Empty;
    }

    public void TempGameCreated(MatchInfo mi)
    {
        // Starts hosting on the match stored on the controller; the MatchInfo passed in is not
        // used.
        networkController.StartAsServer(networkController.myMatch, OnConnectedToMyServer);
    }

    public void OnConnectedToMyServer(NetworkMessage netMsg)
    {
        // The host's own client registers the lobby handlers before announcing itself, so replies
        // to the messages below are not missed.
        WaitForPlayersController wfpc = waitForOthersMenu.GetComponent<WaitForPlayersController>();

        networkController.myClient.RegisterHandler(MyMessageType.ProvideOtherPlayerName, wfpc.OtherPlayerNameReceived);
        networkController.myClient.RegisterHandler(MyMessageType.ChangeScene, wfpc.ChangeSceneHandler);
        networkController.myClient.RegisterHandler(MyMessageType.ServerClosed, wfpc.GameCanceled);

        ClientJoinedMatch clientJoinedMatch = new ClientJoinedMatch();
        // The player name is read from the object tagged InterSceneDataTransfer, which must exist
        // in the scene.
        clientJoinedMatch.playerName = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData.playerName;
        wfpc.SetMyName(clientJoinedMatch.playerName);
        networkController.myClient.Send(MyMessageType.JoinedMatch, clientJoinedMatch);

        RequestOtherPlayerName requestMessage = new RequestOtherPlayerName();
        networkController.myClient.Send(MyMessageType.RequestOtherPlayerName, requestMessage);
    }

    public void OnMatchJoined(bool success, string extendedInfo, MatchInfo matchInfo)
    {
        if (success)
        {
            // A join that completes after the server side already filled both slots is dropped
            // rather than connected.
            if (state == State.LeavingGame)
            {
                networkController.networkMatch.DropConnection(matchInfo.networkId,
                    matchInfo.nodeId,
                    0,
                    null);
                return;
            }
            // A new client is created for each successful join, replacing any earlier one on the
            // controller.
            networkController.myClient = new UnityEngine.Networking.NetworkClient();
            networkController.myClient.RegisterHandler(MsgType.Connect, OnConnected);
            networkController.myClient.RegisterHandler(MsgType.Error, ServerConnectionFailed);
            networkController.myClient.Connect(matchInfo);
            networkController.iAmServer = false;
            networkController.myMatch = matchInfo;
        }
        else
        {
            // Change back the UI and restart listing the games if the game is still available.
            if (userCommand == UserCommand.JoinRandomGameFirstAttempt ||
                userCommand == UserCommand.JoinRandomGameWaitForPeers)
            {
                // A failed random join keeps its step: a first attempt may still join another
                // match or host one, and a client hosting its own keeps skipping it.
                state = State.Idle;
            }
            else if (userCommand == UserCommand.JoinGame)
            {
                state = State.Idle;
                userCommand = UserCommand.Idle;
                // A failed join on a private match asks for the password again instead of giving
                // up.
                if (selectedMatch != null &&
                    selectedMatch.isPrivate == true)
                {
                    userCommand = UserCommand.JoinGame;
                    PrepareJoinPrivateGame(selectedMatch);
                }
            }
            blockingPanel.SetActive(false);
            ListMatches();
        }
    }

    private void ServerConnectionFailed(NetworkMessage netMsg)
    {
        NetworkSystem.ErrorMessage error = netMsg.ReadMessage<NetworkSystem.ErrorMessage>();
        Debug.Log("Error:" + error.errorCode + " error msg:" + error.ToString());
        // Going idle lets the periodic refresh resume after a failed connection.
        state = State.Idle;
    }

    /// <summary>
    /// Client is therefore now prepared to receive game specific started and game command events...
    /// BUT do not process user input in any way before the game is started.
    /// </summary>
    /// <param name="netMsg">data send in the connect event</param>
    public void OnConnected(NetworkMessage netMsg)
    {
        // Uses waitForPlayersMenu, while the host path uses waitForOthersMenu; both must be
        // assigned in the inspector.
        WaitForPlayersController wfpc = waitForPlayersMenu.GetComponent<WaitForPlayersController>();
        wfpc.SetMyName(GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData.playerName);
        wfpc.SetOtherName("Other player");
        blockingPanel.SetActive(false);
        waitForPlayersMenu.SetActive(true);

        gameObject.transform.parent.gameObject.SetActive(false);

        Debug.Log("Connected to server");

        // Configure both client and server to receive messages
        networkController.RegisterClientSpecificListeners();

        // Send client  notification that this client
        // has now joined the match and send his name
        ClientJoinedMatch clientJoinedMatch = new ClientJoinedMatch();
        clientJoinedMatch.playerName = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData.playerName;
        // nodeId comes from the joined match and is sent so the server can tell which node this
        // client is.
        clientJoinedMatch.nodeId = (int)networkController.myMatch.nodeId;
        networkController.myClient.Send(MyMessageType.JoinedMatch, clientJoinedMatch);

        // Request the other player name, increasing security when having to process
        // several matches in the same time
        // Compose message and send it.
        RequestOtherPlayerName requestMessage = new RequestOtherPlayerName();
        networkController.myClient.Send(MyMessageType.RequestOtherPlayerName, requestMessage);
        // Back to idle once connected, so Update's join timeout no longer applies.
        state = State.Idle;
        userCommand = UserCommand.Idle;
    }

    public void ErrorHandler(NetworkMessage netMsg)
    {
        NetworkSystem.ErrorMessage error = netMsg.ReadMessage<NetworkSystem.ErrorMessage>();

        Debug.Log("Error(" + error.errorCode + "):" + error.ToString());
    }

    public void CancelLookForRandomGame()
    {
        // Cancel is ignored while joining, waiting for a password or leaving, so an active join is
        // never interrupted.
        if (state != State.Idle && state != State.ListGamesPending)
        {
            return;
        }

        // Only a client that already hosted its own public match has something to cancel on the
        // match service.
        if (userCommand == UserCommand.JoinRandomGameWaitForPeers)
        {
            Debug.Log("Canceling self created match");
            networkController.CancelActiveMatch();
        }
        else
        {
            Debug.Log("NOT Canceling self created match");
        }
        userCommand = UserCommand.Idle;
        blockingPanel.SetActive(false);
    }

    public void PasswordProvided()
    {
        requestPasswordMenu.SetActive(false);
        // The password join gets the same ten-second timeout and blocking panel as a public join.
        timeoutRemaining = 10f;
        state = State.JoiningGame;
        blockingPanel.SetActive(true);
        waitTime = 0f;
        networkController.networkMatch.JoinMatch(selectedMatch.networkId, requestPasswordField.text,
            string.Empty, string.Empty, 0, 0, OnMatchJoined);
    }

    public void CancelJoinSelectedGame()
    {
        // Clearing selectedMatch keeps a later failed join from reopening the password dialog.
        selectedMatch = null;        
        requestPasswordMenu.SetActive(false);
        requestPasswordField.text = string.Empty;
        state = State.Idle;
        userCommand = UserCommand.Idle;
    }

}
