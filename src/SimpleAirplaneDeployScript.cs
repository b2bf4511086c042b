using UnityEngine;

/// <summary>
/// Spawns a simple airplane formation: one plane in each slot (child) of the formation prefab. Its
/// path is fixed by the data, so any requested point is ignored.
/// </summary>
public class SimpleAirplaneDeployScript : DeployableUnit
{
	int intSeq = 0;
	SimpleAirplaneDeployData deployData;
	GameController gameController;

	protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
	{
		// The out value is zero because the formation always starts at deployData.startPosition.
		localSpawnPosition = Vector3.zero;
		return DeployUnitWithNoLocation(seed, force, delta, deployDelay, extraParams);
	}

	protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
	{
		GameObject formation = Instantiate(deployData.formationPrefab);
		formation.transform.position = deployData.startPosition;
		formation.transform.SetParent(GameObject.FindGameObjectWithTag("DefenderObjects").transform);
		AirplaneFormationController formationController = formation.GetComponent<AirplaneFormationController>();
		formationController.deployData = deployData;
		formationController.charges = deployData.charges;
		if (gameController == null)
			gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();

		// Each plane goes in as its slot's child, so the formation's own children do not change
		// while they are walked.
		foreach (Transform slot in formation.transform) {
			GameObject airplane = Instantiate(deployData.airplaneData.prefab);
			airplane.transform.SetParent(slot, false);
			airplane.transform.localPosition = Vector3.zero;
			airplane.transform.localRotation = Quaternion.identity;
			// The seed plus a running counter names planes uniquely across every formation this
			// script deploys.
			airplane.name = seed + intSeq;

			VulnerableObject vObject = airplane.GetComponent<VulnerableObject>();
			vObject.objectProps = deployData.airplaneData;
			// PlaneDestroyed counts back down to zero to take the formation out of play.
			formationController.planesLeft++;
			vObject.actionOnDestroyed = formationController.PlaneDestroyed;
			airplane.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;

			if (gameController.singlePlayer && gameController.attackerAIactive) {
				GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(airplane, 1.5f, Vector3.zero);
			}
			intSeq++;
		}
		// Subtracting the network delta lets peers that got the command late catch up.
		formationController.StartAction(deployDelay - delta);
		return true;
	}

	public override GameController.DeployableUnitType GetDeployableType()
	{
		return GameController.DeployableUnitType.SimpleAirplane;
	}

	public override void LoadData(DeployableDefenceScriptableObject dataSource)
	{
		deployData = (SimpleAirplaneDeployData)dataSource;
	}

	public override Vector3 GenerateRandomDeployLocation()
	{
		// The formation always starts from the same position, so there is nothing to choose.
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
