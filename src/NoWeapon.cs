/*
 * Implements ShootingInterface as an inert weapon: shots return false, heat is 0, it never
 * overheats, and spread and upgrade values are 1. Its only state is the activation callback, which
 * SetWeaponActivationCallback stores (null clears it) and TriggerOnShotAction invokes when set.
 */
using System;
using UnityEngine;

public class NoWeapon : MonoBehaviour, ShootingInterface
{
    private Action onShootingAction;

    public void CoolWeapon()
    {
        
    }

    public float GetHeatFactor()
    {
        return 0;
    }

    public float GetWeaponSpreadFactor()
    {
        return 1;
    }

    public int GetWeaponSpreadLevel()
    {
        return 1;
    }

    public ShipControls.WeaponType GetWeaponType()
    {
        // Reports PewPewGun, so type checks such as those in AttackerSequence treat it as the
        // basic gun.
        return ShipControls.WeaponType.PewPewGun;
    }

    public float GetWeaponUpgradeFactor()
    {
        return 1;
    }

    public int GetWeaponUpgradeLevel()
    {
        return 1;
    }

    public bool IsOverheated()
    {
        return false;
    }

    public void Reset()
    {
        
    }

    public bool ShootMain(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
       
        return false;
    }

    public bool ShootSecondary(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
        return false;
    }

    public void StopShootMain(Vector3 shipPosition, bool force, float secondsSinceFired)
    {
        
    }

    public void SwitchWeaponOff()
    {
        
    }

    public void SwitchWeaponOn()
    {
        
    }

    public void UpgradeMainWeapon()
    {
    }

    public void UpgradeMainWeaponSpread()
    {
    }

    public void SetWeaponActivationCallback(Action action)
    {
        this.onShootingAction = action;
    }

    private void TriggerOnShotAction()
    {
        if (onShootingAction != null)
        {
            onShootingAction();
        }
    }
}
