/*
 * Base class for collectable powerups: subclasses supply the effect and their type. A collision is
 * handled at most once. On the collision-handling instance, it is sent to others as
 * PowerUpCollected and then collected locally. Collecting applies the effect and destroys the
 * powerup object.
 */
using UnityEngine;

public abstract class PowerupActivationController : MonoBehaviour
{
    public enum PowerupType
    {
        UNKNOWN = 0,
        MainWeaponSpreadUpgrade = 1,
        MainWeaponPowerUpgrade = 2,
        ImmediateCooldown = 3,
        ShieldRepair = 4,
        ShieldIncrease = 5
    };

    private bool usedUp = false;

    public void PowerupCollected()
    {
        usedUp = true;
        ActivatePowerup();
        Destroy(gameObject);
    }

    public void PowerupCollision()
    {
        if(usedUp)
        {
            return;
        }
        // usedUp is set even when collisions are not handled here, so later collisions with this
        // object are ignored.
        usedUp = true;
        GameController gc = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        if(gc.handleCollisions)
        {
            PowerUpCollected ev = new PowerUpCollected();
            ev.powerupGameobjectName = gameObject.name;
            ev.effectiveTime = gc.clock.GetNow();
            gc.eventCore.SendEventToOthers(ev);
            PowerupCollected();
        }
    }

    protected abstract void ActivatePowerup();

    public abstract PowerupType GetPowerupType();
}
