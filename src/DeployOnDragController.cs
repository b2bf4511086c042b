/*
 * Lets a unit slot be dropped onto the play area. OnDrop casts a ray from the main camera through
 * the drop point, and if it hits within 2048 units it asks DeployableList to place the slot's unit
 * there, using seeds dragNdrop-0, dragNdrop-1 and so on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DeployOnDragController : MonoBehaviour, IDropHandler
{
    public DeployableList deployableList;
    public GameController gameController;
    private int sequence;

    // Use this for initialization
    void Start ()
    {
        deployableList = GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>();
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
	}

    public void OnDrop(PointerEventData eventData)
    {
        UnitSlotController slot = eventData.pointerDrag.GetComponent<UnitSlotController>();

        if (slot != null)
        {
            if (slot.behaviourType == UnitSlotController.BehaviourType.DragToDeploy ||
                slot.behaviourType == UnitSlotController.BehaviourType.Auto)
            {
                Ray ray = Camera.main.ScreenPointToRay(eventData.position);
                RaycastHit hitInfo;
                Vector3 deployPos;

                if (Physics.Raycast(ray, out hitInfo, 2048))
                {
                    // sequence advances only when DeployAt reports success, so a failed drop
                    // reuses the same seed.
                    if (deployableList.DeployAt(slot.pointerInMainController, hitInfo.point, "dragNdrop-" + sequence, false, 0, out deployPos, gameController.networkController.defenderDelay*2, true))
                    {
                        sequence++;
                    }
                }
            }
        }
    }
}
