/*
 * Spawns aircraft launchers as a DeployableUnit. LoadData stores the AircraftLauncherProperties,
 * and it must run before any deployment. DeployUnitAt then places the prefab under DefenderObjects
 * at ground height and names it by the seed. The launcher starts moving to launch at once or waits
 * in Inactive for the delay. Deployment without a location is refused, and the random location and
 * extra parameters are empty.
 */
using UnityEngine;

public class AircraftLauncherDeploymentScript : DeployableUnit {

    private AircraftLauncherProperties objectProperties;

    public override GameController.DeployableUnitType GetDeployableType() {
        return GameController.DeployableUnitType.AircraftLauncher;
    }

    public override void LoadData(DeployableDefenceScriptableObject dataSource) {
        // The cast throws InvalidCastException for any other asset type.
        objectProperties = (AircraftLauncherProperties)dataSource;
    }

    protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams) {
        GameObject launcher = Instantiate(objectProperties.prefab, GameObject.FindGameObjectWithTag("DefenderObjects").transform);
        // The y value is flattened to 0, so only x and z of the point are used.
        launcher.transform.position = new Vector3(point.x, 0.0f, point.z);
        launcher.name = seed;

        AircraftLauncherController launcherController = launcher.GetComponent<AircraftLauncherController>();

        launcherController.inactiveDelay = deployDelay;

        // This is an exact zero check, so any other delay goes through Inactive. A negative delay
        // expires on the first Update.
        if (deployDelay == 0) {
            launcherController.state = AircraftLauncherController.LauncherState.MovingToLaunch;
        } else {
            launcherController.state = AircraftLauncherController.LauncherState.Inactive;
        }

        localSpawnPosition = launcher.transform.position;
        return true;
    }

    protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams) {
        return false;
    }

    public override Vector3 GenerateRandomDeployLocation() {
        return Vector3.zero;
    }

    public override float[] GenerateExtraDeployParameters() {
        return new float[0];
    }

    public override void Reset() {
        
    }
}
