using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Entry in the pool of troops on offer; clicking it hands itself to the planner to add that troop.
/// </summary>
public class UnitImageController : MonoBehaviour, IPointerClickHandler
{
    public DeployableElement unitData;
    public Image unitImage;

    public void OnPointerClick(PointerEventData eventData)
    {
        this.GetComponentInParent<BattlePlannerController>().AddedTroopUnit(this);
    }

    public void Init()
    {
        unitImage.sprite = unitData.unitToDeploy.buttonSprite;
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
