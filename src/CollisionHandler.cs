/*
 * Tracks the attacker ship's shield and reacts to whatever touches it. Physics contacts and
 * trigger contacts both go through OnTriggerEnter, which either applies damage from a DamageDealer
 * and sends a ShipHitEvent to the other peers through the GameController's event core, or
 * activates a powerup. Damage is applied by HandleCollisionQuick, which either blinks the shield
 * sprite (faded out by Update) or calls ShipLost. ShipLost hides the ship and reports the loss to
 * the end-game sequence; when resetPositionOnDeath is set it instead plays an explosion and calls
 * Reset to restore shield, position and visibility. Start must run first so that renderers holds
 * the child mesh renderers.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using MelneNix;

public class CollisionHandler : MonoBehaviour {
	/// <summary>
	/// Current shield. It can reach exactly zero and the ship survives, because only a negative
	/// value loses the ship.
	/// </summary>
	public float shield = 0.0f;
	public float maxShield = 0.0f;

	/// <summary>
	/// Start overwrites this with the child mesh renderers that were enabled at that moment.
	/// ShipLost hides them and Reset shows them again.
	/// </summary>
	public MeshRenderer[] renderers;
	/// <summary>
	/// ShipLost switches off the emission of each system listed here, and Reset switches it back
	/// on.
	/// </summary>
	public ParticleSystem[] particleSystems;

	public bool resetPositionOnDeath = false;

	public SpriteRenderer shieldSprite;
	public float blinkShieldDuration = 0.0f;
	/// <summary>
	/// Seconds left in the current blink. Update fades the sprite while this is positive.
	/// </summary>
	private float blinkShieldRemaining = 0.0f;
	public GameObject explosionPrefab;
	/// <summary>
	/// ShipLost sets this on a real loss and Reset clears it. While it is true, contacts are
	/// ignored and further ShipLost calls do nothing.
	/// </summary>
	public bool shipDestroyed = false;

	/// <summary>
	/// Restarts the fade from full opacity, even if a blink is already running.
	/// </summary>
	public void  BlinkShield() {
		shieldSprite.gameObject.SetActive(true);

		blinkShieldRemaining = blinkShieldDuration;
	}

	// Use this for initialization
	void Start () {
		// Overrides any inspector value, so a hit that empties the shield ends the game unless
		// this flag is set again after Start.
		resetPositionOnDeath = false;
		shield = maxShield;
		List<MeshRenderer> meshRenderers = new List<MeshRenderer>();
		
		// Find all our renderers and save references.
		MeshRenderer[] allRenderers = GetComponentsInChildren <MeshRenderer> ();
		foreach (MeshRenderer renderer in allRenderers) {
			// Only renderers that are enabled at start are kept, so parts hidden by design stay
			// hidden when Reset turns renderers back on.
			if (renderer.enabled) {
				meshRenderers.Add(renderer);
			}
		}
		renderers = meshRenderers.ToArray();
	}

	public void Reset() {
		shield = maxShield;
		// Moves the ship to a fixed point, not to the position it started from.
		transform.position = new Vector3(0.0f, 2.5f, -6f);

		foreach (MeshRenderer r in renderers) {
			r.enabled = true;
		}
		foreach (ParticleSystem p in particleSystems) {
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = true;
		}
		// Cleared last, so contacts are accepted again only once the ship is fully restored.
		shipDestroyed = false;
	}

	void OnCollisionEnter(Collision collision) {
		// A physics contact is handled exactly like a trigger contact with the same collider.
		OnTriggerEnter(collision.collider);
	}

	void OnTriggerEnter (Collider other) {
		if (shipDestroyed)
			return;

		// Looked up on every contact. The tagged object must exist and carry a GameController.
		GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
		if (gameController.handleCollisions) {
			DamageDealer damageDealer = other.GetComponentInParent<DamageDealer>();
			// A dealer with zero or negative damage, or no dealer at all, falls through to the
			// powerup check.
			if (damageDealer != null && damageDealer.damage > 0f) {
				HandleCollisionQuick(damageDealer);

				// Send to the rest of the network.
				ShipHitEvent shipHitEvent = new ShipHitEvent();
				// Damage has already been applied locally. The event carries the shared clock's
				// current time and the dealer's object name.
				shipHitEvent.effectiveTime = gameController.clock.GetNow();
				shipHitEvent.objectName = damageDealer.gameObject.name;
				gameController.eventCore.SendEventToOthers(shipHitEvent);
				
			} else {
				PowerupActivationController powerupActivationController = other.GetComponentInParent<PowerupActivationController>();
				if (powerupActivationController != null) {
					ActivatePowerup(powerupActivationController);
				}
			}

		} else {
			// Local test mode.			
		}
	}

	public void ActivatePowerup(PowerupActivationController powerupActivationController) {
		if (powerupActivationController == null) {
			Debug.Log("Asked to activate null powerup");
			return;
		}
		powerupActivationController.PowerupCollision();
	}

	private void HandleCollisionQuick(DamageDealer damageDealer) {
		if (damageDealer != null) {
			// Example: with maxShield 10, a hit of 10 leaves 0 and only blinks the shield; any
			// further positive hit drives it below zero and loses the ship.
			shield -= damageDealer.damage;
			// Every hit adds to the defender's damage tally, including the fatal one.
			GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().defenderScore.damageDone += damageDealer.damage;
			if (shield < 0) {
				// On a loss the damage dealer is left in place; only surviving hits remove it.
				ShipLost(true);
			} else {
				BlinkShield();
				// Find a VulnerableObject parent.
				VulnerableObject vulnerableObject = damageDealer.GetComponentInParent<VulnerableObject>();
				// A dealer inside a VulnerableObject is shut down through that object; a bare
				// dealer has its own game object destroyed.
				if (vulnerableObject != null) {
					// Proper shutdown procedure.
					vulnerableObject.ObjectDestroyed();
				} else {
					Destroy(damageDealer.gameObject); //Delete projectile			
				}
			}
		}
	}

	public void HandleCollision(GameObject other) {
		// Looks only on the object itself, not its parents. With no DamageDealer,
		// HandleCollisionQuick does nothing.
		DamageDealer damageDealer = other.GetComponent<DamageDealer>();
		HandleCollisionQuick(damageDealer);
	}

	// Update is called once per frame
	void Update () {
		if (blinkShieldRemaining > 0.0f) {
			// Alpha is the fraction of the blink that remains. For example, 0.25 s left of a 0.5 s
			// blink gives alpha 0.5.
			shieldSprite.color = new Color(1, 1, 1, blinkShieldRemaining / blinkShieldDuration);
			blinkShieldRemaining -= Time.deltaTime;
			if (blinkShieldRemaining <= 0.0f) {
				shieldSprite.gameObject.SetActive(false);
			}
		}
	}

	public void ShipLost(bool configureReport) {
		// This branch explodes and resets without setting shipDestroyed or touching the end-game
		// state, so the ship can be lost again.
		if (resetPositionOnDeath) {
			AudioController resetAudioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
			resetAudioController.PlaySound(AudioController.SoundType.AirplaneDown, transform.position);

			// Create an explosion.
			GameObject cabinBlast = Instantiate(explosionPrefab, null) as GameObject;
			cabinBlast.transform.position = transform.position;
			Destroy(cabinBlast, 5.0f);

			Reset();
			return;
		}
		// Stops the same loss from being reported twice.
		if (shipDestroyed)
			return;
		shipDestroyed = true;

		// Let's let our end-game sequence know what happened.
		EndGameSequence endGameSequence = GameObject.FindGameObjectWithTag("GameController").GetComponent<EndGameSequence>();		
		endGameSequence.state = EndGameSequence.State.AttackerLost;

		// Stop the music.
		AudioController audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		audioController.SwitchMusic(AudioController.MusicType.None, true);
		audioController.PlaySound(AudioController.SoundType.AirplaneDown, transform.position);

		// Create an explosion.
		GameObject explosion = Instantiate(explosionPrefab);
		explosion.transform.position = transform.position;
		Destroy(explosion, 5.0f);

		// The ship stays where it is but becomes invisible and stops emitting particles.
		foreach (MeshRenderer r in renderers) {
			r.enabled = false;
		}
		foreach (ParticleSystem p in particleSystems) {
			ParticleSystem.EmissionModule em = p.emission;
			em.enabled = false;
		}

		// No defender, only attacker.
		if (configureReport) {			
			GameController gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
			EndGameReportController endGameReportController = gameController.endGameReportController;
			// The final round reports as round two.
			endGameReportController.ConfigureReport(gameController.networkController.finalRound ? EndGameReportController.EndingType.RoundTwoNormal : EndGameReportController.EndingType.RoundOneNormal, string.Empty);
		}
	}

}
