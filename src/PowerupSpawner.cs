/*
 * Spawns a powerup by cloning the first prefab in availablePowerups whose type matches the
 * request, and returns its movement controller, or null when no prefab matches. The clone is named
 * as requested, parented under the object tagged DefenderObjects and placed at the given position.
 */
using UnityEngine;

public class PowerupSpawner : MonoBehaviour
{
	public PowerupActivationController[] availablePowerups;

	public PowerupMovementController SpawnPowerup(string name, Vector3 position, PowerupActivationController.PowerupType powerupType)
	{
		foreach (var powerup in availablePowerups) {
			if (powerupType == powerup.GetPowerupType ()) {
				GameObject powerupObject = Instantiate (powerup.gameObject);
				powerupObject.name = name;
				powerupObject.transform.SetParent (GameObject.FindGameObjectWithTag ("DefenderObjects").transform);
				powerupObject.transform.position = position;
				PowerupMovementController pwrupController = powerupObject.GetComponent<PowerupMovementController> ();
				// The integer overload of Random.Range excludes its upper bound, so each speed is
				// a whole number from 1 to 4. Each direction is then set to -1 or 1 with equal
				// chance.
				pwrupController.speedX = Random.Range (1, 5);
				pwrupController.speedY = Random.Range (1, 5);
				if (Random.value < 0.5f) {
					pwrupController.dirX = -1;
				} else {
					pwrupController.dirX = 1;
				}
				if (Random.value < 0.5f) {
					pwrupController.dirY = -1;
				} else {
					pwrupController.dirY = 1;
				}

				return pwrupController;
			}
		}
		return null;
	}
}
