/*
 * Drives a continuous beam weapon. LateUpdate tracks heat and fades beam power after release.
 * While any power remains, it casts one forward ray per spread lane each frame to damage the
 * nearest VulnerableObject and place hit blooms. ShootMain and StopShootMain only toggle
 * beamPowered, and when the GameController handles collisions they send a LaserGunActivation event
 * on each change. The beam start, end and effect objects are created from prefabs when power rises
 * from zero and destroyed when it falls back to zero. ShootBeamInDir places them and the
 * LineRenderer between the two end points.
 */
using UnityEngine;
using System.Collections.Generic;

public class LaserGun : MonoBehaviour, ShootingInterface
{
    public GameObject beam;
    /// <summary>
    /// Indexed by lane number, so the array needs at least as many entries as the highest
    /// spreadLevel reached.
    /// </summary>
    public GameObject[] blooms;

    private GameObject beamStart;
    private GameObject beamEnd;
    private GameObject beamEffect;

    public GameObject beamStartPrefab;
    public GameObject beamEndPrefab;
    public GameObject beamEffectPrefab;
    public float beamEndOffset = 1.0f;  
    public float textureScrollSpeed = 8.0f;
    public float textureLengthScale = 3.0f;

    private LineRenderer line;

    public float widthPerLevel;

    public bool weaponControlable;

    public int spreadLevel;
    public int weaponLevel;
    public int maxWeaponLevel;
    public int maxSpreadLevel;

    /// <summary>
    /// Rays run forward from the ship's z up to this z.
    /// </summary>
    public const float ACTIVATE_FRAME_POSITION = 8.5f;
    public float reloadTime;
    public float reloadTimeRemaining;

    public float heat;
    /// <summary>
    /// Heat is capped here when overheated is set; overheated clears only when heat falls below
    /// zero.
    /// </summary>
    public float overheatLevel;
    public bool overheated;

    public float heatDisipation;
    public float heatBuildup;
    /// <summary>
    /// Set by ShootMain and cleared by StopShootMain; beamPower follows it in LateUpdate.
    /// </summary>
    public bool beamPowered;

    public float baseDamage;
    /// <summary>
    /// Kept in 0..1: 1 while powered, then falling to 0 after release.
    /// </summary>
    private float beamPower;

    private GameController gameController;

    /// <summary>
    /// Cached with lastVulnerableObject, so GetComponentInParent runs only when the nearest hit
    /// object changes.
    /// </summary>
    private GameObject lastHit;
    private VulnerableObject lastVulnerableObject;
    private System.Action onShootingAction;

    void Start () 
    {
        reloadTimeRemaining = 0.0f;
        weaponLevel = 1;
        spreadLevel = 1;
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }
	
	// Update is called once per frame
	void LateUpdate () 
    {
        if (reloadTimeRemaining > 0.0f)
        {
            reloadTimeRemaining -= Time.deltaTime;
        }

        if (weaponControlable)
        {
            // Example: with heatBuildup 10 and a frame of 0.02 s, each held frame adds 0.2 heat
            // until overheatLevel is reached.
            if (Input.GetButton("Fire1") && !overheated)
            {
                heat += heatBuildup * Time.deltaTime;
                if (heat >= overheatLevel)
                {
                    overheated = true;
                    heat = overheatLevel;
                }
            }else{
                if (heat > 0)
                {
                    heat -= heatDisipation *  Time.deltaTime;
                }
                // Heat has to pass below zero, not just reach it, before the overheat lock is
                // lifted and heat is clamped back to 0.
                if (heat < 0)
                {
                    overheated = false;
                    heat = 0;
                }
            }
        }else{
            if (heat > 0)
            {
                // While the weapon is switched off, it cools at one tenth of the normal rate.
                heat -= heatDisipation *  Time.deltaTime /10;
            }
            if (heat < 0)
            {
                overheated = false;
                heat = 0;
            }
        }

        if (beamPowered)
        {
            beamPower = 1.0f;
        }else{
            // Falling 2 per second, the beam fades from full power to zero in half a second after
            // release.
            beamPower -=  2 * Time.deltaTime;
        }
        if (beamPower < 0)
        {
            beamPower = 0;
        }

        // Bam related stuff
        if (beamPower == 0)
        {
            // The activeSelf check makes the teardown run once, on the first frame at zero power.
            if (beam.activeSelf)
            {
                Destroy(beamStart);
                Destroy(beamEnd);
                Destroy(beamEffect);
                beam.SetActive(false);
                for (var i = 0; i < spreadLevel; i++)
                {
                    blooms[i].SetActive(false);
                }
            }
        }
        else 
        {
            // The first powered frame after a teardown builds fresh beam objects and takes the
            // LineRenderer from the new effect.
            if (!beam.activeSelf)
            {
                beamStart = Instantiate(beamStartPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
                beamEnd = Instantiate(beamEndPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;

                beamEffect = Instantiate(beamEffectPrefab, new Vector3(0,0,0), Quaternion.identity) as GameObject;
                line = beamEffect.GetComponent<LineRenderer>();

                beam.SetActive(true);
            }

            // Lanes are centred on the ship's x. Example: spreadLevel 3, widthPerLevel 2 and ship
            // x 0 give lanes at -2, 0 and 2.
            float firstPosition = base.transform.position.x - widthPerLevel*(spreadLevel-1)/2;
            var usedZposition = new List<float>();
            
            var startPos = (base.transform.position-new Vector3(0,1,0));
            var minZHit = -10f;
            for (int i = 0; i < spreadLevel; i++)
            {
                float xPosition = firstPosition + (i * widthPerLevel);
                startPos.x = xPosition;
                var ray = new Ray(startPos, Vector3.forward);
                // The mask 1 << 9 limits the rays to colliders in layer 9. The length makes each
                // ray end at z = ACTIVATE_FRAME_POSITION.
                RaycastHit[] hits = Physics.RaycastAll(ray, ACTIVATE_FRAME_POSITION - base.transform.position.z, 1 << 9);
                GameObject closestHit = null;
                Vector3 hitPos = Vector3.zero;
                VulnerableObject newVulnerableObject = null;
                for (var j=0; j < hits.Length; j++)
                {
                    var hit = hits[j];
                    newVulnerableObject = hit.transform.gameObject.GetComponentInParent<VulnerableObject>();
                    if (newVulnerableObject == null) 
                    {
                        continue;
                    }
                    // Hits without a VulnerableObject are skipped; of the rest, the one with the
                    // lowest z, nearest the ship, is kept.
                    if (closestHit == null || hitPos.z > hits[j].point.z)
                    {   
                        hitPos = hits[j].point;
                        closestHit = hit.transform.gameObject;
                    }
                }

                if (closestHit == null)
                {
                    blooms[i].SetActive(false);
                    // minZHit decides the z where the drawn beam ends; a lane that hits nothing
                    // sets it to the full ray reach.
                    minZHit = ACTIVATE_FRAME_POSITION;
                } 
                else 
                {
                    if (closestHit != lastHit)
                    {                        
                        lastVulnerableObject = closestHit.GetComponentInParent<VulnerableObject>();
                        lastHit = closestHit;
                    }
                    // Damage is dealt every frame the beam has power and scales with beamPower, so
                    // the fading beam still hurts, but less.
                    lastVulnerableObject.LaserHit(beamPower * baseDamage * (1 + weaponLevel/5));
                    minZHit = Mathf.Max(minZHit, hitPos.z);
                    // Exact float comparison: lanes that hit at the same z show only one bloom,
                    // the first lane's.
                    if (!usedZposition.Contains(hitPos.z))
                    {
                        blooms[i].SetActive(true);
                        blooms[i].transform.position = new Vector3(hitPos.x,blooms[i].transform.position.y, hitPos.z);
                        usedZposition.Add(hitPos.z);
                    }else{
                        blooms[i].SetActive(false);
                    }
                }
            }

            // bam in dir
            ShootBeamInDir(beam.transform.position, new Vector3(beam.transform.position.x, beam.transform.position.y, minZHit));

        }
    }

    /// <summary>
    /// Draws the beam as a two-point line from start to end. Its end piece is pulled back toward
    /// the start, and its texture is stretched to the beam's length and scrolled.
    /// </summary>
    void ShootBeamInDir(Vector3 start, Vector3 end)
    {
        line.SetVertexCount(2);
        line.SetPosition(0, start);
        // Width grows with the number of lanes, e.g. 3 at full power with spreadLevel 3, and thins
        // as the power fades.
        line.widthMultiplier = beamPower * spreadLevel;

        beamStart.transform.position = start;


        // Moves the end beamEndOffset units back toward the start along the beam.
        end -= (end - start).normalized * beamEndOffset;
        beamEnd.transform.position = end;
        line.SetPosition(1, end);

        beamStart.transform.LookAt(beamEnd.transform.position );
        beamEnd.transform.LookAt(beamStart.transform.position);

        float distance = Vector3.Distance(start, end);

        // Example: a 12-unit beam with textureLengthScale 3 repeats the texture 4 times along its
        // length.
        line.sharedMaterial.mainTextureScale = new Vector2(distance / textureLengthScale, 1);
        // sharedMaterial edits the material itself, so the offset change affects every renderer
        // that uses that material.
        line.sharedMaterial.mainTextureOffset -= new Vector2(Time.deltaTime * textureScrollSpeed, 0);
    }


    public bool ShootMain(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
        if (!weaponControlable){return false;}
        if (overheated && !force)
        { 
            StopShootMain(shipPosition, force, secondsSinceFired);
            return false;
        }

        // The event and the activation callback fire only on the change from unpowered to powered,
        // not on every held frame.
        if (!beamPowered && gameController.handleCollisions) 
        {
            var evt = new LaserGunActivation();
            evt.activeValue = true;
            evt.effectiveTime = gameController.clock.GetNow();
            gameController.eventCore.SendEventToOthers(evt);
            TriggerOnShotAction();
        }

        beamPowered = true;

        // Returns false on every path, so ShipControls never sends a ShotsFiredEvent for this
        // weapon.
        return false;
    }

    void MakeSound()
    {
        gameController.audioController.PlaySound(AudioController.SoundType.PewPewGun, Camera.main.transform.position);
    }

    public bool ShootSecondary(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired)
    {
        return false;
    }

    public ShipControls.WeaponType GetWeaponType()
    {
        return ShipControls.WeaponType.LaserGun;
    }

    /// <summary>
    /// Caps spreadLevel below maxSpreadLevel. Example: with maxSpreadLevel 4, the steps run 1, 2,
    /// 3, 3. Each active bloom is then scaled to the new level.
    /// </summary>
    public void UpgradeMainWeaponSpread()
    {
        spreadLevel++;
        if (spreadLevel == maxSpreadLevel)
        {
            spreadLevel -= 1;
        }
        for (int i=0; i<spreadLevel; i++) 
        {
            blooms[i].transform.localScale = new Vector3(spreadLevel,spreadLevel,spreadLevel);
        }
    }

    /// <summary>
    /// Caps weaponLevel below maxWeaponLevel in the same way as the spread upgrade.
    /// </summary>
    public void UpgradeMainWeapon()
    {
        weaponLevel++;
        if (weaponLevel == maxWeaponLevel)
        {
            weaponLevel -= 1;
        }
    }

    public int GetWeaponUpgradeLevel()
    {
        return weaponLevel;
    }

    public int GetWeaponSpreadLevel()
    {
        return spreadLevel;
    }

    public void StopShootMain(Vector3 shipPosition, bool force, float secondsSinceFired) 
    {
        if (beamPowered && gameController.handleCollisions) 
        {
            var evt = new LaserGunActivation();
            evt.activeValue = false;
            evt.effectiveTime = gameController.clock.GetNow();
            gameController.eventCore.SendEventToOthers(evt);
        }
        beamPowered = false;
    }

    /// <summary>
    /// Fractions of the maximum; because levels stay below the maximum, these stay under 1.
    /// </summary>
    public float GetWeaponUpgradeFactor()
    {
        return weaponLevel / (float)maxWeaponLevel;
    }

    public float GetWeaponSpreadFactor()
    {
        return spreadLevel / (float)maxSpreadLevel;
    }

    public float GetHeatFactor()
    {
        // Ranges from 0 to 1, reaching 1 when overheated caps heat at overheatLevel.
        return heat / overheatLevel;
    }

    public bool IsOverheated()
    {
        return overheated;
    }

    public void SwitchWeaponOff()
    {
        weaponControlable = false;
        // Sends a deactivation event if the beam was powered. LateUpdate then fades the beam as
        // after a normal release.
        StopShootMain(Vector3.zero, true, 0);
    }

    public void SwitchWeaponOn()
    {
        weaponControlable = true;
    }

    /// <summary>
    /// Lifts the overheat lock at once instead of waiting for heat to dissipate below zero.
    /// </summary>
    public void CoolWeapon()
    {
        heat = 0;
        overheated = false;
    }

    public void Reset()
    {
        // Every loop over the blooms stops at spreadLevel, so those of the old level are put out
        // and scaled back here.
        for (int i=0; i<spreadLevel; i++)
        {
            blooms[i].SetActive(false);
            blooms[i].transform.localScale = Vector3.one;
        }
        spreadLevel = 1;
        weaponLevel = 1;
        heat = 0;
        overheated = false;
    }

    public void SetWeaponActivationCallback(System.Action action)
    {
        onShootingAction = action;
    }

    void TriggerOnShotAction()
    {
        if (onShootingAction != null)
        {
            // Runs once for each activation that sends a LaserGunActivation event.
            onShootingAction.Invoke();
        }
    }
}
