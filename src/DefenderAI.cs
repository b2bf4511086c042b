/*
 * Plays the defending side when a single player game is running and the local player is not the
 * defender. It sorts the deployables currently available into ground indexes and airplane indexes,
 * and adds up to three random units of a third group to the ground list. Each frame it deploys
 * every ground entry whose cooldown has run out, keeps one airplane deployed, and gives state
 * orders to currentActiveControllableUnit when one is set. Every 20 seconds it queues a random
 * unit list on the event core. Indexes point into deployablesAvailable and also key the cooldown
 * and active-count arrays.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class DefenderAI : MonoBehaviour {

    public GameController gameController;
    public DeployableList deployableList;

    /// <summary>
    /// Indexes into deployablesAvailable, rebuilt by Init.
    /// </summary>
    public int[] groundTurrets;
    public int[] airplanes;

    /// <summary>
    /// Index of the deployable whose airplane the AI is steering, or -1 when there is none.
    /// </summary>
    public int saUnitPointer = -1;

    /// <summary>
    /// Seconds of game time until the next random unit list is queued.
    /// </summary>
    float timeToChooseNewUnits = 20f;

    public GameController.DeployableUnitType unitTypeWithSA;
    public MonoBehaviour currentActiveControllableUnit;

    /// <summary>
    /// Charge orders left for the current airplane; -1 means they have not been rolled yet.
    /// </summary>
    int charges = -1;

    /// <summary>
    /// Init runs on the first Update and again on each Reset.
    /// </summary>
    private bool inited = false;

    // Use this for initialization
    void Start () {
    }

    public void Reset()
    {
        Init();
    }

    void Init()
    {
        this.inited = true;
        // Lists are rebuilt from scratch, so a Reset reflects currentlyAvailableDeployables as
        // they are at that moment.
        List<int> tmpGroundTurrets = new List<int>();
        List<int> tmpAirplanes = new List<int>();
        List<int> tmpSA = new List<int>();

        for (var i = 0; i < deployableList.deployables.deployablesAvailable.Length; i++)
        {
            // Entries whose type is not currently available are skipped, and types with no case
            // below are dropped.
            if (!deployableList.currentlyAvailableDeployables.Contains(deployableList.deployables.deployablesAvailable[i].unitToDeploy.unitType))
            {
                continue;
            }

            switch (deployableList.deployables.deployablesAvailable[i].unitToDeploy.unitType)
            {
                case GameController.DeployableUnitType.SimpleTurret:
                case GameController.DeployableUnitType.AircraftLauncher:
                    tmpGroundTurrets.Add(i);
                    break;

                case GameController.DeployableUnitType.SimpleAirplane:
                case GameController.DeployableUnitType.DiamondFormationAirplane:
                case GameController.DeployableUnitType.HeavyCruiser:
                case GameController.DeployableUnitType.LaserDrone:
                case GameController.DeployableUnitType.Buldog:
                    tmpAirplanes.Add(i);
                    break;

                case GameController.DeployableUnitType.WedgeFormation:
                case GameController.DeployableUnitType.Sideliner:
                case GameController.DeployableUnitType.LaserChain:
                case GameController.DeployableUnitType.MiniShooter:
                case GameController.DeployableUnitType.ZigZagger:
                    tmpSA.Add(i);
                    break;
            }
        }


        // Moves up to three of the third group into groundTurrets with no repeats, since each pick
        // is removed. With only two available, both move and the loop stops early.
        var saLen = 3;
        for (var i = 0; i < saLen; i++)
        {
            if (tmpSA.Count == 0)
            {
                break;
            }
            var rnd = Random.Range(0, tmpSA.Count);
            tmpGroundTurrets.Add(tmpSA[rnd]);
            tmpSA.RemoveAt(rnd);
        }
        groundTurrets = tmpGroundTurrets.ToArray();
        airplanes = tmpAirplanes.ToArray();
    }

    // Update is called once per frame
    void Update () {
        if (!inited)
        {
            Init();
        }

        // The AI acts only in single player, only while the game runs and only when the local player is not the defender.
        if(gameController.windowConfigurationType == GameController.WindowConfigurationType.Defender || !gameController.singlePlayer || !gameController.gameRunning)
        {
            return;
        }

        this.CheckSpawnGroundTurrets();
        this.CheckSAUnits();

        // Counts scaled time; on expiry the timer is set back to 20, so any overshoot is dropped.
        timeToChooseNewUnits -= Time.deltaTime;
        if (timeToChooseNewUnits < 0)
        {
            var units = this.deployableList.GenerateRandomUnitList();
            this.gameController.eventCore.EnqueueEventForLater(units);
            timeToChooseNewUnits = 20f;
        }
    }

    void CheckSAUnits()
    {
        if (saUnitPointer < 0)
        {
            // No new airplane is spawned during the boss phase.
            if (!gameController.bossPhase)
            {
                SpawnSomeSAUnit();
            }
        }
        else if (deployableList.activeCount[saUnitPointer] == 0)
        {
            // When none of that deployable's units remain active, the slot frees and a later frame
            // can spawn another.
            saUnitPointer = -1;
            // The next aircraft rolls its own charges.
            charges = -1;
        }
        else if(currentActiveControllableUnit != null){
            IssueSACommands();
        }
    }

    void IssueSACommands()
    {
        switch (this.unitTypeWithSA)
        {
            case GameController.DeployableUnitType.SimpleAirplane:
                // Only SimpleAirplane formations get orders; other unit types are ignored.
                if (this.currentActiveControllableUnit is AirplaneFormationController)
                {
                    var airplaneFormation = (AirplaneFormationController)currentActiveControllableUnit;
                    // Orders are given only while the formation patrols, so each charge finishes
                    // before the next order.
                    if (airplaneFormation.desiredState == AirplaneFormationController.State.Patroling){
                        if (charges < 0)
                        {
                            // The integer Random.Range excludes its upper bound, so this rolls 1
                            // or 2 charges.
                            charges = Random.Range(1, 3);
                        }

                        if (charges > 0)
                        {
                            charges--;
                            airplaneFormation.desiredState = AirplaneFormationController.State.Charging;
                        }
                        else
                        {
                            // Once the charges are spent, charges stays at 0, so each later patrol
                            // ends in retreat until the slot is freed.
                            airplaneFormation.desiredState = AirplaneFormationController.State.Retreating;
                        }
                    }

                }
                break;
        }
    }

    void SpawnSomeSAUnit()
    {
        // Makes up to 3×airplanes.Length random picks. The first pick that is off cooldown ends
        // the search whether or not DeployAt succeeds. With no airplanes, the loop never runs.
        for (int i = 0; i < 3 * this.airplanes.Length; i++)
        {
            var rnd = Random.Range(0, 10000) % airplanes.Length;
            if (deployableList.remainingCooldowns[airplanes[rnd]] <= 0)
            {
                // Spawns at a random x between -8.5 and 8.5, with z at 19.
                var rndVector = new Vector3(Random.Range(-8.5f, 8.5f), 0, 19);
                // The closing dash keeps names apart: "AP-1" and unit 2 must not make "AP-12".
                string label = "AP-" + this.gameController.defenderIntSeq + "-";
                Vector3 emitPos = new Vector3();
                if (deployableList.DeployAt(deployableList.deployables.deployablesAvailable[airplanes[rnd]].unitToDeploy.unitType, rndVector, label, false, 0, out emitPos, 0f, true))
                {
                    unitTypeWithSA = deployableList.deployables.deployablesAvailable[airplanes[rnd]].unitToDeploy.unitType;
                    // Records the airplane only when DeployAt reports success.
                    saUnitPointer = airplanes[rnd];
                }
                break;
            }
        }
    }

    void CheckSpawnGroundTurrets()
    {
        if (this.gameController.bossPhase)
        {
            return;
        }

        // Deploys each entry whose cooldown has run out, so several can deploy in the same frame.
        for (var i = 0; i < this.groundTurrets.Length; i++)
        {
            if (deployableList.remainingCooldowns[groundTurrets[i]] <= 0)
            {
                var rndVector = new Vector3(Random.Range(-8.5f, 8.5f), 0, 19);
                var label = "GT-" + this.gameController.defenderIntSeq + "-";
                Vector3 emitPos = new Vector3();
                // This call passes the deployable index, where SpawnSomeSAUnit passes the unit
                // type.
                deployableList.DeployAt(groundTurrets[i], rndVector, label, false, 0, out emitPos, 0f, true);
            }
        }
    }
}
