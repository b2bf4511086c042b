/*
 * Flies a group of airplanes as one formation. The root object first moves from its spawn to the
 * deployed position. After that, each frame it may run the AI, morph the planes between diamond
 * and spread layouts, fire volleys and follow move commands; once retreating, it moves only toward
 * the retreat position. One counter field times both the deploy and retreat moves, and
 * originalPosition holds the start of whichever is running. MoveTo and Shoot only set fields that
 * UpdateMove and UpdateShooting consume. The formation reports itself out of play and is destroyed
 * when its last plane is destroyed or when it touches an outer-frame barrier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DiamondFormationController : MonoBehaviour
{
    /// <summary>
    /// RetreatComplete marks a formation that has already been reported out of play.
    /// </summary>
    public enum Formation { Diamond, Spread, Changing, RetreatComplete}
    /// <summary>
    /// UpdateFormation starts a layout change whenever this differs from currentTargetFormation.
    /// </summary>
    public Formation userRequestedFormation;
    public Formation currentTargetFormation;
    private GameController gameController;

    bool changingFormation;

    public float shootingCooldown = 2f;

    public Transform[] diamondFormation;
    public Transform[] spreadFormation;
    /// <summary>
    /// Index-aligned with the diamondFormation and spreadFormation slots; entries become null as
    /// planes are destroyed.
    /// </summary>
    public Transform[] planesInFormation;

    public DiamondFormationAirplaneDeployData deployData;

    /// <summary>
    /// Cooldown until the next volley; it ticks down only while no volley is running.
    /// </summary>
    public float shootingCounter;
    public float formationChangeCounter;

    public bool shootWhenReady;

    bool deployed;
    bool retreating;

    Transform defenderObjects;

    #region AI Configs
    [Header("AI Configs")]
    public float maxFormationChangeTime;
    public float formationChangeVariation;
    /// <summary>
    /// PerformAI starts the retreat once planesLeft is at or below this number.
    /// </summary>
    public int numberLeftToRetreat;
    public int minx, maxx, miny, maxy;
    public float formationChangeSpeedMultiplier = 1.0f;
    #endregion

    #region DiamondFormation Prototype
    /// <summary>
    /// Shared timer for the deploy and retreat moves, counting down from their duration.
    /// </summary>
    public float counter;
    /// <summary>
    /// Plane positions captured when a layout change begins; they are the Lerp start points.
    /// </summary>
    private Vector3[] originalPositions;
    public Vector3 originalPosition;

    public int planesLeft;

    // Move specific variabbles
    bool moving;
    Vector3 preMovePosition;
    Vector3 targetMovePosition;
    public float moveSpeed = 1.0f;
    float moveTimeRemaining;
    float totalMoveTime;

    Vector3 shootingTarget;
    public float individualShotInterval = 0.5f;
    public int nextShotSeed;
    bool nowShooting;

    Transform playerShip;
    /// <summary>
    /// Starts at zero, so the first AI frame switches layout at once.
    /// </summary>
    float timeLeftToChangeFormation;

    #endregion

    public bool isRetreating {
        get {
            return retreating;
        }
    }
    void Start()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        GameObject ai = GameObject.FindGameObjectWithTag("AI");
        playerShip = GameObject.FindGameObjectWithTag("AttackerShip").transform;

        if (ai)
        {
            // Registers this formation with the DefenderAI when one is present on the AI object.
            DefenderAI defenderAi = ai.GetComponent<DefenderAI>();
            if (defenderAi != null)
                defenderAi.currentActiveControllableUnit = this;
        }
        defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects").transform;
    }

    void Update()
    {
        // Until deployed, only the deploy move runs; after that, either the retreat runs or the
        // AI, layout, shooting and move updates run in that order.
        if (deployed) {
            if (retreating) {
                UpdateRetreat();
            } else {
                if (gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker) 
                {
                    PerformAI();
                }
                UpdateFormation();
                UpdateShooting();
                UpdateMove();
            }
        } else {
            UpdateDeploy();
        }
    }

    void UpdateFormation() {
        if (changingFormation) {
            // A change lasts 3 units of counter; the multiplier speeds it up, e.g. 2 finishes in
            // 1.5 s.
            formationChangeCounter -= Time.deltaTime * formationChangeSpeedMultiplier;
            // Any target other than Diamond uses the spread slots.
            Transform[] targetFormation = currentTargetFormation == Formation.Diamond ? diamondFormation : spreadFormation;
            for (int i = 0; i < planesInFormation.Length; i++) {

                if (planesInFormation[i] != null)
                    planesInFormation[i].position = Vector3.Lerp(originalPositions[i], targetFormation[i].position, (3.0f - formationChangeCounter) / 3.0f);

            }
            if (formationChangeCounter < 0) {
                changingFormation = false;
            }
        }
        else if (userRequestedFormation != currentTargetFormation)
        {
             //change formation
            currentTargetFormation = userRequestedFormation;
            changingFormation = true;
            formationChangeCounter = 3.0f;
            if (originalPositions == null)
                originalPositions = new Vector3[planesInFormation.Length];
            // Capturing current positions makes each change start where the planes are now; the
            // array is allocated only once.
            for (int i = 0; i < planesInFormation.Length; i++) {
                if (planesInFormation[i] != null)
                    originalPositions[i] = planesInFormation[i].position;
            }
        }
    }

    public void UpdateDeploy() {
        counter -= Time.deltaTime;
        // Vector3.Lerp clamps t to 0..1, so with deployTime 3 and counter 3.6, t is -0.2 and the
        // formation stays at originalPosition.
        transform.position = Vector3.Lerp(originalPosition, deployData.deployedPosition, (deployData.deployTime - counter) / deployData.deployTime);
        if (counter < 0) {
            // deployed flips once counter passes zero, by which point t has reached 1.
            deployed = true;
        }
    }

    public void UpdateRetreat() {
        // Lerp holds at the retreat position after retreatTime; leaving play depends on the
        // barrier trigger or on losing every plane.
        transform.position = Vector3.Lerp(originalPosition, deployData.retreatPosition, (deployData.retreatTime - counter) / deployData.retreatTime);
        counter -= Time.deltaTime;
    }

    public void StartAction(float preDeploymentDelay) {
        // A delay of zero or less starts the deploy move at once with the full deployTime, so any
        // lateness is not made up.
        if (preDeploymentDelay <= 0) {
            StartDeployManeouver();
        }
        else {
            originalPosition = transform.position;
            // A positive delay makes the counter larger, so the formation waits in place before
            // Lerping: with deployTime 3 and delay 1, counter is 4.
            counter = deployData.deployTime + preDeploymentDelay;
        }
    }

    public void StartDeployManeouver() {
        originalPosition = transform.position;
        counter = deployData.deployTime;
    }

    public void Retreat() {
        // originalPosition and counter now time the retreat instead of the deploy.
        retreating = true;
        originalPosition = transform.position;
        counter = deployData.retreatTime;
    }

    public void PlaneDestroyed() {
        planesLeft--;
        // The exact zero check fires once, when the last plane goes.
        if (planesLeft == 0) {
            FormationOutOfPlay();
        }
    }

    private void OnTriggerEnter(Collider other) {
        // The RetreatComplete check keeps a second barrier contact from reporting the formation
        // again.
        if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") && currentTargetFormation != Formation.RetreatComplete  && other.gameObject.GetComponent<BarrierReachedScript>() != null)
            FormationOutOfPlay();
    }

    void FormationOutOfPlay() {
        currentTargetFormation = Formation.RetreatComplete;
        GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.DiamondFormationAirplane);
        Destroy(gameObject);
    }

    //proposed command functions:
    public bool isMoving {
        get {
            return moving;
        }
    }

    public void UpdateMove() {
        if (moving) {
            // Progress is elapsed / totalMoveTime; e.g. a distance of 6 at moveSpeed 1.5 takes 4
            // s.
            transform.position = Vector3.Lerp(preMovePosition, targetMovePosition, (totalMoveTime - moveTimeRemaining) / totalMoveTime);
            moveTimeRemaining -= Time.deltaTime;
            if (moveTimeRemaining <= 0) {
                moving = false;
            }
        }
    }

    public void MoveTo(Vector3 position, float delta)
    {
        moving = true;
        // Before deployment, the move starts from the deployed position, where the deploy move
        // will leave the formation; UpdateMove runs only after deployment.
        if (deployed)
        {
            preMovePosition = transform.position;
        }
        else {
            preMovePosition = deployData.deployedPosition;
        }
        targetMovePosition = position;
        float distance = (position - preMovePosition).magnitude;
        totalMoveTime = distance / moveSpeed;
        // delta skips time already elapsed: totalMoveTime 4 and delta 1 start the move at t 0.25.
        moveTimeRemaining = totalMoveTime - delta;
    }

    public void Shoot(Vector3 position, int seedNumber) {
        shootingTarget = position;
        nextShotSeed = seedNumber;
        // The volley fires in UpdateShooting once the cooldown is below zero.
        shootWhenReady = true;
    }

    public void UpdateShooting() {
        if (shootingCounter < 0) {
            if (shootWhenReady) {
                int count = 0;
                for (int i = 0; i < planesInFormation.Length; i++) {
                    if (planesInFormation[i] != null)
                        count++;
                }
                // The number of surviving planes sets the volley size, and the seed is taken from
                // nextShotSeed before it increments.
                StartCoroutine(ShootCoroutine(currentTargetFormation, count, shootingTarget, "DiamondFire-" + nextShotSeed));
                nextShotSeed++;
                shootWhenReady = false;
                // Adding the cooldown keeps any overshoot, e.g. counter -0.1 and cooldown 2 leave
                // 1.9.
                shootingCounter += shootingCooldown;
            }
        }
        else {
            // The cooldown pauses while a volley coroutine is still running.
            if (!isShooting)
                shootingCounter -= Time.deltaTime;
        }
    }

    public bool isShooting {
         get {
            return nowShooting;
        }
    }

    IEnumerator ShootCoroutine(Formation formation, int shotCount, Vector3 target, string bulletSeed) {
        nowShooting = true;
        if (formation == Formation.Diamond) {
            // In diamond layout, slot 6 is the lead shooter. It fires shotCount shots at the
            // target, one every individualShotInterval, and stops early if it is destroyed.
            if (planesInFormation[6] != null) {
                float timeToShoot = individualShotInterval;
                while (shotCount > 0 && planesInFormation[6] != null && !planesInFormation[6].GetComponent<VulnerableObject>().destroyed) {
                    timeToShoot -= Time.deltaTime;
                    if (timeToShoot < 0) {
                        timeToShoot += individualShotInterval;
                        // Seeds count down with shotCount, so with 5 planes the suffixes run -5,
                        // -4, -3, -2, -1.
                        CreateShot(planesInFormation[6].position, target, bulletSeed + "-" + shotCount);
                        shotCount--;
                    }
                    yield return null;
                }
            }
            else {
                //Shoot all remaining
                for (int i = 0; i < planesInFormation.Length; i++) {
                    // Without the lead plane, each surviving plane fires once at the target.
                    if (planesInFormation[i] != null && !planesInFormation[i].GetComponent<VulnerableObject>().destroyed)
                        CreateShot(planesInFormation[i].position, target, bulletSeed + "-" + i);
                }
            }
        }
        else if (formation == Formation.Spread || (formation == Formation.Diamond && planesInFormation[6] == null)) {
            //Shoot all remaining
            for (int i = 0; i < planesInFormation.Length; i++) {
                // In spread layout, each surviving plane fires straight ahead along -z instead of
                // at the target.
                if (planesInFormation[i] != null && !planesInFormation[i].GetComponent<VulnerableObject>().destroyed)
                    CreateShot(planesInFormation[i].position, planesInFormation[i].position - Vector3.forward, bulletSeed + "-" + i);
            }
        }
        nowShooting = false;
    }

    void CreateShot(Vector3 from, Vector3 to, string seed) {
        GameObject bullet = Instantiate(deployData.airplaneData.bulletData.prefab);
        bullet.name = seed;
        bullet.transform.SetParent(defenderObjects);
        bullet.transform.position = from;
        Rigidbody rb = bullet.GetComponent<Rigidbody>();
        // The velocity points from 'from' to 'to' at bullet speed, and the bullet is turned to
        // face along it.
        rb.velocity = deployData.airplaneData.bulletData.speed * (to - from).normalized;
        bullet.transform.LookAt(bullet.transform.position + rb.velocity);
    }

    void PerformAI() {
        if (retreating) {
            return;
        }
        timeLeftToChangeFormation -= Time.deltaTime;
        if (timeLeftToChangeFormation < 0) {
            // The next switch comes after maxFormationChangeTime minus up to
            // formationChangeVariation, e.g. 8 and 3 give 5 to 8 s.
            timeLeftToChangeFormation += maxFormationChangeTime - Random.Range(0, formationChangeVariation);
            if (userRequestedFormation == Formation.Diamond) {
                userRequestedFormation = Formation.Spread;
            }
            else {
                userRequestedFormation = Formation.Diamond;
            }
        }
        // The AI asks for a volley at the player's current position every frame; the cooldown
        // limits actual firing.
        shootWhenReady = true;
        shootingTarget = playerShip.position;
        if (!moving)
        {
            // A new random target in the minx..maxx by miny..maxy box is chosen whenever the
            // previous move ends; the y bounds are applied to z.
            MoveTo(new Vector3(Random.Range(minx, maxx), transform.position.y, Random.Range(miny, maxy)), 0);
        }
        if (planesLeft <= numberLeftToRetreat)
        {
            // Entered only once, since the early return above stops further AI calls after the
            // retreat begins.
            Retreat();
        }
    }

}
