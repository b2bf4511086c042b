/*
 * Runs a scene with two roles: an attacker who flies the ship and a defender who deploys units and
 * bosses. Awake finds the event core and network controller, choosing single player when no
 * network object exists, and creates the inter-scene transfer object if none exists. Start then
 * simulates a game-start event in single player, resets the round and queues a random round.
 * Update handles Ctrl shortcuts for switching role and pausing, and re-runs the window layout
 * whenever the role changes. Bosses go through SpawnBoss, FocusBoss (a timed camera zoom ending in
 * BossReached) and BossDestroyed, which refreshes the unit offer and either ends the game or zooms
 * back out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Per-round tallies for the attacker; ResetGame replaces the instance at the start of each
    /// round.
    /// </summary>
    public class AttackerScore
    {
        public float distanceTraveled;
        public Dictionary<DeployableUnitType, int> kills = new Dictionary<DeployableUnitType, int>();
        public Dictionary<DeployableUnitType, Sprite> killSprites = new Dictionary<DeployableUnitType, Sprite>();
        public int bossesKilled;
        public int score;
    }

    public class DefenderScore
    {
        public float damageDone;
        public Dictionary<DeployableUnitType, int> survived = new Dictionary<DeployableUnitType, int>();
        public Dictionary<DeployableUnitType, int> deployed = new Dictionary<DeployableUnitType, int>();
        public Dictionary<DeployableUnitType, Sprite> deploySprites = new Dictionary<DeployableUnitType, Sprite>();
        public int bossesDeployed;
        public int scoreDeployed;
        public int scoreSurvived;
    }

    public class GameScore
    {
        public AttackerScore attacker;
        public DefenderScore defender;
    }

    /// <summary>
    /// Stays null until ResetGame first runs, and SpawnBoss increments it without a check.
    /// </summary>
    public DefenderScore defenderScore;
    // Made before ResetGame, which is skipped when the tutorial bundle fails to load.
    public AttackerScore attackerScore = new AttackerScore();

    /// <summary>
    /// Only index 0 is written here, by ResetGame when the final round flag is set.
    /// </summary>
    public GameScore[] gameScore = new GameScore[2];

    private bool _gameRunning;

    /// <summary>
    /// The setter also drives Time.timeScale (1 running, 0 stopped), so stopping freezes everything
    /// driven by scaled delta time, including the clock and the camera coroutines below.
    /// </summary>
    public bool gameRunning
    {
        get
        {
            return _gameRunning;
        }
        set
        {
            if (value)
            {
                _gameRunning = true;
                Time.timeScale = 1.0f;
            }
            else
            {
                _gameRunning = false;
                Time.timeScale = 0.0f;
            }
        }
    }

    public bool attackerAIactive { get { return true; } }

    /// <summary>
    /// In multiplayer only the attacker's window processes collisions; single player always does.
    /// </summary>
    public bool handleCollisions { get { return singlePlayer ? true : windowConfigurationType == WindowConfigurationType.Attacker; } }

    public bool singlePlayer = false;

    public int playerId;

    public PlaygroundSizer playgroundSizer;

    public WindowConfigurationType windowConfigurationType;

    public Camera attackerCamera;

    public Camera defenderCameraMonitor;

    public EndGameReportController endGameReportController;

    public GameObject splitterPanel;

    public GameObject defenderUnitPanel;

    public EventCore eventCore;

    public AudioController audioController;

    public GameClock clock;

    public WorldMover worldMover;

    /// <summary>
    /// Role for which window setup last ran; Update compares it with windowConfigurationType so
    /// that a change from a shortcut or the inspector triggers PerformWindowSetup once.
    /// </summary>
    WindowConfigurationType monitorForEditorChanges;

    GameObject defenderDeploymentsList;

    public UnitSlotController mouseOverSlot;

    public NetworkController mockNetworkController;

    NetworkController realNetworkController;

    Dictionary<string, DeployableUnitType> shortcuts = new Dictionary<string, DeployableUnitType>();

    List<DeployDefenderUnit> unitDeployedEvents = new List<DeployDefenderUnit>();

    int _attackerIntSeq = 0;

    int _defenderIntSeq = 0;

    public enum DeployableUnitType
    {
        Unknown,
        SimpleTurret,
        SimpleAirplane,
        DiamondFormationAirplane,
        WedgeFormation,
        HeavyCruiser,
        AircraftLauncher,
        Sideliner,
        LaserChain,
        MiniShooter,
        ZigZagger,
        MiniBossEscort,
        LaserDrone,
        Buldog,
    }

    public enum WindowConfigurationType
    {
        Attacker,
        Defender,
		Undefined,
        Tutorial,
    }

    /// <summary>
    /// The getter picks the mock controller in single player, while the setter only ever assigns
    /// the real one.
    /// </summary>
    public NetworkController networkController
    {
        get
        {
            return (singlePlayer ? mockNetworkController : realNetworkController);
        }
        set
        {
            realNetworkController = value;
        }
    }

    /// <summary>
    /// Each read hands out the current value and then advances it, giving 0, 1, 2 and so on; a read
    /// from a multiplayer defender window only logs and still advances.
    /// </summary>
    public int attackerIntSeq
    {
        get
        {
            if (windowConfigurationType == WindowConfigurationType.Defender && !singlePlayer)
                Debug.Log("Should never use int seq in controller while in single player/attacker mode");
            return _attackerIntSeq++;
        }
        set
        {
            Debug.Log("Should never use this");
            _attackerIntSeq = value;
        }
    }

    /// <summary>
    /// Same post-increment sequence as attackerIntSeq, with the warning logged for a multiplayer
    /// attacker window.
    /// </summary>
    public int defenderIntSeq
    {
        get
        {
            if (windowConfigurationType == WindowConfigurationType.Attacker && !singlePlayer)
                Debug.Log("Should never use int seq in controller while in single player/attacker mode");
            return _defenderIntSeq++;
        }
        set
        {
            Debug.Log("Should never use this");
            _defenderIntSeq = value;
        }
    }

    public ShortcutUnitController[] shortcutControllers;

    public GameObject pauseGameMenu;

    DeployableList deployableList;

    public GameObject mockBossPrefab;

    public Transform bossSpawnPoint;

    public List<BasicBossData> spawnableBosses;

    public enum BossType
    {
        SimpleBoss,
        LaserBoss,
    }

    public bool bossPhase;

    public float normalDefenderFOV;

    public Vector3 normalDefendeCameraPosition;

    public LayoutElement defenderArea;

    public GameObject defenderSpecific;

    public GameObject attackerSpecific;



    // Use this for initialization
    void Awake()
    {
        // Requires an object tagged EventCore carrying an EventCore component.
        eventCore = GameObject.FindGameObjectWithTag("EventCore").GetComponent<EventCore>();

        GameObject network = GameObject.FindGameObjectWithTag("NetworkController");

        if (network != null)
        {
            networkController = network.GetComponent<NetworkController>();
            // The assignment above goes through the setter into realNetworkController, so the
            // single-player flag is read from that real controller.
            singlePlayer = realNetworkController.singlePlayer;
        }
        else
        {
            singlePlayer = true;
        }

        // Could be a new game. Create the inter scene data transfer object
        if (GameObject.FindGameObjectWithTag("InterSceneDataTransfer") == null)
        {
            // A transfer object that already exists keeps its mode; a new one starts with this
            // scene's role, which Start reads back in single player.
            GameObject dataTransfer = new GameObject();
            dataTransfer.tag = "InterSceneDataTransfer";
            dataTransfer.name = "InterSceneDataTransfer";
            InterSceneDataTransfer component = dataTransfer.AddComponent<InterSceneDataTransfer>();
            component.mode = windowConfigurationType;
        }
    }

    // Use this for initialization
    void Start()
    {
        defenderDeploymentsList = GameObject.FindGameObjectWithTag("DefenderDeploymentsList");

        audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();

        clock = GetComponent<GameClock>();

        deployableList = GetComponent<DeployableList>();

        // Start game
        if (singlePlayer)
        {
            // The simulated start is chosen from the transfer object's mode, not from this scene's
            // windowConfigurationType.
            InterSceneDataTransfer interSceneDataTransfer = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();

            // Simulate a started event
            GameStartedEvent gameStarted = new GameStartedEvent();
            gameStarted.startMinutes = 0;
            gameStarted.startSeconds = 0;

            // Attacker, Defender and Tutorial mark the final round, so their ending reads as round
            // two; Undefined leaves it false, so its ending reads as round one.
            switch (interSceneDataTransfer.mode)
            {
                case WindowConfigurationType.Attacker:
                    networkController.finalRound = true;
                    gameStarted.roleType = GameStartedEvent.Role.Attacker;
                    break;
                case WindowConfigurationType.Defender:
                    gameStarted.roleType = GameStartedEvent.Role.Defender;

                    // Locked for now
                    networkController.finalRound = true;
                    break;
                    case WindowConfigurationType.Undefined:
                    gameStarted.roleType = GameStartedEvent.Role.Attacker;

                    // Single player
                    networkController.finalRound = false;
                    break;
                    case WindowConfigurationType.Tutorial:
                    gameStarted.roleType = GameStartedEvent.Role.Attacker;

                    // Single player
                    networkController.finalRound = true;


                    // Tutorial
                    AssetBundle myLoadedAssetBundle = AssetBundle.LoadFromFile("Assets/AssetBundles/tutorial");
                    // Returning here skips the start event, ResetGame and the random round for
                    // this scene.
                    if (myLoadedAssetBundle == null)
                    {
                        Debug.Log("Failed to load AssetBundle!");
                        return;
                    }

                    var tutorialPrefab = myLoadedAssetBundle.LoadAsset<GameObject>("Tutorial");
                    GameObject tutorial = Instantiate(tutorialPrefab);
                    // Unloading with false releases the bundle while keeping the instantiated
                    // tutorial alive.
                    myLoadedAssetBundle.Unload(false);
                    break;
            }

            eventCore.gameController = this;
            eventCore.ForwardEvent(gameStarted);
        }
        ResetGame();

        if (singlePlayer)
        {
            EnqueueRandomRound();
        }
    }

    /// <summary>
    /// Single player has no other player's plan: each round gets a random boss list and unit offer.
    /// </summary>
    public void EnqueueRandomRound()
    {
        // Enqueue random bosses list
        BossesList randomBossesList = worldMover.GenerateRandomBossList();
        eventCore.EnqueueEventForLater(randomBossesList);

        // Enqueue units
        UnitsAvailable randomUnitsList = deployableList.GenerateRandomUnitList();
        eventCore.EnqueueEventForLater(randomUnitsList);
    }

    public void ResetGame()
    {
        // On the final round the outgoing round's scores are stored in gameScore[0] before being
        // replaced; on the first call defenderScore is still null there.
        if (networkController.finalRound)
        {
            gameScore[0] = new GameScore();
            gameScore[0].attacker = attackerScore;
            gameScore[0].defender = defenderScore;
        }

        bossPhase = false;
        audioController.StopAllSounds();

        attackerScore = new AttackerScore();
        defenderScore = new DefenderScore();

        // Requires an object tagged AttackerShip with a ShipControls component.
        GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>().Reset();
        PerformWindowSetup();

        GetComponent<DeployableList>().Reinit();
        worldMover.Reset();
    }

    public void MouseIsOver(UnitSlotController unitSlotController)
    {
        mouseOverSlot = unitSlotController;
    }

    /// <summary>
    /// Clears the slot only if the one leaving is the tracked one, so a late exit from an old slot
    /// after entering a new one does not wipe the new slot.
    /// </summary>
    public void MouseIsNoLongerOver(UnitSlotController unitSlotController)
    {
        if (mouseOverSlot == unitSlotController)
        {
            mouseOverSlot = null;
        }
    }

    // Update is called once per frame
    void Update()
    {

        // Ctrl+A and Ctrl+D switch role and hand ship control to or from the player, and Ctrl+X
        // toggles gameRunning; the else-if chain handles at most one of these per frame.
        if (Input.GetKeyDown(KeyCode.A) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
        {
            windowConfigurationType = WindowConfigurationType.Attacker;
            eventCore.shipControls.shipControlledByPlayer = true;
        }
        else if (Input.GetKeyDown(KeyCode.D) && (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)))
        {
            windowConfigurationType = WindowConfigurationType.Defender;
            eventCore.shipControls.shipControlledByPlayer = false;
        }
        else if (Input.GetKeyDown(KeyCode.X))
        {
            if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
            {
                gameRunning = !gameRunning;
            }
        }

        // Runs the layout once per role change, whatever caused the change.
        if (monitorForEditorChanges != windowConfigurationType)
        {
            PerformWindowSetup();
            monitorForEditorChanges = windowConfigurationType;
        }

        UpdateMenuControl();
    }

    public void DeployDefenderUnit(DeployableUnitType unitType, Vector3 unitPosition, string groupSeed, bool unusedParameter, float eventDelta, float[] extraParams)
    {
        Vector3 pos;
        // The position that DeployAt reports back is discarded, and eventDelta is passed through
        // as the deployment delay.
        deployableList.DeployAt(unitType, unitPosition, groupSeed, true, eventDelta, out pos, 0, false, extraParams);
    }

    public void DeployDefenderUnitRandomly(DeployableUnitType unitType, string groupSeed)
    {
        // The seed gets a "-" suffix, and the delay passed is twice the network controller's
        // defenderDelay.
        deployableList.DeployWithRandomLocation(unitType, groupSeed + "-", true, 0, networkController.defenderDelay * 2, true);
    }

    /// <summary>
    /// Escape frees the cursor first, then toggles the pause menu; once the attacker has lost, no
    /// menu opens.
    /// </summary>
    void UpdateMenuControl()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;

            if (GetComponent<EndGameSequence>().state == EndGameSequence.State.AttackerLost)
            {
                return;
            }

            if (pauseGameMenu.activeSelf == false)
            {
                // Only single player stops time for the menu; in multiplayer the match keeps
                // running behind it.
                if (singlePlayer)
                {
                    Time.timeScale = 0.0f;
                    gameRunning = false;
                }

                audioController.SilenceMusic();
                pauseGameMenu.SetActive(true);
            }
            else
            {
                CloseMenu();
            }
        }
    }

    /// <summary>
    /// In multiplayer both branches tell the other side with a Resign event whose forfeit flag
    /// matches andQuitToMenu, then run the local end-game with this player as the one quitting.
    /// </summary>
    public void Quit(bool andQuitToMenu)
    {
        Debug.Log("Quit...");

        if (andQuitToMenu)
        {
            networkController.finalRound = true;
            if (!singlePlayer)
            {
                networkController.finalRound = true;
                Resign resign = new Resign();
                resign.forfeitMatch = true;
                eventCore.SendEventToOthers(resign);
            }

            PerformGameQuitActions(true, true);
        }
        else
        {
            if (!singlePlayer)
            {
                Debug.Log("Not single player");
                Resign resign = new Resign();
                resign.forfeitMatch = false;
                eventCore.SendEventToOthers(resign);
            }
            PerformGameQuitActions(true, false);
        }
    }

    public void PerformGameQuitActions(bool iQuit, bool forfeit)
    {
        // The XOR makes the quitting side lose: attacker quits gives true^false, AttackerLost;
        // defender quits gives false^false, AttackerWon; the other player quit gives true^true for
        // an attacker (won) and false^true for a defender (attacker lost).
        if (((windowConfigurationType == WindowConfigurationType.Attacker) ^ !iQuit))
        {
            GetComponent<EndGameSequence>().state = EndGameSequence.State.AttackerLost;
            eventCore.shipControls.GetComponent<CollisionHandler>().ShipLost(false);
        }
        else
        {
            GetComponent<EndGameSequence>().state = EndGameSequence.State.AttackerWon;
        }

        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        // finalRound decides whether the ending reads as round two or round one; a forfeit overrides
        // both.
        EndGameReportController.EndingType winType = gameController.networkController.finalRound ? EndGameReportController.EndingType.RoundTwoNormal : EndGameReportController.EndingType.RoundOneNormal;

        // Quitting to menu passes forfeit, so the report shows a forfeit instead of a round
        // ending.
        if (forfeit)
        {
            winType = EndGameReportController.EndingType.Forfeit;
        }

        endGameReportController.ConfigureReport(winType, string.Empty);

    }

    public void CloseMenu()
    {
        pauseGameMenu.SetActive(false);
        audioController.ResumeMusic();

        // Re-running the layout restores the attacker's locked, hidden cursor, which opening the
        // menu had released.
        PerformWindowSetup();


        if (singlePlayer)
        {
            Time.timeScale = 1.0f;
            gameRunning = true;
        }
    }

    public void AddUnitDeployedEvent(DeployDefenderUnit unitDeployedEvent)
    {
        unitDeployedEvents.Add(unitDeployedEvent);
    }

    /// <summary>
    /// Both branches run the layout, so calling with the current role still refreshes it.
    /// </summary>
    public void UpdateWindowConfiguration(WindowConfigurationType newType)
    {
        if (windowConfigurationType != newType)
        {
            windowConfigurationType = newType;
            PerformWindowSetup();
        }
        else
        {
            PerformWindowSetup();
        }
    }

    /// <summary>
    /// Only Attacker gets the attacker layout; Defender, Undefined and Tutorial all take the else
    /// branch and get the defender layout.
    /// </summary>
    private void PerformWindowSetup()
    {
        if (windowConfigurationType == WindowConfigurationType.Attacker)
        {
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;

            playgroundSizer.SwitchToAttackerMode();

            attackerCamera.gameObject.SetActive(true);
            defenderCameraMonitor.gameObject.SetActive(false);

            // Passing true includes inactive children, so every factory is reset before the
            // defender panel is hidden.
            FactoryController[] allFactoryControllers = defenderUnitPanel.GetComponentsInChildren<FactoryController>(true);

            foreach (FactoryController factoryController in allFactoryControllers)
            {
                factoryController.Reset();
            }

            defenderUnitPanel.SetActive(false);
            splitterPanel.SetActive(false);

            defenderSpecific.SetActive(false);
            attackerSpecific.SetActive(true);
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.Confined;

            playgroundSizer.SwitchToDefenderMode();

            attackerCamera.gameObject.SetActive(false);
            defenderCameraMonitor.gameObject.SetActive(true);

            defenderUnitPanel.SetActive(true);

            splitterPanel.SetActive(true);

            defenderSpecific.SetActive(true);
            attackerSpecific.SetActive(false);
        }
    }

    public void UpdateDeployables(UnitsAvailable unitsAvailable)
    {
        deployableList.UpdateDeployables(unitsAvailable.units);
    }

    public Vector3 SpawnBoss(BossType bossType)
    {
        // The deployment is counted before the lookup, so a boss type with no matching entry is
        // still counted.
        defenderScore.bossesDeployed++;

        GameObject bossPrefab = null;
        BasicBossData difficultySettings = null;

        // The first entry whose bossType matches wins; its settings go to the damage,
        // vulnerability and controller components.
        foreach (BasicBossData searchedBoss in spawnableBosses)
        {
            if (bossType == searchedBoss.bossType)
            {
                difficultySettings = searchedBoss;
                bossPrefab = searchedBoss.prefab;
                break;
            }
        }

        if (bossPrefab == null)
        {
            Debug.Log("CANNOT SPAWN BOSS!!!!");
            return Vector3.zero;
        }

        GameObject boss = Instantiate(bossPrefab);
        boss.tag = "Boss";
        // Parenting to the world mover makes the boss move with the world; the position is set
        // afterwards in world space from the spawn point.
        boss.transform.SetParent(worldMover.gameObject.transform);
        boss.transform.position = bossSpawnPoint.position;
        boss.GetComponent<DamageDealer>().objectProps = difficultySettings;
        boss.GetComponent<VulnerableBoss>().objectProps = difficultySettings;
        boss.GetComponent<BossController>().bossData = difficultySettings;

        worldMover.state = WorldMover.State.BossSpawned;
        bossPhase = true;

        if (windowConfigurationType == WindowConfigurationType.Defender)
        {
            SpecialAbilitySAController saController = GetComponent<SpecialAbilitySAController>();
            saController.ShowSaMenuForBoss(bossType);
        }

        // The returned position is local to the world mover, and Vector3.zero signals that no boss
        // was spawned.
        return boss.transform.localPosition;
    }

    public void FocusBoss(float timeToConfrontation)
    {
        audioController.SwitchMusic(AudioController.MusicType.Boss, false);
        StartCoroutine(MoveToFightBossCamera(timeToConfrontation));
    }

    /// <summary>
    /// The ratio remaining/initial falls from 1 to 0, moving the defender view from its normal
    /// setting toward the attacker camera. With 4 seconds, after 1 second the ratio is 0.75, so the
    /// field of view is 75% normal and 25% attacker and the defender area is 1500 high. A starting
    /// time of 0 or less skips the loop and snaps at once.
    /// </summary>
    public IEnumerator MoveToFightBossCamera(float timeToConfrontation)
    {
        float initialTimeToConfrontation = timeToConfrontation;

        while (timeToConfrontation > 0 && gameRunning)
        {
            if (windowConfigurationType == WindowConfigurationType.Defender)
            {
                defenderCameraMonitor.fieldOfView = Mathf.Lerp(attackerCamera.fieldOfView, normalDefenderFOV, timeToConfrontation / initialTimeToConfrontation);
                defenderCameraMonitor.transform.position = Vector3.Lerp(attackerCamera.transform.position, normalDefendeCameraPosition, timeToConfrontation / initialTimeToConfrontation);

                playgroundSizer.middleAspectRatio = Mathf.Lerp(playgroundSizer.normalAttackerRatio, playgroundSizer.normalDefenderRatio, timeToConfrontation / initialTimeToConfrontation);
                defenderArea.preferredHeight = Mathf.Lerp(0, 2000, timeToConfrontation / initialTimeToConfrontation);
            }

            timeToConfrontation -= Time.deltaTime;
            yield return null;
        }

        // Game stopped
        if (!gameRunning)
        {
            // If the game stopped mid-zoom the coroutine ends here, so neither the final snap nor
            // BossReached runs.
            yield break;
        }

        // The last frame's lerp can stop short of the end, so the final values are set exactly.
        if (windowConfigurationType == WindowConfigurationType.Defender)
        {
            defenderCameraMonitor.fieldOfView = attackerCamera.fieldOfView;
            defenderArea.preferredHeight = 0;
            defenderCameraMonitor.transform.position = attackerCamera.transform.position;
            playgroundSizer.middleAspectRatio = playgroundSizer.normalAttackerRatio;

        }
        BossReached();
    }

    /// <summary>
    /// Puts the world mover into the fighting state at distance zero and lifts the temporary
    /// invulnerability of the object tagged Boss, if one exists.
    /// </summary>
    public void BossReached()
    {
        worldMover.state = WorldMover.State.BossFighting;
        worldMover.distanceToBoss = 0;
        GameObject boss = GameObject.FindGameObjectWithTag("Boss");
        if (boss)
        {
            boss.GetComponent<VulnerableBoss>().temporaryInvulnerability = false;
        }
    }


    public void BossDestroyed(BossType bossType)
    {
        // The kill is counted and the boss phase cleared before the unit offer and end-of-game
        // checks.
        attackerScore.bossesKilled++;

        worldMover.BossDestroyed();
        bossPhase = false;

        if (windowConfigurationType == WindowConfigurationType.Defender)
        {
            SpecialAbilitySAController saController = GetComponent<SpecialAbilitySAController>();
            saController.HideBossMenu();

            // Update available units
            List<int> updatedUnitList = new List<int>();

            InterSceneDataTransfer interSceneDataTransfer = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();

            // Collect all units left (the ones until the boss being finished)
            bool foundBoss = false;
            // This walks the battle plan boss by boss and collects the defender units of each
            // stage; once the destroyed boss is found, one more stage's units are added before
            // stopping. For example, with bosses [A, B, C] and A destroyed, units from stages 0
            // and 1 are collected. Single player has no plan; its random offer follows below.
            for (int i = 0; interSceneDataTransfer.battlePlan != null && i < interSceneDataTransfer.battlePlan.bosses.Count; i++)
            {
                foreach (DeployableUnitType unitType in interSceneDataTransfer.battlePlan.defenders[i])
                {
                    updatedUnitList.Add((int)unitType);
                }

                if (foundBoss)
                {
                    break;
                }

                if (interSceneDataTransfer.battlePlan.bosses[i] == bossType)
                {
                    foundBoss = true;
                }
            }

            // The rebuilt offer is applied locally and also sent to the other player; with no
            // battle plan it is empty.
            UnitsAvailable defenderUASet = new UnitsAvailable();
            defenderUASet.units = updatedUnitList.ToArray();
            UpdateDeployables(defenderUASet);
            eventCore.SendEventToOthers(defenderUASet);
        }


        // The game ends once the world mover has no bosses left to spawn; otherwise a defender
        // window zooms back out over 6 seconds and level music resumes.
        if (worldMover.bossesLeftToSpawn.Count == 0)
        {
            // Game ended, attacker won
            GetComponent<EndGameSequence>().state = EndGameSequence.State.AttackerWon;
            audioController.SwitchMusic(AudioController.MusicType.None, false);
            // The ending uses the same round rule as quitting: final round reads as round two,
            // otherwise as round one.
            endGameReportController.ConfigureReport(networkController.finalRound ? EndGameReportController.EndingType.RoundTwoNormal : EndGameReportController.EndingType.RoundOneNormal, string.Empty);

        }
        else
        {
            if (windowConfigurationType == WindowConfigurationType.Defender)
            {
                StartCoroutine(MoveBackBossCamera(6.0f));
            }
            audioController.SwitchMusic(AudioController.MusicType.Level1, false);

        }

        // Single player queues a new random unit offer after every boss, even when the game has
        // just ended.
        if (singlePlayer)
        {
            UnitsAvailable randomUnitsList = deployableList.GenerateRandomUnitList();
            eventCore.EnqueueEventForLater(randomUnitsList);
        }
    }

    /// <summary>
    /// Reverses the boss zoom: as the ratio falls from 1 to 0, the view moves from the attacker
    /// camera back to the normal defender view. The loop stops early if the game stops.
    /// </summary>
    public IEnumerator MoveBackBossCamera(float timeToReset)
    {
        float initialTimeToReset = timeToReset;

        while (timeToReset > 0 && gameRunning)
        {

            defenderCameraMonitor.fieldOfView = Mathf.Lerp(normalDefenderFOV, attackerCamera.fieldOfView, timeToReset / initialTimeToReset);
            defenderCameraMonitor.transform.position = Vector3.Lerp(normalDefendeCameraPosition, attackerCamera.transform.position, timeToReset / initialTimeToReset);

            playgroundSizer.middleAspectRatio = Mathf.Lerp(playgroundSizer.normalDefenderRatio, playgroundSizer.normalAttackerRatio, timeToReset / initialTimeToReset);
            defenderArea.preferredHeight = Mathf.Lerp(2000, 0f, timeToReset / initialTimeToReset);

            timeToReset -= Time.deltaTime;
            yield return null;
        }

        // Unlike the zoom-in, the snap to the normal defender view runs even when the loop ended
        // because the game stopped.
        defenderCameraMonitor.fieldOfView = normalDefenderFOV;
        defenderArea.preferredHeight = 2000;
        defenderCameraMonitor.transform.position = normalDefendeCameraPosition;
        playgroundSizer.middleAspectRatio = playgroundSizer.normalDefenderRatio;
    }

}
