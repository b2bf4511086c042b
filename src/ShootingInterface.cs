/*
 * Declares the contract a ship weapon implements: firing main and secondary shots from a ship
 * position with a seed string, stopping main fire, and reporting or changing its upgrade, spread
 * and heat state.
 */
using UnityEngine;

public interface ShootingInterface
{
    void SetWeaponActivationCallback(System.Action action);
    /// <summary>
    /// The meaning of the bool results and the force flag is left to each implementation.
    /// </summary>
    bool ShootMain(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired);
    void StopShootMain(Vector3 shipPosition, bool force, float secondsSinceFired);
    bool ShootSecondary(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired);
    ShipControls.WeaponType GetWeaponType();
    int GetWeaponUpgradeLevel();
    int GetWeaponSpreadLevel();
    float GetWeaponUpgradeFactor();
    float GetWeaponSpreadFactor();
    float GetHeatFactor();
    bool IsOverheated();
    void SwitchWeaponOff();
    void SwitchWeaponOn();
    void Reset();
    void UpgradeMainWeaponSpread();
    void UpgradeMainWeapon();
    void CoolWeapon();
}
