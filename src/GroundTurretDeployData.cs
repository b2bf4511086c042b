using UnityEngine;

[CreateAssetMenu(menuName = "Defence Deploy Data/Ground Turret")]
public class GroundTurretDeployData : DeployableDefenceScriptableObject
{
	/// <summary>
	/// Seconds between shots; the first shot waits half of this.
	/// </summary>
	public float shootingFrequency; // The time in between shots.
	public float bulletSpeed; // Units per second.
	public BulletData bulletData; // Links the prefab and other info.
	public GameObject turretPrefab;
}
