/*
 * Spawns a whole mini shooter wave in one call. spawnCount planes are placed in a column behind
 * the point, each with the shared deployDelay, deploy data and damage properties. Spacing equals
 * movementSpeed along +z, and the planes fly toward -z at that speed, so consecutive planes pass
 * any point one second apart.
 */
using UnityEngine;

public class MiniShooterDeploymentScript : DeployableUnit {

	private MiniShooterDeployData deployData;

	public override GameController.DeployableUnitType GetDeployableType()
	{
		return GameController.DeployableUnitType.MiniShooter;
	}

	public override void LoadData(DeployableDefenceScriptableObject dataSource)
	{
		deployData = (MiniShooterDeployData)dataSource;
	}

	protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
	{
		GameObject newUnit;
		Transform defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
		// Every plane flies at height 2.
		point.y = 2;
		localSpawnPosition = Vector3.zero;
		for (int i = 0; i < deployData.spawnCount; i++) {
			newUnit = Instantiate(deployData.airplaneData.prefab, defenderObjects);
			newUnit.transform.position = point + i * deployData.movementSpeed * Vector3.forward;
			newUnit.name = seed + i;
			VulnerableObject vulob = newUnit.GetComponent<VulnerableObject>();
			vulob.objectProps = deployData.airplaneData;
			newUnit.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;
			MiniShooterController mscon = newUnit.GetComponent<MiniShooterController>();
			mscon.deployDelay = deployDelay;
			mscon.deployData = deployData;
			vulob.actionOnDestroyed = mscon.StopShooting;
			// The next plane's x depends only on the previous x; no random call is made. Example:
			// with range 16 and minDeployX -8, x 3 becomes 9 - 8 = 1, then 1 - 8 = -7.
			point.x = ((point.x * point.x) % (deployData.maxDeployX - deployData.minDeployX)) + deployData.minDeployX;
		}
		return true;
	}

	protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
	{
		Vector3 localSpawnPosition;
		// Takes a random spot from GenerateRandomDeployLocation and passes it to DeployAt.
		return DeployAt(GenerateRandomDeployLocation(), seed, force, delta, out localSpawnPosition, deployDelay, extraParams);
	}

	public override Vector3 GenerateRandomDeployLocation()
	{
		// x within the deploy range, at height 2 and z 20.
		return new Vector3(Random.Range(deployData.minDeployX, deployData.maxDeployX), 2, 20.0f);
	}

	public override float[] GenerateExtraDeployParameters()
	{
		return new float[0];
	}

	public override void Reset()
	{
	}
}
