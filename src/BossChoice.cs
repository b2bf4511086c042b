using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// A choosable boss in the planner's boss list; clicking it hands the boss to the parent planner.
/// </summary>
public class BossChoice : MonoBehaviour, IPointerClickHandler {
	//assigned via inspector
	public BasicBossData bossData;
	public Image bossImage;
	public GameObject border;

    public void OnPointerClick(PointerEventData eventData)
    {
		//attempt to select the boss - if succeeds, deactivate control
		if (GetComponentInParent<BattlePlannerController>().ChooseBoss(bossData)) {
			Deactivate();
		}
    }

	public void Init() {
		//change sprite for the image
		bossImage.sprite = bossData.buttonSprite;
	}

	public void Activate() {
		gameObject.SetActive(true);
		bossImage.gameObject.SetActive(true);
		border.SetActive(true);
	}

	public void Deactivate() {
		gameObject.SetActive(false);
		bossImage.gameObject.SetActive(false);
		border.SetActive(false);
	}
}
