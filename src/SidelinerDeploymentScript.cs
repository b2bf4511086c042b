/*
 * Deploys a sideliner wave by creating an empty object named after the seed under DefenderObjects
 * and attaching a SidelinerController, which spawns the planes over time. Both deploy paths end
 * here, so the point is not used.
 */
using UnityEngine;

public class SidelinerDeploymentScript : DeployableUnit {

	public SidelinerAirplaneDeployData deployData;

	public override GameController.DeployableUnitType GetDeployableType()
	{
		return GameController.DeployableUnitType.Sideliner;
	}

    public override void LoadData(DeployableDefenceScriptableObject dataSource)
    {
        deployData = (SidelinerAirplaneDeployData)dataSource;
    }

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
    {
		localSpawnPosition = Vector3.zero;
		return DeployUnitWithNoLocation(seed, force, delta, deployDelay, extraParams);
    }

    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
    {
		GameObject controller = new GameObject();
		// RequestSpawnPlane sends this name as launcherName, and spawned planes use it as a
		// prefix.
		controller.name = seed;
		controller.transform.position = Vector3.zero;
		controller.transform.rotation = Quaternion.identity;
		controller.transform.SetParent(GameObject.FindGameObjectWithTag("DefenderObjects").transform);
		// LoadData runs right after AddComponent, before the controller's Start reads the count
		// and delay.
		controller.AddComponent<SidelinerController>().LoadData(deployData);
		return true;
	}

    public override Vector3 GenerateRandomDeployLocation()
	{
        // Returns the origin; the controller picks positions itself.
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
