using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// One unit in a defender's deployment list. It is dragged onto a drop target, which reads it as
/// the drag source: the field deploys its unit there, a factory takes it on.
/// </summary>
public class UnitSlotController : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDragHandler
{
	/// <summary>
	/// What a drop does with this slot: DragToDeploy and Auto deploy where dropped on the field
	/// (DeployOnDragController), DragToAssign hands the unit to a factory (FactoryController).
	/// </summary>
	public enum BehaviourType { Auto, DragToAssign, DragToDeploy }

	public BehaviourType behaviourType;
	/// <summary>
	/// Index of the unit in DeployableList.deployables.deployablesAvailable.
	/// </summary>
	public int pointerInMainController;
	public Image unitImage;

	public void Init(Sprite sprite)
	{
		if (unitImage != null)
		{
			unitImage.sprite = sprite;
		}
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().MouseIsOver(this);
	}

	public void OnPointerExit(PointerEventData eventData)
	{
		GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>().MouseIsNoLongerOver(this);
	}

	/// <summary>
	/// Nothing moves; having a drag handler is what makes this slot the pointerDrag of the drop.
	/// </summary>
	public void OnDrag(PointerEventData eventData)
	{
	}
}
