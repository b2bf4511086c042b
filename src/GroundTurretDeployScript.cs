using UnityEngine;

public class GroundTurretDeployScript : DeployableUnit
{
    public GroundTurretDeployData deployData; // Defines what to do.

    // Ensures deployments only work in viable and unoccupied locations.
    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
    {
        // Layer mask 512 is layer 9 only. An unforced deploy is refused when anything on that
        // layer lies within a 2 by 2 by 2 box around the point.
        if (force == false && Physics.CheckBox(point, Vector3.one, Quaternion.identity, 512))
        {
            // An out parameter must be assigned even on failure.
            localSpawnPosition = Vector3.zero;
            return false;
        }

        // Create the ground turret, add it to the world object so it can move, set the provided name, and set values on components.
        GameObject turrent = Instantiate(deployData.turretPrefab);
        // Parenting to the world object makes the turret scroll along with the ground.
        turrent.transform.SetParent(GameObject.FindGameObjectWithTag("World").transform);
        // Due to world offset, it makes sense to set the local position after we know it's on the world.
        if (force == true) // force means the location is local rather than being a world position
            turrent.transform.localPosition = point;
        else
            turrent.transform.position = point;
        turrent.name = seed;
        // Reports the local position so others can recreate the turret with force set and the same
        // point.
        localSpawnPosition = turrent.transform.localPosition;
        turrent.GetComponent<VulnerableObject>().objectProps = deployData;
        // Being destroyed and reaching the barrier both free the turret's slot in the deployable
        // list.
        turrent.GetComponent<VulnerableObject>().actionOnDestroyed = GroundTurretDestroyed;
        turrent.GetComponent<VulnerableObject>().actionOnReachedBarrier = GroundTurretDestroyed;
        turrent.GetComponent<DamageDealer>().objectProps = deployData;

        GroundTurrentShootingControl control = turrent.GetComponent<GroundTurrentShootingControl>();
        control.turretData = deployData;

        GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

        if(gameController.singlePlayer && gameController.attackerAIactive)
        {
            // The turret is a fixed hazard for the AI, so it is registered with zero velocity.
            GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(turrent, 1.5f, Vector3.zero);
        }

        return true;
    }

    /// <summary>
    /// Turrets need a location, so deploying without one always fails.
    /// </summary>
    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
        // Not effective here.
        return false;
    }

    // Marks this a ground turret for use when destroying it.
    public override GameController.DeployableUnitType GetDeployableType()
    {
        return GameController.DeployableUnitType.SimpleTurret;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        deployData = (GroundTurretDeployData)dataSource;
    }

    public static void GroundTurretDestroyed()
    {
        // Returns one ground turret slot to the deployable list so another can be deployed.
        GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.SimpleTurret);
    }

    public override Vector3 GenerateRandomDeployLocation()
    { 
        // Turrets have no random location; this always returns the origin.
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
