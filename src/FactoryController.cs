/*
 * Acts as a factory slot. Dropping a DragToAssign slot on it binds it to that deployable. From
 * then on, each Update deploys the unit at a random location whenever its cooldown in
 * DeployableList reaches zero, and draws the unit's icon, a cooldown fill and a timer. A pointer
 * of -1 means unassigned and shows a transparent icon. Nothing updates while the game is not
 * running.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FactoryController : MonoBehaviour, IDropHandler
{
    public Text timeToDeploy;
    public Image unitIcon;
    public Image remainingCdImage;
    public GameController.DeployableUnitType unitType;
    public int pointer;
    public DeployableList deployableList;
    private GameController gameController;
    /// <summary>
    /// Seed suffix that starts at 1 and advances only on a successful deploy, giving seeds of the
    /// form object name, dash, 1, then 2, and so on.
    /// </summary>
    private int factorySeed = 1;

    // Use this for initialization
    void Start ()
    {
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
    }

    /// <summary>
    /// Marks the factory as unassigned, so Update only hides the icon.
    /// </summary>
    public void Reset()
    {
        this.pointer = -1;
    }

    // Update is called once per frame
    void Update()
    {
        if (gameController.gameRunning == false)
        {
            return;
        }

        if (pointer != -1)
        {
            if (deployableList.remainingCooldowns[pointer] <= 0)
            {
                if (this.deployableList.DeployWithRandomLocation(this.unitType, base.gameObject.name + "-" + factorySeed, false, 0, gameController.networkController.defenderDelay * 2, true))
                {
                    Debug.Log("Deployed|" + this.gameObject.name + "-" + factorySeed + "|(" + this.unitType + ")");
                    factorySeed++;
                }
            }
            unitIcon.sprite = deployableList.deployables.deployablesAvailable[pointer].unitToDeploy.buttonSprite;
            unitIcon.color = Color.white;

            // The fill is remaining over full cooldown, so 1.5 of 3 seconds gives 0.5; the timer
            // shows 4.25 as 00:04.250.
            remainingCdImage.fillAmount = deployableList.remainingCooldowns[pointer] / deployableList.deployables.deployablesAvailable[pointer].cooldownBetweenDeployments;
            timeToDeploy.text = "00:" + deployableList.remainingCooldowns[pointer].ToString("00.000");
        } else
        {
            unitIcon.color = new Color(0, 0, 0, 0);
        }
    }

    public void AssignUnit(GameController.DeployableUnitType unitType, int pointer)
    {
        this.pointer = pointer;
        this.unitType = unitType;
    }


    public void OnDrop(PointerEventData eventData)
    {
        UnitSlotController slot = eventData.pointerDrag.GetComponent<UnitSlotController>();

        if (slot.behaviourType == UnitSlotController.BehaviourType.DragToAssign)
        {
            // The slot's index into deployablesAvailable becomes pointer, and the unit type there
            // is copied with it.
            this.AssignUnit(deployableList.deployables.deployablesAvailable[slot.pointerInMainController].unitToDeploy.unitType, slot.pointerInMainController);
        }
    }
}
