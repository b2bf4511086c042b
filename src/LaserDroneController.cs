using UnityEngine;

public class LaserDroneController : MonoBehaviour
{
    public enum State
    {
        Deploying,
        Idle,
        Moving,
        Rotating,
        Shooting,
        Retreating
    }

    public enum AIState
    {
        TargetingPlayer,
        Shooting
    }

    public enum Rotation
    {
        Vertical,
        Horizontal
    }

    public GameObject bloomUp;
    public GameObject bloomDown;
    public GameObject beamUp;
    public GameObject beamDown;
    public LaserDroneInfo objectProps;
    VulnerableObject vulnerableObject;

    GameController gameController;
    
    public State state;
    public Rotation rotation;

    /// <summary>
    /// The first AI rotation comes after 6 seconds; later ones come every 3.
    /// </summary>
    private float timeToRotateRemaining = 6;
    private float imobilizedTimeRemaining;

    private float timeToGenerateNewValue;
    private float randomValue;

    private AIState aiState;
    private Vector3 from;
    private Vector3 to;
    private float moveTime;
    private float moveTimeRemaining;
    private bool pendingMove;

    private float rotateTimeRemaining;
    private bool pendingRotate;

    private float warmUpTimeRemaining;
    private bool pendingShooting;

    private bool doneRetreating;

    public bool isRetreating { get { return state == State.Retreating; } }

    /// <summary>
    /// Reports how far a command has got: 2 while it runs, 1 while it waits for the current state
    /// to end, 0 when it is neither.
    /// </summary>
    public int GetCommandLevel(State command)
    {
        if (command == State.Moving)
        {
            if (state == State.Moving)
                return 2;
            else if (pendingMove)
                return 1;
            else
                return 0;
        }
        else if (command == State.Shooting)
        {
            if (state == State.Shooting)
                return 2;
            else if (pendingShooting)
                return 1;
            else
                return 0;
        }
        else if (command == State.Rotating)
        {
            if (state == State.Rotating)
                return 2;
            else if (pendingRotate)
                return 1;
            else
                return 0;
        }

        return 0;
    }

    public void Init(LaserDroneInfo objectProps)
    {
        // It is absolutely critical that the full set of data is copied to this. THIS IS DELIBERATE. If this is not true
        // then the deployables list will not correctly get things back to an allowable state to redeploy.
        // WHY NOT COLLAPSE THESE INTO A SINGLE CLASS? I hear you ask.
        // One institution can and should have many different sets of defence data which will inherit from the base defence object
        // Every other defence class will keep local numbers where appropriate to define those.
        // SO this is not two places that need to know about the same thing. It is a central place that needs to push data into an instance
        // so that the game play can make use of that data as it is not to be mutated.
        this.objectProps = Instantiate(objectProps);
        state = State.Deploying;
        rotation = Rotation.Vertical;
        vulnerableObject = GetComponent<VulnerableObject>();

        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }
	
	void Update ()
    {
        if (vulnerableObject.destroyed)
            return;

        // The drone steers itself only in single player when the player is the attacker, and stops
        // doing so once it retreats.
        if (gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker && state != State.Retreating)
            PerformAI();

        switch (state)
        {
            case State.Deploying:
                {
                    UpdateDeploy();
                    break;
                }
            case State.Idle:
                {
                    break;
                }
            case State.Moving:
                {
                    UpdateMove();
                    break;
                }
            case State.Rotating:
                {
                    UpdateRotate();
                    break;
                }
            case State.Shooting:
                {
                    UpdateShooting();
                    break;
                }
            case State.Retreating:
                {
                    transform.position -= new Vector3(0.0f, 0.0f, objectProps.retreatSpeed * Time.deltaTime);
                    break;
                }
        }
	}

    /// <summary>
    /// Picks a new target coordinate at most once a second. The result is the midpoint of the
    /// current position and a random point within the configured bounds, which keeps moves short.
    /// For example, x of 2 with a random value of 6 gives 4.
    /// </summary>
    private void GenerateNewRandomNiceValue()
    {
        if (timeToGenerateNewValue > 0)
            return;

        if ((rotation == Rotation.Horizontal && state != State.Rotating) || ((rotation == Rotation.Vertical) && state == State.Rotating))
        {
            randomValue = (transform.position.x + Random.Range(objectProps.minx, objectProps.maxx)) / 2;
        }
        else
        {
            // Along z, the current position is capped at maxy before averaging, so the target
            // stays within maxy.
            randomValue = (Mathf.Min(transform.position.z, objectProps.maxy) + Random.Range(objectProps.miny, objectProps.maxy)) / 2;
        }

        timeToGenerateNewValue = 1;
    }

    private void PerformAI()
    {
        // While rotating or deploying the drone only refreshes its random value, so its next
        // target matches the new axis.
        if (state == State.Rotating || state == State.Deploying) // Don't make dumb choice right before we'd handle other stuff
        {
            // This is used to randomly fill the direction used by rotations to make the effect seem smarter
            GenerateNewRandomNiceValue();
            return;
        }

        // Do a couple things at different times'
        if(aiState == AIState.TargetingPlayer)
        {
            GameObject player = GameObject.FindGameObjectWithTag("AttackerShip");

            timeToRotateRemaining -= Time.deltaTime;
            timeToGenerateNewValue -= Time.deltaTime;
            if (timeToRotateRemaining < 0)
            {
                Rotate(0);
                timeToRotateRemaining = 3;
                // Setting this to zero forces a fresh random value right after a rotation.
                timeToGenerateNewValue = 0;
            }
            GenerateNewRandomNiceValue(); // This is done after might have been idle the second it goes OOB
            if (rotation == Rotation.Horizontal)
            {
                // Within 0.2 units of the ship's line the drone stops chasing and fires.
                if(Mathf.Abs(player.transform.position.z -  transform.position.z) < 0.2)
                {
                    aiState = AIState.Shooting;
                    // Ends any move in progress by pinning from and to at the current position.
                    moveTimeRemaining = 0;
                    to = transform.position;
                    from = transform.position;
                }
                else
                {
                    // only important value is y, since we've done the off direction
                    MoveTo(new Vector3(randomValue, transform.position.y, player.transform.position.z), 0);
                }
            }
            else
            {
                if (Mathf.Abs(player.transform.position.x - transform.position.x) < 0.2)
                {
                    aiState = AIState.Shooting;
                    moveTimeRemaining = 0;
                    to = transform.position;
                    from = transform.position;
                }
                else
                {
                    // only important value is x, since we've done the off direction
                    MoveTo(new Vector3(player.transform.position.x, transform.position.y, randomValue), 0);
                }
            }
        }
        
        // Get ready to shoot!
        if (aiState == AIState.Shooting && state != State.Shooting)
        {
            // Start shooting once, then keep the drone in the shooting phase for 3 seconds before
            // it chases again.
            StartShooting(0);
            imobilizedTimeRemaining = 3;
        }

        if (aiState == AIState.Shooting)
        {
            imobilizedTimeRemaining -= Time.deltaTime;
            if (imobilizedTimeRemaining < 0)
            {
                aiState = AIState.TargetingPlayer;
            }
        }
    }

    private void UpdateDeploy()
    {
        transform.position -= new Vector3(0.0f, 0.0f, objectProps.deploySpeed * Time.deltaTime);

        // Deploying ends once the drone passes deployedPosition. It snaps to that z, then runs the
        // first command that was queued, in the order rotate, move, shoot.
        if (transform.position.z < objectProps.deployedPosition)
        {
            transform.position = new Vector3(transform.position.x, transform.position.y, objectProps.deployedPosition);
            from = transform.position; // Needs to be set in case the state changes to move, now or after the rotation

            if (pendingRotate)
                state = State.Rotating;
            else if (pendingMove)
            {
                state = State.Moving;
            }
            else if (pendingShooting)
                state = State.Shooting;
            else
                state = State.Idle;
        }
    }

    private void UpdateMove()
    {
        moveTimeRemaining -= Time.deltaTime;
        // The queued move is now running, so it is no longer pending.
        pendingMove = false; // Notes this has been done

        if (moveTimeRemaining <= 0)
        {
            moveTimeRemaining = 0;

            if (pendingShooting)
                state = State.Shooting;
            else
                state = State.Idle;
        }

        // The arguments are swapped because the ratio counts down from 1 to 0, which takes the
        // drone from "from" to "to".
        transform.position = Vector3.Lerp(to, from, moveTimeRemaining / moveTime); // This makes from and to flipped, because we want to start from "TO"
    }

    private void UpdateRotate()
    {
        pendingRotate = false;
        rotateTimeRemaining -= Time.deltaTime;

        if (rotateTimeRemaining <= 0)
        {
            rotateTimeRemaining = 0;
        }

        if (rotation == Rotation.Horizontal)
            transform.rotation = Quaternion.Euler(0.0f, Mathf.Lerp(0.0f, 90, rotateTimeRemaining/objectProps.rotateTime), 0.0f);
        else
            transform.rotation = Quaternion.Euler(0.0f, Mathf.Lerp(90, 0.0f, rotateTimeRemaining / objectProps.rotateTime), 0.0f);

        if (rotateTimeRemaining <= 0)
        {
            // Rotation done!
            // Done pending tasks!
            if (pendingMove)
                state = State.Moving;
            else if (pendingShooting)
                state = State.Shooting;
            else
                state = State.Idle;

            // Do the rotation!
            if (rotation == Rotation.Horizontal)
                rotation = Rotation.Vertical;
            else
                rotation = Rotation.Horizontal;
        }
    }

    private void UpdateShooting()
    {
        pendingShooting = false;

        // The blooms are turned on once, on the first shooting frame.
        if (!bloomDown.activeSelf)
        {
            bloomDown.SetActive(true);
            bloomUp.SetActive(true);
        }

        warmUpTimeRemaining -= Time.deltaTime;

        if(warmUpTimeRemaining <= 0)
        {
            warmUpTimeRemaining = 0;
            // Once the beams are on, this returns early, so the bloom scale stays at its last
            // value.
            if (beamDown.activeSelf)
                return;
            beamDown.SetActive(true);
            beamUp.SetActive(true);
        }

        // The bloom grows from zero to full size over the warm up time.
        Vector3 bloomTarget = Vector3.Lerp(Vector3.one, Vector3.zero, warmUpTimeRemaining / objectProps.laserWarmupTime);

        bloomDown.transform.localScale = bloomTarget;
        bloomUp.transform.localScale = bloomTarget;
    }

    public void MoveTo(Vector3 to, float delta)
    {
        if (state == State.Retreating)
            return;

        from = transform.position;
        this.to = to;
        // The move duration is distance divided by speed. For example, 6 units at speed 3 takes 2
        // seconds, and delta adds time on top.
        moveTime = Vector3.Distance(from, to) / objectProps.moveSpeed;
        moveTimeRemaining = moveTime + delta;

        // Moving cancels an active beam straight away.
        if (state == State.Shooting)
        {
            beamDown.SetActive(false);
            beamUp.SetActive(false);
            bloomDown.SetActive(false);
            bloomUp.SetActive(false);
        }
        
        // During deploy or rotation the move is queued, and "from" is set again when it starts.
        if (state == State.Deploying || state == State.Rotating)
        {
            // Start when you're done rotating / deploying
            pendingMove = true;
        }
        else
        {
            // do it now
            state = State.Moving;
        }

    }

    // No way to stop it, it just burns out
    public void StartShooting(float delta)
    {
        if (state == State.Retreating)
            return;
        
        // Any state other than Idle queues the shot, so it starts after the current action ends.
        if(state != State.Idle)
        {
            pendingShooting = true;
        }
        else
        {
            state = State.Shooting;
        }

        warmUpTimeRemaining = objectProps.laserWarmupTime + delta;
    }

    public void Rotate(float delta)
    {
        if (state == State.Retreating)
            return;
        if(state == State.Deploying)
        {
            pendingRotate = true;
        }
        else
        {
            // A rotation during a move queues the move again; it then runs on from its remaining
            // time once the turn is done.
            if (state == State.Moving)
            {
                pendingMove = true;
            }
            else if (state == State.Shooting)
            {
                beamDown.SetActive(false);
                beamUp.SetActive(false);
                bloomDown.SetActive(false);
                bloomUp.SetActive(false);
            }
            else if (state == State.Rotating)
            {
                // A bit of a hack, but best to prevent weirdness
                return;
            }

            state = State.Rotating;
        }
        
        rotateTimeRemaining = objectProps.rotateTime + delta;
    }

    public void StopShooting()
    {
        pendingShooting = false;
        // Immediagely stop shooting
        beamDown.SetActive(false);
        beamUp.SetActive(false);
        bloomDown.SetActive(false);
        bloomUp.SetActive(false);
    }

    public void Retreat()
    {
        // A drone still deploying cannot retreat.
        if (state == State.Retreating || state == State.Deploying)
            return;

        StopShooting();
        pendingMove = false;
        pendingRotate = false;
        pendingShooting = false;
        state = State.Retreating;
    }

    // Cruiser is a bit of a mini object only the bottom bit has collision
    private void OnTriggerEnter(Collider other)
    {
        // Backs destroyed but only if we're not already on the way out
        if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") && doneRetreating == false && other.gameObject.GetComponent<BarrierReachedScript>() != null)
        {
            FormationOutOfPlay();
        }
    }

    public void FormationOutOfPlay()
    {
        StopShooting();
        doneRetreating = true;
        // Frees the drone's slot in the deployable list; this also runs when the drone is
        // destroyed.
        GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.LaserDrone);
        // A drone already destroyed is not destroyed a second time here.
        if (!vulnerableObject.destroyed)
            Destroy(gameObject);
    }
}
