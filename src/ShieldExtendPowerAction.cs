/*
 * Powerup that raises both the current and maximum shield of the ship tagged AttackerShip by
 * shieldExtension, which also lifts the cap that later repairs respect.
 */
using UnityEngine;

public class ShieldExtendPowerAction : PowerupActivationController
{
    public float shieldExtension = 100;

    protected override void ActivatePowerup()
    {
        CollisionHandler attackerHandler = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<CollisionHandler>();
        attackerHandler.shield += shieldExtension;
        attackerHandler.maxShield += shieldExtension;
    }

    public override PowerupType GetPowerupType()
    {
        return PowerupType.ShieldIncrease;
    }
}
