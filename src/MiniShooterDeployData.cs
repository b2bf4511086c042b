/*
 * Asset for a mini shooter wave: plane count, speed, x range for placement, and the upper bound of
 * the random gap between shots.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Mini shooter formation")]
public class MiniShooterDeployData : DeployableDefenceScriptableObject {
	public float spawnDelay;
	public float maxShootDelay;
	public MiniShooterData airplaneData;
    public float movementSpeed = 6;
	public int spawnCount = 25;
	public float minDeployX = -8;
	public float maxDeployX = 8;
}
