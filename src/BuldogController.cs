/*
 * Runs one defender unit through a state cycle. It moves along -z while Deploying, then sits Idle,
 * then raises a shield that banks incoming damage. It then fires for a time that grows with the
 * banked damage, is Imobilized, and returns to Idle. Each frame Update dispatches on state and
 * then runs UpdateMove, which glides the unit toward the last MoveTo target except while
 * Deploying, Imobilized or Retreating. In single-player Attacker window mode, PerformAI picks
 * random move targets and starts shield cycles; when those run out, the unit retreats along -z
 * until it touches an outer-frame barrier and reports itself out of play.
 */
using UnityEngine;

public class BuldogController : MonoBehaviour
{
    public enum State {
        Deploying,
        Idle,
        Shielded,
        Shooting,
        Imobilized,
        Retreating
    }
    public State state;
    public BuldogVulnerableObject vulnerableObject;
    public GameObject shield;
    public Transform shieldCollider;
    public Transform shipCollider;
    public Transform gun;
    public Animator doorsAnimator;
    public BuldogInfo objectProps;

    /// <summary>
    /// Damage banked while the shield is up; UpdateShielded turns it into extra shooting time and
    /// clears it.
    /// </summary>
    public float energyAbsorbed;

    GameController gameController;
    Transform playerShip;

    /// <summary>
    /// from, to and moveTime drive UpdateMove; moveTimeRemaining counts down to 0, and 0 also means
    /// no move is active.
    /// </summary>
    Vector3 from, to;
    float moveTime, moveTimeRemaining;

    bool pendingMove;

    float imobilizedTimeRemaining;
    float timeUntilNextShot;
    float shootingTimeRemaining;

    /// <summary>
    /// Incremented per shot so each bullet seed from this unit differs.
    /// </summary>
    int seq;

    bool doneRetreating;

    /// <summary>
    /// PerformAI starts a shield cycle at 3, 2, 1 and 0 and retreats once the value reaches -1, so
    /// the AI gets four cycles.
    /// </summary>
    int cyclesRemaining = 3;

    bool pendingActivateShield;
    float shieldTimeRemaining;

    public void Init(BuldogInfo objectProps) {
        // Instantiate on a ScriptableObject makes a copy, so this unit works on its own copy of
        // the data rather than the shared asset.
        this.objectProps = Instantiate(objectProps);
        state = State.Deploying;
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        playerShip = GameObject.FindGameObjectWithTag("AttackerShip").transform;
    }

    void Update()
    {
        // Once the vulnerable object is destroyed, the unit stops all behaviour, movement
        // included.
        if (vulnerableObject.destroyed)
            return;

        // The local AI drives the unit only in single-player with the Attacker window layout, and
        // not while retreating.
        if (gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker && state != State.Retreating)
        {
            PerformAI();
        }
        switch (state) {
            case State.Deploying:
                UpdateDeploy();
                break;
            case State.Idle:
                break;
            case State.Shielded:
                UpdateShielded();
                break;
            case State.Shooting:
                UpdateShooting();
                break;
            case State.Imobilized:
                UpdateImobilized();
                break;
            case State.Retreating:
                // The retreat has no end condition here; it continues until OnTriggerEnter meets
                // an outer-frame barrier.
                transform.position -= new Vector3(0, 0, objectProps.retreatSpeed * Time.deltaTime);
                break;
        }
        UpdateMove();
    }

    void UpdateMove() {
        if (state == State.Deploying || state == State.Imobilized || state == State.Retreating || moveTimeRemaining == 0)
            return;
        moveTimeRemaining -= Time.deltaTime;
        pendingMove = false;
        if (moveTimeRemaining <= 0) {
            moveTimeRemaining = 0;
        }
        // t = remaining / moveTime falls from 1 to 0, so the position runs from 'from' to 'to'.
        // Vector3.Lerp clamps t, so time added by MoveTo's delta holds the unit at its start: with
        // moveTime 2 and delta 0.5, remaining starts at 2.5, the unit waits 0.5 s and then travels
        // for 2 s.
        transform.position = Vector3.Lerp(to, from, moveTimeRemaining / moveTime);
    }

    public void MoveTo(Vector3 to, float delta) {
        if (state == State.Retreating)
            return;
        this.from = transform.position;
        this.to = to;
        // Travel time from distance and speed, e.g. 6 units at moveSpeed 3 gives 2 s.
        moveTime = Vector3.Distance(from, to) / objectProps.moveSpeed;
        moveTimeRemaining = moveTime + (state == State.Deploying || state == State.Imobilized || state == State.Retreating ? 0 : delta);
    }

    public void UpdateShielded() {
        shieldTimeRemaining -= Time.deltaTime;
        if (shieldTimeRemaining < 0) {
            shieldTimeRemaining = 0;
            state = State.Shooting;
            // Example: a conversion of 0.1, 20 absorbed energy and a base of 0.75 give 2.75 s of
            // fire.
            shootingTimeRemaining = objectProps.damageToExtraShootingTimeConversion * energyAbsorbed + objectProps.baseShootingTime;
            energyAbsorbed = 0;
            DoDeActivateShield();
        }
    }

    public void UpdateImobilized() {
        imobilizedTimeRemaining-=Time.deltaTime;
        if (imobilizedTimeRemaining <= 0) {
            state = State.Idle;
        }
    }

    public void UpdateShooting() {
        shootingTimeRemaining -= Time.deltaTime;
        // Aims only in the horizontal plane by using the gun's own height for the target point.
        gun.LookAt(new Vector3(playerShip.position.x, gun.transform.position.y, playerShip.position.z), Vector3.up);

        // Shots are requested only when this instance handles collisions; the shooting timer and
        // the switch to Imobilized still run otherwise.
        if (gameController.handleCollisions) {
            timeUntilNextShot -= Time.deltaTime;
            if (timeUntilNextShot < 0) {
                // Adding the interval instead of resetting it keeps the rate at one shot per
                // shootingFrequency on average despite uneven frame times.
                timeUntilNextShot += objectProps.shootingFrequency;
                RequestShoot();
            }
        }

        if (shootingTimeRemaining <= 0) {
            shootingTimeRemaining = 0;
            state = State.Imobilized;
            // After firing, the unit stays still for imobilizedTime, then UpdateImobilized returns
            // it to Idle.
            imobilizedTimeRemaining = objectProps.imobilizedTime;
        }
    }

    void RequestShoot() {
        BuldogFireCommand command = new BuldogFireCommand();
        command.launcherName = gameObject.name;
        command.effectiveTime = gameController.clock.GetNow();
        // The seed is the unit name plus a running counter, so the third shot ends in -bullet-2.
        command.seed = gameObject.name + "-bullet-" + seq++;
        command.position = gun.position;
        // Adds a random yaw offset within plus or minus shootingInaccuracy degrees.
        command.rotation = gun.rotation * Quaternion.Euler(0, Random.Range(0, 2 * objectProps.shootingInaccuracy) - objectProps.shootingInaccuracy, 0);
        // The shot goes out as a command stamped with the current clock time.
        gameController.eventCore.SendEventToOthers(command);
    }

    public void SpawnBullet(float delta, string seed, Quaternion rotation, Vector3 position) {
        Debug.Log("Spawning bullet");
        GameObject bullet = Instantiate(objectProps.bulletData.prefab, GameObject.FindGameObjectWithTag("DefenderObjects").transform);
        bullet.name = seed;
        bullet.transform.position = position;
        bullet.transform.rotation = rotation;
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        Vector3 velocity = bullet.transform.forward * objectProps.bulletData.speed;
        // Flattening the velocity keeps bullets in the horizontal plane even if the rotation has
        // pitch.
        velocity.y = 0;

        rb.velocity = velocity;
    }

    void UpdateDeploy() {
        transform.position -= new Vector3(0, 0, objectProps.deploySpeed * Time.deltaTime);

        // Once z passes deployedPosition, the unit is clamped there and becomes Idle.
        if (transform.position.z < objectProps.deployedPosition) {
            transform.position = new Vector3(transform.position.x, transform.position.y, objectProps.deployedPosition);
            state = State.Idle;
        }
    }

    public void DoorsOpenAnimationComplete() {

    }

    public void DoorsClosedAnimationComplete() {

    }

    public void AbsorbDamage(float damage) {
        // Called by BuldogVulnerableObject while the shield is up; the damage builds up until the
        // shield phase ends.
        energyAbsorbed += damage;
    }

    public void PerformAI() {
        if (state == State.Deploying || state == State.Retreating) {
            return;
        }
        // A new random target is picked when the current move has 0.1 s or less left, so the unit
        // keeps drifting inside the minx..maxx by miny..maxy box; the y bounds are applied to z.
        if (moveTimeRemaining <= 0.1f) {
            Vector3 to = new Vector3(Random.Range(objectProps.minx, objectProps.maxx), transform.position.y, Random.Range(objectProps.miny, objectProps.maxy));
            MoveTo(to, 0);
        }
        if (state == State.Idle) {
            if (cyclesRemaining < 0) {
                Retreat();
            } else {
                ActivateShield(0);
                cyclesRemaining--;
            }
        }
    }

    public void Retreat() {
        // Retreat is refused during deployment and does nothing once the unit is already
        // retreating.
        if (state == State.Retreating || state == State.Deploying)
            return;
        pendingMove = false;
        state = State.Retreating;
    }

    private void OnTriggerEnter(Collider other) {
        // Together, doneRetreating and the BarrierReachedScript check let only the first barrier
        // contact count.
        if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") && !doneRetreating && other.gameObject.GetComponent<BarrierReachedScript>() != null)
        {
            FormationOutOfPlay();
        }
    }

    public void FormationOutOfPlay() {
        // Set first so that a later trigger cannot report the unit a second time.
        doneRetreating = true;
        GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.Buldog);
        // When the vulnerable object is already destroyed, the GameObject is left for that path
        // rather than destroyed here.
        if (!vulnerableObject.destroyed)
            Destroy(gameObject);
    }

    public void ActivateShield(float delta) {
        if (state == State.Idle) {
            DoActivateShield();
            // Subtracted after DoActivateShield sets the full absorbTime, e.g. absorbTime 3 and
            // delta 0.2 leave 2.8 s; shielding can start only from Idle.
            shieldTimeRemaining -= delta;
            state = State.Shielded;
        }
    }

    void DoActivateShield() {
        // Swapping the collider scales makes hits land on the shield collider instead of the ship
        // collider, and absorbDamage routes damage into energyAbsorbed.
        shieldCollider.localScale = Vector3.one;
        shipCollider.localScale = Vector3.zero;
        vulnerableObject.absorbDamage = true;
        shield.SetActive(true);
        shieldTimeRemaining = objectProps.absorbTime;
    }

    void DoDeActivateShield() {
        shieldCollider.localScale = Vector3.zero;
        shipCollider.localScale = Vector3.one;
        vulnerableObject.absorbDamage = false;
        shield.SetActive(false);
    }

}
