/*
 * Lets the player steer the Buldog unit from UI buttons and mouse clicks by turning each order
 * into a SpecialAbilityCommand sent through the game controller's event core. Retreat, Move and
 * ActivateShield are the methods that act on the unit itself. Every order is stamped to take
 * effect two defender delays after the shared clock's current time. A move is armed by
 * MoveOnNextClick and fired by the next left click that hits a collider, while KeyMove fires at
 * once. Update reads no input once the cached unit is gone and asks the shared special-ability
 * panel to hide.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class BuldogSAController : MonoBehaviour {

    //Should be sent from server
    public GameController gameController;

    /// <summary>
    /// Hands back the reference cached in OnEnable while this component's object is active and the
    /// cache is set; otherwise it searches the scene by the Buldog tag again on each access.
    /// </summary>
    public BuldogController formationController {
        get {
            if (gameObject.activeSelf && _formationController != null) {
                return _formationController;
            } else {
                return GameObject.FindGameObjectWithTag("Buldog").GetComponent<BuldogController>();
            }

        }
    }
    public BuldogController _formationController;

    //Sent from server
    public SpecialAbilitySAController saController;

    //sending this
    public const int saCode_Move = 0;
    /// <summary>
    /// Codes only need to be distinct within one unit type, since each command also carries its
    /// unitType.
    /// </summary>
    public const int saCode_Retreat = 1;
    public const int saCode_Shield = 2;

    bool moveOnNextClick = false;

    public bool ObjectExists() {
        return GameObject.FindGameObjectWithTag("Buldog") != null;
    }

    public Image currentStateMoving;
    public Image currentStatePendingMove;
    public Image currentStateShooting;
    public Image currentStatePendingShot;
    public Image currentStateRotating;
    public Image currentStatePendingRotation;
    public Image verticalShot;
    public Image horizontalShot;

    // Use this for initialization
    void Start () {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    void OnEnable() {
        _formationController = GameObject.FindGameObjectWithTag("Buldog").GetComponent<BuldogController>();
    }

    // Update is called once per frame
    void Update () {
        // Unity objects that were destroyed compare equal to null, so this catches a Buldog that
        // was removed after OnEnable cached it.
        if (_formationController == null) {
            saController.HideLast();
            return;
        }

        CheckMove();
        UpdateUIButtonStates();
    }

    public void RequestRetreat() {
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.unitType = GameController.DeployableUnitType.Buldog;
        com.saCode = saCode_Retreat;
        // The order is scheduled ahead of now by two defender delays; with a delay of 0.25 seconds
        // it takes effect 0.5 seconds after being sent.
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
        // A click that hits nothing leaves the flag set, so the player can click again without
        // re-arming.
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

        // Rays that hit no collider within 2048 units send nothing and report false.
        if (Physics.Raycast(ray, out hit, 2048f)) {
            // The hit point is clamped into the unit's own object bounds, where z is bounded by
            // miny and maxy, and the height is the unit's current height; a hit at x = 130 with
            // maxx = 100 gives a target x of 100.
            Vector3 target = new Vector3(Mathf.Clamp(hit.point.x, formationController.objectProps.minx, formationController.objectProps.maxx),
                                              formationController.gameObject.transform.position.y,
                                              Mathf.Clamp(hit.point.z, formationController.objectProps.miny, formationController.objectProps.maxy));

            SpecialAbilityCommand com = new SpecialAbilityCommand();
            com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
            com.unitType = GameController.DeployableUnitType.Buldog;
            com.position = target;
            com.saCode = saCode_Move;

            gameController.eventCore.SendEventToOthers(com);
            return true;
        }
        return false;
    }

    public void Move(Vector3 to, float delta) {
        formationController.MoveTo(to, delta);
    }

    // SHIELD
    public void IssueActivateShieldOrder() {
        Debug.Log("Issue activate shield order");
        SpecialAbilityCommand com = new SpecialAbilityCommand();
        com.effectiveTime = gameController.clock.GetNow().AddSeconds(gameController.networkController.defenderDelay * 2.0f);
        com.unitType = GameController.DeployableUnitType.Buldog;
        com.saCode = saCode_Shield;
        gameController.eventCore.SendEventToOthers(com);
    }

    public void ActivateShield(float delta) {
        formationController.ActivateShield(delta);
    }

    void UpdateUIButtonStates() {
    }
}
