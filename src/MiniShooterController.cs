/*
 * Runs one mini shooter plane. Update counts deployDelay down and then sends the plane toward -z
 * at movementSpeed. Once the plane is below z 8 and this instance handles collisions,
 * UpdateShooting fires at random gaps of 1 s to maxShootDelay. A shot is a request: RequestShoot
 * sends a MiniShootersFireCommand, and Shoot, run when the command is handled, creates a
 * three-bullet spread.
 */
using UnityEngine;

public class MiniShooterController : MonoBehaviour {

	public float deployDelay;
	public bool deployed;
	public MiniShooterDeployData deployData;
	public float timeToShoot;
	private Transform _defenderObjects;
	private GameController gameController;
	private bool shootingActive = true;
	private int sequence;

	/// <summary>
	/// Looked up on first use and cached.
	/// </summary>
	private Transform defenderObjects {
		get {
			if (_defenderObjects == null) {
				_defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
			}
			return _defenderObjects;
		}
	}

	// Use this for initialization
	void Start () {
		deployed = false;
		gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}
	
	// Update is called once per frame
	void Update () {
		if (!deployed && deployDelay <= 0) {
			deployed = true;
			timeToShoot = Random.Range(1.0f, deployData.maxShootDelay);
			// deployDelay has passed zero, so it is negative here. The plane is advanced along its
			// path by the distance it would have flown in that overshoot. Example: movementSpeed 6
			// and deployDelay -0.05 lower z by 0.3.
			transform.position += Vector3.forward * deployData.movementSpeed * deployDelay;
			GetComponent<Rigidbody>().velocity = Vector3.forward * -deployData.movementSpeed;
		} else if (!deployed) {
			deployDelay -= Time.deltaTime;
		}
		if (transform.position.z < 8 && gameController.handleCollisions) {
			UpdateShooting();
		}
	}

	private void UpdateShooting() {
		if (!shootingActive) {
			return;
		}
		if (timeToShoot < 0.0f) {
			RequestShoot();
			timeToShoot = Random.Range(1.0f, deployData.maxShootDelay);
		} else {
			timeToShoot -= Time.deltaTime;
		}
	}

	private void RequestShoot() {
		MiniShootersFireCommand command = new MiniShootersFireCommand();
		command.launcherName = gameObject.name;
		command.effectiveTime = gameController.clock.GetNow();
		// Sequence rises after each send, so each request gets a distinct seed; Shoot appends a, b
		// or c.
		command.seed = name + "-bullet-" + sequence;
		command.position = transform.position;
		// Sending also queues the command on this side; Shoot, run when it is handled, spawns the bullets.
		gameController.eventCore.SendEventToOthers(command);
		sequence++;
	}

	public void Shoot(Vector3 position, string seed) {
		GameObject bullet = Instantiate(deployData.airplaneData.bulletData.prefab, defenderObjects);
		bullet.transform.position = position;
		bullet.name = seed + "b";
		// Turned 180 degrees to face -z, the way it travels.
		bullet.transform.Rotate(new Vector3(0, 180.0f, 0));
		bullet.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, -deployData.airplaneData.bulletData.speed);
		GameObject leftBullet = Instantiate(deployData.airplaneData.bulletData.prefab, defenderObjects);
		leftBullet.transform.position = position;
		leftBullet.name = seed + "a";
		// Side bullets drift sideways at one sixth of bullet speed. Example: speed 12 gives an x
		// velocity of 2 to each side, and LookAt points each bullet along its velocity.
		leftBullet.GetComponent<Rigidbody>().velocity = new Vector3(-deployData.airplaneData.bulletData.speed/6.0f, 0, -deployData.airplaneData.bulletData.speed);
		leftBullet.transform.LookAt(leftBullet.transform.position + leftBullet.GetComponent<Rigidbody>().velocity, Vector3.up);
		
		GameObject rightBullet = Instantiate(deployData.airplaneData.bulletData.prefab, defenderObjects);
		rightBullet.transform.position = position;
		rightBullet.name = seed + "c";
		rightBullet.GetComponent<Rigidbody>().velocity = new Vector3(deployData.airplaneData.bulletData.speed/6.0f, 0, -deployData.airplaneData.bulletData.speed);
		rightBullet.transform.LookAt(rightBullet.transform.position + rightBullet.GetComponent<Rigidbody>().velocity, Vector3.up);
		GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>().PlayCustomSound(deployData.airplaneData.bulletData.shootClip, Camera.main.transform.position, null); 
	}

	public void StopShooting() {
		// Set on destruction; UpdateShooting returns early from then on.
		this.shootingActive = false;
	}
}
