using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Computer attacker: when the player defends in single player it flies the ship away from the
/// danger objects the defender's units register here, and keeps the guns firing.
/// </summary>
public class AttackerAI : MonoBehaviour {

	/// <summary>
	/// A registered hazard; velocity is what it had when registered (zero for units, which drift
	/// with their formation or the world).
	/// </summary>
	class DangerObject {
		public GameObject gameObject;
		public float radius;
		public Vector3 velocity;
	}

	const float speed = 8f;           // ship speed in units per second
	const float shipRadius = 0.75f;
	const float safetyMargin = 1f;    // extra room kept around every danger
	const float lookAhead = 1f;       // seconds of danger movement foreseen
	const int lookAheadSteps = 4;

	GameController gameController;
	ShipControls shipControls;
	List<DangerObject> dangerObjects = new List<DangerObject>();

	void Start () {
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		shipControls = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>();
	}

	/// <summary>
	/// Called by the deploy scripts for each unit and by the turrets for each bullet they fire.
	/// </summary>
	public void AddDangerObject(GameObject hazard, float radius, Vector3 velocity) {
		DangerObject danger = new DangerObject();
		danger.gameObject = hazard;
		danger.radius = radius;
		danger.velocity = velocity;
		dangerObjects.Add(danger);
	}

	void Update () {
		// Destroyed dangers are forgotten every frame, whoever the player is, as the scripts register
		// them in every single player game.
		dangerObjects.RemoveAll(d => d.gameObject == null);

		// The same rule as DefenderAI, the other way round: only in single player, only when the
		// local player is the defender.
		if (!gameController.singlePlayer || gameController.windowConfigurationType != GameController.WindowConfigurationType.Defender || !gameController.gameRunning)
		{
			return;
		}

		Fly();
		Shoot();
	}

	/// <summary>
	/// Tries standing still and the eight directions, each kept inside the ship's bounds, and takes
	/// the one with the least danger; ties go to the one nearest the goal.
	/// </summary>
	void Fly() {
		Vector3 position = shipControls.transform.position;
		Vector3 goal = Goal(position);
		float step = speed * Time.deltaTime;
		Vector3 best = position;
		float bestCost = float.MaxValue;
		for (int dx = -1; dx <= 1; dx++)
		{
			for (int dz = -1; dz <= 1; dz++)
			{
				Vector3 candidate = position + new Vector3(dx, 0, dz) * step;
				// The ship's y bounds limit world z, as in ShipControls.
				candidate = new Vector3(Mathf.Clamp(candidate.x, shipControls.minx, shipControls.maxx), candidate.y, Mathf.Clamp(candidate.z, shipControls.miny, shipControls.maxy));
				float cost = 100f * DangerAt(candidate) + Vector3.Distance(candidate, goal);
				if (cost < bestCost)
				{
					bestCost = cost;
					best = candidate;
				}
			}
		}
		shipControls.transform.position = best;
	}

	/// <summary>
	/// Low in the field, under the nearest unit or boss ahead so the guns hit it, or in the middle
	/// when nothing is ahead. Bullets (registered with a velocity) are never aimed at.
	/// </summary>
	Vector3 Goal(Vector3 position) {
		float x = (shipControls.minx + shipControls.maxx) / 2;
		float nearest = float.MaxValue;
		// The boss is not registered as a danger, so it is looked up by its tag.
		GameObject boss = GameObject.FindGameObjectWithTag("Boss");
		if (boss != null && boss.transform.position.z > position.z)
		{
			nearest = boss.transform.position.z - position.z;
			x = boss.transform.position.x;
		}
		foreach (DangerObject danger in dangerObjects)
		{
			Vector3 at = danger.gameObject.transform.position;
			if (danger.velocity != Vector3.zero || at.z <= position.z || at.z - position.z >= nearest)
			{
				continue;
			}
			nearest = at.z - position.z;
			x = at.x;
		}
		return new Vector3(x, position.y, shipControls.miny + (shipControls.maxy - shipControls.miny) * 0.2f);
	}

	/// <summary>
	/// Sums how deep the point lies inside each danger's safe distance, now and where its velocity
	/// takes it over the look-ahead; y is ignored as the ship flies in the x/z plane.
	/// </summary>
	float DangerAt(Vector3 point) {
		float danger = 0;
		foreach (DangerObject d in dangerObjects)
		{
			Vector3 now = d.gameObject.transform.position;
			float safe = d.radius + shipRadius + safetyMargin;
			for (int i = 0; i <= lookAheadSteps; i++)
			{
				Vector3 predicted = now + d.velocity * (lookAhead * i / lookAheadSteps);
				float distance = new Vector3(point.x - predicted.x, 0, point.z - predicted.z).magnitude;
				if (distance < safe)
				{
					danger += (safe - distance) / safe;
				}
			}
		}
		return danger;
	}

	/// <summary>
	/// Fires whatever weapon is current every frame; the weapon's own reload sets the rate. The seed
	/// is built as the player's shots build it and advances only when a volley fires.
	/// </summary>
	void Shoot() {
		var seed = "A-" + shipControls.intSequence + "-";
		if (shipControls.currentWeaponry.ShootMain(shipControls.transform.position, seed, false, 0))
		{
			shipControls.intSequence++;
		}
	}
}
