/*
 * Routes in-match messages for a two-player game. On clients, each handler decodes a message and
 * queues it on the scene's EventCore. Boss and unit lists that arrive before an EventCore exists
 * are kept and queued when the start message comes. On the server, ClientReadyHandler records each
 * slot's role, id and battle plan. Once both slots are ready, StartTheGame works out the defender
 * slot and sends the boss list, the starting units and a start message to each player. The other
 * server handlers relay each command to a fixed slot or to the sender's opposite slot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class InLevelNetworkHandler {

    /// <summary>
    /// Supplies the connection-to-slot lookup, the per-slot clients used for sending, the stored
    /// battle plans and the defender start delay.
    /// </summary>
    public NetworkController networkController;
    private EventCore _eventCore;

    /// <summary>
    /// Finds the component by tag on first use and caches it. Unity's overloaded null check treats
    /// a destroyed component as null, so a cache left over from an unloaded scene is looked up
    /// again. The tagged object must exist at that moment, because GetComponent is called directly
    /// on the result of the find.
    /// </summary>
    public EventCore eventCore {
        get {
            if (_eventCore == null) {
                _eventCore = GameObject.FindGameObjectWithTag("EventCore").GetComponent<EventCore>();
            }

            return _eventCore;
        }
    }

    private GameClock _clock;

    /// <summary>
    /// Uses the same lazy tag lookup and caching as eventCore, on the object tagged GameController.
    /// </summary>
    public GameClock clock {
        get {
            if (_clock == null) {
                _clock = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameClock>();
            }

            return _clock;
        }
    }

    //
    // Roles
    // 
    public ReadyToPlayEvent.Role[] playerRoles = new ReadyToPlayEvent.Role[2];
    /// <summary>
    /// Slot indices, 0 or 1, of the two roles. Both stay 0 until StartTheGame sets them, so the
    /// relay handlers below send to slot 0 before then.
    /// </summary>
    public int attacker;
    public int defender;
    /// <summary>
    /// Indexed by slot, as are readyStates and playerRoles. Slots 0 and 1 are the numbers
    /// GetPointerForConnection gives the two connections.
    /// </summary>
    public string[] playerGuids = new string[2];
    public bool[] readyStates = new bool[2];

    /// <summary>
    /// Lists a client received while no EventCore object was in the scene, held until
    /// StartGameHandler queues them; null means nothing is waiting.
    /// </summary>
    private BossesList lastBossList;
    private UnitsAvailable lastUnitsAvailable;

    /// <summary>
    /// Clears only the ready flags and ids. playerRoles and the battle plans kept on
    /// networkController are left as they are.
    /// </summary>
    public void Reset() {
        readyStates = new bool[2];
        readyStates[0] = false;
        readyStates[1] = false;
        playerGuids = new string[2];
    }

    public InLevelNetworkHandler(NetworkController networkController) {
        this.networkController = networkController;
    }

    //
    //
    // CLIENT Handlers
    // 
    public void StartGameHandler(GameStartedEvent startEvent) {
        // Lists that arrived before the EventCore existed are queued ahead of the start event. The
        // start event itself goes straight to ForwardEvent rather than onto the queue.
        if (lastBossList != null) {
            Debug.Log("Processing saved boss list");
            eventCore.EnqueueEventForLater(lastBossList);
        }

        if (lastUnitsAvailable != null) {
            eventCore.EnqueueEventForLater(lastUnitsAvailable);
        }

        eventCore.ForwardEvent(startEvent);
    }

    /// <summary>
    /// Network entry point: decodes the start message and passes it to the overload above.
    /// </summary>
    public void StartGameHandler(NetworkMessage netMsg) {
        GameStartedEvent gameStartedEvent = netMsg.ReadMessage<GameStartedEvent>();
        StartGameHandler(gameStartedEvent);
    }

    /// <summary>
    /// Each client handler from here on reads its message with the matching type and queues it on
    /// the EventCore. None of them acts on the content here.
    /// </summary>
    public void ShipMovedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<ShipMovedEvent>());
    }

    public void ShotsFiredEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<ShotsFiredEvent>());
    }

    public void DeployDefenderUnitEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<DeployDefenderUnit>());
    }

    public void ShipHitServerEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<ShipHitEvent>());
    }

    public void ObjectHitServerEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<ObjectHitEvent>());
    }

    public void SpawnBossEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<SpawnBoss>());
    }

    public void PowerupCollectedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<PowerUpCollected>());
    }

    public void PowerupSpawnedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<PowerupSpawned>());
    }

    public void DefenderShotFiredEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<FireDefenderWeapon>());
    }

    public void SpecialAbilityEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<SpecialAbilityCommand>());
    }
    public void BossAbilityEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<BossAbilityCommand>());
    }

    public void DetonateStrongbombEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<DetonateStrongBomb>());
    }

    public void FighterLaunchedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<FighterLaunched>());
    }

    public void FighterTurnEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<FighterTurn>());
    }

    public void SidelinerFighterSpawnEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<SpawnSidelinerFighter>());
    }

    public void MiniShootersFireEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<MiniShootersFireCommand>());
    }

    public void LaserDamageAppliedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<LaserDamageApplied>());
    }

    public void LaserGunActivationEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<LaserGunActivation>());
    }

    public void NewTargetLockedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<NewTargetLocked>());
    }

    public void UnitDestroyedEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<UnitDestroyed>());
    }

    public void WeaponSwitchEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<SwitchWeapon>());
    }

    /// <summary>
    /// Resign is the one client message not queued: it goes to EnemyResigned at once.
    /// </summary>
    public void ResignEventHandler(NetworkMessage netMsg) {
        eventCore.EnemyResigned(netMsg.ReadMessage<Resign>());
    }

    public void BuldogFireEventHandler(NetworkMessage netMsg) {
        eventCore.EnqueueEventForLater(netMsg.ReadMessage<BuldogFireCommand>());
    }

    /// <summary>
    /// Looks the EventCore up again instead of using the eventCore getter, so a missing object
    /// leads to saving the list rather than to a failed GetComponent call. When the object is
    /// found, the cache is refreshed, the new list is queued and any saved list is discarded.
    /// </summary>
    public void BossesListEventHandler(NetworkMessage netMsg) {
        GameObject eventCoreObject = GameObject.FindGameObjectWithTag("EventCore");

        Debug.Log("Client received boss list from defender:");
        if (eventCoreObject != null) {
            Debug.Log("Event core processing");
            _eventCore = eventCoreObject.GetComponent<EventCore>();
            _eventCore.EnqueueEventForLater(netMsg.ReadMessage<BossesList>());
            lastBossList = null;
        } else {
            Debug.Log("Saving for later");
            lastBossList = netMsg.ReadMessage<BossesList>();
        }
    }

    /// <summary>
    /// Returns the list saved while no EventCore existed, or null once a list has been queued.
    /// </summary>
    public BossesList GetLastBossesListAvailable() {
        return lastBossList;
    }

    /// <summary>
    /// Same save-or-queue logic as BossesListEventHandler, applied to the unit list.
    /// </summary>
    public void UnitsAvailableEventHandler(NetworkMessage netMsg) {
        
        GameObject eventCoreObject = GameObject.FindGameObjectWithTag("EventCore");

        if (eventCoreObject != null) {
            _eventCore = eventCoreObject.GetComponent<EventCore>();
            _eventCore.EnqueueEventForLater(netMsg.ReadMessage<UnitsAvailable>());
            lastUnitsAvailable = null;
        } else {
            lastUnitsAvailable = netMsg.ReadMessage<UnitsAvailable>();
        }
    }

    public UnitsAvailable GetLastUnitsAvailable() {
        return lastUnitsAvailable;
    }

    /// <summary>
    /// Both handlers only log; no state changes on an error or a disconnect.
    /// </summary>
    public void ServerErrorHandler(NetworkMessage netMsg) {
        Debug.Log("Got error");
    }

    public void ClientDisconnectHandler(NetworkMessage netMsg) {
        Debug.Log("Got disconnect");

    }
    //
    //
    //
    // SERVER Handlers
    //
    //
    //

    public void ClientReadyHandler(NetworkMessage netMsg) {
        // The message is read before the slot check, so it is consumed even when the connection
        // belongs to no slot.
        int playerPointer = networkController.GetPointerForConnection(netMsg.conn);
        ReadyToPlayEvent readyEvent = netMsg.ReadMessage<ReadyToPlayEvent>();

        if (playerPointer < 0) {
            // player not found
            Debug.Log("Player not found");
            return;
        }

        // With only two slots, the opponent is whichever of 0 and 1 this player is not.
        int otherPlayerPointer = (playerPointer == 0) ? 1 : 0;

        // If the ready opponent already holds the requested role, this player is switched. A clash
        // on Defender gives this player the other playing role; a clash on any other role gives
        // Defender. Example: slot 0 is ready as Defender and slot 1 asks for Defender, so slot 1
        // gets the non-Defender role.
        if (readyStates[otherPlayerPointer] &&
            playerRoles[otherPlayerPointer] == readyEvent.roleType) {
            playerRoles[playerPointer] = (readyEvent.roleType == ReadyToPlayEvent.Role.Defender)
                ? ReadyToPlayEvent.Role.Attacker
                : ReadyToPlayEvent.Role.Defender;
        } else {
            playerRoles[playerPointer] = readyEvent.roleType;
        }

        playerGuids[playerPointer] = readyEvent.guid;
        readyStates[playerPointer] = true;

        // The plans array is created on the first ready message and then reused for later rounds.
        if(networkController.battlePlans == null) {
            networkController.battlePlans = new ReadyToPlayEvent[2];
        }

        // A ready with no plan (the next round's) keeps the stored one; an empty plan is stored
        // when there is none yet, so the game can start on it.
        if ((readyEvent.bosses != null && readyEvent.units != null && readyEvent.bosses.Length > 0) ||
            networkController.battlePlans[playerPointer] == null) {
            networkController.battlePlans[playerPointer] = readyEvent;
        }
        // The game starts only from the second ready message; the first one just waits.
        if (readyStates[0] && readyStates[1]) {
            
            StartTheGame();
        } else {
            Debug.Log("Not both players are ready. Waiting..." + readyStates);
        }
    }

    /// <summary>
    /// Sets defender to the slot whose role is Defender and the other index from slot 1's role.
    /// Example: if slot 1 is Defender, defender is 1 and the other index is 0. The defender's
    /// stored plan must have non-null bosses and units arrays, because both are read below.
    /// </summary>
    public void StartTheGame() {
        defender = playerRoles[0] == ReadyToPlayEvent.Role.Defender ? 0 : 1;
        attacker = playerRoles[1] == ReadyToPlayEvent.Role.Defender ? 0 : 1;
        Timestamp timestamp = new Timestamp();

        // The boss ids are copied into a new array, so the message does not share the stored
        // plan's array. The same list is sent to both players.
        BossesList bosses = new BossesList();
        bosses.bosses = new int[networkController.battlePlans[defender].bosses.Length];
        networkController.battlePlans[defender].bosses.CopyTo(bosses.bosses, 0);
        networkController.playerClients[attacker].Send(MyMessageType.BossesListEvent, bosses);
        networkController.playerClients[defender].Send(MyMessageType.BossesListEvent, bosses);

        UnitsAvailable units = new UnitsAvailable();
        Debug.Log("Sending initial units [" + defender + "]:" +
                            networkController.battlePlans[defender].units.Length);

        // The starting units are the plan's units up to, but not including, the first one whose
        // unitBoss entry is above 0. A missing or shorter unitBoss array puts no limit on the
        // remaining units. Example: units [4, 7, 9] with unitBoss [0, 0, 2] sends [4, 7].
        List<int> defenderUnits = new List<int>();
        int[] planUnits = networkController.battlePlans[defender].units;
        int[] planUnitBoss = networkController.battlePlans[defender].unitBoss;
        for (int i = 0; i < planUnits.Length; i++) {
            if (planUnitBoss != null && i < planUnitBoss.Length && planUnitBoss[i] > 0) {
                break;
            }
            defenderUnits.Add(planUnits[i]);
        }
        units.units = defenderUnits.ToArray();

        networkController.playerClients[attacker].Send(MyMessageType.UnitListEvent, units);
        networkController.playerClients[defender].Send(MyMessageType.UnitListEvent, units);

        // Both start messages use the same timestamp, but the defender's seconds are lowered by
        // defenderDelay. Example: with 10 seconds and a delay of 2, the defender gets 8 and the
        // other player 10.
        GameStartedEvent gameStartDefender = new GameStartedEvent();
        gameStartDefender.startMinutes = timestamp.minutes;
        gameStartDefender.startSeconds = timestamp.seconds - networkController.defenderDelay;
        gameStartDefender.roleType = GameStartedEvent.Role.Defender;
        gameStartDefender.guid = playerGuids[defender];
        networkController.playerClients[defender].Send(MyMessageType.StartGame, gameStartDefender);

        GameStartedEvent gameStartedAttacker = new GameStartedEvent();

        gameStartedAttacker.startMinutes = timestamp.minutes;
        gameStartedAttacker.startSeconds = timestamp.seconds;
        gameStartedAttacker.guid = playerGuids[attacker];
        gameStartedAttacker.roleType = GameStartedEvent.Role.Attacker;
        networkController.playerClients[attacker].Send(MyMessageType.StartGame, gameStartedAttacker);
    }

    // ==========================================
    // Command sending
    //
    // These functions forward command packets from the server to the other player
    //
    //

    public void CommandToMoveShipHandler(NetworkMessage netMsg) {
        // Each relay handler re-sends the decoded message unchanged under a server-event type.
        // Most go to the defender slot; two go to the other slot; four go to the slot opposite the
        // sender.
        ShipMovedEvent movedEvent = netMsg.ReadMessage<ShipMovedEvent>();
        networkController.playerClients[defender].Send(MyMessageType.ShipMovedServerEvent, movedEvent);
    }

    public void CommandShotsFiredHandler(NetworkMessage netMsg) {
        ShotsFiredEvent firedEvent = netMsg.ReadMessage<ShotsFiredEvent>();
        networkController.playerClients[defender].Send(MyMessageType.ShotsFiredServerEvent, firedEvent);
    }

    /// <summary>
    /// DeployDefenderUnit, and SpecialAbilityCommand below, go the other way, to the non-defender
    /// slot.
    /// </summary>
    public void CommandDeployDefenderUnitHandler(NetworkMessage netMsg) {
        DeployDefenderUnit deployUnitEvent = netMsg.ReadMessage<DeployDefenderUnit>();
        networkController.playerClients[attacker].Send(MyMessageType.DeployDefenderUnitServerEvent, deployUnitEvent);
    }

    public void ShipHitClientEventHandler(NetworkMessage netMsg) {
        ShipHitEvent hitEvent = netMsg.ReadMessage<ShipHitEvent>();
        networkController.playerClients[defender].Send(MyMessageType.ShipHitServerEvent, hitEvent);
    }

    public void ObjectHitClientEventHandler(NetworkMessage netMsg) {
        ObjectHitEvent hitEvent = netMsg.ReadMessage<ObjectHitEvent>();
        networkController.playerClients[defender].Send(MyMessageType.ObjectHitServerEvent, hitEvent);
    }

    public void SpawnBossCommandHandler(NetworkMessage netMsg) {
        SpawnBoss spawnBossEvent = netMsg.ReadMessage<SpawnBoss>();
        networkController.playerClients[defender].Send(MyMessageType.SpawnBossEvent, spawnBossEvent);
    }

    public void PowerupCollectedCommandHandler(NetworkMessage netMsg) {
        PowerUpCollected powerUpCollected = netMsg.ReadMessage<PowerUpCollected>();
        networkController.playerClients[defender].Send(MyMessageType.PowerUpCollectedEvent, powerUpCollected);
    }

    public void PowerupSpawnedCommandHandler(NetworkMessage netMsg) {
        PowerupSpawned powerUpSpawned = netMsg.ReadMessage<PowerupSpawned>();
        networkController.playerClients[defender].Send(MyMessageType.PowerUpSpawnedEvent, powerUpSpawned);
    }

    public void DefenderShotFiredCommandHandler(NetworkMessage netMsg) {
        FireDefenderWeapon fireDefenderWeapon = netMsg.ReadMessage<FireDefenderWeapon>();
        networkController.playerClients[defender].Send(MyMessageType.DefenderShotFiredEvent, fireDefenderWeapon);
    }

    public void SpecialAbilityCommandHandler(NetworkMessage netMsg) {
        SpecialAbilityCommand specialAbilityCommand = netMsg.ReadMessage<SpecialAbilityCommand>();
        networkController.playerClients[attacker].Send(MyMessageType.SpecialAbilityEvent, specialAbilityCommand);
    }

    public void BossAbilityCommandHandler(NetworkMessage netMsg) {

        // The target is the sender's opposite slot: 0 maps to 1 and 1 maps to 0. A negative
        // pointer such as -1, from an unknown connection, maps to 0.
        int fromPlayer = networkController.GetPointerForConnection(netMsg.conn);
        int toPlayer = (fromPlayer + 1) % 2;
        BossAbilityCommand bossAbilityCommand = netMsg.ReadMessage<BossAbilityCommand>();
        networkController.playerClients[toPlayer].Send(MyMessageType.BossAbilityEvent, bossAbilityCommand);
    }

    public void DetonateStrongbombCommandHandler(NetworkMessage netMsg) {
        DetonateStrongBomb detonateStrongbombCommand = netMsg.ReadMessage<DetonateStrongBomb>();
        networkController.playerClients[defender].Send(MyMessageType.DetonateStrongbombEvent, detonateStrongbombCommand);
    }

    public void FighterLaunchedCommandHandler(NetworkMessage netMsg) {
        FighterLaunched fighterLaunchedEvent = netMsg.ReadMessage<FighterLaunched>();
        networkController.playerClients[defender].Send(MyMessageType.FighterLaunchEvent, fighterLaunchedEvent);
    }

    public void FighterTurnCommandHandler(NetworkMessage netMsg) {
        FighterTurn fighterTurnEvent = netMsg.ReadMessage<FighterTurn>();
        networkController.playerClients[defender].Send(MyMessageType.FighterTurnEvent, fighterTurnEvent);
    }

    public void SidelinerFighterSpawnCommandHandler(NetworkMessage netMsg) {
        SpawnSidelinerFighter spawnSidelinerFighter = netMsg.ReadMessage<SpawnSidelinerFighter>();
        networkController.playerClients[defender].Send(MyMessageType.SidelinerFighterSpawnEvent, spawnSidelinerFighter);
    }

    public void MiniShootersFireCommandHandler(NetworkMessage netMsg) {
        MiniShootersFireCommand miniShootersFireCommand = netMsg.ReadMessage<MiniShootersFireCommand>();
        networkController.playerClients[defender].Send(MyMessageType.MiniShootersFireEvent, miniShootersFireCommand);
    }

    public void LaserDamageAppliedCommandHandler(NetworkMessage netMsg) {
        LaserDamageApplied laserDamageApplied = netMsg.ReadMessage<LaserDamageApplied>();
        networkController.playerClients[defender].Send(MyMessageType.LaserDamageAppliedEvent, laserDamageApplied);
    }

    public void LaserGunActivationCommandHandler(NetworkMessage netMsg) {
        LaserGunActivation laserGunActivation = netMsg.ReadMessage<LaserGunActivation>();
        networkController.playerClients[defender].Send(MyMessageType.LaserGunActivationEvent, laserGunActivation);
    }

    public void NewTargetLockedCommandHandler(NetworkMessage netMsg) {
        NewTargetLocked newTargetLocked = netMsg.ReadMessage<NewTargetLocked>();
        networkController.playerClients[defender].Send(MyMessageType.NewTargetLockedEvent, newTargetLocked);
    }

    public void UnitDestroyedCommandHandler(NetworkMessage netMsg) {
        UnitDestroyed unitDestroyed = netMsg.ReadMessage<UnitDestroyed>();
        networkController.playerClients[defender].Send(MyMessageType.UnitDestroyedEvent, unitDestroyed);
    }

    public void WeaponSwitchCommandHandler(NetworkMessage netMsg) {
        SwitchWeapon weaponSwitch = netMsg.ReadMessage<SwitchWeapon>();
        networkController.playerClients[defender].Send(MyMessageType.WeaponSwitchEvent, weaponSwitch);
    }

    /// <summary>
    /// Uses the same sender-opposite routing as BossAbilityCommandHandler.
    /// </summary>
    public void ResignCommandHandler(NetworkMessage netMsg) {

        int fromPlayer = networkController.GetPointerForConnection(netMsg.conn);
        int toPlayer = (fromPlayer + 1) % 2;

        Resign resign = netMsg.ReadMessage<Resign>();
        networkController.playerClients[toPlayer].Send(MyMessageType.ResignEvent, resign);
    }

    /// <summary>
    /// Unlike StartTheGame, which sends the defender's plan to both slots, this sends a list only
    /// to the sender's opposite slot. UnitListCommandHandler does the same for units.
    /// </summary>
    public void BossesListCommandHandler(NetworkMessage netMsg) {
        int fromPlayer = networkController.GetPointerForConnection(netMsg.conn);
        int toPlayer = (fromPlayer + 1) % 2;

        BossesList list = netMsg.ReadMessage<BossesList>();
        networkController.playerClients[toPlayer].Send(MyMessageType.BossesListEvent, list);
    }

    public void UnitListCommandHandler(NetworkMessage netMsg) {
        int fromPlayer = networkController.GetPointerForConnection(netMsg.conn);
        int toPlayer = (fromPlayer + 1) % 2;

        UnitsAvailable list = netMsg.ReadMessage<UnitsAvailable>();
        networkController.playerClients[toPlayer].Send(MyMessageType.UnitListEvent, list);
    }

    public void BuldogFireCommandHandler(NetworkMessage netMsg) {
        BuldogFireCommand buldogFireCommand = netMsg.ReadMessage<BuldogFireCommand>();
        networkController.playerClients[defender].Send(MyMessageType.BuldogFireEvent, buldogFireCommand);
    }

    
}
