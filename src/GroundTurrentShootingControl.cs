using UnityEngine;

public class GroundTurrentShootingControl : MonoBehaviour {

	public GroundTurretDeployData turretData; // Use to store the stats for this turret. Will set itself in the editor, based on what's on the prefab, after you press play, but must be done manually if the  turret isn't on the prefab at runtime
	public float timeToShoot;		// Keeps track of when the turret can shoot next.
	public GameObject turretObject; // Represents the object that rotates on this turrent, but not the differences often used in the base. Must be manually set.

	private GameController gameController; // Stores game controller data.
	private GameObject attacker; // Keeps track of where the attacker is.
	private VulnerableObject hpData;
	public bool active;

	// Sets stats and initializes these values before anything else.
	void Start () {
		// The first shot comes after half the normal interval, so a freshly activated turret fires
		// sooner than its steady rate.
		timeToShoot = turretData.shootingFrequency / 2;
		active = false;
		attacker = GameObject.FindGameObjectWithTag ("AttackerShip");
		hpData = GetComponent<VulnerableObject> ();
		gameController = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
	}

	// Allows the turret to shoot the player (not part of start because it must be called by name, this occurs competely in a different script).
	public void Activate() {
		active = true;
	}

	// Turret rotates around and shoots back at the player periodically. Uses Unity's timer methods.
	void Update () {
		// Do nothing if the turret hasn't been activated yet, has been destroyed or has no ship to aim at.
		if (!active || hpData.destroyed || attacker == null)
			return;

		// Only the turret head turns to face the ship; the base stays put.
		turretObject.transform.LookAt (attacker.transform);
		timeToShoot -= Time.deltaTime;
		// Only the peer that handles collisions decides when to fire, and then tells the others so
		// every side spawns the same named bullet.
		if (timeToShoot < 0 && gameController.handleCollisions) {
            // The bullet name is built from the attacker sequence counter, so the same seed is
            // used locally and in the event sent to others.
            string bulletSeed = "DP-" + gameController.attackerIntSeq + "-"; // This is purposely weird, because local prefab names can be anything but currently mimick the netface name seed structure.
            Shoot(new BulletSpawnData(bulletSeed, 0));

            FireDefenderWeapon fireWeapon = new FireDefenderWeapon();
            {
                fireWeapon.effectiveTime = gameController.clock.GetNow();
                fireWeapon.unitName = gameObject.name;
                fireWeapon.bulletSeed = bulletSeed;
            }
            gameController.eventCore.SendEventToOthers(fireWeapon);

            // The sound is played at the camera so it is always heard at full volume.
            gameController.audioController.PlaySound(AudioController.SoundType.GroundTurretShot, Camera.main.transform.position);
        }
	}

	public void Shoot(BulletSpawnData data) {
		// Resets the timer even when called from a remote event, keeping every copy of the turret
		// on the same firing rhythm.
		timeToShoot = turretData.shootingFrequency;

        // With no attacker found there is nothing to aim at, but the timer has already been reset.
        if (attacker == null)
            return;

		// Create our bullet prefab, read it's script, apply non-numeric values, name it, tag it.
		Vector3 bulletPosition = new Vector3(turretObject.transform.position.x, attacker.transform.position.y, turretObject.transform.position.z) - (new Vector3(0.0f, 0.0f, gameController.worldMover.speed * data.delta));
		Vector3 directionAtPlayer = ((attacker.transform.position) - bulletPosition).normalized;
		Vector3 velocity = directionAtPlayer * turretData.bulletSpeed;
		GameObject bullet = Instantiate (turretData.bulletData.prefab) as GameObject;
        bullet.name = data.seed;
		Rigidbody bulletBody = bullet.GetComponent<Rigidbody>();
		bulletBody.velocity = velocity;
		bullet.GetComponent<DamageDealer> ().objectProps = turretData.bulletData;
		bullet.transform.parent = GameObject.FindGameObjectWithTag ("DefenderObjects").transform;
		bullet.transform.position = bulletPosition;
		// Faces the bullet along its travel direction, measured from the bullet's own position.
		bullet.transform.LookAt (bullet.transform.position + velocity, Vector3.up);

        if(gameController.singlePlayer && gameController.attackerAIactive)
        {
            // Registers the bullet as a hazard for the attacker AI, passing its velocity so the AI
            // can predict its path.
            GameObject.FindGameObjectWithTag("AI").GetComponent<AttackerAI>().AddDangerObject(bullet, 0.3f, velocity);
        }
	}
}
