/*
 * Moves a heavy cruiser formation through an approach, a combat phase and a retreat. Update runs
 * UpdateDeploy until counter drops below zero. After that it runs UpdateShooting and
 * UpdateMovement each frame, plus PerformAI when this instance plays the attacker's side in single
 * player; otherwise MoveTo and Shoot are called from outside. CruiserDestroyed leads to Retreat,
 * after which only UpdateRetreat runs until a barrier trigger reports the unit out of play.
 * counter serves both approach and retreat, and originalPosition is the start of whichever
 * interpolation is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HeavyCruiserFormationController : MonoBehaviour {

	public HeavyCruiserFormationDeployData deployData;
	public Transform escortAnchor;
	public Transform heavyCruiser;
	public Transform[] escort;
	public int planesLeft;

	private bool deployed;
	private bool retreating;
	private GameController gameController;
	private float counter;
	private Vector3 originalPosition;
	private HeavyCruiserController heavyCruiserController;
	private ShipControls theShip;
	private float movementTime;
	private float totalMoveTime;
	private bool moving;
	private Vector3 targetMovePosition;
	private bool shooting;
	private bool discharging;
	private float reloadTimeRemaining;
	public float shootingCounter;
	private bool shootWhenReady;
	private bool doneRetreating;

	public bool isRetreating {
		get {
			return retreating;
		}
	}

	public bool isDeployed {
		get {
			return deployed;
		}
	}

	public bool isMoving {
		get {
			return moving;
		}
	}

	void Start () {
		planesLeft = 0;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		heavyCruiserController = GetComponentInChildren<HeavyCruiserController>();
		theShip = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>();
	}

	// Update is called once per frame
	void Update () {
		if (!retreating) {
			// The escort ring spins only until the retreat starts.
			escortAnchor.Rotate(0, deployData.escortRotationSpeed * Time.deltaTime, 0);
		}
		if (deployed || retreating) {
			if (retreating) {
				UpdateRetreat();
			} else {
				// Local AI only drives the formation in single player when the player is the attacker.
				if (gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker) {
					PerformAI();
				}
				UpdateShooting();
				UpdateMovement();
			}
		} else {
			UpdateDeploy();
		}
	}

	private void UpdateDeploy() {
		counter -= Time.deltaTime;
		// Lerp clamps the fraction to 0..1, so a counter above deployTime holds the formation at
		// the start. Example: deployTime 4 with a counter starting at 5.7 keeps it still for 1.7 s
		// and then moves it over 4 s.
		transform.position = Vector3.Lerp(originalPosition, deployData.deployedPosition, (deployData.deployTime - counter) / deployData.deployTime);
		if (counter < 0) {
			this.deployed = true;
			originalPosition = transform.position;
		}
	}

	private void UpdateRetreat() {
		counter -= Time.deltaTime;
		// Only z moves toward retreatPosition.z. Once retreatTime has passed, the clamped fraction
		// holds the formation at that z.
		transform.position = Vector3.Lerp(originalPosition, new Vector3(originalPosition.x, originalPosition.y, deployData.retreatPosition.z), (deployData.retreatTime - counter) / deployData.retreatTime);
	}

	/// <summary>
	/// A positive delta shortens the approach by time already elapsed; a negative one delays it
	/// while the Lerp stays clamped at startPosition.
	/// </summary>
	public void StartAction(float delta) {
		this.deployed = false;
		counter = deployData.deployTime - delta;
		originalPosition = deployData.startPosition;
	}

	public void CruiserDestroyed() {
		// UpdateShooting stops running once retreating, so the beam and bloom are switched off
		// here.
		heavyCruiserController.BeamOff();
		heavyCruiserController.BloomOff();
		Retreat();
	}

	public void EscortDestroyed() {
		planesLeft--;
	}

	public void Retreat() {
		retreating = true;
		counter = deployData.retreatTime;
		originalPosition = transform.position;
		// Destroyed escorts compare equal to null under Unity's object equality and are skipped.
		// The rest move straight at 1.5 times formationMoveSpeed with the sign reversed.
		foreach (Transform t in escort) {
			if (t != null) {
				t.gameObject.AddComponent<MoveStraightOnRetreat>().speed = deployData.formationMoveSpeed * -1.5f;
			}
		}
	}

	/// <summary>
	/// Turns the transform back to a y angle of 0 at 120 degrees per second. Above 180 it turns up
	/// through 360, otherwise down, and it snaps to identity at the end unless the target was
	/// destroyed.
	/// </summary>
	private IEnumerator TurnToRetreat(Transform target) {
		if (target.rotation.eulerAngles.y > 180.0f) {
			while (target != null && (target.rotation.eulerAngles.y > 1.0f && target.rotation.eulerAngles.y < 359.0f)) {
				target.Rotate(new Vector3(0, Time.deltaTime * 120.0f, 0));
				yield return null;
			}
		} else {
			while (target != null && (target.rotation.eulerAngles.y > 1.0f && target.rotation.eulerAngles.y < 359.0f)) {
				target.Rotate(new Vector3(0, -Time.deltaTime * 120.0f, 0));
				yield return null;
			}
		}
		if (target != null) {
			target.rotation = Quaternion.identity;
		}
	}

	private void UpdateMovement() {
		if (moving && !discharging) {
			movementTime -= Time.deltaTime;
			// Lerping from the target back toward the origin by movementTime / totalMoveTime
			// reaches the target as movementTime runs out. Example: distance 6 at speed 2 gives 3
			// s, and after 1.5 s the formation is halfway. Movement pauses while discharging.
			transform.position = Vector3.Lerp(targetMovePosition, originalPosition, movementTime / totalMoveTime);
			if (movementTime < 0) {
				moving = false;
			}
		}
	}

	public void MoveTo(Vector3 position, float delta) {
		if (deployed) {
			// Before deployment finishes, UpdateDeploy owns originalPosition, so it is left alone
			// here.
			originalPosition = transform.position;
		}
		targetMovePosition = position;
		totalMoveTime = Vector3.Distance(position, transform.position) / deployData.formationMoveSpeed;
		movementTime = totalMoveTime - delta;
		moving = true;
	}

	public bool isShooting {
		get {
			return shooting;
		}
	}

	/// <summary>
	/// While shooting, this is the remaining warm-up and discharge plus a full reload; otherwise it
	/// is the remaining reload.
	/// </summary>
	public float timeUntilReadyToShoot {
		get {
			if (shooting) {
				return shootingCounter + deployData.reloadTime;
			} else {
				return shootingCounter;
			}
		}
	}

	private void UpdateShooting() {
		// A requested shot starts only once the reload countdown is at or below zero; the counter
		// then covers warm-up plus discharge.
		if (shootWhenReady && shootingCounter <= 0 && heavyCruiserController.gameObject != null) {
			this.shooting = true;
			this.shootingCounter = deployData.warmUpTime + deployData.dischargeTime;
			heavyCruiserController.BloomOn();
		}
		if (shooting && heavyCruiserController.gameObject != null) {
			shootingCounter -= Time.deltaTime;
			shootWhenReady = false;
			// The beam turns on when the counter enters the last dischargeTime seconds.
			if (!discharging && shootingCounter < deployData.dischargeTime) {
				discharging = true;
				heavyCruiserController.BeamOn();
			}
			if (shootingCounter > deployData.dischargeTime) {
				// The bloom grows from 0 to 1 during warm-up. Example: warmUpTime 2 and
				// dischargeTime 1 give 0 at a counter of 3, 0.5 at 2 and 1 at 1.
				float scale = Mathf.Clamp(1.0f - ((shootingCounter - deployData.dischargeTime)   / (deployData.warmUpTime)), 0.0f, 1.0f);
				heavyCruiserController.bloomGraphic.transform.localScale = new Vector3(scale, scale, scale);
			}
			if (shootingCounter < 0) { // BOOM, STOP SHOOTING
				heavyCruiserController.BeamOff();
				this.shooting = false;
				discharging = false;
				shootingCounter = deployData.reloadTime;
			}
		} else {
			if (shootingCounter > 0) {
				// For the first warmUpTime seconds of the reload the bloom shrinks back to 0, then
				// it is switched off. Example: reloadTime 5 and warmUpTime 2 give 0.5 at a counter
				// of 4.
				if (deployData.reloadTime - shootingCounter < deployData.warmUpTime) {
					float scale = Mathf.Clamp(1.0f - ((deployData.reloadTime - shootingCounter)   / (deployData.warmUpTime)), 0.0f, 1.0f);
					heavyCruiserController.bloomGraphic.transform.localScale = new Vector3(scale, scale, scale);
				} else {
					heavyCruiserController.BloomOff();
				}
				shootingCounter -= Time.deltaTime;
			}
		}
	}

	public void Shoot() {
		shootWhenReady = true;
	}

	private void PerformAI() {
		// When idle, it wanders to x in minx..maxx and z in miny..maxy.
		if (!moving && !shooting) {
			MoveTo(new Vector3(Random.Range(deployData.minx, deployData.maxx), transform.position.y, Random.Range(deployData.miny, deployData.maxy)), 0);
		}

		if (!shooting) {
			// With the reload done, it heads for the attacker ship's x at z maxy, replacing any
			// wander target picked above. It always requests a shot, so it fires as soon as it
			// can.
			if (shootingCounter <= 0) {
				MoveTo(new Vector3(theShip.gameObject.transform.position.x, transform.position.y, deployData.maxy), 0);
			}
			Shoot();
		}
		if (shooting && !moving) {
			MoveTo(new Vector3(theShip.gameObject.transform.position.x, transform.position.y, deployData.maxy), 0);
		}
	}

	private void OnTriggerEnter(Collider other) {
		// doneRetreating ensures the unit is reported out of play only once, even if more barriers
		// are touched.
		if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") 
			&& !doneRetreating
			&& other.gameObject.GetComponent<BarrierReachedScript>() != null ) {
			FormationOutOfPlay();
		}
	}

	private void FormationOutOfPlay() {
		doneRetreating = true;
		GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.HeavyCruiser);
		Destroy(this.gameObject);
	}
}
