using UnityEngine;

/// <summary>
/// The defender's deployment list: one slot for each unit currently on offer, rebuilt whenever the
/// offer changes.
/// </summary>
public class SpawnableUnitsDisplayController : MonoBehaviour
{
	public GameObject unitSlotPrefab;
	public UnitSlotController.BehaviourType slotBehaviour;

	// Builds the first list from the offer set in the scene, as a new offer may never come.
	void Start()
	{
		Reset();
	}

	/// <summary>
	/// Called by DeployableList.UpdateDeployables. Slots are named after their unit type; a type
	/// that appears twice in the loaded list points at the later entry, as in DeployableList.
	/// </summary>
	public void Reset()
	{
		DeployableList deployableList = GameObject.FindGameObjectWithTag("GameController").GetComponent<DeployableList>();
		DeployableElement[] all = deployableList.deployables.deployablesAvailable;

		foreach (Transform child in transform)
		{
			Destroy(child.gameObject);
		}

		foreach (GameController.DeployableUnitType unitType in deployableList.currentlyAvailableDeployables)
		{
			int pointer = -1;
			for (int i = 0; i < all.Length; i++)
			{
				if (all[i].unitToDeploy.unitType == unitType)
				{
					pointer = i;
				}
			}
			// Types missing from the loaded list cannot be deployed, so they get no slot.
			if (pointer < 0)
			{
				continue;
			}
			GameObject newSlot = Instantiate(unitSlotPrefab, transform);
			newSlot.name = unitType.ToString();
			UnitSlotController slot = newSlot.GetComponent<UnitSlotController>();
			slot.pointerInMainController = pointer;
			slot.behaviourType = slotBehaviour;
			slot.Init(all[pointer].unitToDeploy.buttonSprite);
		}
	}
}
