/*
 * Powerup that widens the main weapon spread of the ship tagged AttackerShip and reports itself as
 * MainWeaponSpreadUpgrade.
 */
using UnityEngine;

public class BoostWeaponAction : PowerupActivationController
{
    protected override void ActivatePowerup()
    {
        GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>().currentWeaponry.UpgradeMainWeaponSpread();
    }

    public override PowerupType GetPowerupType()
    {
        return PowerupType.MainWeaponSpreadUpgrade;
    }
}
