using UnityEngine;

/// <summary>
/// Hit points of a defender unit or boss. Only the side handling collisions decides that a unit is
/// destroyed; the other side lowers hp from the relayed hits and is told of the kill by a
/// UnitDestroyed event.
/// </summary>
public class VulnerableObject : MonoBehaviour {

	public DefenceScriptableObject objectProps;
	public float hp;
	public bool destroyed;
	// While set, every hit is ignored; bosses hold it until they reach the fight.
	public bool temporaryInvulnerability;
	public float baseLaserDamage = 1.0f;

	// Set by the deploy scripts and controllers. actionOnDestroyed runs after the unit's own
	// cleanup, actionOnReachedBarrier before BarrierReachedScript destroys the object.
	public System.Action actionOnDestroyed;
	public System.Action actionOnReachedBarrier;

	private GameController gameController;
	private BeamController beamController;

	private GameController Controller {
		get {
			if (gameController == null) {
				gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
			}
			return gameController;
		}
	}

	void Start () {
		Setup();
	}

	/// <summary>
	/// Runs once objectProps is set (the deploy scripts set it right after Instantiate, before
	/// Start). The unit is counted as deployed for the end report and shown to the ship's beam.
	/// </summary>
	public void Setup() {
		hp = objectProps.hp;
		destroyed = false;

		GameController.DefenderScore score = Controller.defenderScore;
		if (objectProps.unitType != GameController.DeployableUnitType.Unknown) {
			if (score.deployed.ContainsKey(objectProps.unitType)) {
				score.deployed[objectProps.unitType]++;
			} else {
				score.deployed[objectProps.unitType] = 1;
			}
			score.deploySprites[objectProps.unitType] = objectProps.buttonSprite;
			score.scoreDeployed += objectProps.score;
		}

		GameObject ship = GameObject.FindGameObjectWithTag("AttackerShip");
		if (ship != null) {
			beamController = ship.GetComponent<BeamController>();
			if (beamController != null) {
				beamController.AddTrackedEnemy(gameObject);
			}
		}
	}

	public virtual void TakeDamage(float damage) {
		if (destroyed || temporaryInvulnerability) {
			return;
		}
		hp -= damage;
		if (hp <= 0 && Controller.handleCollisions) {
			ObjectDestroyed();
		}
	}

	/// <summary>
	/// Called by the laser gun every frame it touches this object, so the power is scaled by
	/// deltaTime to give damage per second.
	/// </summary>
	public virtual void LaserHit(float beamPower) {
		TakeLaserDamage(beamPower * baseLaserDamage * Time.deltaTime);
	}

	/// <summary>
	/// Laser damage is worked out only on the side handling collisions and sent to the other side,
	/// which applies it through TakeDamage. Elsewhere the beam is only drawn.
	/// </summary>
	public void TakeLaserDamage(float damage) {
		if (destroyed || temporaryInvulnerability || !Controller.handleCollisions) {
			return;
		}
		LaserDamageApplied evt = new LaserDamageApplied();
		evt.effectiveTime = Controller.clock.GetNow();
		evt.objectName = gameObject.name;
		evt.damage = damage;
		Controller.eventCore.SendEventToOthers(evt);
		TakeDamage(damage);
	}

	/// <summary>
	/// Scores the kill, blows the unit up and removes it after objectProps.vanishDuration. A second
	/// call (a ram and the relayed UnitDestroyed) does nothing.
	/// </summary>
	public virtual void ObjectDestroyed() {
		if (destroyed) {
			return;
		}
		destroyed = true;
		hp = 0;

		GameController.AttackerScore score = Controller.attackerScore;
		score.score += objectProps.score;
		if (objectProps.unitType != GameController.DeployableUnitType.Unknown) {
			if (score.kills.ContainsKey(objectProps.unitType)) {
				score.kills[objectProps.unitType]++;
			} else {
				score.kills[objectProps.unitType] = 1;
			}
			score.killSprites[objectProps.unitType] = objectProps.buttonSprite;
		}

		if (objectProps.onDestroyExplosionPrefab != null) {
			GameObject explosion = Instantiate(objectProps.onDestroyExplosionPrefab);
			explosion.transform.position = transform.position;
			explosion.transform.localScale = Vector3.one * objectProps.explosionScale;
			if (objectProps.explosionDuration > 0) {
				Destroy(explosion, objectProps.explosionDuration);
			}
		}
		Controller.audioController.PlaySound(objectProps.onDestroySound, transform.position);

		// Drops are rolled only on the side handling collisions (PowerUpCollection checks it).
		if (objectProps.dropablePowerups != null) {
			objectProps.dropablePowerups.ObjectDestroyed(transform.position);
		}

		if (Controller.handleCollisions) {
			UnitDestroyed evt = new UnitDestroyed();
			evt.effectiveTime = Controller.clock.GetNow();
			evt.objectName = gameObject.name;
			Controller.eventCore.SendEventToOthers(evt);
		}

		StopTracking();
		Destroy(gameObject, objectProps.vanishDuration);

		if (actionOnDestroyed != null) {
			actionOnDestroyed();
		}
	}

	/// <summary>
	/// BarrierReachedScript counts the survivor and destroys the object itself.
	/// </summary>
	public void ReachedBarrier() {
		if (actionOnReachedBarrier != null) {
			actionOnReachedBarrier();
		}
	}

	void OnDestroy () {
		StopTracking();
	}

	private void StopTracking() {
		if (beamController != null) {
			beamController.RemoveTrackedEnemy(gameObject);
			beamController = null;
		}
	}
}
