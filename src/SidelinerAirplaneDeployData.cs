/*
 * Asset for a sideliner wave: plane count, delay between spawns, speed, and bounds that the
 * controller applies to z.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Sideliner airplane formation")]
public class SidelinerAirplaneDeployData : DeployableDefenceScriptableObject {
	public float spawnDelay;
    public SidelinerAirplaneData airplaneData;
    public float movementSpeed = 6;
	public int spawnCount = 25;
	public float minDeployX = -5;
	public float maxDeployX = 7;
}
