/*
 * Turns the player's heavy cruiser controls into SpecialAbilityCommands sent through the event
 * core, each scheduled two defender delays after the shared clock's now, and offers Retreat, Move
 * and Shoot as the methods that act on the cruiser itself. Moves are armed by MoveOnNextClick and
 * fired by the next left click that hits a collider, with the target clamped to this component's
 * bounds. A shoot order carries no target. Each frame Update reads input and mirrors the cruiser's
 * moving, shooting, retreating and reload state onto the panel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HeavyCruiserSAController : MonoBehaviour {

    //Should be sent from server
    public GameController gameController;

    /// <summary>
    /// Uses the cruiser cached in OnEnable while this object is active and the cache is set,
    /// otherwise searches by the HeavyCruiser tag.
    /// </summary>
    public HeavyCruiserFormationController formationController {
        get {
            if (gameObject.activeSelf && _formationController != null) {
                return _formationController;
            } else {
                return GameObject.FindGameObjectWithTag("HeavyCruiser").GetComponent<HeavyCruiserFormationController>();
            }

        }
    }
    public HeavyCruiserFormationController _formationController;

    //Sent from server
    public SpecialAbilitySAController saController;

    //sending this
    public const int saCode_Move = 0;
    public const int saCode_Retreat = 1;
    public const int saCode_Shoot = 2;
    public const int saCode_FormationDiamond = 3;
    public const int saCode_FormationSpread = 4;

    bool moveOnNextClick = false;
    public float maxx;
    public float minx;
    public float maxy;
    public float miny;

    public bool ObjectExists() {
        return GameObject.FindGameObjectWithTag("HeavyCruiser") != null;
    }

    public Image moveBorder;
    public Image shootBorder;
    public Image retreatBorder;

    public Image shootCooldownImage;
    
    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnEnable() {
        // Hiding the retreat border on each enable starts the panel without a retreat highlight;
        // UpdateUIButtonStates only ever turns it on.
        retreatBorder.gameObject.SetActive(false);
        _formationController = GameObject.FindGameObjectWithTag("HeavyCruiser").GetComponent<HeavyCruiserFormationController>();
    }

    // Update is called once per frame
    void Update () {
        // Unity reports a destroyed cruiser as null, so a removed cruiser stops all input and
        // hides the shared panel.
        if(_formationController == null) {
            saController.HideLast();
            return;
        }

        CheckMove();
        CheckShoot();
        UpdateUIButtonStates();
    }

    public void RequestRetreat() {
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.unitType = GameController.DeployableUnitType.HeavyCruiser;
        com.saCode = saCode_Retreat;
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        gameController.eventCore.SendEventToOthers(com);
    }

    public void Retreat() {
        formationController.Retreat();
    }

    public void MoveOnNextClick() {
        moveOnNextClick = true;
    }

    public void CheckMove() {
        // A click that misses every collider leaves the move armed for the next click.
        if(Input.GetMouseButtonDown(0) && moveOnNextClick) {
            if (IssueMoveOrder()) {
                moveOnNextClick = false;
            }
        }
    }

    public void KeyMove() {
        IssueMoveOrder();
    }

    //Calls move chase only if object could be found in raycasting
    // called from both click and key
    // returns true if object was found
    public bool IssueMoveOrder() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        if(Physics.Raycast(ray, out hit, 2048f)) {
            // x and z are clamped into minx..maxx and miny..maxy and the cruiser keeps its own
            // height; a hit at z = -20 with miny = 0 targets z = 0.
            Vector3 target = new Vector3(Mathf.Clamp(hit.point.x, minx, maxx),
                                              formationController.gameObject.transform.position.y,
                                              Mathf.Clamp(hit.point.z, miny, maxy));

            SpecialAbilityCommand com = new SpecialAbilityCommand();
            com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
            com.unitType = GameController.DeployableUnitType.HeavyCruiser;
            com.position = target;
            com.saCode = saCode_Move;

            gameController.eventCore.SendEventToOthers(com);
            return true;
        }
        return false;
    }

    public void Move(Vector3 point, float delta) {
        formationController.MoveTo(point, delta);
    }

    // SHOOT
    public void CheckShoot() {
    }

    public void RequestShoot() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // No position is set on this command, and Shoot calls the cruiser's Shoot with no
        // arguments.
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.unitType = GameController.DeployableUnitType.HeavyCruiser;
        com.saCode = saCode_Shoot;
        gameController.eventCore.SendEventToOthers(com);
    }

    public void Shoot(float delta) {
        formationController.Shoot();
    }

    void UpdateUIButtonStates() {
        if (!formationController.isRetreating) {
            shootBorder.gameObject.SetActive(formationController.isShooting);
            moveBorder.gameObject.SetActive(formationController.isMoving);

            // Bar width is 45 times timeUntilReadyToShoot over the whole discharge, reload and
            // warm-up cycle, clamped to 0..45; with times of 1, 3 and 1 seconds and 2.5 seconds
            // left, the width is 22.5.
            shootCooldownImage.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(45.0f * (formationController.timeUntilReadyToShoot / (formationController.deployData.dischargeTime+ formationController.deployData.reloadTime + formationController.deployData.warmUpTime)), 0, 45.0f), 45.0f);
        }
        else {
            // While retreating, the move and shoot borders are hidden and the retreat border
            // shows.
            shootBorder.gameObject.SetActive(false);
            moveBorder.gameObject.SetActive(false);
            retreatBorder.gameObject.SetActive(true);
        }
    }
}
