/*
 * Powerup that cools the weapon of the ship tagged AttackerShip at once and reports itself as
 * ImmediateCooldown.
 */
using UnityEngine;

public class CoolWeaponPowerAction : PowerupActivationController
{
    protected override void ActivatePowerup()
    {
        GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>().currentWeaponry.CoolWeapon();
    }

    public override PowerupType GetPowerupType()
    {
        return PowerupType.ImmediateCooldown;
    }
}
