/*
 * Drives the diamond airplane formation from the player's UI and mouse: move, shoot, retreat and
 * formation-change orders become SpecialAbilityCommands sent through the event core, each timed
 * two defender delays after the shared clock's now. Move and shoot are armed by a button and fired
 * by the next left click that hits a collider, and arming one disarms the other so a click carries
 * one armed order. The X key shoots at the cursor at once. Retreat, Move, Shoot and
 * ChangeFormation act on the formation directly, and every frame UpdateUIButtonStates mirrors the
 * formation's state onto the panel's images.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DiamondAirplaneFormationSAController : MonoBehaviour {

    //Should be sent from server
    public GameController gameController;

    /// <summary>
    /// Returns the cache set in OnEnable while this object is active and the cache is set, and
    /// otherwise looks the formation up by its tag again.
    /// </summary>
    public DiamondFormationController formationController {
        get {
            if (gameObject.activeSelf && _formationController != null) {
                return _formationController;
            } else {
                return GameObject.FindGameObjectWithTag("DiamondFormation").GetComponent<DiamondFormationController>();
            }

        }
    }
    public DiamondFormationController _formationController;

    //Sent from server
    public SpecialAbilitySAController saController;

    //sending this
    public const int saCode_Move = 0;
    public const int saCode_Retreat = 1;
    /// <summary>
    /// Code 2 means shoot here but shield for the Buldog; the command's unitType tells them apart.
    /// </summary>
    public const int saCode_Shoot = 2;
    public const int saCode_FormationDiamond = 3;
    public const int saCode_FormationSpread = 4;

    bool moveOnNextClick = false;
    /// <summary>
    /// Bounds for move targets in world x and z; miny and maxy bound z, not height. Shot targets
    /// are not clamped.
    /// </summary>
    public float maxx;
    public float minx;
    public float maxy;
    public float miny;

    public bool shootOnNextClick = false;

    public bool ObjectExists() {
        return GameObject.FindGameObjectWithTag("DiamondFormation") != null;
    }

    public Image currentStateSpread;
    public Image currentStateDiamond;
    public Image wantedStateSpread;
    public Image wantedStateDiamond;

    public Image moveBorder;

    public Image shootBorder;

    public Image retreatBorder;

    public Image shootCooldownImage;

    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnEnable() {
        _formationController = GameObject.FindGameObjectWithTag("DiamondFormation").GetComponent<DiamondFormationController>();
    }

    // Update is called once per frame
    void Update () {
        // A destroyed formation compares equal to null in Unity, so once it is gone no input is
        // read and the shared panel is asked to hide.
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
        com.unitType = GameController.DeployableUnitType.DiamondFormationAirplane;
        com.saCode = saCode_Retreat;
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        gameController.eventCore.SendEventToOthers(com);
    }

    public void Retreat() {
        formationController.Retreat();
    }

    public void MoveOnNextClick() {
        // Arming a move cancels any pending shot, as ShootOnNextClick does the other way round.
        shootOnNextClick = false;
        moveOnNextClick = true;
    }

    public void CheckMove() {
        // The armed move is cleared only once an order was actually sent; a click on empty space
        // keeps it armed.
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
            Vector3 target= new Vector3(Mathf.Clamp(hit.point.x, minx, maxx),
                                              formationController.gameObject.transform.position.y,
                                              Mathf.Clamp(hit.point.z, miny, maxy));

            SpecialAbilityCommand com = new SpecialAbilityCommand();
            com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
            com.unitType = GameController.DeployableUnitType.DiamondFormationAirplane;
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
    public void ShootOnNextClick() {
        Debug.Log("Shoot on next click");
        moveOnNextClick = false;
        shootOnNextClick = true;
    }

    public void CheckShoot() {
        // X fires without arming, at whatever the cursor is over; if that shot is issued it also
        // clears any armed click shot.
        if (Input.GetKeyDown(KeyCode.X) || (Input.GetMouseButtonDown(0) && shootOnNextClick)) {
            if (IssueShootOrder()) {
                shootOnNextClick = false;
            }
        }
    }

    /// <summary>
    /// Fires straight away and leaves shootOnNextClick untouched.
    /// </summary>
    public void KeyShoot() {
        IssueShootOrder();
    }

    public bool IssueShootOrder() {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        
        // Unlike a move, the shot target keeps the raw hit x and z, with only the height replaced
        // by the formation's own.
        if (Physics.Raycast(ray, out hit, 2048f)) {
            Vector3 target = new Vector3(hit.point.x,
                                          formationController.gameObject.transform.position.y,
                                          hit.point.z);

            SpecialAbilityCommand com = new SpecialAbilityCommand();
            com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
            com.unitType = GameController.DeployableUnitType.DiamondFormationAirplane;
            com.position = target;
            com.saCode = saCode_Shoot;
            // The formation's nextShotSeed travels in the command; Shoot later hands a seed to the
            // formation together with the target.
            com.seed = formationController.nextShotSeed;
            gameController.eventCore.SendEventToOthers(com);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Passes the target and the seed, in that order, to the formation's Shoot.
    /// </summary>
    public void Shoot(int seed, Vector3 to, float delta) {
        formationController.Shoot(to, seed);
    }

    void UpdateUIButtonStates() {

        //______formation button
        if (!formationController.isRetreating) {
            // The current-state images follow currentTargetFormation and the wanted-state images
            // below follow userRequestedFormation; the activeSelf checks call SetActive only when
            // an image must change, and any other formation value leaves the images as they are.
            switch (formationController.currentTargetFormation) {
                case DiamondFormationController.Formation.Diamond:
                    if (!currentStateDiamond.gameObject.activeSelf)
                        currentStateDiamond.gameObject.SetActive(true);
                    if (currentStateSpread.gameObject.activeSelf)
                        currentStateSpread.gameObject.SetActive(false);
                    break;
                case DiamondFormationController.Formation.Spread:
                    if (currentStateDiamond.gameObject.activeSelf)
                        currentStateDiamond.gameObject.SetActive(false);
                    if (!currentStateSpread.gameObject.activeSelf)
                        currentStateSpread.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
            switch (formationController.userRequestedFormation) {
                case DiamondFormationController.Formation.Diamond:
                    if (!wantedStateDiamond.gameObject.activeSelf)
                        wantedStateDiamond.gameObject.SetActive(true);
                    if (wantedStateSpread.gameObject.activeSelf)
                        wantedStateSpread.gameObject.SetActive(false);
                    break;
                case DiamondFormationController.Formation.Spread:
                    if (wantedStateDiamond.gameObject.activeSelf)
                        wantedStateDiamond.gameObject.SetActive(false);
                    if (!wantedStateSpread.gameObject.activeSelf)
                        wantedStateSpread.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }

            //Now shooting and moving buttons
            shootBorder.gameObject.SetActive(formationController.isShooting);
            moveBorder.gameObject.SetActive(formationController.isMoving);

            // The cooldown bar is 45 units tall and its width is 45 times shootingCounter over
            // shootingCooldown, clamped to 0..45; a counter of 1.5 with a cooldown of 3 gives a
            // width of 22.5.
            shootCooldownImage.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(45.0f * (formationController.shootingCounter / formationController.shootingCooldown), 0, 45.0f), 45.0f);
        }
        else {
            // While retreating the move and shoot highlights are hidden and the retreat border
            // shows; the formation images keep whatever they last showed.
            shootBorder.gameObject.SetActive(false);
            moveBorder.gameObject.SetActive(false);
            retreatBorder.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends code 4 and changes nothing locally; ChangeFormation is the method that sets the
    /// requested formation.
    /// </summary>
    public void RequestFormationSpread() {
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.unitType = GameController.DeployableUnitType.DiamondFormationAirplane;
        com.saCode = saCode_FormationSpread;
        gameController.eventCore.SendEventToOthers(com);
    }

    public void RequestFormationDiamond() {
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.unitType = GameController.DeployableUnitType.DiamondFormationAirplane;
        com.saCode = saCode_FormationDiamond;
        gameController.eventCore.SendEventToOthers(com);
    }

    /// <summary>
    /// Sets userRequestedFormation, which UpdateUIButtonStates shows through the wanted-state
    /// images on the next frame.
    /// </summary>
    public void ChangeFormation(DiamondFormationController.Formation formation) {
        formationController.userRequestedFormation = formation;
    }
}
