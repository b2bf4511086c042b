/*
 * A self-targeting beam weapon. ShootMain turns the beam object on and StopShootMain turns it off,
 * notifying peers when handleCollisions is set. While the beam is on, Update builds heat toward
 * overheatLevel. With collision handling, Update locks the nearest tracked enemy below
 * ACTIVATE_FRAME_POSITION and broadcasts NewTargetLocked when the lock changes. Each frame it
 * damages the locked target's cached VulnerableObject. The enemies list is kept by AddTrackedEnemy
 * and RemoveTrackedEnemy, and LockTargetOnObject sets the lock directly. NewTargetLocked carries
 * the target name and the effective time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class BeamController : MonoBehaviour, ShootingInterface {
    public bool weaponControlable;

    public int spread = 1;
    public int upgLevel = 1;
    public int maxWeaponLevel;
    public int maxSpreadLevel;

    public float power = 3.0f;

    public GameObject beamObject;
    public BeamBuilder beamBuilder;
    public Transform origin;
    public float heat;
    public float overheatLevel;
    public bool overheated;
    public float heatDisipation;
    public float heatBuildup;

    private GameController gameController;

    private float timeUntilChange = 0.0f; // how long will the beam lock on a target

    private Transform lastTarget; // enemy locked
    private VulnerableObject cachedVulnerableObject; // cached reference or it would require repeated GetComponent calls

    private List<Transform> enemies = new List<Transform>(); // enemies registered inside the radar

    private System.Action onShootingAction;

    public int GetWeaponSpreadLevel() {
        return spread;
    }

    public ShipControls.WeaponType GetWeaponType() {
        return ShipControls.WeaponType.SelfTargetingBeam;
    }

    public int GetWeaponUpgradeLevel() {
        return upgLevel;
    }

    /// <summary>
    /// Returns false in every case; its only effect is switching an inactive beam on.
    /// </summary>
    public bool ShootMain(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired) {
        if (overheated) {
            return false;
        }

        if (!beamObject.activeSelf) {
            if (gameController.handleCollisions) {
                LaserGunActivation activation = new LaserGunActivation();
                activation.activeValue = true;
                activation.effectiveTime = gameController.clock.GetNow();
                gameController.eventCore.SendEventToOthers(activation);
            }
            TriggerOnShotAction();

            beamObject.SetActive(true);
            // The mesh is rebuilt each time the beam turns on.
            beamBuilder.RegenerateMesh();

            return false;
        } else {
            return false;
        }
    }

    public bool ShootSecondary(Vector3 shipPosition, string shotSeed, bool force, float secondsSinceFired) {
        return false;
    }

    public void StopShootMain(Vector3 shipPosition, bool force, float secondsSinceFired) {
        if (beamObject.activeSelf) {
            if (gameController.handleCollisions) {
                LaserGunActivation activation = new LaserGunActivation();
                activation.activeValue = false;
                activation.effectiveTime = gameController.clock.GetNow();
                gameController.eventCore.SendEventToOthers(activation);
            }
        }
        // Deactivation always runs, but a message goes out only if the beam was active.
        beamObject.SetActive(false);
    }

    public void UpgradeMainWeapon() {
        upgLevel++;
        // Upgrades are capped at maxWeaponLevel. For example, with a maximum of 3, level 3 goes to
        // 4 and back to 3, and the width is not changed. Otherwise the width is baseWidth times
        // the level.
        if (upgLevel > maxWeaponLevel) {
            upgLevel--;
        } else {
            beamBuilder.width = beamBuilder.baseWidth * upgLevel;
        }
    }

    public void UpgradeMainWeaponSpread() {
        spread++;
        if (spread > maxSpreadLevel) {
            spread--;
        }
    }

    // Use this for initialization
    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    // Update is called once per frame
    void Update() {
        if (!weaponControlable) {
            return;
        }

        // This cooling runs every frame at a tenth of the rate, and DisipateHeat adds full-rate
        // cooling when the beam is off. With dissipation 10 and buildup 5, heat rises 4 per second
        // while firing and falls 11 per second while idle.
        if (heat > 0.0f) {
            heat -= heatDisipation * Time.deltaTime/10.0f;
        }
        // Overheated clears only once heat falls below zero, so an overheated beam must cool
        // fully.
        if (heat < 0.0f) {
            overheated = false;
            heat = 0.0f;
        }

        if (beamObject.activeSelf) {
            heat += heatBuildup * Time.deltaTime;

            // Heat is clamped at the limit and the beam is forced off. ShootMain then refuses
            // until the heat clears.
            if (heat >= overheatLevel) {
                overheated = true;
                heat = overheatLevel;
                StopShootMain(Vector3.zero, true, 0.0f);
            } else {
                if (gameController.handleCollisions) {
                    // A new target is searched when the lock timer runs out, there is no target,
                    // or the target's hp is zero or less.
                    if (timeUntilChange < 0.0f || lastTarget == null || cachedVulnerableObject.hp <= 0.0f) {

                        Vector3 minPosition = transform.position;
                        minPosition.z = LaserGun.ACTIVATE_FRAME_POSITION;

                        float minDistance = -1.0f;
                        float currDistance;
                        Transform target = null;

                        foreach (Transform enemy in enemies) {
                            // Enemies beyond ACTIVATE_FRAME_POSITION in z are ignored.
                            if (enemy.position.z > LaserGun.ACTIVATE_FRAME_POSITION) {
                                continue;
                            }
                            currDistance = Vector3.Distance(transform.position, enemy.position);
                            // The -1 start value makes the first candidate win.
                            if (minDistance < 0 || minDistance > currDistance) {
                                minDistance = currDistance;
                                target = enemy;
                                minPosition = enemy.position;
                            }
                        }

                        if (lastTarget != target) { // if there's a target selected, set it and limit how often

                            // The timer resets only on a change. If the same target is picked
                            // again, the timer stays negative and the search repeats next frame.
                            timeUntilChange = 0.4f;

                            if (target != null) {
                                cachedVulnerableObject = target.GetComponent<VulnerableObject>();

                                NewTargetLocked message = new NewTargetLocked();
                                message.targetName = target.name;
                                message.effectiveTime = gameController.clock.GetNow();
                                gameController.eventCore.SendEventToOthers(message);
                            } else {
                                cachedVulnerableObject = null;

                                NewTargetLocked message = new NewTargetLocked();
                                // An empty name tells peers there is no target.
                                message.targetName = string.Empty;
                                message.effectiveTime = gameController.clock.GetNow();
                                gameController.eventCore.SendEventToOthers(message);
                            }
                        }

                        lastTarget = target;
                    } else {
                        timeUntilChange -= Time.deltaTime;
                    }
                }

                // With no target, the beam ends straight ahead at the ACTIVATE_FRAME_POSITION z.
                if (lastTarget != null) {
                    TargetLaserAndApplyDamage(Time.deltaTime);
                } else {
                    beamBuilder.endPoint = transform.position;
                    beamBuilder.endPoint.z = LaserGun.ACTIVATE_FRAME_POSITION;
                }
            }
        } else {
            DisipateHeat();
        }
    }

    private void DisipateHeat() {
        if (!weaponControlable) {
            return;
        }

        if (heat > 0.0f) {
            heat -= heatDisipation * Time.deltaTime;
        }
        if (heat < 0.0f) {
            overheated = false;
            heat = 0.0f;
        }
    }

    private void TargetLaserAndApplyDamage(float delta) {
        beamBuilder.endPoint = lastTarget.position;

        if (beamObject.activeSelf) {
            // upgLevel/5 is integer division, so levels 1 to 4 give a factor of 1 and levels 5 to
            // 9 give 2. At level 5 with power 3 and delta 0.02, the damage is 0.12.
            cachedVulnerableObject.TakeLaserDamage((1+upgLevel/5) * delta * power);
        }
    }

    public void LockTargetOnObject(GameObject gameObject, float timeSinceLocked) {
        if (gameObject == null) {
            lastTarget = null;
        } else {
            lastTarget = gameObject.transform;
            cachedVulnerableObject = gameObject.GetComponent<VulnerableObject>();
        }
    }

    public void AddTrackedEnemy(GameObject trackedObject) {
        // Duplicates are allowed, and Remove takes out only one occurrence.
        enemies.Add(trackedObject.transform);
    }

    public void RemoveTrackedEnemy(GameObject trackedObject) {
        enemies.Remove(trackedObject.transform);
    }

    public float GetWeaponUpgradeFactor() {
        // For example, level 2 of a maximum of 4 gives 0.5.
        return ((float)upgLevel) / maxWeaponLevel;
    }

    public float GetWeaponSpreadFactor() {
        return ((float)spread) / maxSpreadLevel;
    }

    public float GetHeatFactor() {
        return (heat / overheatLevel);
    }

    public bool IsOverheated() {
        return overheated;
    }

    public void SwitchWeaponOff() {
        // Update and DisipateHeat both return early once this is false, so heat stays frozen while
        // the weapon is off.
        weaponControlable = false;
        StopShootMain(Vector3.zero, true, 0.0f);
    }

    public void SwitchWeaponOn() {
        weaponControlable = true;
    }

    public void CoolWeapon() {
        heat = 0.0f;
        overheated = false;
    }

    /// <summary>
    /// Clears overheated too, as heat set to zero never drops below zero to clear it.
    /// </summary>
    public void Reset() {
        spread = 1;
        upgLevel = 1;
        heat = 0.0f;
        overheated = false;
    }

    public void SetWeaponActivationCallback(System.Action action) {
        onShootingAction = action;
    }

    private void TriggerOnShotAction() {
        if (onShootingAction != null) {
            onShootingAction();
        }
    }
}

public class NewTargetLocked : MessageBase {
    public string targetName;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each get builds a new Timestamp from the two fields, and a null set stores zeros.
    /// </summary>
    public Timestamp effectiveTime {
        get {
            return new Timestamp { minutes = minutesEffective, seconds = secondsEffective };
        }
        set {
            if (value == null) {
                minutesEffective = 0;
                secondsEffective = 0.0f;
            } else {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// The write order must match Deserialize field for field.
    /// </summary>
    public override void Serialize(NetworkWriter writer) {
        writer.Write(targetName);
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader) {
        targetName = reader.ReadString();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
