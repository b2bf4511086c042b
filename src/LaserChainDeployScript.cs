/*
 * Deploys the laser chain defence by spawning one formation under the DefenderObjects transform.
 * It places a cruiser prefab on each of the formation's two anchors and passes the formation its
 * speed and remaining start delay. Requested positions are ignored, so both deploy entry points
 * end in the same no-location path. LoadData must run before any deploy, since every step reads
 * deployData.
 */
using UnityEngine;

public class LaserChainDeployScript : DeployableUnit
{
    public LasserBarageFormationDeployData deployData; // Used as user input / info and is set to the unit on spawn

    private Transform _defenderObjects = null;
    /// <summary>
    /// Finds the DefenderObjects transform on first use and caches it. The lookup repeats whenever
    /// the cached value compares equal to null.
    /// </summary>
    private Transform defenderObjects { get { if(_defenderObjects == null) { _defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform; } return _defenderObjects; } }
    
    // Use this for initialization
    void Start ()
    {
		
	}

    public override GameController.DeployableUnitType GetDeployableType()
    {
        return GameController.DeployableUnitType.LaserChain;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        deployData = (LasserBarageFormationDeployData)dataSource;
    }

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
    {
        localSpawnPosition = Vector3.zero;
        // The requested point is ignored, and zero is reported back as the spawn position.
        return DeployUnitWithNoLocation(seed, force, delta, deployDelay, extraParams);
    }

    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
        GameObject defenceFormation = Instantiate(deployData.formationPrefab, defenderObjects);
        // The start position is fixed at x 0, height 2, and deployDistance along z (20 by
        // default).
        defenceFormation.transform.position = new Vector3(0, 2, deployData.deployDistance);
        LaserChainFormationController formationController = defenceFormation.GetComponent<LaserChainFormationController>();
        formationController.speed = deployData.movementSpeed;
        
        // Both ships come from the same prefab and are parented to the anchors, so they travel
        // with the formation.
        GameObject leftShip = Instantiate(deployData.cruiserPrefab, formationController.leftShipAnchor.transform);
        GameObject rightShip = Instantiate(deployData.cruiserPrefab, formationController.rightShipAnchor.transform);

        // Only the left ship has its scale reset; the right ship keeps the scale it gets from
        // instantiation.
        leftShip.transform.localScale = new Vector3(1, 1, 1);

        leftShip.transform.localPosition = Vector3.zero;
        rightShip.transform.localPosition = Vector3.zero;

        leftShip.name = seed + "_left";
        rightShip.name = seed + "_right";

        leftShip.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;
        leftShip.GetComponent<VulnerableObject>().objectProps = deployData.airplaneData;
        // Losing either ship calls back into the formation controller. The controller removes the
        // beam, or removes the whole formation once neither ship remains.
        leftShip.GetComponent<VulnerableObject>().actionOnDestroyed = formationController.CruiserDestroyed;

        rightShip.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;
        rightShip.GetComponent<VulnerableObject>().objectProps = deployData.airplaneData;
        rightShip.GetComponent<VulnerableObject>().actionOnDestroyed = formationController.CruiserDestroyed;

        // Time already elapsed since the deploy is subtracted, so a delay of 2 with delta 0.5
        // leaves 1.5 seconds before the formation moves. A negative result makes the controller's
        // first Update shift the formation further along its path.
        formationController.deployDelay = deployDelay - delta;

        return true;
    }

    public override Vector3 GenerateRandomDeployLocation()
    {
        return Vector3.zero;
    }

    public override float[] GenerateExtraDeployParameters()
    {
        return new float[0];
    }

    public override void Reset()
    {
    }
}
