/*
 * Deploys a single laser drone from LaserDroneInfo data by spawning the prefab under
 * DefenderObjects. It wires up the damage, health and controller components and routes destruction
 * to the controller's out-of-play handler. When no point is given, a random x within the data's
 * range is used. LoadData must supply the data before any deploy call.
 */
using UnityEngine;

public class LaserDroneDeployScript : DeployableUnit
{
    LaserDroneInfo deployData;

    public override Vector3 GenerateRandomDeployLocation()
    {
        // Uses a random x between minx and maxx, height 2, and z at the deployed position.
        return new Vector3(Random.Range(deployData.minx, deployData.maxx), 2.0f, deployData.deployedPosition);
    }

    public override float[] GenerateExtraDeployParameters()
    {
        // No extra parameters needed
        return new float[0];
    }

    public override GameController.DeployableUnitType GetDeployableType()
    {
        return GameController.DeployableUnitType.LaserDrone;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        this.deployData = (LaserDroneInfo)dataSource;
    }

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParameters)
    {
        Transform parent = GameObject.FindGameObjectWithTag("DefenderObjects").transform;

        // Height is forced to 2, whatever point was given.
        point.y = 2.0f;
        GameObject go = Instantiate(deployData.prefab, parent);
        // The spawn z is offset by deploySpeed times delta, so deploySpeed 4 with delta 0.5 adds 2
        // units.
        go.transform.position = point + new Vector3(0.0f, 0.0f, deployData.deploySpeed * delta);
        localSpawnPosition = go.transform.position;
        go.name = seed;
        VulnerableObject vulnerableObject = go.GetComponent<VulnerableObject>();

        vulnerableObject.objectProps = deployData;
        go.GetComponent<DamageDealer>().objectProps = deployData;

        LaserDroneController controller = go.GetComponent<LaserDroneController>();
        // Init gives the controller its own copy of the data and puts it in the Deploying state.
        controller.Init(deployData);

        // Destruction reports the drone out of play through the controller.
        vulnerableObject.actionOnDestroyed = controller.FormationOutOfPlay;
        return true;
    }

    /// <summary>
    /// Picks a random location, then takes the located deploy path and discards the spawn position.
    /// </summary>
    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
        // Not effective here, since there are multiple and they have random locations, can override
        // This is just to ensure legacy code still works for now
        return DeployUnitAt(GenerateRandomDeployLocation(), seed, force, delta, out _, deployDelay, extraParams);
    }

    public override void Reset()
    {
    }
}
