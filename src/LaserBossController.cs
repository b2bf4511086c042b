/*
 * Drives a boss with two pivoting vertical lasers, a pair of side lasers and a front gun, and
 * moves it by linear interpolation toward ordered positions. The public order methods only set
 * state and timers, and Update advances each part's state machine every frame. Heat rises while a
 * weapon fires and falls otherwise, and bloom objects scale up during warm-up. Orders take a
 * delta, the time already elapsed, so a late order starts partly done. Overheating and gun shots
 * are not acted on here but sent through the event core to others as timed boss ability commands,
 * and CreateMainGunProjectiles spawns the bullets such a command asks for.
 */
using UnityEngine;

public class LaserBossController : BossController
{
    public enum FrontGunState
    {
        Idle,
        ShootingOne,
        ShootingMultiple
    }

    public enum LaserState
    {
        Idle,
        RotatingUp,
        RotatingDown,
        WarmingUp,
        Shooting
    }

    public enum MoveState
    {
        Stationary,
        Moving
    }

    #region public variables
    public Transform verticalLaserHandlerLeftSide;
    public Transform verticalLaserHandlerRightSide;

    public GameObject verticalLaserBloomLeft;
    public GameObject verticalLaserBloomRight;

    public GameObject sideLaserBloomLeft;
    public GameObject sideLaserBloomRight;

    public GameObject verticalLaserBeamLeft;
    public GameObject verticalLaserBeamRight;

    public GameObject sideLaserBeamLeft;
    public GameObject sideLaserBeamRight;

    public Transform mainGunPoint;

    public GameObject normalMesh;
    public GameObject cracklingMesh;
    public GameObject destroyedMesh;

    public BulletData bulletData;
    #endregion

    #region private variables
    /// <summary>
    /// Incremented once per volley in CreateMainGunProjectiles, so each spawned bullet's name is
    /// unique on this boss.
    /// </summary>
    private int intSequence;

    GameController gameController;
    public VulnerableBoss vulnerableElement;
    /// <summary>
    /// Set by PerformBossDestroyedAtions; once it is true, Update does nothing.
    /// </summary>
    private bool dead = false;

    #region variables used in movement
    public Vector3 targetPosition;
    public float moveTimePassed;
    public float timeToMove;
    public Vector3 originalPosition;
    public MoveState moveState;
    #endregion

    #region variables used in laser
    public float heatPerSecond;
    public float heatDisipatedPerSecond;
    public float warmUpTime;
    
    public LaserState verticalLaserState;
    public float timeToSwitchLasers;
    /// <summary>
    /// Shared by both vertical rotations. It counts down during a rotation and is set to exactly 0
    /// when one ends, which is the value both Shoot methods require before they warm up. Its zero
    /// default lets the first shot start without a rotation.
    /// </summary>
    private float remainingTimeToSwitchLasers;
    public float heatVertical;
    private float warmUpTimeRemainingVertical;
    /// <summary>
    /// True when the vertical lasers rest at 0 degrees and false at -180; it decides which rotation
    /// order is accepted.
    /// </summary>
    private bool laserPointingForward = true;

    public LaserState horizontalLaserState;
    public float heatHorizontal;
    private float warmUpTimeRemainingHorizontal;
    #endregion

    #region variables uses for main gun
    public FrontGunState gunState;
    public float gunHeat;
    public float timeBetweenShots;
    private float remainingTimeToShoot;
    public float bulletSpeed;
    #endregion
    #endregion

    #region public methods
    public void MoveTo(Vector3 position, float delta)
    {
        // Duration is distance over boss speed, so 6 units at speed 3 gives 2 seconds. Starting
        // moveTimePassed at delta places a late order where it would be had it arrived on time.
        timeToMove = Vector3.Distance(position, this.gameObject.transform.position) / bossData.moveSpeed;
        moveTimePassed = delta;
        originalPosition = this.gameObject.transform.position;
        targetPosition = position;
        moveState = MoveState.Moving;
    }

    public void ShootVerticalLasers(float delta)
    {
        // Needs a finished rotation and an Idle laser; otherwise the order is dropped, not queued.
        // The warm-up starts shortened by delta.
        if (remainingTimeToSwitchLasers == 0 && verticalLaserState == LaserState.Idle)
        {
            verticalLaserState = LaserState.WarmingUp;
            warmUpTimeRemainingVertical = warmUpTime - delta;
        }
    }

    public void StopShootingVerticalLasers()
    {
        // Only a firing laser is stopped; a warm-up in progress keeps running and still reaches
        // Shooting.
        if (verticalLaserState == LaserState.Shooting)
        {
            verticalLaserState = LaserState.Idle;
            verticalLaserBeamLeft.SetActive(false);
            verticalLaserBeamRight.SetActive(false);
            verticalLaserBloomLeft.SetActive(false);
            verticalLaserBloomRight.SetActive(false);
        }
    }

    public void StartRotationUp(float delta)
    {
        // A repeat of the same order is ignored. Rotating up is accepted only from the forward
        // rest position or as a reversal of a downward turn.
        if(verticalLaserState == LaserState.RotatingUp)
        {
            return;
        }
        if(!laserPointingForward && verticalLaserState != LaserState.RotatingDown)
        {
            return;
        }
        if (verticalLaserState == LaserState.RotatingDown)
        {
            // A reversal keeps the angle continuous, because the time already spent turning down
            // becomes the time left turning up. With timeToSwitchLasers 2 and 0.5 s left going
            // down (angle -45), the up turn gets 2 - 0.5 = 1.5 s left, and Lerp(-180, 0, 0.75) is
            // again -45. Twice delta is then taken off.
            remainingTimeToSwitchLasers = timeToSwitchLasers - remainingTimeToSwitchLasers - (2*delta);
        }
        else
        {
            remainingTimeToSwitchLasers = timeToSwitchLasers - delta;
        }
        // Rotating stops any firing, and both Shoot methods then wait until this rotation reaches
        // its end.
        StopShootingVerticalLasers();
        verticalLaserState = LaserState.RotatingUp;
    }

    public void StartRotationDown(float delta)
    {
        // Mirror of StartRotationUp: accepted only from the rear rest position or as a reversal of
        // an upward turn, with the same time mirroring on reversal.
        if (verticalLaserState == LaserState.RotatingDown)
        {
            return;
        }
        if (laserPointingForward && verticalLaserState != LaserState.RotatingUp)
        {
            return;
        }
        if (verticalLaserState == LaserState.RotatingUp)
        {
            remainingTimeToSwitchLasers = timeToSwitchLasers - remainingTimeToSwitchLasers - (2 * delta);
        }
        else
        {
            remainingTimeToSwitchLasers = timeToSwitchLasers - delta;
        }
        StopShootingVerticalLasers();
        verticalLaserState = LaserState.RotatingDown;
    }

    public void ShootHorizontalLasers(float delta)
    {
        // Tests the vertical rotation timer too, so the side lasers cannot start warming up while
        // the vertical lasers turn.
        if (remainingTimeToSwitchLasers == 0 && horizontalLaserState == LaserState.Idle)
        {
            horizontalLaserState = LaserState.WarmingUp;
            warmUpTimeRemainingHorizontal = warmUpTime - delta;
        }
    }

    public void StopShootingHorizontalLasers()
    {
        // A horizontal warm-up is cut short too, its bloom switched off before the beams fire.
        if (horizontalLaserState == LaserState.Shooting || horizontalLaserState == LaserState.WarmingUp)
        {
            horizontalLaserState = LaserState.Idle;
            sideLaserBeamLeft.SetActive(false);
            sideLaserBeamRight.SetActive(false);
            sideLaserBloomLeft.SetActive(false);
            sideLaserBloomRight.SetActive(false);
        }
    }

    public void StartShootingMainGun()
    {
        // Shooting starts with a single bullet; Update then alternates single and paired shots
        // until StopShootingMainGun.
        gunState = FrontGunState.ShootingOne;
    }

    public void StopShootingMainGun()
    {
        gunState = FrontGunState.Idle;
    }
    #endregion


    #region MonoBehaivour methods
    void Start()
    {
        moveState = MoveState.Stationary;
        // Update dereferences this reference every frame, so an object tagged GameController with
        // that component must exist when Start runs.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    /// <summary>
    /// Each Issue method sends a boss ability command through the event core, due twice the
    /// defender delay from now; none of them changes local state itself.
    /// </summary>
    private void IssueStopVerticalLaserOrder()
    {
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
        com.bossType = GameController.BossType.LaserBoss;
        com.saCode = LaserBossSAController.saCode_DeactivateVerticalLaser;
        gameController.eventCore.SendEventToOthers(com);
    }
    private void IssueStopHorizontalLaserOrder()
    {
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
        com.bossType = GameController.BossType.LaserBoss;
        com.saCode = LaserBossSAController.saCode_DeactivateHorizontalLaser;
        gameController.eventCore.SendEventToOthers(com);
    }
    private void IssueStopMainGunOrder()
    {
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
        com.bossType = GameController.BossType.LaserBoss;
        com.saCode = LaserBossSAController.saCode_StopShootMainGun;
        gameController.eventCore.SendEventToOthers(com);
    }

    void Update()
    {
        // Nothing advances after death or while the game is not running, so timers and heat freeze
        // too.
        if (dead || !gameController.gameRunning)
        {
            return;
        }
        // The AI only runs in single player when the player is the attacker, and not while the boss
        // is temporarily invulnerable.
        if (!vulnerableElement.temporaryInvulnerability)
        {
            if (gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker)
            {
                PerformAI();
            }
        }
        if (moveState == MoveState.Moving)
        {
            moveTimePassed += Time.deltaTime;
            // Lerp clamps its factor to 1, so a frame that overshoots timeToMove lands exactly on
            // the target as the move ends.
            this.gameObject.transform.position = Vector3.Lerp(originalPosition, targetPosition, moveTimePassed / timeToMove);
            if(moveTimePassed >= timeToMove)
            {
                moveState = MoveState.Stationary;
            }
        }
        // Idle and rotating cool the vertical lasers, Shooting heats them and WarmingUp leaves
        // heat unchanged; afterwards heat is kept from going below 0.
        switch (verticalLaserState)
        {
            case LaserState.Idle:
                heatVertical -= Time.deltaTime * heatDisipatedPerSecond;
                break;
            case LaserState.RotatingUp:
                heatVertical -= Time.deltaTime * heatDisipatedPerSecond;
                remainingTimeToSwitchLasers -= Time.deltaTime;
                // At the end the timer is snapped to exactly 0, the value the Shoot methods test
                // for, and the resting side flips.
                if (remainingTimeToSwitchLasers <= 0)
                {
                    remainingTimeToSwitchLasers = 0;
                    laserPointingForward = false;
                    verticalLaserState = LaserState.Idle;
                }
                // The factor runs from 1 to 0 as time passes, so the handles turn about x from 0
                // to -180 degrees; 0.5 s left of 2 gives Lerp(-180, 0, 0.25) = -135.
                verticalLaserHandlerLeftSide.transform.localRotation = Quaternion.Euler(Mathf.Lerp(-180, 0, remainingTimeToSwitchLasers / timeToSwitchLasers), 0, 0);
                verticalLaserHandlerRightSide.transform.localRotation = Quaternion.Euler(Mathf.Lerp(-180, 0, remainingTimeToSwitchLasers / timeToSwitchLasers), 0, 0);
                break;
            case LaserState.RotatingDown:
                heatVertical -= Time.deltaTime * heatDisipatedPerSecond;
                remainingTimeToSwitchLasers -= Time.deltaTime;
                if (remainingTimeToSwitchLasers <= 0)
                {
                    remainingTimeToSwitchLasers = 0;
                    laserPointingForward = true;
                    verticalLaserState = LaserState.Idle;
                }
                // Reverse sweep, from -180 back to 0 degrees as the factor falls to 0.
                verticalLaserHandlerLeftSide.transform.localRotation = Quaternion.Euler(Mathf.Lerp(0, -180, remainingTimeToSwitchLasers / timeToSwitchLasers), 0, 0);
                verticalLaserHandlerRightSide.transform.localRotation = Quaternion.Euler(Mathf.Lerp(0, -180, remainingTimeToSwitchLasers / timeToSwitchLasers), 0, 0);
                break;
            case LaserState.Shooting:
                heatVertical += Time.deltaTime * heatPerSecond;
                // At full heat the value is clamped to 1 and a deactivate command is sent; the
                // state itself is left as Shooting here.
                if(heatVertical >= 1)
                {
                    IssueStopVerticalLaserOrder();
                    heatVertical = 1;
                }
                break;
            case LaserState.WarmingUp:
                warmUpTimeRemainingVertical -= Time.deltaTime;
                // The blooms are switched on during the first warm-up frame. Their scale then
                // grows from zero to one as the remaining time falls, so 0.5 s left of a 2 s
                // warm-up gives 0.75.
                if (!verticalLaserBloomLeft.activeSelf)
                {
                    verticalLaserBloomLeft.SetActive(true);
                    verticalLaserBloomRight.SetActive(true);
                }
                verticalLaserBloomLeft.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, warmUpTimeRemainingVertical / warmUpTime);
                verticalLaserBloomRight.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, warmUpTimeRemainingVertical / warmUpTime);
                // When the warm-up ends the beams switch on, and the blooms are left on at full
                // size.
                if (warmUpTimeRemainingVertical <= 0)
                {
                    warmUpTimeRemainingVertical = 0;
                    verticalLaserBeamRight.SetActive(true);
                    verticalLaserBeamLeft.SetActive(true);
                    verticalLaserState = LaserState.Shooting;
                }
                break;
        }
        if(heatVertical < 0)
        {
            heatVertical = 0;   
        }

        switch (horizontalLaserState)
        {
            case LaserState.Idle:
                heatHorizontal -= Time.deltaTime * heatDisipatedPerSecond;
                break;
            case LaserState.Shooting:
                heatHorizontal += Time.deltaTime * heatPerSecond;
                if (heatHorizontal >= 1)
                {
                    IssueStopHorizontalLaserOrder();
                    heatHorizontal = 1;
                }
                break;
            case LaserState.WarmingUp:
                warmUpTimeRemainingHorizontal -= Time.deltaTime;
                if (!sideLaserBloomLeft.activeSelf)
                {
                    sideLaserBloomLeft.SetActive(true);
                    sideLaserBloomRight.SetActive(true);
                }
                sideLaserBloomLeft.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, warmUpTimeRemainingHorizontal / warmUpTime);
                sideLaserBloomRight.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, warmUpTimeRemainingHorizontal / warmUpTime);
                if (warmUpTimeRemainingHorizontal <= 0)
                {
                    warmUpTimeRemainingHorizontal = 0;
                    sideLaserBeamRight.SetActive(true);
                    sideLaserBeamLeft.SetActive(true);
                    horizontalLaserState = LaserState.Shooting;
                }
                break;
        }
        if (heatHorizontal < 0)
        {
            heatHorizontal = 0;
        }

        // Idle cools the gun, while the two shooting states alternate so shots go single, pair,
        // single, pair. Each shot is sent as a projectile command only when this peer handles
        // collisions.
        switch (gunState)
        {
            case FrontGunState.Idle:
                gunHeat -= Time.deltaTime * heatDisipatedPerSecond;
                if(gunHeat <= 0)
                {
                    gunHeat = 0;
                }
                break;
            case FrontGunState.ShootingOne:
                if (CheckShootMainGunAndUpdate())
                {
                    if(gameController.handleCollisions)
                    {
                        BossAbilityCommand com = new BossAbilityCommand();
                        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
                        com.bossType = GameController.BossType.LaserBoss;
                        com.position = mainGunPoint.position;
                        com.saCode = LaserBossSAController.saCode_CreateProjectileS;
                        gameController.eventCore.SendEventToOthers(com);
                    }
                    // If the send left the gun Idle, it stays Idle instead of switching mode.
                    if (gunState != FrontGunState.Idle)
                    {
                        gunState = FrontGunState.ShootingMultiple;
                    }
                }
                break;
            case FrontGunState.ShootingMultiple:
                if (CheckShootMainGunAndUpdate())
                {
                    if(gameController.handleCollisions)
                    {
                        BossAbilityCommand com = new BossAbilityCommand();
                        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2);
                        com.bossType = GameController.BossType.LaserBoss;
                        com.position = mainGunPoint.position;
                        com.saCode = LaserBossSAController.saCode_CreateProjectileM;
                        gameController.eventCore.SendEventToOthers(com);
                    }
                    if (gunState != FrontGunState.Idle)
                    {
                        gunState = FrontGunState.ShootingOne;
                    }
                }
                break;
        }

        // Swaps to the cracked mesh once hp falls below a third of the maximum; the activeSelf
        // check limits this to one swap.
        if(normalMesh.activeSelf && vulnerableElement.hp < (vulnerableElement.objectProps.hp / 3))
        {
            normalMesh.SetActive(false);
            cracklingMesh.SetActive(true);
        }

    }

    /// <summary>
    /// Builds what a projectile command asks for: mode picks a pair or a single bullet. Delta moves
    /// each spawn point along its velocity by the time already elapsed, so a late bullet appears
    /// where it would otherwise be.
    /// </summary>
    public void CreateMainGunProjectiles(Vector3 position,FrontGunState mode, float delta)
    {
        string nextSequence;
        if (mode == FrontGunState.ShootingMultiple)
        {
            // Both bullets share one sequence number and are told apart by the l and r suffixes.
            nextSequence = this.gameObject.name + "-" + intSequence++;
            var goL = Instantiate(bulletData.prefab, GameObject.FindGameObjectWithTag("DefenderObjects").transform);
            goL.name = nextSequence + "l";
            goL.GetComponent<DamageDealer>().objectProps = bulletData;
            var rbL = goL.GetComponent<Rigidbody>();
            // The pair spreads symmetrically about -z. Normalising keeps each bullet at
            // bulletSpeed, with about 11.3 degrees of spread to each side.
            rbL.velocity = new Vector3(-0.2f, 0, -1).normalized * bulletSpeed;
            goL.transform.position = position + (rbL.velocity * delta);
            goL.transform.LookAt(goL.transform.position + rbL.velocity);
            var goR = Instantiate(bulletData.prefab, GameObject.FindGameObjectWithTag("DefenderObjects").transform);
            goR.name = nextSequence + "r";
            goR.GetComponent<DamageDealer>().objectProps = bulletData;
            var rbR = goR.GetComponent<Rigidbody>();
            rbR.velocity = new Vector3(0.2f, 0, -1).normalized * bulletSpeed;
            goR.transform.position = position + (rbR.velocity * delta);
            goR.transform.LookAt(goR.transform.position + rbR.velocity);
        }
        else if (mode == FrontGunState.ShootingOne)
        {
            nextSequence = this.gameObject.name + "-" + intSequence++;
            GameObject go = Instantiate(bulletData.prefab, GameObject.FindGameObjectWithTag("DefenderObjects").transform);
            go.name = nextSequence;
            go.GetComponent<DamageDealer>().objectProps = bulletData;
            var rb = go.GetComponent<Rigidbody>();
            // The single bullet flies straight along -z.
            rb.velocity = Vector3.forward * -bulletSpeed;
            go.transform.position = position + (rb.velocity * delta);
            go.transform.LookAt(go.transform.position + rb.velocity);
        }
        
    }
    #endregion

    #region private methods
    /// <summary>
    /// Returns true when a shot is due this frame. Heat rises first, and going past 1 clamps it,
    /// sends a stop command and skips the shot.
    /// </summary>
    private bool CheckShootMainGunAndUpdate()
    {
        // The gun heats while it shoots, as the lasers do.
        gunHeat += Time.deltaTime * heatPerSecond;
        if (gunHeat > 1)
        {
            gunHeat = 1;
            IssueStopMainGunOrder();
            return false;
        }
        remainingTimeToShoot -= Time.deltaTime;
        if (remainingTimeToShoot <= 0)
        {
            // Adding the interval, rather than resetting, keeps the leftover time: with 0.5 s
            // between shots and -0.1 left, the next shot is 0.4 s away. At most one shot is due
            // per frame.
            remainingTimeToShoot += timeBetweenShots;
            return true;
        }
        return false;
    }

    /// <summary>
    /// Heat bands with gaps keep the lasers from toggling every frame. Vertical lasers start below
    /// 0.33 and stop above 0.8, and horizontal lasers start below 0.1 and stop above 0.9. The gun
    /// restarts only near zero heat, and nothing here stops it.
    /// </summary>
    private void PerformAI()
    {
        if(moveState != MoveState.Moving)
        {
            // These are the integer overloads of Random.Range, so x is -8 to 7 and z is 0 to 4,
            // and every order uses zero delta.
            float dest = UnityEngine.Random.Range(-8, 8);
            MoveTo(new Vector3(dest, transform.position.y, UnityEngine.Random.Range(0, 5)), 0);
        }
        if (verticalLaserState == LaserState.Idle && heatVertical < 0.33f)
        {
            ShootVerticalLasers(0);
        }
        if (verticalLaserState == LaserState.Shooting && heatVertical > 0.8f)
        {
            StopShootingVerticalLasers();
        }
        if (horizontalLaserState == LaserState.Idle && heatHorizontal < 0.1f)
        {
            ShootHorizontalLasers(0);
        }
        if (horizontalLaserState == LaserState.Shooting && heatHorizontal > 0.9f)
        {
            StopShootingHorizontalLasers();
        }
        if (gunState == FrontGunState.Idle && gunHeat < 0.01f)
        {
            StartShootingMainGun();
        }
    }

    /// <summary>
    /// Reached by SendMessage from VulnerableBoss.ObjectDestroyed. Removing the child colliders and
    /// the tag takes the wreck out of hits and tag lookups, and the object is destroyed 30 seconds
    /// later.
    /// </summary>
    public void PerformBossDestroyedAtions()
    {
        dead = true;
        var components = this.gameObject.GetComponentsInChildren<Collider>();
        foreach (var component in components)
        {
            Destroy(component);
        }
        cracklingMesh.SetActive(true);
        normalMesh.SetActive(false);
        this.gameObject.tag = "Untagged";
        destroyedMesh.SetActive(true);
        Destroy(this.gameObject, 30.0f);
    }
    #endregion
}
