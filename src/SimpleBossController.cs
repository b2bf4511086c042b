/*
 * Drives a boss that wanders between random positions and fires strong bombs on a cooldown. A bomb
 * request is recorded in the strongbomb fields and, when this peer handles collisions, sent to
 * others as a spawn command. SpawnStrongBomb builds the bomb and resets the cooldown and the
 * pending flag. Update moves the boss, counts the cooldown down and sends a still-pending request
 * once the cooldown has run out.
 */
using UnityEngine;

public class SimpleBossController : BossController
{
    public enum MoveState
    {
        Stationary,
        Moving
    }

    #region public variables
    public GameObject strongBombPrefab;
    public GameObject deathRayPrefab;

    public float strongBombAbilityCooldown;
    /// <summary>
    /// Seconds until the next bomb may fire; a value at or below zero lets one fire now.
    /// </summary>
    public float strongbombRemainingCD;
    public bool shootStrongBombNow = false;
    public string strongbombSeed = null;
    public Vector3 strongbombTarget;

    public GameObject normalMesh;
    public GameObject cracklingMesh;
    public GameObject destroyedMesh;
    #endregion

    #region private variables
    GameController gameController;

    public Transform strongBombStartPoint;
    public VulnerableBoss vulnerableElement;
    public bool dead = false;

    #region variables used in movement
    public Vector3 targetPosition;
    public float moveTimePassed;
    public float timeToMove;
    public Vector3 originalPosition;
    public MoveState moveState;
    #endregion
    #endregion

    #region public methods
    /// <summary>
    /// The request is recorded even during cooldown, so Update can send it later; with the cooldown
    /// over it goes out at once. The target takes the start point's height, so start and end share
    /// a height.
    /// </summary>
    public void ShootStrongBomb(string seed, Vector3 targetPosition, float delta)
    {
        strongbombTarget = targetPosition;
        strongbombSeed = seed;
        shootStrongBombNow = true;
        if (strongbombRemainingCD <= 0 && gameController.handleCollisions)
        {
            strongbombTarget.y = strongBombStartPoint.position.y;
            CreateStrongbomb(strongbombSeed, strongBombStartPoint.position, strongbombTarget, 0);
        }

    }

    /// <summary>
    /// The command is due now and carries the stored seed as its name; delta is not used.
    /// </summary>
    private void CreateStrongbomb(string seed,Vector3 startPosition, Vector3 endPosition, float delta)
    {
        if (gameController.handleCollisions)
        {
            BossAbilityCommand com = new BossAbilityCommand();
            com.bossType = GameController.BossType.SimpleBoss;
            com.effectiveTime = gameController.clock.GetNow();
            com.name = strongbombSeed;
            com.position = startPosition;
            com.position2 = endPosition;
            com.saCode = SimpleBossSAController.saCode_SpawnStrongBomb;
            gameController.eventCore.SendEventToOthers(com);

        }
    }

    public void SpawnStrongBomb(string seed, Vector3 startPosition, Vector3 endPosition, float delta)
    {
        // The cooldown and pending flag are reset only on spawn; the sender's command, timed for
        // now, spawns within the send, so Update sends it once.
        strongbombRemainingCD = strongBombAbilityCooldown;
        shootStrongBombNow = false;
        GameObject go = Instantiate(strongBombPrefab);
        go.name = seed;
        go.transform.SetParent(GameObject.FindGameObjectWithTag("DefenderObjects").transform);
        // Init receives the end position before the start position.
        go.GetComponent<StrongbombController>().Init( endPosition, startPosition);
    }

    public void MoveTo(Vector3 position, float delta)
    {
        timeToMove = Vector3.Distance(position, this.gameObject.transform.position) / bossData.moveSpeed;
        moveTimePassed = delta;
        originalPosition = this.gameObject.transform.position;
        targetPosition = position;
        moveState = MoveState.Moving;
    }
    #endregion

    #region MonoBehaivour methods
    void Start()
    {
        moveState = MoveState.Stationary;
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void Update()
    {
        if (dead)
        {
            return;
        }
        if (!vulnerableElement.temporaryInvulnerability)
        {
            if(gameController.singlePlayer && gameController.windowConfigurationType == GameController.WindowConfigurationType.Attacker)
            {
                PerformAI();
            }
        }
        if (moveState == MoveState.Moving)
        {
            moveTimePassed += Time.deltaTime;
            this.gameObject.transform.position = Vector3.Lerp(originalPosition, targetPosition, moveTimePassed / timeToMove);
            if(moveTimePassed >= timeToMove)
            {
                moveState = MoveState.Stationary;
            }
        }
        // Ticking stops once the value goes negative, which leaves it just below zero.
        if(strongbombRemainingCD >= 0)
        {
            strongbombRemainingCD -= Time.deltaTime;
        }
        // A request made during cooldown is sent on the first frame after the cooldown ends, and
        // again on each frame until SpawnStrongBomb clears the flag.
        if (shootStrongBombNow && strongbombRemainingCD < 0 && gameController.handleCollisions)
        {
            strongbombTarget.y = strongBombStartPoint.position.y;
            CreateStrongbomb(strongbombSeed, strongBombStartPoint.position, strongbombTarget, 0);
        }
        // Swaps to the cracked mesh once hp is below a third of the maximum, and only once.
        if(normalMesh.activeSelf && vulnerableElement.hp < (vulnerableElement.objectProps.hp / 3))
        {
            normalMesh.SetActive(false);
            cracklingMesh.SetActive(true);
        }
    }

    private void PerformAI()
    {
        
        // With the cooldown over, the AI aims a bomb at z = -6 and the x it then moves to, naming
        // it from the game controller's defender sequence. Otherwise it only starts a new move
        // when standing still.
        if (strongbombRemainingCD <= 0)
        {
            // Integer Random.Range, so x runs from -8 to 7 and z from 0 to 4.
            float dest = UnityEngine.Random.Range(-8, 8);
            strongbombTarget = new Vector3(dest, transform.position.y, -6);
            strongbombSeed = "SB-" + gameController.defenderIntSeq;
            shootStrongBombNow = true;
            strongbombTarget.y = strongBombStartPoint.position.y;
            CreateStrongbomb(strongbombSeed, strongBombStartPoint.position, strongbombTarget, 0);
            MoveTo(new Vector3(dest, transform.position.y, UnityEngine.Random.Range(0, 5)),0);
        }
        else if (moveState != MoveState.Moving)
        {
            float dest = UnityEngine.Random.Range(-8, 8);
            MoveTo(new Vector3(dest, transform.position.y, UnityEngine.Random.Range(0, 5)),0);
        }
    }

    /// <summary>
    /// Run via SendMessage from VulnerableBoss.ObjectDestroyed. It stops Update, removes the child
    /// colliders and the tag, and destroys the object after 30 seconds.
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
        Destroy(this.gameObject,30.0f);
    }
    #endregion
}
