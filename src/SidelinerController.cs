/*
 * Spawns a sideliner wave over time from one controller object. On the instance that handles
 * collisions, Update sends a SpawnSidelinerFighter request every spawnDelay seconds with a random
 * side and z. DoSpawnPlane, run when a request is handled, creates a plane at x ±12 flying across.
 * LoadData must come before Start, which reads the deploy data.
 */
using UnityEngine;

public class SidelinerController : MonoBehaviour {
	private SidelinerAirplaneDeployData deployData;
    private int remainingToSpawn;
    private float remainingTimeToSpawn;
	private Transform _defenderObjects;
	private GameController gameController;

	private Transform defenderObjects {
		get {
			if (_defenderObjects == null) {
				_defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
			}
			return _defenderObjects;
		}
	}

	void Start () {
        remainingToSpawn = deployData.spawnCount - 1;
        remainingTimeToSpawn = deployData.spawnDelay;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

	void Update () {
		// Only the collision-handling instance schedules spawns. The count runs from spawnCount - 1
		// down to -1, so spawnCount requests are sent.
		if (!gameController.handleCollisions || remainingToSpawn < 0) {
			return;
		}
		remainingTimeToSpawn -= Time.deltaTime;
		if (remainingTimeToSpawn < 0) {
			RequestSpawnPlane();
			remainingToSpawn--;
			// Adding rather than resetting keeps the overshoot, so spawns stay spawnDelay apart on
			// average.
			remainingTimeToSpawn += deployData.spawnDelay;
		}
	}

	private void RequestSpawnPlane() {
		bool spawnLeft = Random.Range(0, 100) < 50;
		// The x bounds serve as the z range. Example: -5 and 7 give z from -5 to 7.
		float zPos = Random.value * (deployData.maxDeployX - deployData.minDeployX) + deployData.minDeployX;
		SpawnSidelinerFighter ssf = new SpawnSidelinerFighter();
		ssf.effectiveTime = gameController.clock.GetNow();
		ssf.zPosition =  zPos;
		ssf.spawnOnLeft = spawnLeft;
		ssf.launcherName = gameObject.name;
		gameController.eventCore.SendEventToOthers(ssf);
	}

	public void DoSpawnPlane(float zPosition, bool spawnOnLeft, float delay) {
		GameObject newOne = Instantiate(deployData.airplaneData.prefab, defenderObjects);
		// Left spawns start at x -12 and fly toward +x, right spawns the reverse; the rotation
		// faces the direction of travel.
		float xpos = spawnOnLeft ? -12 : 12;
		newOne.name = gameObject.name + "-" +remainingToSpawn;
        Debug.Log("Spawning sideliner:" + newOne.name);
		newOne.transform.position = new Vector3(xpos, 2, zPosition);
		newOne.transform.rotation = Quaternion.Euler(0, spawnOnLeft ? 90 : -90, 0);
		Rigidbody rigidbody = newOne.GetComponent<Rigidbody>();
		rigidbody.velocity = new Vector3(spawnOnLeft ? deployData.movementSpeed : -deployData.movementSpeed, 0, 0);
		newOne.GetComponent<VulnerableObject>().objectProps = deployData.airplaneData;
		newOne.GetComponent<DamageDealer>().objectProps = deployData.airplaneData;
		// Other instances return early in Update, so they count spawns here instead.
		if (!gameController.handleCollisions) {
			remainingToSpawn--;
		}
		// The controller removes itself once the count falls below zero.
		if (remainingToSpawn < 0) {
			Destroy(this.gameObject);
		}
	}

	public void LoadData(SidelinerAirplaneDeployData deployData) {
        this.deployData = deployData;
    }
}
