/*
 * Runs an airplane formation through a timed state machine: a delay, deploy, patrol, and charge or
 * retreat moves, each driven by the deploy data. Start registers the formation with the DefenderAI
 * found by the "AI" tag. Each frame Update counts down counter; while it runs, the current state's
 * Update method moves the formation, and when it hits zero the state changes. A charge or retreat
 * is only begun from Patroling, by setting desiredState. When the last plane is lost, or an
 * outer-frame barrier is hit, the formation is reported out of play and destroyed.
 */
using UnityEngine;

public class AirplaneFormationController : MonoBehaviour
{
    public State state;
    /// <summary>
    /// Requested manoeuvre, read only when a patrol period ends; it is then reset to Patroling, so
    /// a request runs once.
    /// </summary>
    public State desiredState = State.Patroling;
    public SimpleAirplaneDeployData deployData;

    public int charges = 2;
    /// <summary>
    /// Patrol x direction, -1 or 1; the first patrol step moves toward minX.
    /// </summary>
    public float direction = -1;
    /// <summary>
    /// Seconds left in the current state; set by each Start method.
    /// </summary>
    public float counter;
    /// <summary>
    /// Position when the current deploy, charge or retreat began, used as the start of its
    /// interpolation.
    /// </summary>
    public Vector3 originalPosition;

    public int planesLeft;

    public enum State
    {
        PreDeploy,
        Deploying,
        Patroling,
        Charging,
        Retreating,
        RetreatComplete
    }

    private void Start()
    {
        GameObject ai = GameObject.FindGameObjectWithTag("AI");

        if(ai)
        {
            DefenderAI controller = ai.GetComponent<DefenderAI>();

            if (controller != null)
            {
                controller.currentActiveControllableUnit = this;
            }
        }
    }

    void Update()
    {
        counter -= Time.deltaTime;
        if (counter <= 0)
        {
            switch (state)
            {
                case State.PreDeploy:
                    StartDeployManeouver();
                    break;
                case State.Deploying:
                    StartPatroling();
                    break;
                case State.Patroling:
                    // Retreating has no case here, so an expired retreat only returns each frame
                    // and the formation holds still.
                    if (desiredState != State.Patroling)
                    {
                        switch (desiredState)
                        {
                            case State.Charging:
                                Charge();
                                break;
                            case State.Retreating:
                                Retreat();
                                break;
                        }
                        desiredState = State.Patroling;
                    }
                    else
                    {
                        UpdatePatrol();
                    }
                    break;
                case State.Charging:
                    StartPatroling();
                    break;
            }
            return;
        }

        switch (state)
        {
            case State.PreDeploy:
                break;
            case State.Deploying:
                UpdateDeploy();
                break;
            case State.Patroling:
                UpdatePatrol();
                break;
            case State.Charging:
                UpdateCharge();
                break;
            case State.Retreating:
                UpdateRetreat();
                break;
        }
    }

    public void UpdateDeploy()
    {
        // t rises from 0 to 1 as counter falls; with deployTime 3 and counter 1.5, t is 0.5,
        // halfway.
        transform.position = Vector3.Lerp(originalPosition, deployData.deployedPosition, (deployData.deployTime - counter) / deployData.deployTime);
    }

    public void UpdatePatrol()
    {
        // Bounds are checked after the move, so x can pass minX or maxX by one frame's step before
        // turning.
        transform.position = new Vector3(transform.position.x + direction * Time.deltaTime * deployData.speed, transform.position.y, transform.position.z);

        if (transform.position.x < deployData.minX)
        {
            direction = 1;
        }
        if (transform.position.x > deployData.maxX)
        {
            direction = -1;
        }
    }

    public void UpdateCharge()
    {
        //ramp up and then back down again
        if (counter > deployData.chargeTime / 2)
        {
            // First half, t falls from 1 to 0: with chargeTime 6, counter 4.5 gives t 0.5, halfway
            // out, and counter 3 reaches chargePosition.
            transform.position = Vector3.Lerp(deployData.chargePosition, originalPosition, (counter - deployData.chargeTime / 2) / (deployData.chargeTime / 2));
        }
        else
        {
            // Second half returns to originalPosition: counter 1.5 gives t 0.5, halfway back.
            transform.position = Vector3.Lerp(originalPosition, deployData.chargePosition, counter / (deployData.chargeTime / 2));
        }
    }

    public void UpdateRetreat()
    {
        transform.position = Vector3.Lerp(originalPosition, deployData.retreatPosition, (deployData.retreatTime - counter) / deployData.retreatTime);
    }

    public void StartAction(float preDeploymentDelay)
    {
        // A zero or negative delay skips PreDeploy and deploys at once.
        if(preDeploymentDelay <= 0)
        {
            StartDeployManeouver();
            return;
        }
        state = State.PreDeploy;
        counter = preDeploymentDelay;
    }

    public void StartDeployManeouver()
    {
        state = State.Deploying;
        originalPosition = transform.position;
        counter = deployData.deployTime;
    }

    public void StartPatroling()
    {
        state = State.Patroling;
        counter = deployData.patrolTime;
    }

    public void Charge()
    {
        state = State.Charging;
        originalPosition = transform.position;
        counter = deployData.chargeTime;
    }

    public void Retreat()
    {
        state = State.Retreating;
        originalPosition = transform.position;
        counter = deployData.retreatTime;
    }

    public void PlaneDestroyed()
    {
        // Removal happens only when the count reaches exactly zero.
        planesLeft--;

        if(planesLeft == 0)
        {
            FormationOutOfPlay();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // The RetreatComplete check stops a second report if several triggers fire.
        if (other.gameObject.layer == LayerMask.NameToLayer("OuterFrame") && state != State.RetreatComplete && other.gameObject.GetComponent<BarrierReachedScript>() != null)
        {
            FormationOutOfPlay();
        }
    }

    #region UnitList

    void FormationOutOfPlay()
    {
        // Set before reporting so later trigger checks ignore this formation.
        state = State.RetreatComplete;
        GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>().UnitNoLongerInPlay(GameController.DeployableUnitType.SimpleAirplane);
        Destroy(gameObject);
    }

    #endregion
}
