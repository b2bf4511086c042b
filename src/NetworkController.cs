/*
 * Runs two-player matchmaking and message routing over Unity's matchmaker, NetworkServer and
 * NetworkClient. One surviving instance tagged NetworkController holds parallel two-slot arrays of
 * connections, node ids, names and ready flags, all indexed by the same slot number, which
 * GetPointerForConnection finds for a connection. StartAsServer makes this peer the host, and the
 * two Register methods route lobby messages here and in-level messages to InLevelNetworkHandler.
 * In the lobby scene (build index 0), joins fill slots and exchange names, and once both filled
 * slots report ready the server tells every client to change scene. In later scenes, disconnects
 * and reconnects are passed to EventCore.
 */
using UnityEngine;

using UnityEngine.Networking;

using UnityEngine.Networking.Match;

using UnityEngine.Networking.Types;

using UnityEngine.SceneManagement;

using System;

public class NetworkController : MonoBehaviour 
{
	/// <summary>
	/// Used only by OnMatchCreate when no success callback was given; StartAsServer listens on the
	/// match's own port instead.
	/// </summary>
	public int serverPort = 9000;

	public NetworkMatch networkMatch;

	/// <summary>
	/// Set only on OnMatchCreate's no-callback success path.
	/// </summary>
	public bool matchCreated;

	public MatchInfo myMatch;

	public bool singlePlayer;

	public NetworkClient myClient;

	public bool iAmServer;

	/// <summary>
	/// Player names per slot, indexed like playerClients, nodeId and readyStates. Awake sizes this
	/// one to 2; the other three are created only by StartAsServer or CancelActiveMatch and stay
	/// null until then.
	/// </summary>
	public string[] players;

	public NetworkConnection[] playerClients;
	public int[] nodeId;
	public bool[] readyStates;

	public GameObject waitForOthersMenu;

	public InLevelNetworkHandler inLevelNetworkHandler;

	public ReadyToPlayEvent[] battlePlans;

	public float defenderDelay = 3f;
	/// <summary>
	/// Cleared on every peer by ChangeToLevelMode.
	/// </summary>
	public bool finalRound = false;
	/// <summary>
	/// Set true only on the server, by ChangeToLevelMode.
	/// </summary>
	public bool levelMode = false;

	/// <summary>
	/// Callbacks from the latest CreateMatch call. The three-argument overload stores nulls, which
	/// makes OnMatchCreate take its built-in listening and logging path.
	/// </summary>
	private Action<MatchInfo> gameCreatedSuccessfuly;
	private Action<string> gameCreationError;

	void Start () 
	{
	}

	/// <summary>
	/// Awake runs before Start, so a duplicate brought in by a scene load destroys itself before it
	/// adds a NetworkMatch or builds a handler. The count includes this object, hence more than 1.
	/// </summary>
	void Awake()
	{
		// singleton
		if(GameObject.FindGameObjectsWithTag("NetworkController").Length > 1) 
		{
			Destroy(gameObject);
			return;
		}
		
		networkMatch = gameObject.AddComponent<NetworkMatch>();

		players = new string[2];

		inLevelNetworkHandler = new InLevelNetworkHandler (this);

		DontDestroyOnLoad(gameObject);
		singlePlayer = false;
	}



	public void CreateMatch(string name, string password, bool isPublic)
	{
		CreateMatch (name, password, isPublic, null, null);
	}

	/// <summary>
	/// Reads slots 0 and 1 directly, so readyStates must already exist. Unlike ReadyToPlayHandler,
	/// this doesn't check that both slots hold a connection.
	/// </summary>
	public bool BothPlayersReady()
	{
		return readyStates [0] && readyStates [1];
	}

	public void CreateMatch(string name, string password, bool isPublic, Action<MatchInfo> gameCreated, Action<string> gameCreationError)
	{
		gameCreatedSuccessfuly = gameCreated;
		this.gameCreationError = gameCreationError;

		string _name;
		if (isPublic) {
			// Milliseconds since the Unix epoch in UTC, appended after "#" so that public names
			// differ over time. For a public match the name argument is ignored, and the name
			// becomes "public-", then the first 15 characters of a new GUID string, then "#", then
			// this count.
			long epochTime = (long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
			_name = "public-" + Guid.NewGuid().ToString().Substring(0, 15) + "#" + epochTime;
		} else
			_name = name;
		
		// A size of 2 matches the two-slot arrays every handler here indexes.
		uint _size = 2;
		bool _advertise = true;

		networkMatch.CreateMatch (_name, _size, _advertise, password, String.Empty, String.Empty, 0, 0, OnMatchCreate);


	}

	/// <summary>
	/// With a success callback, this only records myMatch and hands over; it neither listens nor
	/// sets the access token nor sets matchCreated. Without one, it listens on serverPort and sets
	/// the token itself. On failure, the error callback gets extendedInfo if one was given;
	/// otherwise the failure is logged as an error.
	/// </summary>
	public void OnMatchCreate(bool success, string extendedInfo, MatchInfo matchInfo)
	{
		if (success) {
			if (gameCreatedSuccessfuly != null) {
				myMatch = matchInfo;
				gameCreatedSuccessfuly (matchInfo);
				return;
			}
			Debug.Log ("Create match succeeded");
			matchCreated = true;
			myMatch = matchInfo;

			NetworkServer.Listen (matchInfo, serverPort);

			Utility.SetAccessTokenForNetwork (matchInfo.networkId, matchInfo.accessToken);

		} else if (gameCreationError != null)
		{
			gameCreationError (extendedInfo);
			return;
		}
		else
			Debug.LogError ("Create match failed: " + extendedInfo);
	}

	public void CancelActiveMatch()
	{
		Debug.Log ("Destroying match...");
		// The destroy request is asynchronous and MatchDestroyed only logs its result. The slot
		// arrays are replaced right away with empty, not-ready ones, although players keeps its
		// old names.
		networkMatch.DestroyMatch (myMatch.networkId, 0, MatchDestroyed);

		playerClients = new NetworkConnection[2];
		nodeId = new int[2];
		readyStates = new bool[2];

		NetworkServer.Shutdown ();
	}

	private void MatchDestroyed(bool success, string extendedInfo)
	{
		Debug.Log ("Match destoyed :" + success + " because " + extendedInfo);
	}

	/// <summary>
	/// Every peer clears finalRound. Only the server enters level mode and clears every ready flag,
	/// so both players must ready up again before the next ChangeScene broadcast.
	/// </summary>
	public void ChangeToLevelMode()
	{
		finalRound = false;
		if (!iAmServer) {
			return;
		}

		levelMode = true;

		for (int i = 0; i < readyStates.Length; i++) {
			readyStates [i] = false;
		}
	}

	/// <summary>
	/// The slot arrays are created first because the server handlers registered below index into
	/// them. The local client is then connected to this server, and onConnected is attached to that
	/// client's Connect message.
	/// </summary>
	public void StartAsServer(MatchInfo matchInfo, NetworkMessageDelegate onConnected) 
	{
		playerClients = new NetworkConnection[2];
		nodeId = new int[2];
		readyStates = new bool[2];

		for (int i = 0; i < readyStates.Length; i++) {
			readyStates [i] = false;
		}

		NetworkServer.Listen(matchInfo, matchInfo.port);
		Utility.SetAccessTokenForNetwork(matchInfo.networkId, matchInfo.accessToken);

		RegisterServerSpecificListeners ();

		myClient = ClientScene.ConnectLocalServer ();

		myClient.RegisterHandler (MsgType.Connect, onConnected);

		iAmServer = true;
	}


	/// <summary>
	/// Requires myClient to be set. If no menu was assigned, it looks up the object named
	/// WaitForPlayersController. Lobby messages go to that object's controller, in-level server
	/// events go to inLevelNetworkHandler, and Error and Disconnect come back to this class.
	/// </summary>
	public void RegisterClientSpecificListeners()
	{
		if (waitForOthersMenu == null) {
			waitForOthersMenu = GameObject.Find ("WaitForPlayersController");
		}
		WaitForPlayersController wpc = waitForOthersMenu.GetComponent<WaitForPlayersController> ();
		myClient.RegisterHandler (MyMessageType.ProvideOtherPlayerName, wpc.OtherPlayerNameReceived);
		myClient.RegisterHandler (MyMessageType.ChangeScene, wpc.ChangeSceneHandler);
		myClient.RegisterHandler (MyMessageType.ServerClosed, wpc.GameCanceled);

		myClient.RegisterHandler (MyMessageType.StartGame, inLevelNetworkHandler.StartGameHandler);
		myClient.RegisterHandler (MyMessageType.ShipMovedServerEvent, inLevelNetworkHandler.ShipMovedEventHandler);
		myClient.RegisterHandler (MyMessageType.ShotsFiredServerEvent, inLevelNetworkHandler.ShotsFiredEventHandler);
		myClient.RegisterHandler (MyMessageType.DeployDefenderUnitServerEvent, inLevelNetworkHandler.DeployDefenderUnitEventHandler);
		// game state
		myClient.RegisterHandler (MyMessageType.ShipHitServerEvent, inLevelNetworkHandler.ShipHitServerEventHandler);
		myClient.RegisterHandler (MyMessageType.ObjectHitServerEvent, inLevelNetworkHandler.ObjectHitServerEventHandler);
		myClient.RegisterHandler (MyMessageType.SpawnBossEvent, inLevelNetworkHandler.SpawnBossEventHandler);
		myClient.RegisterHandler (MyMessageType.PowerUpCollectedEvent, inLevelNetworkHandler.PowerupCollectedEventHandler);
		myClient.RegisterHandler (MyMessageType.PowerUpSpawnedEvent, inLevelNetworkHandler.PowerupSpawnedEventHandler);
		myClient.RegisterHandler (MyMessageType.DefenderShotFiredEvent, inLevelNetworkHandler.DefenderShotFiredEventHandler);
		myClient.RegisterHandler (MyMessageType.SpecialAbilityEvent, inLevelNetworkHandler.SpecialAbilityEventHandler);
		myClient.RegisterHandler (MyMessageType.BossAbilityEvent, inLevelNetworkHandler.BossAbilityEventHandler);
		myClient.RegisterHandler (MyMessageType.DetonateStrongbombEvent, inLevelNetworkHandler.DetonateStrongbombEventHandler);
		myClient.RegisterHandler (MyMessageType.FighterLaunchEvent, inLevelNetworkHandler.FighterLaunchedEventHandler);
		myClient.RegisterHandler (MyMessageType.FighterTurnEvent, inLevelNetworkHandler.FighterTurnEventHandler);
		myClient.RegisterHandler (MyMessageType.SidelinerFighterSpawnEvent, inLevelNetworkHandler.SidelinerFighterSpawnEventHandler);
		myClient.RegisterHandler (MyMessageType.MiniShootersFireEvent, inLevelNetworkHandler.MiniShootersFireEventHandler);
		myClient.RegisterHandler (MyMessageType.LaserDamageAppliedEvent, inLevelNetworkHandler.LaserDamageAppliedEventHandler);
		myClient.RegisterHandler (MyMessageType.LaserGunActivationEvent, inLevelNetworkHandler.LaserGunActivationEventHandler);
		myClient.RegisterHandler (MyMessageType.NewTargetLockedEvent, inLevelNetworkHandler.NewTargetLockedEventHandler);
		myClient.RegisterHandler (MyMessageType.UnitDestroyedEvent, inLevelNetworkHandler.UnitDestroyedEventHandler);
		myClient.RegisterHandler (MyMessageType.WeaponSwitchEvent, inLevelNetworkHandler.WeaponSwitchEventHandler);
		myClient.RegisterHandler (MyMessageType.ResignEvent, inLevelNetworkHandler.ResignEventHandler);
		myClient.RegisterHandler (MyMessageType.BossesListEvent, inLevelNetworkHandler.BossesListEventHandler);
		myClient.RegisterHandler (MyMessageType.UnitListEvent, inLevelNetworkHandler.UnitsAvailableEventHandler);
		myClient.RegisterHandler (MyMessageType.BuldogFireEvent, inLevelNetworkHandler.BuldogFireEventHandler);


		myClient.RegisterHandler (MsgType.Error, ErrorHandler);
		myClient.RegisterHandler (MsgType.Disconnect, ClientDisconnectHandler);

	}

	/// <summary>
	/// Lobby commands (ready, name request, leaving, joined) are handled here; in-level client
	/// commands go to inLevelNetworkHandler. Connect, Disconnect and Error are also routed to this
	/// class.
	/// </summary>
	public void RegisterServerSpecificListeners()
	{

		// server connections
		NetworkServer.RegisterHandler (MyMessageType.ReadyToPlay, ReadyToPlayHandler);
		NetworkServer.RegisterHandler (MyMessageType.RequestOtherPlayerName, RequestOtherPlayerNameHandler);
		NetworkServer.RegisterHandler (MyMessageType.ClientLeaving, ClientLeavingHandler);
		NetworkServer.RegisterHandler (MyMessageType.JoinedMatch, JoinedMatchHandler);


		NetworkServer.RegisterHandler (MyMessageType.ClientReady, inLevelNetworkHandler.ClientReadyHandler);
		NetworkServer.RegisterHandler (MyMessageType.ShipMovedClientEvent, inLevelNetworkHandler.CommandToMoveShipHandler);
		NetworkServer.RegisterHandler (MyMessageType.ShotsFiredClientEvent, inLevelNetworkHandler.CommandShotsFiredHandler);
		NetworkServer.RegisterHandler (MyMessageType.DeployDefenderUnitClientEvent, inLevelNetworkHandler.CommandDeployDefenderUnitHandler);
		// game state
		NetworkServer.RegisterHandler (MyMessageType.ShipHitClientEvent, inLevelNetworkHandler.ShipHitClientEventHandler);
		NetworkServer.RegisterHandler (MyMessageType.ObjectHitClientEvent, inLevelNetworkHandler.ObjectHitClientEventHandler);
		NetworkServer.RegisterHandler (MyMessageType.SpawnBossCommand, inLevelNetworkHandler.SpawnBossCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.PowerUpCollectedCommand, inLevelNetworkHandler.PowerupCollectedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.PowerUpSpawnedCommand, inLevelNetworkHandler.PowerupSpawnedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.DefenderShotFiredCommand, inLevelNetworkHandler.DefenderShotFiredCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.SpecialAbilityCommand, inLevelNetworkHandler.SpecialAbilityCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.BossAbilityCommand, inLevelNetworkHandler.BossAbilityCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.DetonateStrongbombCommand, inLevelNetworkHandler.DetonateStrongbombCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.FighterLaunchCommand, inLevelNetworkHandler.FighterLaunchedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.FighterTurnCommand, inLevelNetworkHandler.FighterTurnCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.SidelinerFighterSpawnCommand, inLevelNetworkHandler.SidelinerFighterSpawnCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.MiniShootersFireCommand, inLevelNetworkHandler.MiniShootersFireCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.LaserDamageAppliedCommand, inLevelNetworkHandler.LaserDamageAppliedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.LaserGunActivationCommand, inLevelNetworkHandler.LaserGunActivationCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.NewTargetLockedCommand, inLevelNetworkHandler.NewTargetLockedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.UnitDestroyedCommand, inLevelNetworkHandler.UnitDestroyedCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.WeaponSwitchCommand, inLevelNetworkHandler.WeaponSwitchCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.ResignCommand, inLevelNetworkHandler.ResignCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.UnitListCommand, inLevelNetworkHandler.UnitListCommandHandler);
		NetworkServer.RegisterHandler (MyMessageType.BuldogFireCommand, inLevelNetworkHandler.BuldogFireCommandHandler);

		NetworkServer.RegisterHandler (MsgType.Error, ErrorHandler);
		NetworkServer.RegisterHandler (MsgType.Disconnect, DisconnectHandler);
		NetworkServer.RegisterHandler (MsgType.Connect, ConnectHandler);
	}

	/// <summary>
	/// On the host, the server-side Disconnect message already reaches DisconnectHandler, so the
	/// host's local client skips it rather than handle it twice.
	/// </summary>
	public void ClientDisconnectHandler(NetworkMessage netMsg)
	{
		Debug.Log ("Netmsg:" + netMsg);
		Debug.Log ("Netmsg class:" + netMsg.GetType ());
		// Server would have gotten a DisconnectHandler, it's okay if we handle it here 
		if (iAmServer)
			return;
		DisconnectHandler (netMsg);
	}

	private void SuccessfulClientDrop(bool success, string extendedInfo)
	{
		Debug.Log ("client dropped successfuly:" + success);
	}

	/// <summary>
	/// The slot is looked up before anything else. On a pure client playerClients is never created,
	/// so the lookup returns -1, and in the lobby that means its own link to the host dropped and
	/// the game is cancelled. In any other scene no slot is freed; EventCore is only told.
	/// </summary>
	public void DisconnectHandler(NetworkMessage netMsg)
	{
		var pointer = GetPointerForConnection(netMsg.conn);

		int scene = SceneManager.GetActiveScene ().buildIndex;
		if(scene == 0)
		{
			if (pointer >= 0) {
				Debug.Log ("Disconnected player NodeId:" + nodeId [pointer]);

				// The stored node id is narrowed to ushort to build the matchmaker NodeID.
				networkMatch.DropConnection (myMatch.networkId, (NodeID)((ushort)nodeId [pointer]), 0, SuccessfulClientDrop);


				playerClients [pointer] = null;
				players [pointer] = null;
				// The freed slot is not ready, so whoever takes it next must ready up again.
				readyStates [pointer] = false;

				WaitForPlayersController wpc = waitForOthersMenu.GetComponent<WaitForPlayersController> ();
				wpc.SetOtherName ("");
				playerClients [pointer] = null;
				players [pointer] = null;
			} else if (!iAmServer) {
				// the client disconnected, and found itself...
				WaitForPlayersController wpc = waitForOthersMenu.GetComponent<WaitForPlayersController> ();
				wpc.GameCanceled (netMsg);
			}
		}
		else
		{
			EventCore ec = GameObject.FindGameObjectWithTag ("EventCore").GetComponent<EventCore> ();
			ec.OtherPlayerDisconnected ();
		}
	}

	/// <summary>
	/// In the lobby a connection takes no slot here; JoinedMatchHandler fills the slot once the
	/// client sends its name.
	/// </summary>
	public void ConnectHandler(NetworkMessage netMsg)
	{
		int scene = SceneManager.GetActiveScene ().buildIndex;
		if(scene == 0)
		{
			// Game hasn't started yet, should wait for match to create.
		}
		else
		{
			Debug.Log ("Scene !0");
			// After a reconnect in a later scene, the connection takes the first empty slot. If
			// both slots are filled, it takes none.
			for (int i = 0; i < playerClients.Length; i++) {
				if (playerClients[i] == null) {
					Debug.Log("In if");
					playerClients[i] = netMsg.conn;
					break;
				}

			}

			int index = GetPointerForConnection (netMsg.conn);

			EventCore ec = GameObject.FindGameObjectWithTag ("EventCore").GetComponent<EventCore> ();
			ec.PlayerReconnected ();
		}
	}

	public void ErrorHandler(NetworkMessage netMsg)
	{
		// Reads the error payload so its errorCode can be logged.
		NetworkSystem.ErrorMessage ourError = netMsg.ReadMessage<NetworkSystem.ErrorMessage> ();

		Debug.Log("Error(" + ourError.errorCode + "):" + ourError);
	}

	public void ClientLeavingHandler(NetworkMessage netMsg)
	{
		// The shown name is cleared before the lookup, even when the leaving connection holds no
		// slot.
		WaitForPlayersController wpc = waitForOthersMenu.GetComponent<WaitForPlayersController> ();
		wpc.SetOtherName ("");

		int pointer = GetPointerForConnection (netMsg.conn);
		if (pointer < 0)
			return;
		// As on a disconnect: the node leaves the match and the freed slot is not ready.
		networkMatch.DropConnection (myMatch.networkId, (NodeID)((ushort)nodeId [pointer]), 0, SuccessfulClientDrop);
		readyStates [pointer] = false;
		playerClients[pointer] = null;
		players [pointer] = null;
	}

	/// <summary>
	/// Matches on connectionId, skips empty slots, and returns -1 when the arrays don't exist yet
	/// or nothing matches. For slots [A, null], A's connection gives 0 and any other connection
	/// gives -1.
	/// </summary>
	public int GetPointerForConnection(NetworkConnection connection)
	{
		if (playerClients == null) {
			return -1;
		}

		for (int i = 0; i < playerClients.Length; i++) {
			if (playerClients [i] == null)
				continue;

			if(playerClients[i].connectionId == connection.connectionId)
			{
				return i;
			}
		}

		return -1;
	}

	public void ReadyToPlayHandler(NetworkMessage netMsg)
	{
		ReadyToPlay cmd = netMsg.ReadMessage<ReadyToPlay>();

		int pointer = GetPointerForConnection (netMsg.conn);
		if (pointer < 0 || readyStates == null || pointer >= readyStates.Length) {
			Debug.Log ("Ready state from unknown connection: " + netMsg.conn.connectionId);
			return;
		}
		// Stores the sent state, so a client can also withdraw its ready flag with false.
		readyStates [pointer] = cmd.state;

		bool bothPlayersReady = true;
		// Both slots must hold a connection and be ready. With [A ready, empty] nothing is sent;
		// with [A ready, B ready] every connection gets ChangeScene. Each later ready message that
		// still finds both slots ready sends it again.
		for (int i = 0; i < playerClients.Length; i++) {
			if (playerClients [i] == null || !readyStates [i]) {
				bothPlayersReady = false;
				break;
			}
		}
		if (bothPlayersReady) {
			ChangeScene newCmd = new ChangeScene ();
			newCmd.comments = "start now";
			NetworkServer.SendToAll (MyMessageType.ChangeScene, newCmd);
		}
	}

	/// <summary>
	/// Replies with the name in the first filled slot whose connection isn't the requester; a lone
	/// player gets no reply. This compares connection references, where GetPointerForConnection
	/// compares connectionId.
	/// </summary>
	public void RequestOtherPlayerNameHandler(NetworkMessage netMsg)
	{
		for (int i = 0; i < playerClients.Length; i++) {
			if (playerClients [i] != null && playerClients[i] != netMsg.conn) {
				ProvideOtherPlayerName cmd = new ProvideOtherPlayerName ();
				cmd.otherPlayerName = players [i];

				netMsg.conn.Send (MyMessageType.ProvideOtherPlayerName, cmd);
  
				break;
			}
		}
	}

	/// <summary>
	/// The newcomer takes the first empty slot, and every slot already filled when the loop reaches
	/// it is sent the newcomer's name. For [A, empty], A is told and B fills slot 1. For [empty,
	/// A], B fills slot 0 and A is told at i = 1.
	/// </summary>
	public void JoinedMatchHandler(NetworkMessage netMsg)
	{
		bool handled = false;
		ClientJoinedMatch joinedMatch = netMsg.ReadMessage<ClientJoinedMatch> ();
		for (int i = 0; i < playerClients.Length; i++) {

			//player slot is empty
			if (playerClients [i] == null && !handled) {
				playerClients [i] = netMsg.conn;
				nodeId [i] = joinedMatch.nodeId;
				players [i] = joinedMatch.playerName;
				handled = true;
			}
			//if there's someone in the slot, you should send him the new guy's name
			else if (playerClients [i] != null) {
				ProvideOtherPlayerName cmd = new ProvideOtherPlayerName ();
				cmd.otherPlayerName = joinedMatch.playerName;
				playerClients [i].Send (MyMessageType.ProvideOtherPlayerName, cmd);
			}
		}
		if (!handled) {
			Debug.Log ("No player slots available???");
		}

	}

	public void Quit()
	{
		Debug.Log ("Quit");
		Application.Quit ();
	}

	/// <summary>
	/// playerPointer must be 0 or 1, and readyStates must already exist.
	/// </summary>
	public void PlayerReady(int playerPointer)
	{
		readyStates [playerPointer] = true;
	}
}
