/*
 * Tuning asset read by AircraftLauncherController: the z thresholds for its movement states,
 * speeds, launch batch size and interval, and the fighter it launches.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Aircraft launcher properties")]
public class AircraftLauncherProperties : DeployableDefenceScriptableObject {

    public float deploymentDistance;
    public float safeDistance;
    public float safeTime;

    public float moveSpeed;

    public float launchDistance;
    public int launchCount;
    public float launchFrequency;

    public GameObject prefab;

    public LaunchedFighterProperties launchedFighterProps;
}
