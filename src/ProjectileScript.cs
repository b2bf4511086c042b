/*
 * Drives the visuals and sounds of a projectile. Start spawns a flight effect parented to the
 * projectile and a short-lived muzzle flash, and sends their audio through the scene's
 * AudioController. HandleProjectileCollided, called from OnTriggerEnter or from outside, runs
 * Start first if needed and filters out hits that do not count. For a hit that counts, it spawns
 * an impact effect, stops the flight sound and schedules the effects for removal. hasCollided
 * limits the impact to one, and OnTriggerEnter destroys the projectile only after a counted hit.
 */
using UnityEngine;

public class ProjectileScript : MonoBehaviour {
	/// <summary>
	/// The three particle fields start as prefabs; once used, each is replaced by its spawned
	/// instance.
	/// </summary>
	public GameObject impactParticle;
	public GameObject projectileParticle;
	public GameObject muzzleParticle;
	public GameObject[] trailParticles;

	/// <summary>
	/// Zero keeps each prefab's own scale. Any other value is applied as a uniform scale to every
	/// spawned effect.
	/// </summary>
	public float scale;
	[HideInInspector] public Vector3 impactNormal; //Used to rotate impactparticle.
	public bool canCollideWithOuterFrame = true;
	private bool hasCollided = false;
	private bool inited = false;

	/// <summary>
	/// Plays the clip at the camera position. A looping sound is tied to the source's game object,
	/// so StopSound on that object can end it. The original AudioSource is removed whether or not
	/// an AudioController was found.
	/// </summary>
	void PlaySoundMyWay(AudioSource audioSource, bool loop) {
		if (audioSource == null) {
			return;
		}
		
		GameObject AudioController = GameObject.FindGameObjectWithTag("AudioController");
		
		if (AudioController != null) {
			// Disable 3rd-person audio because we don't want to hear ourselves.
			AudioController.GetComponent<AudioController>().PlayCustomSound(audioSource.clip, Camera.main.transform.position,
			                                                                loop ? audioSource.gameObject : null);
		}
		
		// Whatever we do, destroy the original audio source.
		Destroy(audioSource);
	}

	void DisableProjectileSound(AudioSource audioSource) {
		if (audioSource == null) {
			return;
		}
		
		Destroy(audioSource);
	}

	void AdjustVolumeAndPosition(AudioSource audioSource) {
		if (audioSource == null) {
			return;
		}
		
		GameObject AudioController = GameObject.FindGameObjectWithTag("AudioController");
		
		if (AudioController != null) {
			AudioController.GetComponent<AudioController>().AdjustFXVolume(audioSource);
		}
	}

	void StopSound(GameObject emitter) {
		GameObject AudioController = GameObject.FindGameObjectWithTag("AudioController");
		
		if (AudioController != null) {
			AudioController.GetComponent<AudioController>().StopSound(emitter);
		}
	}

	void Start () {
		// Start may already have run through HandleProjectileCollided.
		if (inited) {
			return;
		}
		projectileParticle = Instantiate (projectileParticle, transform.position, transform.rotation) as GameObject;
		projectileParticle.name = gameObject.name + "-projectileParticle";
		if (scale != 0f) {
			projectileParticle.transform.localScale = new Vector3(scale, scale, scale);
		}

		PlaySoundMyWay(projectileParticle.GetComponent<AudioSource>(), true);

		// Parented after the sound has been handed over, so the flight effect follows the
		// projectile.
		projectileParticle.transform.parent = transform;
		
		if (muzzleParticle) {
			muzzleParticle = Instantiate(muzzleParticle, transform.position, transform.rotation) as GameObject;
			muzzleParticle.name = gameObject.name + "-muzzleParticle";
			if (scale != 0f) {
				muzzleParticle.transform.localScale = new Vector3(scale, scale, scale);
			}

			PlaySoundMyWay(muzzleParticle.GetComponent<AudioSource>(), false);

			if (scale != 0f) {
				muzzleParticle.transform.localScale = new Vector3 (scale, scale, scale);
			}
			// Turned half a turn about X, so the flash faces back along the firing direction.
			muzzleParticle.transform.rotation = transform.rotation * Quaternion.Euler(180, 0, 0);
			Destroy (muzzleParticle, 1.5f);
		}
		inited = true;
	}

	public void HandleProjectileCollided(GameObject hit) {
		if (!inited) {
			Start();
		}

		if (hasCollided) {
			return;
		}

		// When outer-frame hits are not allowed, such a hit only silences the flight sound and
		// does not count as a hit.
		if (!canCollideWithOuterFrame &&
		    hit.gameObject.layer == LayerMask.NameToLayer("OuterFrame")) {
			StopSound(projectileParticle);
			return;
		}

		// Only a hit on the outer frame, on anything under a root tagged AttackerShip, or on
		// anything with a VulnerableObject parent counts.
		if (hit.gameObject.layer != LayerMask.NameToLayer("OuterFrame") &&
		    hit.gameObject.transform.root.gameObject.tag != "AttackerShip" &&
		    hit.GetComponentInParent<VulnerableObject>() == null) {
			return;
		}


		// Set before spawning, so any repeat call returns early.
		hasCollided = true;
		//rotate the impact particle according to the normal
		impactParticle = Instantiate(impactParticle, transform.position, Quaternion.FromToRotation(Vector3.up, impactNormal)) as GameObject;
		impactParticle.name = gameObject.name + "-impactParticle";
		if (scale != 0f) {
			impactParticle.transform.localScale = new Vector3(scale, scale, scale);
		}

		PlaySoundMyWay(impactParticle.GetComponent<AudioSource>(), false);
		StopSound(projectileParticle);

		// The effects are left to finish before removal: 3 s for the flight effect and 5 s for the
		// impact.
		Destroy(projectileParticle, 3);
		Destroy(impactParticle, 5);
	}

	/// <summary>
	/// Returns true only when the object tagged GameController has no GameController component;
	/// OnTriggerEnter acts on a hit only then.
	/// </summary>
	bool HandleCollisions() {
		GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		if (gameController == null) {
			return true;
		}
		return false;
		
	}
	
	void OnTriggerEnter (Collider hit) {	
		if (!hasCollided && HandleCollisions()) {
			HandleProjectileCollided(hit.gameObject);
			// A hit that HandleProjectileCollided ignores leaves the projectile flying.
			if (hasCollided) {
				Destroy(gameObject);
			}
		}
	}
}
