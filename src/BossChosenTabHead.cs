/*
 * Acts as the header of one boss's tab in the battle planner. It keeps the boss's data, the unit
 * types chosen for that boss and a remaining industry budget, which AddTroop and RemoveTroop
 * adjust by each unit's cost. Select and Unselect swap the border sprite, and Clicked asks the
 * planner to show this boss's details. While dragging, the separate actualTab graphic follows the
 * pointer horizontally. This object swaps places with a neighbouring sibling whenever the pointer
 * passes that neighbour's x position, and the tab snaps back when the drag ends.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BossChosenTabHead : MonoBehaviour, IPointerDownHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{
    public Image bossImage;
    public Image borderImage;
    public Sprite selectedSprite;
    public Sprite notSelectedSprite;
    /// <summary>
    /// Backing list for unitTypesChosen. Add does not check for duplicates, so the same type can
    /// appear several times, and Remove takes out only the first match.
    /// </summary>
    private List<GameController.DeployableUnitType> _unitTypesChosen = new List<GameController.DeployableUnitType>();
    public BasicBossData bossData;
    public BattlePlannerController battlePlannerController;
    public GameObject actualTab;
    /// <summary>
    /// Lowered by AddTroop and raised by RemoveTroop. Nothing here clamps it, so callers decide
    /// whether a cost still fits.
    /// </summary>
    public int remainingIndustryValue;

    private Vector2 beginDragPosition;
    private Vector2 delta;
    /// <summary>
    /// Index among siblings, cached at drag start and kept in step with each swap made in OnDrag.
    /// </summary>
    private int siblingNumber;

    // Start is called before the first frame update
    void Start()
    {
        // The planner is looked up among the parents only when the inspector left it unassigned.
        if(battlePlannerController == null)
        {
            battlePlannerController = this.gameObject.GetComponentInParent<BattlePlannerController>();
        }
    }

    public void Init()
    {
        bossImage.sprite = bossData.buttonSprite;
        borderImage.sprite = notSelectedSprite;
    }

    public void Select()
    {
        borderImage.sprite = selectedSprite;
    }

    public void Unselect()
    {
        borderImage.sprite = notSelectedSprite;
    }

    public void Clicked()
    {
        battlePlannerController.ShowBossDetails(this);
    }

    public List<GameController.DeployableUnitType> unitTypesChosen
    {
        get
        {
            return _unitTypesChosen;
        }
    }

    public void RemoveTroop(GameController.DeployableUnitType unitType, int cost)
    {
        // If the type is not in the list, the list stays unchanged, but the cost is still added
        // back to the budget.
        _unitTypesChosen.Remove(unitType);
        remainingIndustryValue += cost;
    }

    public void AddTroop(GameController.DeployableUnitType unitType, int cost)
    {
        _unitTypesChosen.Add(unitType);
        remainingIndustryValue -= cost;
    }

    public void OnPointerDown(PointerEventData eventData) { }

    public void OnBeginDrag(PointerEventData eventData)
    {
        beginDragPosition = bossImage.transform.position;

        // The cached index is what OnDrag uses to find its neighbours.
        siblingNumber = this.gameObject.transform.GetSiblingIndex();

        delta = eventData.position - beginDragPosition;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Resets the tab to a local x of minus half its width. For example, a width of 200 puts it
        // at x = -100.
        actualTab.transform.localPosition = new Vector3(-((RectTransform)actualTab.transform).sizeDelta.x / 2, 0, 0);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Neighbours come from the cached index. They stay null at either end of the row, which
        // disables swapping in that direction.
        Transform before = null;
        Transform after = null;
        if (siblingNumber > 0)
        {
            before = this.gameObject.transform.parent.GetChild(siblingNumber - 1);
        }
        if (siblingNumber < this.gameObject.transform.parent.childCount - 1)
        {
            after = this.gameObject.transform.parent.GetChild(siblingNumber + 1);
        }

        // Keeps the pointer at the tab's centre. For example, a pointer at x 500 with a tab width
        // of 200 puts the tab at x 400.
        actualTab.transform.position = new Vector3(eventData.position.x - ((RectTransform)actualTab.transform).sizeDelta.x / 2, actualTab.transform.position.y, 0);

        // The gap is measured before the swap and then subtracted from the tab's x. Example: this
        // at 400, left neighbour at 300, so base_diff = -100; a pointer at 290 with width 200
        // gives 290 - 100 + 100 = 290. The else-if allows at most one swap per drag event.
        if (before != null && eventData.position.x < before.position.x)
        {
            float base_diff = before.position.x - this.gameObject.transform.position.x;

            --siblingNumber;
            this.gameObject.transform.SetSiblingIndex(siblingNumber);

            actualTab.transform.position = new Vector3(eventData.position.x - ((RectTransform)actualTab.transform).sizeDelta.x / 2 - base_diff, actualTab.transform.position.y, 0);
        }
        else if (after != null && eventData.position.x > after.position.x)
        {
            // Mirror of the left case. Here base_diff is positive, so the tab is shifted left by
            // the gap between the two headers.
            float base_diff = after.position.x - this.gameObject.transform.position.x;

            ++siblingNumber;
            this.gameObject.transform.SetSiblingIndex(siblingNumber);

            actualTab.transform.position = new Vector3(eventData.position.x - ((RectTransform)actualTab.transform).sizeDelta.x / 2 - base_diff, actualTab.transform.position.y, 0);
        }
    }
}
