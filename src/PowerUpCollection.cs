/*
 * Asset listing the powerup kinds that can drop when an object is destroyed. Only the
 * collision-handling instance rolls drops. Each destruction adds a random amount to a running
 * total per kind, kept on the attacker ship. Amounts above a random threshold turn into drops.
 * Each drop is spawned locally through the GameController's PowerupSpawner and sent to others as a
 * PowerupSpawned event.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "PowerUps/PowerUp Collection")]
public class PowerUpCollection : ScriptableObject
{
    public PowerUpData[] powerups;

    public void ObjectDestroyed(Vector3 objectPosition)
    {
        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if(gc.handleCollisions)
        {
            ShipControls attackerControls = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>();
            PowerupSpawner powerupSpawner = null;
            for (int i = 0; i < powerups.Length; i++)
            {
                // Picks a chance between min and max, then scales it by the ship's multiplier. For
                // example, min 0.2, max 0.5 and a roll of 0.5 give 0.35, and a multiplier of 2
                // gives 0.7.
                float allChances = Random.value * (powerups[i].maxChanceToDrop - powerups[i].minChanceToDrop) + powerups[i].minChanceToDrop;
                allChances *= attackerControls.powerupChanceMultiplier;
                if (attackerControls.powerupStates.ContainsKey(powerups[i].powerupType))
                {
                    attackerControls.powerupStates[powerups[i].powerupType] += allChances;
                }
                else
                {
                    attackerControls.powerupStates[powerups[i].powerupType] = allChances;
                }
                int dropCount = 0;
                // The threshold lies between 0.6 and 1, and each drop spends 1, up to maxDropCount
                // drops. For example, with a maxDropCount of 2, 2.3 against 0.8 drops twice and
                // carries 0.3 on to the next object.
                float random = Random.value * 0.4f + 0.6f;
                while (attackerControls.powerupStates[powerups[i].powerupType] > random && powerups[i].maxDropCount > dropCount)
                {
                    // The spawner is looked up only once a drop actually happens, and then reused.
                    if (powerupSpawner == null)
                    {
                        powerupSpawner = gc.GetComponent<PowerupSpawner>();
                    }
                    dropCount++;
                    attackerControls.powerupStates[powerups[i].powerupType]--;
                    string powerupId = "P-" + gc.attackerIntSeq;

                    PowerupSpawned ev = new PowerupSpawned();
                    ev.effectiveTime = gc.clock.GetNow();
                    ev.name = powerupId;
                    // Uses the destroyed object's x and z with the height of eventCore's ship.
                    ev.position = new Vector3(objectPosition.x, gc.eventCore.shipControls.gameObject.transform.position.y, objectPosition.z);
                    ev.powerupType = powerups[i].powerupType;

                    PowerupMovementController powerupMovement = powerupSpawner.SpawnPowerup(powerupId, ev.position, powerups[i].powerupType);

                    // The event carries signed speeds read from the spawned mover, so it includes
                    // both speed and direction.
                    ev.speedx = powerupMovement.speedX * powerupMovement.dirX;
                    ev.speedy = powerupMovement.speedY * powerupMovement.dirY;

                    gc.eventCore.SendEventToOthers(ev);
                }
            }
        }
    }
}
