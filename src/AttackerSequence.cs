/*
 * Runs the attacker tutorial as a linear state machine. Each frame DoUpdate checks the current
 * state's completion condition, and when it is met it calls NextState. NextState hides the current
 * screens, shows the next ones and sets up the following step: it spawns waves, resets counters,
 * arms the gun callback and changes the time scale and cursor lock. The stages follow the enum's
 * order, except that a hit during the first wave skips the dodge demonstration. DoActivate must
 * run first, because it finds the GameController that every other member uses. In every state,
 * DoUpdate also watches for a powerup and points it out once.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class AttackerSequence : TutorialSequence
{
    /// <summary>
    /// Members are declared in tutorial order, and DoUpdate relies on that order when it tests
    /// state &lt; State.Boss, so any stage inserted before Boss also holds the boss distance fixed.
    /// </summary>
    public enum State
    {
        Initial,
        Movement,
        MovementConfirmation,
        FirstWaveWarning,
        FirstWaveDeployed,
        FirstWaveDodged,
        FirstHit,
        HealthNotification,
        Shooting,
        Overheat,
        IntentionalOverheat,
        CoolingOff,
        WeaponChange,
        LaserDamage,
        SelfTargetingBeam,
        MultipleEnemies,
        Boss,
        BossLowHp,
        BossDeath
    }

    private GameObject canvasPrefab;
    public GameObject mainPanel;
    public TutorialController controller;
    public GameController gameController;
    private NoWeapon noWeapon;

    [Header("Screens")]
    public GameObject movementText;
    public GameObject secondMovementText;
    public GameObject firstWaveWarning;
    public GameObject firstWaveDodgedMessage;
    public GameObject firstHitMessage;
    public GameObject healthPointer;
    public GameObject shootingInstructions;
    public GameObject heatText;
    public GameObject heatPointer;

    public GameObject overheatNowText;
    public GameObject coolingOffText;

    public GameObject weaponChangeText;
    public GameObject weaponChangePointer1;
    public GameObject weaponChangePointer2;
    public GameObject laserDamageText;
    public GameObject selfTargetingBeamText;
    public GameObject multipleEnemiesText;
    public GameObject scorePointer;
    public GameObject bossIntro;

    public GameObject bossDistancePointer;
    public GameObject smartbombText;
    public GameObject smartbombPointer;
    public GameObject smartbombDetonationText;
    public GameObject powerupText;
    public GameObject bossLowHp;
    public GameObject bossDead;

    public Text warningClock;
    public Text warningClock2;
    /// <summary>
    /// The wave being watched; a destroyed Unity object compares equal to null, which is how the
    /// wave-cleared checks detect it.
    /// </summary>
    GameObject deployedFormation;
    GameObject deployedShooters;
    /// <summary>
    /// The fighter the ship is steered into during FirstWaveDodged; it is only assigned when the
    /// first wave was dodged.
    /// </summary>
    VulnerableObject deployedFighter;
    /// <summary>
    /// Ship position captured on entering FirstWaveDodged, the start point of the two-second glide.
    /// </summary>
    Vector3 originalPos;
    public State state;
    CollisionHandler shipCollisionHandler;

    /// <summary>
    /// bossShotWeapon is set when a smartbomb is first spotted and bossWeaponDetonated when its
    /// object is gone, so each smartbomb message appears once.
    /// </summary>
    private bool bossShotWeapon;
    private bool bossWeaponDetonated;
    /// <summary>
    /// powerupGenerated is set when a powerup is first spotted and powerupCollected once its object
    /// disappears; after both, the powerup watch in DoUpdate does nothing.
    /// </summary>
    private bool powerupGenerated;
    private bool powerupCollected;
    /// <summary>
    /// Shared scratch value: an input accumulator in Movement and a countdown in seconds in
    /// FirstWaveWarning, FirstWaveDodged, CoolingOff and SelfTargetingBeam; NextState sets it
    /// before each of those states.
    /// </summary>
    private float counter;
    private GameObject powerup;
    private GameObject smartbomb;
    private SimpleBossController tutorialBoss;
    /// <summary>
    /// Counts down from 10 through ShotsFired; the shooting stages end when it drops below zero.
    /// </summary>
    private int shotsRemaining;

    protected override void DoActivate()
    {
               
        mainPanel.SetActive(true);
        bossShotWeapon = false;
        bossWeaponDetonated = false;
        powerupGenerated = false;
        powerupCollected = false;
        // Every other member reaches the ship and world through this reference; TutorialSequence
        // only calls DoUpdate after Activate has run this.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
        gameController.eventCore.shipControls.shipControlledByPlayer = false;
        state = State.Initial;

        //Add NoWeapon Component
        noWeapon = GetComponent<NoWeapon>();
        // Turned on for the tutorial's duration and turned back off in DoDeActivate.
        shipCollisionHandler = gameController.eventCore.shipControls.GetComponent<CollisionHandler>();
        shipCollisionHandler.resetPositionOnDeath = true;

        // Reuses an existing NoWeapon on this object so repeated activation does not add a second
        // one.
        if (noWeapon == null)
        {
            noWeapon = gameObject.AddComponent<NoWeapon>();
        }

        // Selects a one-entry boss list whose only id is the int default 0; DoUpdate then reads
        // bossesLeftToSpawn[0].
        BossesList bosses = new BossesList();
        bosses.bosses = new int[1];

        gameController.worldMover.SelectBosses(bosses);

    }

    protected override void DoDeActivate()
    {
        shipCollisionHandler.resetPositionOnDeath = false;
        mainPanel.SetActive(false);
    }

    protected override void DoUpdate()
    {
        // Before the Boss stage, distanceToBoss is pinned every frame to the first pending boss's
        // distance, so the boss approach cannot progress during earlier lessons.
        if (state < State.Boss)
        {
            gameController.worldMover.distanceToBoss = gameController.worldMover.bossesLeftToSpawn[0].distance;
        }
        

        switch (state)
        {
            // Initial only keeps the weapon off; it, MovementConfirmation and HealthNotification
            // have no exit here and advance only through a call to the public NextState.
            case State.Initial:
                this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();
                break;

            case State.Movement:
                this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();

                // Adds the absolute axis values each frame; at a magnitude of 1 on one axis per
                // frame, the total passes 50 after 51 frames, and diagonal input gets there in
                // about half that.
                counter += Math.Abs(Input.GetAxis("ShipHorizontal"));
                counter += Math.Abs(Input.GetAxis("ShipVertical"));

                if (counter > 50)
                {
                    NextState();
                }

                break;

            case State.FirstWaveWarning:
                this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();
                // Counts down from the 2 seconds set in NextState; the clamp makes the clock read
                // 0.00 rather than a negative value, and 1.236 shows as 1.24.
                counter -= Time.deltaTime;

                if (counter <= 0)
                {
                    counter = 0;
                    NextState();
                }

                warningClock.text = counter.ToString("0.00");
                break;

            case State.FirstWaveDeployed:
                // The formation root reads as null once destroyed, which counts as a dodge.
                if (deployedFormation == null)
                {
                    NextState();
                }

                // Any shield loss means a hit: the double call passes through FirstWaveDodged into
                // HealthNotification in the same frame, skipping the dodge demonstration.
                if (shipCollisionHandler.shield < shipCollisionHandler.maxShield)
                {
                    NextState();
                    NextState();
                }
                break;

            case State.FirstWaveDodged:
                // Player input stays off while the ship is moved automatically.
                gameController.eventCore.shipControls.shipControlledByPlayer = false;
                counter -= Time.deltaTime;

                //Move to target
                Vector3 target = deployedFighter.gameObject.transform.position;
                // The target takes the fighter's x, a fixed z of -5 and the ship's own y.
                target.z = -5;
                target.y = gameController.eventCore.shipControls.transform.position.y;

                if (counter <= 0)
                {
                    counter = 0;                    
                }

                // counter runs from 2 to 0, so t = counter/2 falls from 1 to 0 and the ship glides
                // from originalPos to target over two seconds; counter 0.5 gives t 0.25, three
                // quarters of the way.
                gameController.eventCore.shipControls.transform.position = Vector3.Lerp(target, originalPos, (counter / 2f));

                if (deployedFighter.destroyed)
                {
                    this.NextState();
                }
                break;

            case State.Shooting:
                // Forces the basic gun back in if another weapon is active, since the ShotsFired
                // callback sits on that gun.
                if (this.gameController.eventCore.shipControls.currentWeaponry.GetWeaponType() != ShipControls.WeaponType.PewPewGun)
                {
                    this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();
                    this.gameController.eventCore.shipControls.currentWeaponry = this.gameController.eventCore.shipControls.guns;
                    this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOn();
                }

                // shotsRemaining starts at 10 and ShotsFired decrements it, so this passes on the
                // 11th counted shot (10 to -1).
                if (this.shotsRemaining < 0)
                {
                    this.NextState();
                }

                break;

            case State.Overheat:
                if (this.gameController.eventCore.shipControls.currentWeaponry.GetWeaponType() != ShipControls.WeaponType.PewPewGun)
                {
                    this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();
                    this.gameController.eventCore.shipControls.currentWeaponry = this.gameController.eventCore.shipControls.guns;
                    this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOn();
                }

                // After the second round of 11 shots the callback is detached from the gun swapped
                // in above, and the counter is parked at 0.
                if (this.shotsRemaining < 0)
                {
                    this.gameController.eventCore.shipControls.currentWeaponry.SetWeaponActivationCallback(null);
                    this.shotsRemaining = 0;
                    this.NextState();
                }

                break;

            case State.IntentionalOverheat:
                // Waits until the gun reports overheating from sustained fire.
                if (this.gameController.eventCore.shipControls.currentWeaponry.IsOverheated())
                {
                    this.NextState();
                }

                break;

            case State.CoolingOff:
                // Five-second countdown set by NextState; the strict test ends it on the first
                // frame past zero.
                counter -= Time.deltaTime;
                if (counter < 0)
                {
                    this.NextState();
                }


                break;

            case State.WeaponChange:
                // Advances once the laser is selected; LaserDamage then waits for the
                // self-targeting beam.
                if (this.gameController.eventCore.shipControls.currentWeaponry.GetWeaponType() == ShipControls.WeaponType.LaserGun)
                {
                    this.NextState();
                }
                break;

            case State.LaserDamage:
               if (this.gameController.eventCore.shipControls.currentWeaponry.GetWeaponType() == ShipControls.WeaponType.SelfTargetingBeam)
                {
                    this.NextState();
                }
                break;

            case State.SelfTargetingBeam:
                // Six-second countdown, shown on warningClock2.
                counter -= Time.deltaTime;
                if (counter < 0)
                {
                    this.NextState();
                }

                this.warningClock2.text = counter.ToString("0.00");

                break;

            case State.MultipleEnemies:
                // The shield is raised to 100 every frame here and in BossLowHp whenever it falls
                // below that, so the ship cannot be worn down in these stages.
                if (gameController.eventCore.shipControls.GetComponent<CollisionHandler>().shield < 100)
                {
                    this.gameController.eventCore.shipControls.GetComponent<CollisionHandler>().shield = 100;
                }

                // The wave is redeployed whenever the previous one is destroyed and found again by
                // name; LaserDamage clears deployedFormation, so the first wave appears on entry.
                if (deployedFormation == null)
                {
                    this.gameController.DeployDefenderUnitRandomly(GameController.DeployableUnitType.WedgeFormation, "tutorial2");
                    deployedFormation = GameObject.Find("WedgeFormation(Clone)");
                }

                if (deployedShooters == null)
                {
                    // The column is found through its first shooter, named from the seed.
                    gameController.DeployDefenderUnitRandomly(GameController.DeployableUnitType.MiniShooter, "tutorials2");
                    deployedShooters = GameObject.Find("tutorials2-0");
                }

                // Advances once the attacker score passes 600.
                if (this.gameController.attackerScore.score > 600)
                {
                    NextState();
                }

                break;

            case State.Boss:
                // Finds the boss by tag once it exists and sets its dead flag, which NextState
                // clears on leaving this stage.
                if (tutorialBoss == null)
                {
                    GameObject boss = GameObject.FindGameObjectWithTag("Boss");
                    if (boss != null)
                    {
                        tutorialBoss = boss.GetComponent<SimpleBossController>();
                        tutorialBoss.dead = true;
                    }
                    else
                    {
                        // While no boss exists, distanceToBoss shrinks by ten times the world
                        // speed per second.
                        this.gameController.worldMover.distanceToBoss -= Time.deltaTime * this.gameController.worldMover.speed * 10f;
                    }
                }
                else if (tutorialBoss.vulnerableElement.hp < (tutorialBoss.vulnerableElement.objectProps.hp / 3f))
                {
                    // Advances when boss hp falls below a third of its configured hp, for example
                    // below 100 of 300; NextState relies on tutorialBoss being set, which this
                    // branch guarantees.
                    this.NextState();
                }
                break;

            case State.BossLowHp:
                if (gameController.eventCore.shipControls.GetComponent<CollisionHandler>().shield < 100)
                {
                    this.gameController.eventCore.shipControls.GetComponent<CollisionHandler>().shield = 100;
                }

                // A destroyed boss reads as null; the checks below still run in the same frame.
                if (this.tutorialBoss == null)
                {
                    this.NextState();
                }

                // Scans DefenderObjects children for names containing SB- until one is seen; if
                // several match in one pass, the last one becomes the tracked smartbomb.
                if (this.bossShotWeapon == false)
                {
                    GameObject defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects");
                    foreach (Transform child in defenderObjects.transform)
                    {
                        if (child.name.Contains("SB-"))
                        {
                            ShowSmartbombText(child.gameObject);
                        }
                    }
                } 
                else
                {
                    // Once the tracked smartbomb object is gone, the detonation message replaces
                    // the warning, one time only.
                    if (!this.bossWeaponDetonated && this.smartbomb == null)
                    {
                        ShowSmartbombDetonatedText();
                    }
                }

                break;

            default:

                break;
        }

        // Runs in every stage: the first time a child whose name contains P- exists it is pointed
        // out, and once that object is destroyed the hint is hidden. When several match, the last
        // one is tracked.
        if (powerupGenerated == false)
        {
            GameObject defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects");
            foreach (Transform child in defenderObjects.transform)
            {
                if (child.name.Contains("P-"))
                {
                    ActivatePowerupHelp(child.gameObject);
                }
            }
        } else
        {
            if (!powerupCollected && powerup == null)
            {
                this.powerupText.SetActive(false);
                this.powerupCollected = true;
            }
        }
    }


    private void ShowSmartbombText(GameObject sb)
    {
        // Slows the game to a tenth of normal speed while the smartbomb is pointed out;
        // ShowSmartbombDetonatedText restores it.
        Time.timeScale = 0.1f;
        this.smartbombText.SetActive(true);
        this.smartbombPointer.SetActive(true);
        // The pointer follows the smartbomb's transform on screen.
        this.smartbombPointer.GetComponent<GameObjectToUiTracker>().trackedObject = sb.transform;
        this.smartbomb = sb;
        this.bossShotWeapon = true;

    }

    private void ShowSmartbombDetonatedText()
    {
        // Restores the normal speed changed by ShowSmartbombText.
        Time.timeScale = 1f;
        this.smartbombText.SetActive(false);
        this.smartbombDetonationText.SetActive(true);
        this.smartbombPointer.SetActive(false);
        this.bossWeaponDetonated = true;
    }

    private void ActivatePowerupHelp(GameObject powerup)
    {
        this.powerupText.SetActive(true);
        this.powerupGenerated = true;
        this.powerup = powerup;
        this.powerupText.GetComponent<GameObjectToUiTracker>().trackedObject = powerup.transform;
    }

    /// <summary>
    /// Registered as the gun's activation callback when HealthNotification ends, and detached at
    /// the end of Overheat.
    /// </summary>
    public void ShotsFired()
    {
        shotsRemaining--;
    }

    /// <summary>
    /// Leaves the current state: each case hides that state's screens, shows the next ones,
    /// prepares the values the next DoUpdate case reads, and sets state. In BossDeath no case
    /// matches, so a call does nothing.
    /// </summary>
    public void NextState()
    {
        switch (state)
        {
            case State.Initial:
                counter = 0;
                this.gameController.eventCore.shipControls.shipControlledByPlayer = true;
                mainPanel.SetActive(false);
                this.state = State.Movement;
                movementText.SetActive(true);
                // While the player flies, the cursor is locked and hidden; screens that need
                // clicks make it visible and confined.
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
                break;

            case State.Movement:
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;

                this.gameController.eventCore.shipControls.shipControlledByPlayer = false;
                this.state = State.MovementConfirmation;
                secondMovementText.SetActive(true);

                break;

            case State.MovementConfirmation:
                Cursor.lockState = CursorLockMode.Locked;
                this.gameController.eventCore.shipControls.shipControlledByPlayer = true;
                Cursor.visible = false;

                this.state = State.FirstWaveWarning;
                movementText.SetActive(false);

                firstWaveWarning.SetActive(true);
                // Starts the two-second countdown read by FirstWaveWarning.
                counter = 2f;
                break;

            case State.FirstWaveWarning:
                warningClock.gameObject.SetActive(false);
                gameController.DeployDefenderUnitRandomly(GameController.DeployableUnitType.WedgeFormation, "tutorial1");
                // The unit named tutorial1-1 sits under the formation root, so its parent is kept;
                // that root reading as null later marks the wave as cleared.
                deployedFormation = GameObject.Find("tutorial1-1").transform.parent.gameObject;                
                this.state = State.FirstWaveDeployed;

                break;

            case State.FirstWaveDeployed:
                this.gameController.eventCore.shipControls.shipControlledByPlayer = false;
                firstWaveWarning.SetActive(false);
                firstWaveDodgedMessage.SetActive(true);
                this.state = State.FirstWaveDodged;
                counter = 2;

                // Start point for the automatic glide in FirstWaveDodged.
                originalPos = this.gameController.eventCore.shipControls.transform.position;

                // Only after a real dodge is a second wave deployed, and its unit tutorial2-13 is
                // chosen as the fighter to fly into; on the hit path the formation still exists
                // and this is skipped.
                if (deployedFormation == null)
                {
                    gameController.DeployDefenderUnitRandomly(GameController.DeployableUnitType.WedgeFormation, "tutorial2");
                    deployedFighter = GameObject.Find("tutorial2-13").GetComponent<VulnerableObject>();
                }
                break;

            case State.FirstWaveDodged:
                // Pauses the game while the health screen is up; HealthNotification sets timeScale
                // back to 1.
                Time.timeScale = 0;

                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;

                   firstWaveDodgedMessage.SetActive(false);
                healthPointer.SetActive(true);
                firstHitMessage.SetActive(true);
                this.state = State.HealthNotification;
                break;

            case State.HealthNotification:
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;

                gameController.eventCore.shipControls.shipControlledByPlayer = true;
                this.shootingInstructions.SetActive(true);
                healthPointer.SetActive(false);
                firstHitMessage.SetActive(false);
                Time.timeScale = 1f;
                // Callback set on the basic gun, which the swap below makes the active weaponry.
                this.gameController.eventCore.shipControls.guns.SetWeaponActivationCallback(ShotsFired);
                this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOff();
                this.gameController.eventCore.shipControls.currentWeaponry = this.gameController.eventCore.shipControls.guns;
                this.gameController.eventCore.shipControls.currentWeaponry.SwitchWeaponOn();
                // Allows 11 counted shots before Shooting advances.
                shotsRemaining = 10;
                this.state = State.Shooting;
                break;

            case State.Shooting:
                this.shootingInstructions.SetActive(false);
                heatPointer.SetActive(true);
                heatText.SetActive(true);
                // Calls CoolWeapon on the gun before the heat lesson and grants another 10 counted
                // shots.
                this.gameController.eventCore.shipControls.currentWeaponry.CoolWeapon();
                shotsRemaining = 10;
                this.state = State.Overheat;
                break;

            case State.Overheat:
                heatText.SetActive(false);
                this.overheatNowText.SetActive(true);
                this.state = State.IntentionalOverheat;
                break;

            case State.IntentionalOverheat:
                overheatNowText.SetActive(false);
                coolingOffText.SetActive(true);
                this.state = State.CoolingOff;
                counter = 5;
                break;

            case State.CoolingOff:
                heatPointer.SetActive(false);
                coolingOffText.SetActive(false);
                weaponChangeText.SetActive(true);

                weaponChangePointer1.SetActive(true);
                weaponChangePointer2.SetActive(true);
                this.state = State.WeaponChange;
                break;

            case State.WeaponChange:
                laserDamageText.SetActive(true);
                weaponChangeText.SetActive(false);
                weaponChangePointer1.SetActive(false);
                weaponChangePointer2.SetActive(false);
                this.state = State.LaserDamage;
                break;

            case State.LaserDamage:
                // Clearing it also makes MultipleEnemies deploy a fresh wave on its first frame.
                deployedFormation = null; //stop checking for this formation, it's already gone
                laserDamageText.SetActive(false);
                selfTargetingBeamText.SetActive(true);
                this.state = State.SelfTargetingBeam;
                counter = 6;
                break;

            case State.SelfTargetingBeam:
                multipleEnemiesText.SetActive(true);
                selfTargetingBeamText.SetActive(false);
                scorePointer.SetActive(true);
                this.state = State.MultipleEnemies;
                break;

            case State.MultipleEnemies:
                bossIntro.SetActive(true);
                scorePointer.SetActive(false);

                bossDistancePointer.SetActive(true);
                multipleEnemiesText.SetActive(false);
                this.state = State.Boss;
                break;

            case State.Boss:
                // Clears the dead flag set when DoUpdate found the boss.
                tutorialBoss.dead = false;
                bossLowHp.SetActive(true);
                bossIntro.SetActive(false);
                bossDistancePointer.SetActive(false);
                this.state = State.BossLowHp;
                break;

            case State.BossLowHp:
                // A smartbomb still in flight when the boss goes ends its slow motion here.
                if (this.bossShotWeapon && !this.bossWeaponDetonated)
                {
                    ShowSmartbombDetonatedText();
                }
                bossLowHp.SetActive(false);
                bossDead.SetActive(true);
                smartbombDetonationText.SetActive(false);
                this.state = State.BossDeath;

                // Frees the cursor for the end screen.
                Cursor.visible = true;
                Cursor.lockState = CursorLockMode.None;
                Cursor.lockState = CursorLockMode.Confined;
                break;
        }
    }

    /// <summary>
    /// Hides the end texts, including a powerup hint that was never collected, then leaves through
    /// GameController.
    /// </summary>
    public void GoToMainMenu()
    {
        this.bossDead.SetActive(false);
        this.powerupText.SetActive(false);
        gameController.PerformGameQuitActions(false, true);
    }
}
