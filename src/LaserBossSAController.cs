/*
 * Turns the player's laser boss controls into BossAbilityCommands sent through the event core,
 * each timed two defender delays after the shared clock's now. It also exposes the methods that
 * act on the boss directly, such as MoveBoss, the main-gun and laser start and stop calls, and
 * CreateProjectile. Every Issue method sends nothing while the boss's vulnerable element has
 * temporary invulnerability, and the toggle orders pick their code from the boss's gun or laser
 * state at the moment of sending. Each frame Update reads move input and copies the boss's three
 * heat values onto the panel sliders.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LaserBossSAController : MonoBehaviour{

    //Should be sent from server
    public GameController gameController;

    /// <summary>
    /// Returns the boss cached in OnEnable while this object is active and the cache is set;
    /// otherwise it searches again by the Boss tag.
    /// </summary>
    public LaserBossController bossController {
        get {
            if (gameObject.activeSelf && _bossController != null) {
                return _bossController;
            } else {
                return GameObject.FindGameObjectWithTag("Boss").GetComponent<LaserBossController>();
            }

        }
    }
    
    public LaserBossController _bossController;

    public SpecialAbilitySAController saController;

    //sending this
    public const int saCode_Move = 0;
    /// <summary>
    /// These codes are read with bossType LaserBoss; the Issue methods here send codes 0, 1, 4 to 7
    /// and 10 to 12.
    /// </summary>
    public const int saCode_ShootMainGun = 1;
    public const int saCode_CreateProjectileM = 2;
    public const int saCode_CreateProjectileS = 3;
    public const int saCode_ActivateVerticalLaser = 4;
    public const int saCode_DeactivateVerticalLaser = 5;
    public const int saCode_ActivateHorizontalLaser = 6;
    public const int saCode_DeactivateHorizontalLaser = 7;
    public const int saCode_TurnVerticalLaserUp = 8;
    public const int saCode_TurnVerticalLaserDown = 9;
    public const int saCode_StopShootMainGun = 10;
    public const int saCode_RotateUp = 11;
    public const int saCode_RotateDown = 12;

    public Slider verticalLaserHeat;
    public Slider horizontalLaserHeat;
    public Slider gunHeat;

    bool moveOnNextClick = false;
    /// <summary>
    /// Move targets are clamped to these world x and z bounds; miny and maxy bound z.
    /// </summary>
    public float maxx;
    public float minx;
    public float maxy;
    public float miny;

    public bool ObjectExists() {
        return GameObject.FindGameObjectWithTag("Boss") != null;
    }

    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnEnable() {
        _bossController = GameObject.FindGameObjectWithTag("Boss").GetComponent<LaserBossController>();
    }

    // Update is called once per frame
    void Update () {
        // A destroyed boss compares equal to null in Unity, so the sliders stop updating and the
        // shared panel is asked to hide.
        if (_bossController == null) {
            saController.HideLast();
            return;
        }

        CheckMove();
        // The sliders take the boss's heat values as they are, so each slider's range has to match
        // the boss's heat scale.
        verticalLaserHeat.value = bossController.heatVertical;
        horizontalLaserHeat.value = bossController.heatHorizontal;
        gunHeat.value = bossController.gunHeat;
    }

    public void MoveOnNextClick() {
        moveOnNextClick = true;
    }

    public void CheckMove() {
        //First click move order or right click move order
        if ((Input.GetMouseButtonDown(0) && moveOnNextClick) || Input.GetMouseButtonDown(1)) {
            // A right click moves without arming, and a successful right-click move also clears an
            // armed left-click move.
            if (IssueMoveOrder()) {
                moveOnNextClick = false;
            }
        }
    }

    public void KeyMoveOrder() {
        IssueMoveOrder();
    }

    //Calls move chase only if object could be found in raycasting
    // called from both click and key
    // returns true if object was found
    public bool IssueMoveOrder() {
        // While invulnerable this returns false, so an armed left-click move stays armed.
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return false;
        }

        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hit, 2048f)) {
            // A hit at x = 300 with maxx = 250 targets x = 250, and the boss keeps its current
            // height.
            Vector3 target = new Vector3(Mathf.Clamp(hit.point.x, minx, maxx),
                                              bossController.gameObject.transform.position.y,
                                              Mathf.Clamp(hit.point.z, miny, maxy));

            BossAbilityCommand com = new BossAbilityCommand();
            com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
            com.bossType = GameController.BossType.LaserBoss;
            com.position = target;
            com.saCode = saCode_Move;
            
            gameController.eventCore.SendEventToOthers(com);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always asks to start the main gun, unlike IssueToggleMainGunOrder, which may send a stop.
    /// </summary>
    public void IssueShootMainGunOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        com.saCode = saCode_ShootMainGun;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void IssueToggleVerticalLaserOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        // Any vertical laser state other than Shooting sends an activate order; only Shooting
        // sends a deactivate order.
        if(bossController.verticalLaserState != LaserBossController.LaserState.Shooting)
            com.saCode = saCode_ActivateVerticalLaser;
        else
            com.saCode = saCode_DeactivateVerticalLaser;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void IssueRotateUpOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        // Sends RotateUp, code 11; TurnVerticalLaserUp is a separate code not sent by this
        // component.
        com.saCode = saCode_RotateUp;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void IssueRotateDownOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        com.saCode = saCode_RotateDown;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void IssueToggleHorizontalLaserOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        if (bossController.horizontalLaserState != LaserBossController.LaserState.Shooting)
            com.saCode = saCode_ActivateHorizontalLaser;
        else
            com.saCode = saCode_DeactivateHorizontalLaser;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void IssueToggleMainGunOrder() {
        if (bossController.vulnerableElement.temporaryInvulnerability) {
            return;
        }
        BossAbilityCommand com = new BossAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.bossType = GameController.BossType.LaserBoss;
        // Any gun state other than Idle sends a stop order.
        if (bossController.gunState == LaserBossController.FrontGunState.Idle)
            com.saCode = saCode_ShootMainGun;
        else
            com.saCode = saCode_StopShootMainGun;

        gameController.eventCore.SendEventToOthers(com);
    }

    public void MoveBoss(Vector3 point, float delta) {
        bossController.MoveTo(point, delta);
    }

    public void ShootMainGun(float delta) {
        //Main attack shoot one click
        bossController.StartShootingMainGun();
    }

    public void DeactivateMainGun() {
        bossController.StopShootingMainGun();
    }

    /// <summary>
    /// Unlike the laser stop calls, rotation passes delta on to the boss.
    /// </summary>
    public void RotateVerticalLaserUp(float delta) {
        bossController.StartRotationUp(delta);
    }

    public void RotateVerticalLaserDown(float delta) {
        bossController.StartRotationDown(delta);
    }

    /// <summary>
    /// Forwards the position, gun state and delta unchanged to the boss's CreateMainGunProjectiles.
    /// </summary>
    public void CreateProjectile(Vector3 position, LaserBossController.FrontGunState state, float delta) {
        bossController.CreateMainGunProjectiles(position, state, delta);
    }

    public void ActivateVerticalLaser(float delta) {
        bossController.ShootVerticalLasers(delta);
    }

    public void DeactivateVerticalLaser(float delta) {
        bossController.StopShootingVerticalLasers();
    }

    public void ActivateHorizontalLaser(float delta) {
        bossController.ShootHorizontalLasers(delta);
    }

    public void DeactivateHorizontalLaser(float delta) {
        bossController.StopShootingHorizontalLasers();
    }
}
