/*
 * Represents a unit already chosen for a boss. Init shows the unit's button sprite, hovering
 * raises it above neighbours through a temporary Canvas sorted at 9999, and a click removes the
 * unit from the plan.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UnitIconController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public Image unitImage;

    private Canvas canvas;
    private GraphicRaycaster raycaster;

    public DeployableElement unit;

    public void Init()
    {
        // The unit must be assigned before Init, since its sprite is read from there.
        unitImage.sprite = unit.unitToDeploy.buttonSprite;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        canvas = this.gameObject.GetComponent<Canvas>();

        if (canvas == null)
        {
            canvas = this.gameObject.AddComponent<Canvas>();
            raycaster = this.gameObject.AddComponent<GraphicRaycaster>();
        }

        canvas.overrideSorting = true;
        canvas.sortingOrder = 9999;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(canvas!= null)
        {
            canvas.overrideSorting = false;
            Destroy(raycaster);
            Destroy(canvas);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // The planner is told first while the object is still under it. Destroy is deferred, so
        // the lookup and call complete before the icon disappears.
        this.GetComponentInParent<BattlePlannerController>().RemovedTroopUnit(unit);
        Destroy(this.gameObject);
    }
}
