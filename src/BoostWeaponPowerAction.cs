/*
 * Powerup that upgrades the main weapon of the ship tagged AttackerShip and reports itself as
 * MainWeaponPowerUpgrade.
 */
using UnityEngine;

public class BoostWeaponPowerAction : PowerupActivationController
{
    protected override void ActivatePowerup()
    {
        GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>().currentWeaponry.UpgradeMainWeapon();
    }

    public override PowerupType GetPowerupType()
    {
        return PowerupType.MainWeaponPowerUpgrade;
    }
}
