/*
 * Editor for battle plans. It shows a list of named presets from the player data, and for the
 * selected preset the chosen bosses, each with troops bought from its industry value. Selecting a
 * preset calls Reset to rebuild the boss and unit choice controls, then one frame later replays
 * the saved plan by simulating clicks on those controls. Edits set changes; while it is set,
 * switching presets or leaving opens the save dialogue, and ForceLoadSelectedPreset later resumes
 * whichever of the two was held back. SaveActivePreset writes the tabs back into the plan in their
 * on-screen order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BattlePlannerController : MonoBehaviour {
	[Header("Data source")]
	public DeployablesList allDeployables;
	public SpawnableBossesList allBosses;

	[Header("Boss list manipulation")]
	public GameObject bossListContent;
	public GameObject bossChoiceControlPrefab;
	private Dictionary<GameController.BossType, BossChoice> bossChoiceButtons = new Dictionary<GameController.BossType, BossChoice>();

	[Header("Boss details")]
	public GameObject bossesChosenList;
	public GameObject bossDetailsPanel;

	public Text bossHP;
	public Text bossArmor;
	public Text bossSpeed;
	public Text bossDistance;

	public Text bossIndustryValueRemaining;
	public Text bossIndustryValueTotal;

	public GameObject bossDetailsSpecialAbilities;

	public GameObject bossDetailsSmartTroops;
	public GameObject bossDetailsLandTroops;
	public GameObject bossDetailsDroneTroops;

	public GameObject bossesChosenTabHeadPrefab;
	public GameObject unitIconPrefab;
	private Dictionary<GameController.BossType, BossChosenTabHead> chosenBosses = new Dictionary<GameController.BossType, BossChosenTabHead>();

	[Header("Troops list")]
	public GameObject smartUnitList;
	public GameObject landUnitList;
	public GameObject droneUnitList;
	public GameObject unitChoicePrefab;

	[Header("Preset manipulation")]
	public GameObject presetList;
	public GameObject newPresetButton;
	public Button deletePresetButton;
	public InputField presetName;
	public GameObject presetButtonPrefab;

	public GameObject modalSaveDialogue;

	[Header("Parent navigation")]
	public GameObject mainMenu;

	private InterSceneDataTransfer _isdt;
	/// <summary>
	/// Finds the tagged data holder on first use and caches its component, so later reads skip the
	/// search.
	/// </summary>
	private InterSceneDataTransfer dataBank {
		get {
			if (_isdt == null) {
				GameObject dataBankHolder = GameObject.FindGameObjectWithTag("InterSceneDataTransfer");
				_isdt = dataBankHolder.GetComponent<InterSceneDataTransfer>();
			}

			return _isdt;
		}
	}

	/// <summary>
	/// Set by any edit and cleared by save, delete, leaving or a completed load; while set, switching
	/// presets or leaving opens the save dialogue.
	/// </summary>
	private bool changes = false;

	/// <summary>
	/// The boss tab whose details are shown and which receives added or removed troops; null when
	/// no boss is selected.
	/// </summary>
	private BossChosenTabHead chosenTab;

	private PresetButtonController activePreset;
		
	/// <summary>
	/// The plan found for the active preset. Its bosses and defenders lists run in parallel,
	/// indexed by boss position.
	/// </summary>
	private BattlePlan activePlan;

	/// <summary>
	/// The preset that SelectPreset was asked for while changes were pending;
	/// ForceLoadSelectedPreset selects it.
	/// </summary>
	private PresetButtonController desiredPresetBeforeModal;

	/// <summary>
	/// Set when leaving was held back by the save dialogue, so that ForceLoadSelectedPreset leaves
	/// instead of loading. Every SelectPreset call clears it.
	/// </summary>
	private bool returnToMainMenu = false;

	private void OnEnable() {
		bool anyPlanSaved = false;

		// Only preset buttons are removed. The new-preset button has no PresetButtonController and
		// is kept.
		foreach (Transform child in presetList.transform) {
			if (child.GetComponent<PresetButtonController>() != null) {
				Destroy(child.gameObject);
			}			
		}

		foreach (BattlePlan plan in dataBank.playerData.battlePlans) {
			anyPlanSaved = true;
			// Buttons are added here without loading anything; a single preset is selected,
			// forced, after the loop.
			AddPresetButton(plan.name, false, true);
		}

		if (!anyPlanSaved) {
			// With no saved plans, a numbered preset is created and selected.
			AddNewPreset();
		} else {
			// The first saved plan's button is counted back from the new-preset button, which is moved
			// to the end after each add; old buttons whose Destroy is pending still come before it.
			SelectPreset(presetList.transform.GetChild(presetList.transform.childCount - 1 - dataBank.playerData.battlePlans.Count).GetComponent<PresetButtonController>(), true);
		}
	}

	/// <summary>
	/// Rebuilds both choice lists from allBosses and allDeployables, removes every chosen tab and
	/// hides the details panel, so the view matches an empty plan. Unity carries out Destroy at the
	/// end of the frame, so removed controls remain children until then; this is why
	/// PopulateWithLoadedData waits a frame.
	/// </summary>
	public void Reset() {
		changes = false;

		bossChoiceButtons.Clear();
		chosenBosses.Clear();

		//remove all controls from boss list
		foreach (Transform child in bossListContent.transform) {
			Destroy(child.gameObject);
		}

		//add boss controls
		foreach (BasicBossData boss in allBosses.bossesAvailable) {
			GameObject newBossChoice = Instantiate(bossChoiceControlPrefab, bossListContent.transform);
			newBossChoice.name = boss.bossType.ToString();
			
			BossChoice newBossChoiceController = newBossChoice.GetComponent<BossChoice>();
			newBossChoiceController.bossData = boss;
			newBossChoiceController.Init();

			// Dictionary.Add throws if two entries in allBosses share a boss type.
			bossChoiceButtons.Add(boss.bossType, newBossChoiceController);
		}

		//remove all boss tabs
		foreach (Transform child in bossesChosenList.transform) {
			Destroy(child.gameObject);
		}

		//remove all lists of units
		foreach (Transform child in smartUnitList.transform) {
			Destroy(child.gameObject);
		}

		foreach (Transform child in landUnitList.transform) {
			Destroy(child.gameObject);
		}

		foreach (Transform child in droneUnitList.transform) {
			Destroy(child.gameObject);
		}

		foreach (DeployableElement deployableUnit in allDeployables.deployablesAvailable) {
			AddDeployableUnit(deployableUnit);
		}

		//hide the details panel
		bossDetailsPanel.SetActive(false);
	}

	private void AddDeployableUnit(DeployableElement deployableUnit) {
		//add unit control to its list
		GameObject newUnitChoice = Instantiate(unitChoicePrefab);
		newUnitChoice.name = deployableUnit.unitToDeploy.unitType.ToString();
						
		UnitImageController newUnitChoiceController = newUnitChoice.GetComponent<UnitImageController>();
		newUnitChoiceController.unitData = deployableUnit;
		newUnitChoiceController.Init();
				
		// Both aircraft launchers and turrets go to the land list; a group not listed here is not
		// offered.
		switch(deployableUnit.group) {
			case DeployableElement.UnitGroup.AircraftLaunchers:
				newUnitChoice.transform.SetParent(landUnitList.transform);
				break;
			case DeployableElement.UnitGroup.Airplanes:
				newUnitChoice.transform.SetParent(smartUnitList.transform);
				break;
			case DeployableElement.UnitGroup.MovingObstacles:
				newUnitChoice.transform.SetParent(droneUnitList.transform);
				break;
			case DeployableElement.UnitGroup.Turrets:
				newUnitChoice.transform.SetParent(landUnitList.transform);
				break;
			default:
				Destroy(newUnitChoice);
				break;
		}
	}

	public void RemovedTroopUnit(DeployableElement unit) {
		// Assumes a tab is selected, since chosenTab is used without a null check. The unit
		// returns to its list as a new control, appended at the end.
		chosenTab.RemoveTroop(unit.unitToDeploy.unitType, unit.cost);
		UpdateRemainingIndustry();

		AddDeployableUnit(unit);
		changes = true;
	}

	public void AddedTroopUnit(UnitImageController unitToAdd) {
		//if boss tab not active or cost of this unit would be more than industry value remaining, disallow putting it
		if (chosenTab == null) return;
		// A unit costing exactly the remaining value is accepted. For example, with 5 left, a cost
		// of 5 passes and a cost of 6 is refused.
		if (unitToAdd.unitData.cost > chosenTab.remainingIndustryValue) return;

		//save data to chosen boss tab
		chosenTab.AddTroop(unitToAdd.unitData.unitToDeploy.unitType, unitToAdd.unitData.cost);
		changes = true;

		UIAddTroopToBoss(unitToAdd.unitData);
		UpdateRemainingIndustry();

		// The choice control is used up here; RemovedTroopUnit creates a new one if the troop is
		// taken off again.
		Destroy(unitToAdd.gameObject);
	}

	private void UIAddTroopToBoss(DeployableElement unitData) {
		GameObject addedUnit = Instantiate(unitIconPrefab);
		addedUnit.name = unitData.unitToDeploy.unitType.ToString();
		
		UnitIconController addedUnitController = addedUnit.GetComponent<UnitIconController>();
		addedUnitController.unit = unitData;
		addedUnitController.Init();

		// Uses the same grouping as AddDeployableUnit, but places the icons in the details panel's
		// troop areas.
		switch(unitData.group) {
			case DeployableElement.UnitGroup.AircraftLaunchers:
				addedUnit.transform.SetParent(bossDetailsLandTroops.transform);
				break;
			case DeployableElement.UnitGroup.Airplanes:
				addedUnit.transform.SetParent(bossDetailsSmartTroops.transform);
				break;
			case DeployableElement.UnitGroup.MovingObstacles:
				addedUnit.transform.SetParent(bossDetailsDroneTroops.transform);
				break;
			case DeployableElement.UnitGroup.Turrets:
				addedUnit.transform.SetParent(bossDetailsLandTroops.transform);
				break;
		}
	}

    public void ShowBossDetails(BossChosenTabHead tabClicked)
    {
		//change selection fancyness
		if (chosenTab != null) {
			chosenTab.Unselect();
		}

		tabClicked.Select();

		//assign current boss
		chosenTab = tabClicked;

		//update window
		ResetBossDetails();
    }

    public bool ChooseBoss(BasicBossData bossData) {
		//disallow selecting the same boss again
		if (chosenBosses.ContainsKey(bossData.bossType)) {
			return false;
		}

		// Measured before the new tab exists, so only the first chosen boss is selected
		// automatically; later bosses are added without switching the view.
		bool chosenBossesEmpty = chosenBosses.Count == 0;

		//spawns new boss to save list of invaders
		GameObject newBossTab = Instantiate(bossesChosenTabHeadPrefab, bossesChosenList.transform);
		newBossTab.name = bossData.bossType.ToString();

		BossChosenTabHead newBossTabController = newBossTab.GetComponent<BossChosenTabHead>();
		newBossTabController.bossData = bossData;
		newBossTabController.battlePlannerController = this;
		newBossTabController.Init();
		// Each new tab starts with the boss's full industry value to spend.
		newBossTabController.remainingIndustryValue = bossData.industryValue;
		
		if (chosenBossesEmpty) {
			chosenTab = newBossTabController;
			newBossTabController.Select();

			//update window
			ResetBossDetails();
		}

		chosenBosses[bossData.bossType] = newBossTabController;
		changes = true;

		return true;
    }

    public void CancelCurrentBoss() {
		if (chosenTab == null) return;

		// Matching deployables are collected first and removed afterwards, so the loop over
		// unitTypesChosen is not running while RemovedTroopUnit works on the same tab. A unit type
		// matched by several deployables yields one removal for each match.
		List<DeployableElement> unitsToClear = new List<DeployableElement>();

		foreach (GameController.DeployableUnitType unitType in chosenTab.unitTypesChosen) {
			foreach (DeployableElement deployable in allDeployables.deployablesAvailable) {
				if (deployable.unitToDeploy.unitType == unitType) {
					unitsToClear.Add(deployable);
				}
			}
		}
		
		foreach (DeployableElement unit in unitsToClear) {
			RemovedTroopUnit(unit);
		}

		// The next tab to show is the previous sibling if there is one, otherwise the next one.
		// For example, cancelling the first of tabs A, B and C shows B, and cancelling C also
		// shows B. When the last tab is cancelled, nothing is shown.
		Transform previousTab = null;
		if (chosenTab.gameObject.transform.GetSiblingIndex() > 0) {			
			previousTab = chosenTab.gameObject.transform.parent.GetChild(chosenTab.gameObject.transform.GetSiblingIndex() - 1);
		}

		if (previousTab == null && chosenTab.gameObject.transform.GetSiblingIndex() < chosenTab.gameObject.transform.parent.childCount - 1) {
			previousTab = chosenTab.gameObject.transform.parent.GetChild(chosenTab.gameObject.transform.GetSiblingIndex() + 1);
		}

		// Re-enables the boss's choice button so the boss can be chosen again.
		for (int i = 0; i < bossListContent.transform.childCount; i++) {
			var bossChoiceButton = bossListContent.transform.GetChild(i).GetComponent<BossChoice>();

			if (bossChoiceButton.bossData.bossType == chosenTab.bossData.bossType) {
				bossChoiceButton.Activate();
			}
		}
		chosenBosses.Remove(chosenTab.bossData.bossType);


		if (previousTab == null) {
			Destroy(chosenTab.gameObject);
			chosenTab = null;
		ResetBossDetails();

		} else {
			Destroy(chosenTab.gameObject);
			chosenTab = previousTab.GetComponent<BossChosenTabHead>();

		ResetBossDetails();
		}

		changes = true;
    }

    private void ResetBossDetails() {
		// With no tab, the panel is hidden and no boss data is read.
		if (chosenTab == null) {
			bossDetailsPanel.SetActive(false);
			return;
		}

		bossDetailsPanel.SetActive(true);

		bossHP.text = chosenTab.bossData.hp.ToString();
		bossArmor.text = chosenTab.bossData.armor.ToString();
		bossSpeed.text = chosenTab.bossData.moveSpeed.ToString();
		bossDistance.text = chosenTab.bossData.distance.ToString();

		bossIndustryValueTotal.text = chosenTab.bossData.industryValue.ToString();
		bossIndustryValueRemaining.text = chosenTab.remainingIndustryValue.ToString();

		bossDetailsPanel.GetComponent<BossDetailSpecialAbilityLister>().ListSpecialAbilities(bossDetailsSpecialAbilities, chosenTab.bossData.bossType);

		//clear UI for troops
		foreach (Transform child in bossDetailsSmartTroops.transform) {
			Destroy(child.gameObject);
		}

		foreach (Transform child in bossDetailsLandTroops.transform) {
			Destroy(child.gameObject);
		}

		foreach (Transform child in bossDetailsDroneTroops.transform) {
			Destroy(child.gameObject);
		}

		// A unit type that matches several deployables gets one icon for each match.
		foreach (GameController.DeployableUnitType unit in chosenTab.unitTypesChosen) {
			//find deployable data to be invoked for this unit type
			foreach (DeployableElement deployable in allDeployables.deployablesAvailable) {
				if (deployable.unitToDeploy.unitType == unit) {
					UIAddTroopToBoss(deployable);
				}
			}
		}
    }

    public void UpdateRemainingIndustry()
    {
		if (chosenTab == null) return;
		bossIndustryValueRemaining.text = chosenTab.remainingIndustryValue.ToString();
	}

    private void AddPresetButton(string presetName, bool tryLoadData, bool forceNoSave)
    {
		GameObject newPresetButtonClone = Instantiate(presetButtonPrefab, presetList.transform);
		// Moves the new-preset button back to the end after each added preset.
		newPresetButton.transform.SetAsLastSibling();

		PresetButtonController newlyMadePreset = newPresetButtonClone.GetComponent<PresetButtonController>();

		// Unnamed presets take a number from the preset list's child count minus the new-preset
		// button, e.g. 3 children give "2", or the next one that no preset has yet.
		if (presetName == string.Empty) {
			int number = presetList.transform.childCount - 1;
			while (presetList.transform.Find(number.ToString()) != null) number++;
			presetName = number.ToString();
		}

		newlyMadePreset.ChangeName(presetName);
		
		if (tryLoadData) {
			SelectPreset(newlyMadePreset, forceNoSave);
		}
    }

    public void AddNewPreset(string presetName = "")
    {
		// Not forced, so with unsaved changes the new button is still added, but loading it waits
		// for the save dialogue.
		AddPresetButton(presetName, true, false);
    }

    public void ForceLoadSelectedPreset()
    {
		// Called once the save dialogue is done, to carry out the action it held back.
		if (returnToMainMenu) {
			BackToMainMenu(true);
		} else {
			SelectPreset(desiredPresetBeforeModal, true);
		}
    }

    public void SelectPreset(PresetButtonController presetToSelect, bool force)
    {
		returnToMainMenu = false;

		// Held back: the target is remembered, the dialogue opens, and nothing is loaded.
		if (!force && changes) {
			desiredPresetBeforeModal = presetToSelect;
			modalSaveDialogue.SetActive(true);
			return;
		}

		if (activePreset != null) {
			activePreset.DeActivate();
		}
		presetToSelect.Activate();
		activePreset = presetToSelect;

		int result;
		// Numeric names are the automatic ones from AddPresetButton, so the name field is left
		// empty for them. For example, "2" shows a blank field, while "Rush" shows "Rush".
		if (!int.TryParse(presetToSelect.GetName(), out result)) {
			presetName.text = presetToSelect.GetName();
		} else {
			presetName.text = string.Empty;
		}

		// Looked up by the button object's name, not by GetName().
		activePlan = dataBank.playerData.GetBattlePlanByName(presetToSelect.name);

		Reset();

		// A plan whose bosses are null, such as one never saved, leaves the freshly reset view
		// empty.
		if (activePlan.bosses == null) {
			return;
		}

		StartCoroutine(PopulateWithLoadedData());
    }

	IEnumerator PopulateWithLoadedData() {
		// Waiting one frame lets Reset's Destroy calls finish. After that the lists hold only
		// fresh controls, and the last child of bossesChosenList is the tab that was just created.
		yield return null;

		int bossNumber = 0;
		BossChosenTabHead firstBoss = null;
		foreach(GameController.BossType bossType in activePlan.bosses) {
			foreach (Transform child in bossListContent.transform) {
				var bossChoiceButton = child.GetComponent<BossChoice>();

				if (bossChoiceButton.bossData.bossType == bossType) {
					// Replays a click on the boss button, which goes through ChooseBoss and
					// appends a tab.
					bossChoiceButton.OnPointerClick(null);
					break;
				}
			}

			var bossChosenTabHead = bossesChosenList.transform.GetChild(bossesChosenList.transform.childCount - 1).GetComponent<BossChosenTabHead>();
			if (bossNumber == 0) {
				firstBoss = bossChosenTabHead;
			}			
			// Each boss's tab is clicked before its troops are replayed. The first tab is clicked
			// again at the end, so loading finishes on it.
			bossChosenTabHead.Clicked();

			AddTroopsFromDisk(smartUnitList.transform, bossNumber);
			AddTroopsFromDisk(landUnitList.transform, bossNumber);
			AddTroopsFromDisk(droneUnitList.transform, bossNumber);

			bossNumber++;
		}

		if (firstBoss != null) {
			firstBoss.Clicked();
		}

		// The replayed clicks set changes, so it is cleared here to mark the loaded plan as
		// unchanged.
		changes = false;
	}

	private void AddTroopsFromDisk(Transform listToAddFrom, int bossNumber) {
		// defenders is indexed in step with bosses; a missing list leaves that boss without
		// troops.
		if (activePlan.defenders == null || activePlan.defenders[bossNumber] == null) {
			return;
		}

		// Each control whose unit type appears in the saved list is clicked once.
		foreach (Transform child in listToAddFrom) {
			var unitImageController = child.GetComponent<UnitImageController>();

			foreach(GameController.DeployableUnitType unitType in activePlan.defenders[bossNumber]) {
				if (unitType == unitImageController.unitData.unitToDeploy.unitType) {
					unitImageController.OnPointerClick(null);
					break;
				}
			}
		}
	}

    public void DeleteActivePreset()
    {
		// Cleared first so that the selection which follows is not held back by the save dialogue.
		changes = false;
		GameObject nextSelectedPrest = null;

		// The next preset is the previous sibling, otherwise the next one. If the only preset is
		// deleted, its next sibling is the new-preset button, which has no PresetButtonController,
		// so a preset named "1" is created instead.
		if (activePreset.gameObject.transform.GetSiblingIndex()  > 0) {
			nextSelectedPrest = activePreset.gameObject.transform.parent.GetChild(activePreset.gameObject.transform.GetSiblingIndex() - 1).gameObject;
		} else {
			nextSelectedPrest = activePreset.gameObject.transform.parent.GetChild(activePreset.gameObject.transform.GetSiblingIndex() + 1).gameObject;
		}

		dataBank.playerData.RemovePlanByName(activePreset.GetName());

		Destroy(activePreset.gameObject);

		var nextPreset = nextSelectedPrest.GetComponent<PresetButtonController>();
		if (nextPreset == null) {
			AddNewPreset("1");
		} else {
			SelectPreset(nextPreset, false);
		}
    }

    public void SaveActivePreset()
    {
		changes = false;

		// Captured before any rename so the player data can find the stored plan under its
		// previous name.
		var oldName = activePlan.name;

		// The trimmed field renames the preset only when it is non-blank and different; a blank
		// field keeps the current name.
		if (presetName.text.Trim() != activePreset.GetName() && presetName.text.Trim() != string.Empty) {
			activePreset.ChangeName(presetName.text.Trim());
		}

		activePlan.name = activePreset.GetName();
		// Both lists are rebuilt from scratch in tab order, which keeps bosses and defenders
		// parallel. Each defender list is a copy, so later edits to a tab do not reach the saved
		// plan.
		activePlan.bosses = new List<GameController.BossType>();
		activePlan.defenders = new List<List<GameController.DeployableUnitType>>();

		foreach (Transform child in bossesChosenList.transform) {
			var bossTabHead = child.GetComponent<BossChosenTabHead>();
			activePlan.bosses.Add(bossTabHead.bossData.bossType);
			activePlan.defenders.Add(new List<GameController.DeployableUnitType>(bossTabHead.unitTypesChosen));
		}

		dataBank.playerData.SaveBattlePlan(activePlan, oldName);
    }

    public void BackToMainMenu(bool force)
    {
		// Held back in the same way as SelectPreset; ForceLoadSelectedPreset later calls this
		// again with force set.
		if (changes && !force) {
			returnToMainMenu = true;
			modalSaveDialogue.SetActive(true);
			return;
		}

		changes = false;
		gameObject.SetActive(false);

		mainMenu.SetActive(true);
	}
}
