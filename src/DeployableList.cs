/*
 * Keeps per-slot deployment state for the defender: cooldowns, counts of units in play, and a map
 * from unit type to slot index, all sized from the list loaded through the deployables property.
 * Reinit rebuilds that state. Each deploy method resolves a slot and runs CanDeploy unless forced.
 * It then fetches or adds the matching DeployableUnit component on this object through
 * GetOrAddComponentToControl. On success it starts the slot's cooldown, raises its active count,
 * shows the special-ability menu and can send a DeployDefenderUnit event to the other players.
 * Update counts the cooldowns down, and UnitNoLongerInPlay lowers the count again.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeployableList : MonoBehaviour
{
    /// <summary>
    /// Resource path given to Resources.Load; it must be set before deployables is first read,
    /// which Awake already does through Reinit.
    /// </summary>
    public string deployablesChoice;
    DeployablesList _deployables;
    /// <summary>
    /// Lazy: the first read loads the asset at deployablesChoice and keeps an instantiated clone,
    /// so every later read returns that same clone rather than the loaded asset itself.
    /// </summary>
    public DeployablesList deployables {
        get {
            if (_deployables == null)
            {
                var loaded = Resources.Load(deployablesChoice, typeof(DeployablesList));
                _deployables = Instantiate(loaded) as DeployablesList;
            }
            return _deployables;
        }
    }

    public List<GameController.DeployableUnitType> currentlyAvailableDeployables;
    public SpecialAbilitySAController saController;

    /// <summary>
    /// Seconds left before each slot may deploy again, indexed like deployablesAvailable; 0 means
    /// ready.
    /// </summary>
    public float[] remainingCooldowns;
    /// <summary>
    /// Units per slot counted as in play: raised on each successful deploy, lowered by
    /// UnitNoLongerInPlay, and read by CanDeploy for onlyOneActive groups.
    /// </summary>
    public int[] activeCount;
    GameObject[] spawnedControls;
    DeployableUnit[] deployableUnitControls;
    /// <summary>
    /// Unit type to index into deployablesAvailable; if two elements share a type, the later index
    /// overwrites the earlier one in Reinit.
    /// </summary>
    Dictionary<GameController.DeployableUnitType, int> deployableUnitPointers;
    GameObject deploymentScriptHolder;
    /// <summary>
    /// Assigned in Start, after Awake; the deploy methods read it when sendToServer is true, so
    /// they need Start to have run.
    /// </summary>
    GameController gameController;

	public GameObject[] defenderDeploymentsList;

    void Awake() {
        Reinit();
    }

    void Start() {
        gameController = GetComponent<GameController>();
    }

    public void Reinit()
    {
    	// Any holder left from an earlier call is found by its tag and destroyed before a new
    	// tagged holder is created.
    	deploymentScriptHolder=GameObject.FindGameObjectWithTag("SpawnableControls");
    	if(deploymentScriptHolder!=null) {
    		Destroy(deploymentScriptHolder);
    	}
        deploymentScriptHolder = new GameObject();
        deploymentScriptHolder.tag = "SpawnableControls";
        deployableUnitPointers = new Dictionary<GameController.DeployableUnitType, int>();
        // All four arrays take the length of deployablesAvailable, so one slot index is valid in
        // each of them.
        deployableUnitControls = new DeployableUnit[deployables.deployablesAvailable.Length];
        spawnedControls = new GameObject[deployables.deployablesAvailable.Length];
        remainingCooldowns = new float[deployables.deployablesAvailable.Length];
        activeCount = new int[deployables.deployablesAvailable.Length];

        int ind = 0;
        DeployableUnit control;
        foreach(var element in deployables.deployablesAvailable) {
            deployableUnitPointers[element.unitToDeploy.unitType] = ind;
            remainingCooldowns[ind] = 0;
            // addIfNotExist is false, so only components that already exist are reset here; none
            // are created.
            control = GetOrAddComponentToControl(element.unitToDeploy.unitType, false);
            if (control!=null)
            {
            	control.Reset();
            }
            ind++;
        }
    }

    void Update() {
        // Each positive cooldown drops by the frame time and is clamped at 0, e.g. 0.3 left with
        // deltaTime 0.5 gives -0.2, which is set to 0.
        for(int i=0;i<remainingCooldowns.Length;i++) {
            if(remainingCooldowns[i]>0) {
                remainingCooldowns[i] -= Time.deltaTime;
                if(remainingCooldowns[i]<0) {
                    remainingCooldowns[i] = 0;
                }
            }
        }
    }

    /// <summary>
    /// Extra parameters come from the component before any LoadData call in this path; the type is
    /// then resolved to a slot by the full type overload.
    /// </summary>
    public bool DeployAt(GameController.DeployableUnitType unitType, Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, bool sendToServer) {
        DeployableUnit control = GetOrAddComponentToControl(unitType, true);
        return DeployAt(unitType, point, seed, force, delta, out localSpawnPosition, deployDelay, sendToServer, control.GenerateExtraDeployParameters());
    }

    /// <summary>
    /// Loads the slot's data before the component generates extra parameters, then defers to the
    /// full overload, which loads the same data again.
    /// </summary>
    public bool DeployAt(int pointer, Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, bool sendToServer) {
        var element = deployables.deployablesAvailable[pointer];
        DeployableUnit control = GetOrAddComponentToControl(element.unitToDeploy.unitType, true);
        control.LoadData(element.unitToDeploy);
        return DeployAt(pointer, point, seed, force, delta, out localSpawnPosition, deployDelay, sendToServer, control.GenerateExtraDeployParameters());
    }

    /// <summary>
    /// Core path: failed checks return false with a zero position. Cooldown, count, menu and
    /// network event change only when the component's DeployAt succeeds.
    /// </summary>
    public bool DeployAt(int pointer, Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, bool sendToServer, float[] extraParameters) {
        var element = deployables.deployablesAvailable[pointer];
        var unitType = deployables.deployablesAvailable[pointer].unitToDeploy.unitType;
        // force skips CanDeploy entirely, so boss phase, the slot's active flag, cooldown and
        // group exclusivity are all ignored.
        if(!force && !CanDeploy(pointer, element)) {
            localSpawnPosition = Vector3.zero;
            return false;
        }
        DeployableUnit control = GetOrAddComponentToControl(unitType, true);
        if(control==null) {
            Debug.Log("could not locate deployment script");
            localSpawnPosition = Vector3.zero;
            return false;
        }
        control.LoadData(element.unitToDeploy);
        bool result = control.DeployAt(point, seed, force, delta, out localSpawnPosition, deployDelay, extraParameters);
        if(result) {
            // The cooldown restarts from the element's own value, e.g. cooldownBetweenDeployments
            // 5 blocks this slot for 5 seconds of Update ticks.
            remainingCooldowns[pointer] = element.cooldownBetweenDeployments;
            activeCount[pointer]++;
            saController.ShowSaMenuFor(unitType);
            if (sendToServer) {
                var newDeployUnit = new DeployDefenderUnit();
                // The event takes effect at the local clock's now plus twice defenderDelay, e.g. a
                // delay of 0.25 s sets it 0.5 s ahead.
                newDeployUnit.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
                newDeployUnit.unitPosition = localSpawnPosition;
                newDeployUnit.groupSeed = seed;
                newDeployUnit.unitType = unitType;
                newDeployUnit.extraParams = extraParameters;
                gameController.eventCore.SendEventToOthers(newDeployUnit);
            }
        }
        return result;
    }

    /// <summary>
    /// Types missing from the loaded list return false with a zero position instead of failing in
    /// the dictionary lookup.
    /// </summary>
    public bool DeployAt(GameController.DeployableUnitType unitType, Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, bool sendToServer, float[] extraParameters) {
        if(deployableUnitPointers.ContainsKey(unitType)) {
            return DeployAt(deployableUnitPointers[unitType], point, seed, force, delta, out localSpawnPosition, deployDelay, sendToServer, extraParameters);
        }
        localSpawnPosition = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Same bookkeeping as DeployAt, but the component picks the spawn point; the out position from
    /// its DeployAt is discarded, and the generated point is what gets sent.
    /// </summary>
    public bool DeployWithRandomLocation(GameController.DeployableUnitType unitType, string seed, bool force, float delta, float deployDelay, bool sendToServer) {
        if(deployableUnitPointers.ContainsKey(unitType)) {
            var element = deployables.deployablesAvailable[deployableUnitPointers[unitType]];
            if(!force && !CanDeploy(unitType, element)) {
                return false;
            }
            DeployableUnit control = GetOrAddComponentToControl(unitType, true);
            if(control==null) {
                Debug.Log("could not locate deployment script");
                return false;
            }
            control.LoadData(element.unitToDeploy);
            Vector3 localSpawnPosition = control.GenerateRandomDeployLocation();
            Vector3 unused;
            float[] extraParameters = control.GenerateExtraDeployParameters();
            bool result = control.DeployAt(localSpawnPosition, seed, force, delta, out unused, deployDelay, extraParameters);
            if(result) {
                remainingCooldowns[deployableUnitPointers[unitType]] = element.cooldownBetweenDeployments;
                activeCount[deployableUnitPointers[unitType]]++;
                saController.ShowSaMenuFor(unitType);
                if (sendToServer) {
                    var newDeployUnit = new DeployDefenderUnit();
                    newDeployUnit.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
                    newDeployUnit.unitPosition = Vector3.zero;
                    newDeployUnit.groupSeed = seed;
                    newDeployUnit.unitType = unitType;
                    // This replaces the zero assigned above, so the event carries the generated
                    // point.
                    newDeployUnit.unitPosition = localSpawnPosition;
                    newDeployUnit.extraParams = extraParameters;
                    gameController.eventCore.SendEventToOthers(newDeployUnit);
                }

            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// The component deploys without a point, so the sent event keeps a zero position; seed, type
    /// and extra parameters are the rest of its payload.
    /// </summary>
    public bool DeployWithNoLocation(GameController.DeployableUnitType unitType, string seed, bool force, float delta, float deployDelay, bool sendToServer) {
        if(deployableUnitPointers.ContainsKey(unitType)) {
            var element = deployables.deployablesAvailable[deployableUnitPointers[unitType]];
            if(!force && !CanDeploy(unitType, element)) {
                return false;
            }
            DeployableUnit control = GetOrAddComponentToControl(unitType, true);
            if(control==null) {
                Debug.Log("could not locate deployment script");
                return false;
            }
            control.LoadData(element.unitToDeploy);
            float[] extraParameters = control.GenerateExtraDeployParameters();
            bool result = control.DeployWithNoLocation(seed, force, delta, deployDelay, extraParameters);
            if(result) {
                remainingCooldowns[deployableUnitPointers[unitType]] = element.cooldownBetweenDeployments;
                activeCount[deployableUnitPointers[unitType]]++;
                saController.ShowSaMenuFor(unitType);
                if (sendToServer) {
                    var newDeployUnit = new DeployDefenderUnit();
                    newDeployUnit.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
                    newDeployUnit.unitPosition = Vector3.zero;
                    newDeployUnit.groupSeed = seed;
                    newDeployUnit.unitType = unitType;
                    Debug.Log("Sending "+extraParameters.Length+" params");
                    newDeployUnit.extraParams = extraParameters;
                    gameController.eventCore.SendEventToOthers(newDeployUnit);
                }

            }
            return result;
        }
        return false;
    }

    /// <summary>
    /// Direct dictionary lookup; callers check ContainsKey first, since a missing type would throw
    /// here.
    /// </summary>
    bool CanDeploy(GameController.DeployableUnitType unitType, DeployableElement unitBase) {
        return CanDeploy(deployableUnitPointers[unitType], unitBase);
    }

    /// <summary>
    /// Checks run in order: boss phase blocks everything, then the slot's active flag, then its
    /// cooldown, then group exclusivity. The GameController is found by tag on each call instead of
    /// using the cached field.
    /// </summary>
    bool CanDeploy(int pointer, DeployableElement unitBase) {
        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if (gameController.bossPhase)
        {
            return false;
        }
        if(!deployables.deployablesAvailable[pointer].active) {
            return false;
        }
        if(remainingCooldowns[pointer]>0) {
            return false;
        }
        // With onlyOneActive, any slot in the same group with a live unit refuses, this slot
        // included, e.g. slots 1 and 3 in one group with activeCount[3] = 1 makes slot 1 refuse.
        if(unitBase.onlyOneActive) {
            for(int i = 0;i<activeCount.Length;i++) {
                if(unitBase.group == deployables.deployablesAvailable[i].group && activeCount[i]>0)
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each enum case maps to one component type on this GameObject, so all slots of one type share
    /// one component. A type with no case gives null, which Reinit skips and the full deploy
    /// methods log and reject.
    /// </summary>
    DeployableUnit GetOrAddComponentToControl(GameController.DeployableUnitType unitType, bool addIfNotExist)
    {
        DeployableUnit control = null;
        switch (unitType)
        {
            case GameController.DeployableUnitType.SimpleAirplane: {
                control = GetComponent<SimpleAirplaneDeployScript>();
                if(control==null && addIfNotExist)
                {
                    control = gameObject.AddComponent<SimpleAirplaneDeployScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.SimpleTurret:
            {
                control = GetComponent<GroundTurretDeployScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<GroundTurretDeployScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.DiamondFormationAirplane:
            {
                control = GetComponent<DiamondFormationAirplaneDeployScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<DiamondFormationAirplaneDeployScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.WedgeFormation:
            {
                control = GetComponent<WedgeFormationDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<WedgeFormationDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.HeavyCruiser:
            {
                control = GetComponent<HeavyCruiserDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<HeavyCruiserDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.AircraftLauncher:
            {
                control = GetComponent<AircraftLauncherDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<AircraftLauncherDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.Sideliner:
            {
                control = GetComponent<SidelinerDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<SidelinerDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.LaserChain:
            {
                control = GetComponent<LaserChainDeployScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<LaserChainDeployScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.MiniShooter:
            {
                control = GetComponent<MiniShooterDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<MiniShooterDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.ZigZagger:
            {
                control = GetComponent<ZigZaggerDeploymentScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<ZigZaggerDeploymentScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.LaserDrone:
            {
                control = GetComponent<LaserDroneDeployScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<LaserDroneDeployScript>();
                }
                break;
            }
            case GameController.DeployableUnitType.Buldog:
            {
                control = GetComponent<BuldogDeployScript>();
                if (control == null && addIfNotExist)
                {
                    control = gameObject.AddComponent<BuldogDeployScript>();
                }
                break;
            }
        }
        return control;
    }

    /// <summary>
    /// Direct lookup by type; it is meant to pair with an earlier successful deploy of the same
    /// type, and nothing here clamps the count at zero.
    /// </summary>
    public void UnitNoLongerInPlay(GameController.DeployableUnitType unitType)
    {
        activeCount[deployableUnitPointers[unitType]]--;
    }

    /// <summary>
    /// Draws five distinct unit types; a repeated draw steps i back and redraws the same position,
    /// so the loop ends only if at least five distinct types can be drawn.
    /// </summary>
    public UnitsAvailable GenerateRandomUnitList() {
        UnitsAvailable unitsAvailable = new UnitsAvailable();
        int howMany = 5; 
        unitsAvailable.units = new int[howMany];
        for(int i = 0;i<howMany;i++) {
            // The index is Random.value times 1000, modulo Length-1, then rounded, e.g. Length 8
            // and value 0.4567 give 456.7 % 7 = 1.7, which rounds to index 2.
            unitsAvailable.units[i] = (int)deployables.deployablesAvailable[Mathf.RoundToInt(UnityEngine.Random.value*1000%(deployables.deployablesAvailable.Length-1))].unitToDeploy.unitType;
            bool exists = false;
            for(int j = 0;j<i;j++) {
                if(unitsAvailable.units[j]==unitsAvailable.units[i]) {
                    exists = true;
                }
            }
            if(exists) {
                i--;
                continue;
            }
        }
        return unitsAvailable;
    }

    /// <summary>
    /// Replaces the available list with the given ints cast to the enum, then resets the deployment
    /// UIs and the DefenderAI found by the "AI" tag.
    /// </summary>
    public void UpdateDeployables(int[] units) {
        currentlyAvailableDeployables.Clear();
        foreach(int dep in units) {
            currentlyAvailableDeployables.Add((GameController.DeployableUnitType)dep);
        }
        foreach(GameObject deploymentsList in defenderDeploymentsList) {
        	// An entry with a SpawnableUnitsDisplayController resets only that; any other entry
        	// resets every FactoryController beneath it.
        	var spawnableUnitsDisplayController = deploymentsList.GetComponent<SpawnableUnitsDisplayController>();
        	if (spawnableUnitsDisplayController!=null)
        	{
        		spawnableUnitsDisplayController.Reset();
        		continue;
        	}
        	else
        	{
        		var factoryControllers = deploymentsList.GetComponentsInChildren<FactoryController>();
        		foreach(var factoryController in factoryControllers) {
        			factoryController.Reset();
        		}
        	}
        }
        GameObject.FindGameObjectWithTag("AI").GetComponent<DefenderAI>().Reset();
    }
}
