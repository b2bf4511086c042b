/*
 * Builds and launches a heavy cruiser formation. DeployUnitAt instantiates the formation prefab at
 * the configured start position under the DefenderObjects object and hands the deploy data to its
 * HeavyCruiserFormationController. InstantiateFormation then fills the prefab's slots: a child
 * with no children receives the cruiser, and a child with children gets one escort per grandchild.
 * Each ship's destruction callback points at the controller, and StartAction is called last, once
 * the ships exist, to begin the approach countdown.
 */
using UnityEngine;

public class HeavyCruiserDeploymentScript : DeployableUnit {
	/// <summary>
	/// Suffix appended to the seed to name each ship; it rises once per escort and once per direct
	/// child of the formation. Example: a cruiser slot followed by a slot with two escorts names
	/// them seed0, seed1 and seed2 and leaves the value at 4. Reset does not clear it, so later
	/// deploys continue the count.
	/// </summary>
	private int intSeq = 0;
	private HeavyCruiserFormationController airplaneFormationController;
	private HeavyCruiserFormationDeployData deployData;
	private string seed;
	private GameController gameController;

	/// <summary>
	/// DeployUnitAt repeats this lookup because it can run before Start.
	/// </summary>
	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	public override GameController.DeployableUnitType GetDeployableType() {
		return GameController.DeployableUnitType.HeavyCruiser;
	}

	/// <summary>
	/// Any other data type makes this cast throw InvalidCastException.
	/// </summary>
	public override void LoadData(DeployableDefenceScriptableObject dataSource)
	{
		deployData = (HeavyCruiserFormationDeployData)dataSource;
	}

	/// <summary>
	/// The point argument does not affect placement; the formation always starts at
	/// deployData.startPosition, and localSpawnPosition reports that spot relative to
	/// DefenderObjects.
	/// </summary>
	protected override bool DeployUnitAt(Vector3 point, string seed, bool force, float delta, out Vector3 localSpawnPosition, float deployDelay, float[] extraParams)
	{
		GameObject newUnit = Instantiate(deployData.formationPrefab);
		newUnit.transform.position = deployData.startPosition;
		newUnit.transform.SetParent(GameObject.FindGameObjectWithTag("DefenderObjects").transform);
		localSpawnPosition = newUnit.transform.localPosition;
		this.seed = seed;
		airplaneFormationController = newUnit.GetComponent<HeavyCruiserFormationController>();
		// StartAction and every Update read this data, so it must be assigned before StartAction.
		airplaneFormationController.deployData = this.deployData;
		// InstantiateFormation reads singlePlayer and attackerAIactive through this reference.
		if (gameController == null)
			gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		InstantiateFormation(newUnit.transform);
		// Deploy time is lengthened by the deploy delay and shortened by how late this call is.
		// Example: deployDelay 2, delta 0.3 gives a deploy counter of deployTime plus 1.7.
		airplaneFormationController.StartAction(delta - deployDelay);
		return true;
	}

	private void InstantiateFormation(Transform parentTransform) {
		// Walks the direct children of the formation object. If there are several childless
		// children, heavyCruiser keeps the last one processed; escort likewise holds only the last
		// group's ships.
		foreach (Transform t in airplaneFormationController.gameObject.transform) {
			if (t.childCount == 0) {
				GameObject cruiser = Instantiate(deployData.heavyCruiserPrefab);
				cruiser.transform.localPosition = Vector3.zero;
				cruiser.transform.localRotation = Quaternion.identity;
				cruiser.name = seed + intSeq;
				VulnerableObject vulob = cruiser.GetComponent<VulnerableObject>();
				vulob.objectProps = deployData.heavyCruiserParams;
				airplaneFormationController.heavyCruiser = cruiser.transform;
				// Losing the cruiser calls CruiserDestroyed, which starts the whole formation's
				// retreat.
				vulob.actionOnDestroyed = airplaneFormationController.CruiserDestroyed;
				cruiser.GetComponent<DamageDealer>().objectProps = deployData.heavyCruiserParams;
				// Passing false keeps the zeroed local position and rotation, so the ship sits
				// exactly on its slot.
				cruiser.transform.SetParent(t, false);
				if (gameController.singlePlayer && gameController.attackerAIactive) {
					// The cruiser is reported to AttackerAI with 2.5, escorts with 1.5.
					GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(cruiser, 2.5f, Vector3.zero);
				}
			} else {
				// Sized to this slot's child count and filled in order through escortIndex.
				airplaneFormationController.escort = new Transform[t.childCount];
				int escortIndex = 0;
				foreach (Transform t2 in t) {
					GameObject escortShip = Instantiate(deployData.escortPrefab);
					escortShip.transform.localPosition = Vector3.zero;
					escortShip.transform.localRotation = Quaternion.identity;
					escortShip.name = seed + intSeq;
					VulnerableObject vulob = escortShip.GetComponent<VulnerableObject>();
					vulob.objectProps = deployData.escortParams;
					airplaneFormationController.planesLeft++;
					// A destroyed escort only decrements planesLeft and does not trigger a
					// retreat.
					vulob.actionOnDestroyed = airplaneFormationController.EscortDestroyed;
					escortShip.GetComponent<DamageDealer>().objectProps = deployData.escortParams;
					escortShip.transform.SetParent(t2, false);
					airplaneFormationController.escort[escortIndex++] = escortShip.transform;
					if (gameController.singlePlayer && gameController.attackerAIactive) {
						GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(escortShip, 1.5f, Vector3.zero);
					}
					intSeq++;
				}
			}
			intSeq++;
		}
	}

	protected override bool DeployUnitWithNoLocation(string seed, bool force, float delta, float deployDelay, float[] extraParams)
	{
		Vector3 localSpawnPosition;
		// Draws x between minx and maxx, keeps the start position's y and z, and discards the
		// returned spawn position.
		return DeployUnitAt(new Vector3(Random.Range(deployData.minx, deployData.maxx), deployData.startPosition.y, deployData.startPosition.z), seed, force, delta, out localSpawnPosition, deployDelay, extraParams);
	}

	public override Vector3 GenerateRandomDeployLocation()
	{
		// Returns the origin; DeployUnitWithNoLocation draws its own x.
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
