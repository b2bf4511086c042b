/*
 * Powerup that adds shieldRepair to the attacker ship's shield, capped at its maximum. For
 * example, shield 150 of max 200 with the default 100 ends at 200.
 */
using UnityEngine;

public class ShieldRepairPowerAction : PowerupActivationController
{
    public float shieldRepair = 100;

    protected override void ActivatePowerup()
    {
        CollisionHandler attackerHandler = GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<CollisionHandler>();
        attackerHandler.shield += shieldRepair;
        if(attackerHandler.shield > attackerHandler.maxShield)
        {
            attackerHandler.shield = attackerHandler.maxShield;
        }
    }

    public override PowerupType GetPowerupType()
    {
        return PowerupType.ShieldRepair;
    }
}
