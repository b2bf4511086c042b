/*
 * Moves a launcher along z through a state cycle and launches fighters from it. Safe waits
 * safeTime, then MovingToLaunch advances toward negative z while already counting launches.
 * Launching starts once z drops below deploymentDistance, and after launchCount launches
 * MovingToSafe retreats past safeDistance back to Safe. Inactive counts down inactiveDelay before
 * starting. The externally set blocked flag overrides the state and makes the launcher drift at
 * world speed instead. Launches only send a FighterLaunched event when handleCollisions is set;
 * SpawnFighter builds a fighter from a given position, rotation and name. Destruction, reaching
 * the barrier or touching the outer frame all end in FormationOutOfPlay.
 */
using UnityEngine;
using UnityEngine.Networking;

public class AircraftLauncherController : MonoBehaviour {

    public enum LauncherState {
        Safe,
        MovingToLaunch,
        Launching,
        MovingToSafe,
        Blocked,
        LauncherDestroyed,
        Inactive
    }

    public AircraftLauncherProperties launcherProps;
    public LauncherState state;
    private GameController gameController;

    public float inactiveDelay;

    public bool blocked;

    /// <summary>
    /// Starts at zero, so a launcher that begins in Safe leaves it on its first frame.
    /// </summary>
    private float safeCounter = 0.0f;
    private float launchCounter = 0.0f;
    /// <summary>
    /// Can go negative while blocked, because launches continue past the batch size.
    /// </summary>
    private int launchesLeft;

    private Transform defenderObjects;
    private int fighterId = 0;
    private WorldMover worldMover;

    // Use this for initialization
    void Start() {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        
        // Hooks these methods into the VulnerableObject so that its destroyed and barrier events
        // end the formation.
        GetComponent<VulnerableObject>().actionOnDestroyed = LauncherDestroyed;
        GetComponent<VulnerableObject>().actionOnReachedBarrier = BarrierReached;
        worldMover = GameObject.FindGameObjectWithTag("World").GetComponent<WorldMover>();
        // A carrier deployed straight into MovingToLaunch or Inactive has not passed through
        // Safe, so its first batch is set up here.
        launchCounter = launcherProps.launchFrequency;
        launchesLeft = launcherProps.launchCount;
    }

    // Update is called once per frame
    void Update() {
        if (blocked) {
            UpdateBlocked();
        } else {
            switch (state) {
                case LauncherState.Safe: UpdateSafe();
                    break;
                // Launch timing runs while approaching, so fighters can leave before
                // deploymentDistance once z is under launchDistance.
                case LauncherState.MovingToLaunch: UpdateLaunch(); UpdateMoveToLaunch();
                    break;
                case LauncherState.MovingToSafe: MovingToSafe();
                    break;
                case LauncherState.Launching: UpdateLaunch();
                    break;
                case LauncherState.Blocked: UpdateBlocked();
                    break;
                case LauncherState.LauncherDestroyed:
                    break;
                case LauncherState.Inactive:
                    // A zero or negative delay expires on the first frame.
                    inactiveDelay -= Time.deltaTime;
                    if (inactiveDelay < 0.0f) {
                        state = LauncherState.MovingToLaunch;
                    }
                    break;
            }
        }
    }

    void UpdateSafe() {
        safeCounter -= Time.deltaTime;

        if (safeCounter < 0.0f) {
            state = LauncherState.MovingToLaunch;
            launchCounter = launcherProps.launchFrequency;
            launchesLeft = launcherProps.launchCount;
        }
    }

    void UpdateMoveToLaunch() {
        // The launcher never outruns the world. For example, with moveSpeed 5 and world speed 3 it
        // moves 3 units per second.
        transform.position -= Vector3.forward * Time.deltaTime * Mathf.Min(launcherProps.moveSpeed, worldMover.speed);
        
        if (transform.position.z < launcherProps.deploymentDistance) {
            state = LauncherState.Launching;
        }
    }

    void UpdateLaunch() {
        launchCounter -= Time.deltaTime;
        if (launchCounter < 0.0f) {
            // While blocked, launches continue even after the batch is used up.
            if (launchesLeft > 0 || blocked) {
                if (transform.position.z < launcherProps.launchDistance) {
                    LaunchAFighter();
                    launchesLeft--;
                }
            }

            // Adding the interval keeps the overshoot. With frequency 2 and a counter at -0.1, the
            // next launch is due in 1.9 seconds, so there is no drift.
            launchCounter += launcherProps.launchFrequency;

            // A blocked launcher never retreats to MovingToSafe.
            if (launchesLeft <= 0 && !blocked) {
                state = LauncherState.MovingToSafe;
            }
        }
    }

    void LaunchAFighter() {
        if (gameController.handleCollisions) {
            FighterLaunched message = new FighterLaunched();
            message.launcherName = gameObject.name;

            message.position = transform.position;
            // The integer Random.Range excludes its upper bound, so the yaw falls in 135 to 224
            // degrees and the fighter faces roughly toward negative z.
            message.rotation = Quaternion.Euler(0.0f, Random.Range(-45, 45) + 180, 0.0f);
            message.unitName = gameObject.name + "-" + fighterId;
            message.effectiveTime = gameController.clock.GetNow();
            gameController.eventCore.SendEventToOthers(message);

            // The id advances only when a message was sent, which keeps the unit names unique per
            // launcher.
            fighterId++;
        }
    }

    public void SpawnFighter(Vector3 position, Quaternion rotation, string name) {
        // The lookup runs only once and is then cached.
        if (defenderObjects == null) {
            defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
        }

        GameObject fighter = Instantiate(launcherProps.launchedFighterProps.prefab);
        fighter.transform.position = position;
        fighter.transform.SetParent(defenderObjects);
        fighter.transform.rotation = rotation;
        fighter.name = name;

        fighter.GetComponent<FighterController>().speed = launcherProps.launchedFighterProps.speed;
        fighter.GetComponent<DamageDealer>().objectProps = launcherProps.launchedFighterProps;
        fighter.GetComponent<VulnerableObject>().objectProps = launcherProps.launchedFighterProps;
    }

    void MovingToSafe() {
        transform.position += Vector3.forward * Time.deltaTime * launcherProps.moveSpeed;

        if (transform.position.z > launcherProps.safeDistance) {
            state = LauncherState.Safe;
            safeCounter = launcherProps.safeTime;
        }
    }

    void UpdateBlocked() {
        transform.position -= Vector3.forward * Time.deltaTime * worldMover.speed;

        // Launching resumes only once the drifting launcher is past deploymentDistance.
        if (transform.position.z < launcherProps.deploymentDistance) {
            UpdateLaunch();
        }
    }

    public void LauncherDestroyed() {
        state = LauncherState.LauncherDestroyed;

        FormationOutOfPlay();
    }

    public void BarrierReached() {
        FormationOutOfPlay();
    }

    void OnTriggerEnter(Collider other) {
        // The state check stops a launcher already going out of play from reporting again before
        // its deferred Destroy happens.
        if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") && state != LauncherState.LauncherDestroyed) {
            BarrierReachedScript script = other.gameObject.GetComponent<BarrierReachedScript>();
            if (script != null) {
                FormationOutOfPlay();
            }
        }
    }

    void FormationOutOfPlay() {
        // The state is set first, so any trigger that fires later in the same frame is ignored.
        state = LauncherState.LauncherDestroyed;

        DeployableList deployableList = GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>();
        deployableList.UnitNoLongerInPlay(GameController.DeployableUnitType.AircraftLauncher);

        Destroy(gameObject);
    }
}
