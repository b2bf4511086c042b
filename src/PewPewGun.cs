/*
 * Runs a forward-firing gun with a heat limit, a reload timer and six spread patterns. Update
 * counts the reload timer down and raises heat while Fire1 is held, or cools it otherwise. The
 * overheated flag stays set until heat falls back to zero. ShootMain checks these flags and fires
 * the pattern chosen by spreadLevel through a ShootLevel method, which restarts the reload timer;
 * it then invokes the registered activation callback. The upgrade, switch and reset methods change
 * the level, heat and control fields that Update and ShootMain read, and the factor getters report
 * them as ratios.
 */
using System;

using UnityEngine;

public class PewPewGun : MonoBehaviour, ShootingInterface
{

    /// <summary>
    /// Found by tag in Start and used only by MakeSound to reach the audio controller.
    /// </summary>
    private GameController gameController;
    public GameObject bulletPrefab;

    /// <summary>
    /// When false, ShootMain refuses unforced shots, and Update ignores Fire1 and cools at a tenth
    /// of the normal rate.
    /// </summary>
    public bool weaponControlable;

    /// <summary>
    /// Selects the volley in ShootMain: values 1 to 6 fire 1, 2, 4, 6, 8 and 10 bullets.
    /// </summary>
    public int spreadLevel;
    public int weaponLevel;

    /// <summary>
    /// Caps enforced by the upgrade methods, and the top of the ranges reported by the factor
    /// getters.
    /// </summary>
    public int maxWeaponLevel;
    public int maxSpreadLevel;

    /// <summary>
    /// The wait after each volley; reloadTimeRemaining counts down from it and may end slightly
    /// below zero, which still counts as ready.
    /// </summary>
    public float reloadTime;
    public float reloadTimeRemaining;

    // Cooling
    public float heat;
    /// <summary>
    /// overheated is set once heat reaches overheatLevel and stays set until heat has cooled below
    /// zero and been clamped to zero.
    /// </summary>
    public float overheatLevel;
    public bool overheated;

    /// <summary>
    /// heatDisipation is a loss per second; heatBuildup is a gain per second that Update divides by
    /// weaponLevel.
    /// </summary>
    public float heatDisipation;
    public float heatBuildup;

    /// <summary>
    /// The single callback run after every successful ShootMain; SetWeaponActivationCallback
    /// replaces it.
    /// </summary>
    private Action onShootingAction;

    // Use this for initialization
    void Start()
    {
        // Ready to fire from the first frame.
        reloadTimeRemaining = 0;

        // FindGameObjectWithTag returns null when no object has the tag, and the GetComponent call
        // would then throw, so the scene needs an object tagged GameController.
        GameObject goGameController = GameObject.FindGameObjectWithTag("GameController");
        gameController = goGameController.GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        // Reload
        if (reloadTimeRemaining > 0)
        {
            // The timer only counts down here; each ShootLevel method sets it back to reloadTime.
            reloadTimeRemaining -= Time.deltaTime;
        }


        if (weaponControlable)
        {
            // Cooling
            if (Input.GetButton("Fire1") && !overheated)
            {
                // Heat follows the held button, not the shots actually fired, so holding Fire1
                // heats the gun even while it is reloading. Example: heatBuildup 10, a 0.02 s
                // frame and weaponLevel 2 add 0.1; higher weapon levels heat more slowly.
                heat += heatBuildup * Time.deltaTime / weaponLevel;

                if (heat >= overheatLevel)
                {
                    // Clamping at the limit keeps GetHeatFactor from going above 1.
                    overheated = true;
                    heat = overheatLevel;
                }

                // :::: Cooldown ::::
            }
            else
            {
                if (heat > 0)
                {
                    // This branch also runs while overheated with Fire1 held, so an overheated gun
                    // always cools.
                    heat -= heatDisipation * Time.deltaTime;
                }

                // Overheat deactivation
                if (heat < 0)
                {
                    // Because overheated is cleared only after heat drops below zero, an overheat
                    // lasts until the gun has fully cooled, not just until it is back under
                    // overheatLevel.
                    overheated = false;

                    heat = 0;
                }
            }
        }
        else
        {
            if (heat > 0)
            {
                // Weapons switched off cool at a tenth of heatDisipation.
                heat -= heatDisipation * Time.deltaTime / 10;
            }

            // Overheat deactivation
            if (heat < 0)
            {
                overheated = false;

                heat = 0;
            }
        }
    }

    public bool ShootMain(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
        // force skips both the overheat and control checks here and the reload wait below.
        if (overheated || !weaponControlable)
        {
            if (!force)
            {
                return false;
            }
        }

        // A spreadLevel outside 1 to 6 fires nothing and leaves the reload timer alone, yet still
        // runs the callback and returns true.
        if (reloadTimeRemaining <= 0 || force)
        {
            if (this.spreadLevel == 1)
            {
                ShootLevel1(shipPosition, shotSeed, secondsSinceFired);
            }

            if (this.spreadLevel == 2)
            {
                ShootLevel2(shipPosition, shotSeed, secondsSinceFired);
            }

            if (this.spreadLevel == 3)
            {
                ShootLevel3(shipPosition, shotSeed, secondsSinceFired);
            }

            if (this.spreadLevel == 4)
            {
                ShootLevel4(shipPosition, shotSeed, secondsSinceFired);
            }

            if (this.spreadLevel == 5)
            {
                ShootLevel5(shipPosition, shotSeed, secondsSinceFired);
            }

            if (this.spreadLevel == 6)
            {
                ShootLevel6(shipPosition, shotSeed, secondsSinceFired);
            }

            TriggerOnShotAction();

            return true;
        }

        return false;
    }

    void MakeSound()
    {
        // The sound plays at the main camera's position, not at shipPosition.
        gameController.audioController.PlaySound(AudioController.SoundType.PewPewGun, Camera.main.transform.position);
    }

    public void ShootLevel1(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        // Every pattern restarts the reload wait before spawning anything.
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        // Adding velocity times secondsSinceFired places a bullet where it would be had it been
        // fired that long ago: velocity (0,0,10) and 0.1 s put it 1 unit further ahead, 2 units in
        // z from the ship.
        bullet.transform.position = shipPosition + new Vector3(0, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        // Names are shotSeed plus a number that starts at 1 in each volley, so each bullet in a
        // volley gets a distinct name.
        bullet.name = shotSeed + "1";
    }

    public void ShootLevel2(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        // Two parallel straight bullets sit 0.2 either side of the ship's x.
        bullet.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet.name = shotSeed + "1";

        reloadTimeRemaining = reloadTime;

        GameObject bullet2 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet2Rigidbody = bullet2.GetComponent<Rigidbody>();
        bullet2Rigidbody.velocity = new Vector3(0, 0, 10);
        // Each bullet's catch-up offset uses its own velocity; this one flies like the first.
        bullet2.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet2.name = shotSeed + "2";
    }

    public void ShootLevel3(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        bullet.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet.name = shotSeed + "1";

        GameObject bullet2 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet2Rigidbody = bullet2.GetComponent<Rigidbody>();
        bullet2Rigidbody.velocity = new Vector3(0, 0, 10);
        bullet2.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet2.name = shotSeed + "2";

        GameObject bullet3 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet3Rigidbody = bullet3.GetComponent<Rigidbody>();
        // Each angled bullet with +x velocity comes from the right muzzle and has a mirrored -x
        // partner from the left. The velocities are not normalized: (1,0,9) has a speed of about
        // 9.06, against 10 for the straight pair.
        bullet3Rigidbody.velocity = new Vector3(1, 0, 9);
        bullet3.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet3Rigidbody.velocity * secondsSinceFired;

        bullet3.name = shotSeed + "3";


        GameObject bullet4 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet4Rigidbody = bullet4.GetComponent<Rigidbody>();
        bullet4Rigidbody.velocity = new Vector3(-1, 0, 9);
        bullet4.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet4Rigidbody.velocity * secondsSinceFired;

        bullet4.name = shotSeed + "4";
    }

    /// <summary>
    /// Fires level 3's four bullets plus a wider pair at (2,0,8) and (-2,0,8), whose speed is about
    /// 8.25.
    /// </summary>
    public void ShootLevel4(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        bullet.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet.name = shotSeed + "1";

        GameObject bullet2 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet2Rigidbody = bullet2.GetComponent<Rigidbody>();
        bullet2Rigidbody.velocity = new Vector3(0, 0, 10);
        bullet2.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet2.name = shotSeed + "2";

        GameObject bullet3 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet3Rigidbody = bullet3.GetComponent<Rigidbody>();
        bullet3Rigidbody.velocity = new Vector3(1, 0, 9);
        bullet3.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet3Rigidbody.velocity * secondsSinceFired;

        bullet3.name = shotSeed + "3";


        GameObject bullet4 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet4Rigidbody = bullet4.GetComponent<Rigidbody>();
        bullet4Rigidbody.velocity = new Vector3(-1, 0, 9);
        bullet4.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet4Rigidbody.velocity * secondsSinceFired;

        bullet4.name = shotSeed + "4";


        GameObject bullet5 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet5Rigidbody = bullet5.GetComponent<Rigidbody>();
        bullet5Rigidbody.velocity = new Vector3(2, 0, 8);
        bullet5.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet5Rigidbody.velocity * secondsSinceFired;

        bullet5.name = shotSeed + "5";

        GameObject bullet6 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet6Rigidbody = bullet6.GetComponent<Rigidbody>();
        bullet6Rigidbody.velocity = new Vector3(-2, 0, 8);
        bullet6.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet6Rigidbody.velocity * secondsSinceFired;

        bullet6.name = shotSeed + "6";
    }

    /// <summary>
    /// Fires level 4's six bullets plus a pair at (3,0,7) and (-3,0,7), whose speed is about 7.62.
    /// </summary>
    public void ShootLevel5(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        bullet.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet.name = shotSeed + "1";

        GameObject bullet2 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet2Rigidbody = bullet2.GetComponent<Rigidbody>();
        bullet2Rigidbody.velocity = new Vector3(0, 0, 10);
        bullet2.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet2.name = shotSeed + "2";

        GameObject bullet3 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet3Rigidbody = bullet3.GetComponent<Rigidbody>();
        bullet3Rigidbody.velocity = new Vector3(1, 0, 9);
        bullet3.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet3Rigidbody.velocity * secondsSinceFired;

        bullet3.name = shotSeed + "3";


        GameObject bullet4 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet4Rigidbody = bullet4.GetComponent<Rigidbody>();
        bullet4Rigidbody.velocity = new Vector3(-1, 0, 9);
        bullet4.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet4Rigidbody.velocity * secondsSinceFired;

        bullet4.name = shotSeed + "4";


        GameObject bullet5 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet5Rigidbody = bullet5.GetComponent<Rigidbody>();
        bullet5Rigidbody.velocity = new Vector3(2, 0, 8);
        bullet5.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet5Rigidbody.velocity * secondsSinceFired;

        bullet5.name = shotSeed + "5";

        GameObject bullet6 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet6Rigidbody = bullet6.GetComponent<Rigidbody>();
        bullet6Rigidbody.velocity = new Vector3(-2, 0, 8);
        bullet6.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet6Rigidbody.velocity * secondsSinceFired;

        bullet6.name = shotSeed + "6";


        GameObject bullet7 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet7Rigidbody = bullet7.GetComponent<Rigidbody>();
        bullet7Rigidbody.velocity = new Vector3(3, 0, 7);
        bullet7.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet7Rigidbody.velocity * secondsSinceFired;

        bullet7.name = shotSeed + "7";

        GameObject bullet8 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet8Rigidbody = bullet8.GetComponent<Rigidbody>();
        bullet8Rigidbody.velocity = new Vector3(-3, 0, 7);
        bullet8.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet8Rigidbody.velocity * secondsSinceFired;

        bullet8.name = shotSeed + "8";
    }

    public void ShootLevel6(Vector3 shipPosition, string shotSeed, float secondsSinceFired)
    {
        reloadTimeRemaining = reloadTime;

        GameObject bullet = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bulletRigidbody = bullet.GetComponent<Rigidbody>();
        bulletRigidbody.velocity = new Vector3(0, 0, 10);
        bullet.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet.name = shotSeed + "1";

        GameObject bullet2 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet2Rigidbody = bullet2.GetComponent<Rigidbody>();
        bullet2Rigidbody.velocity = new Vector3(0, 0, 10);
        bullet2.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bulletRigidbody.velocity * secondsSinceFired;

        bullet2.name = shotSeed + "2";

        GameObject bullet3 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet3Rigidbody = bullet3.GetComponent<Rigidbody>();
        bullet3Rigidbody.velocity = new Vector3(1, 0, 9);
        bullet3.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet3Rigidbody.velocity * secondsSinceFired;

        bullet3.name = shotSeed + "3";


        GameObject bullet4 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet4Rigidbody = bullet4.GetComponent<Rigidbody>();
        bullet4Rigidbody.velocity = new Vector3(-1, 0, 9);
        bullet4.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet4Rigidbody.velocity * secondsSinceFired;

        bullet4.name = shotSeed + "4";


        GameObject bullet5 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet5Rigidbody = bullet5.GetComponent<Rigidbody>();
        bullet5Rigidbody.velocity = new Vector3(2, 0, 8);
        bullet5.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet5Rigidbody.velocity * secondsSinceFired;

        bullet5.name = shotSeed + "5";

        GameObject bullet6 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet6Rigidbody = bullet6.GetComponent<Rigidbody>();
        bullet6Rigidbody.velocity = new Vector3(-2, 0, 8);
        bullet6.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet6Rigidbody.velocity * secondsSinceFired;

        bullet6.name = shotSeed + "6";


        GameObject bullet7 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet7Rigidbody = bullet7.GetComponent<Rigidbody>();
        bullet7Rigidbody.velocity = new Vector3(3, 0, 7);
        bullet7.transform.position = shipPosition + new Vector3(0.2f, 0, 1) + bullet7Rigidbody.velocity * secondsSinceFired;

        bullet7.name = shotSeed + "7";

        GameObject bullet8 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet8Rigidbody = bullet8.GetComponent<Rigidbody>();
        bullet8Rigidbody.velocity = new Vector3(-3, 0, 7);
        bullet8.transform.position = shipPosition + new Vector3(-0.2f, 0, 1) + bullet8Rigidbody.velocity * secondsSinceFired;

        bullet8.name = shotSeed + "8";

        GameObject bullet9 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet9Rigidbody = bullet9.GetComponent<Rigidbody>();
        // This last pair fires backward: its z velocity is negative and its muzzle offset is -1 in
        // z, so it spawns behind the ship.
        bullet9Rigidbody.velocity = new Vector3(3, 0, -7);
        bullet9.transform.position = shipPosition + new Vector3(0.2f, 0, -1) + bullet9Rigidbody.velocity * secondsSinceFired;

        bullet9.name = shotSeed + "9";

        GameObject bullet10 = Instantiate(bulletPrefab) as GameObject;
        Rigidbody bullet10Rigidbody = bullet10.GetComponent<Rigidbody>();
        bullet10Rigidbody.velocity = new Vector3(-3, 0, -7);
        bullet10.transform.position = shipPosition + new Vector3(-0.2f, 0, -1) + bullet10Rigidbody.velocity * secondsSinceFired;

        bullet10.name = shotSeed + "10";
    }

    public bool ShootSecondary(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
        // This gun has no secondary fire, so this never reports a shot.
        return false;
    }

    public ShipControls.WeaponType GetWeaponType()
    {
        return ShipControls.WeaponType.PewPewGun;
    }

    public void UpgradeMainWeaponSpread()
    {
        // Incrementing and then undoing past the limit caps the level at maxSpreadLevel; calling
        // this at the cap changes nothing.
        spreadLevel++;

        if (spreadLevel > maxSpreadLevel)
        {
            spreadLevel--;
        }
    }

    public void UpgradeMainWeapon()
    {
        // Same capping as the spread upgrade, against maxWeaponLevel.
        weaponLevel++;

        if (weaponLevel > maxWeaponLevel)
        {
            weaponLevel--;
        }
    }

    public int GetWeaponUpgradeLevel()
    {
        return this.weaponLevel;
    }

    public int GetWeaponSpreadLevel()
    {
        return this.spreadLevel;
    }

    public void StopShootMain(Vector3 shipPosition, bool force, float secondsSinceFired)
    {
    }

    public float GetWeaponUpgradeFactor()
    {
        // Maps levels 1 to max onto 0 to 1: with maxWeaponLevel 5, level 3 gives 2 / 4 = 0.5. The
        // float cast keeps the division fractional, and a max of 1 makes the divisor zero.
        return (weaponLevel - 1) / (float)(maxWeaponLevel - 1);
    }

    public float GetWeaponSpreadFactor()
    {
        return (spreadLevel - 1) / (float)(maxSpreadLevel - 1);
    }

    public float GetHeatFactor()
    {
        // With a positive overheatLevel, Update keeps heat between 0 and overheatLevel, so this
        // stays between 0 and 1.
        return heat / overheatLevel;
    }

    public bool IsOverheated()
    {
        return overheated;
    }

    public void SwitchWeaponOff()
    {
        // Turning control off makes Update cool slowly and ShootMain refuse unforced shots;
        // StopShootMain is empty in this class, so that call has no effect here.
        weaponControlable = false;
        StopShootMain(Vector3.zero, true, 0);
    }

    public void SwitchWeaponOn()
    {
        weaponControlable = true;
    }

    public void CoolWeapon()
    {
        // Clears heat and the overheat flag at once, without the cool-down Update would otherwise
        // need.
        heat = 0;
        overheated = false;
    }

    /// <summary>
    /// overheated is cleared here too, as heat set to zero never drops below zero to clear it.
    /// </summary>
    public void Reset()
    {
        // Back to the lowest levels, so both factor getters return 0; reloadTimeRemaining and
        // weaponControlable are left unchanged.
        this.spreadLevel = 1;
        this.weaponLevel = 1;
        this.heat = 0;
        this.overheated = false;
    }

    public void SetWeaponActivationCallback(Action action)
    {
        // Only one callback is held; a later call replaces it, and passing null turns it off.
        onShootingAction = action;
    }

    private void TriggerOnShotAction()
    {
        // The null check lets ShootMain fire when no callback is registered.
        if (onShootingAction != null)
        {
            onShootingAction();
        }
    }
}
