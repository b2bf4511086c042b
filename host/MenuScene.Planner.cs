using UnityEngine;
using UnityEngine.UI;
using static Parts;

public static partial class MenuScene
{
	/// <summary>
	/// The battle planner's parts under its root: the bosses to choose from, the chosen bosses' tabs, the chosen
	/// boss's details and troops, the troops to choose from, the presets, the save dialogue and the way back.
	/// </summary>
	static void Planner(GameObject planner, GameObject main)
	{
		var controller = planner.AddComponent<BattlePlannerController>();
		controller.allDeployables = Assets.deployables;
		controller.allBosses = Assets.bosses;
		controller.mainMenu = main;
		Transform root = planner.transform;

		// Boss choices: clicking one hands its boss to the planner (BossChoice is a pointer-click handler).
		controller.bossListContent = Ui("Bosses", root);
		GameObject bossChoice = Engine.Prefab("BossChoice", typeof(RectTransform), typeof(BossChoice));
		bossChoice.GetComponent<BossChoice>().bossImage = Ui<Image>("Image", bossChoice.transform);
		bossChoice.GetComponent<BossChoice>().border = Ui("Border", bossChoice.transform, typeof(Image));
		controller.bossChoiceControlPrefab = bossChoice;

		// Chosen bosses: a tab each, in a row; a click shows its details, a drag along the row reorders them.
		controller.bossesChosenList = Ui("Chosen", root, typeof(TabbedPaneController), typeof(Row));
		GameObject tab = Engine.Prefab("BossTab", typeof(RectTransform), typeof(BossChosenTabHead), typeof(TabHeaderController), typeof(Button));
		var tabHead = tab.GetComponent<BossChosenTabHead>();
		tabHead.actualTab = Ui("Tab", tab.transform);
		tabHead.bossImage = Ui<Image>("BossImage", tabHead.actualTab.transform);
		tabHead.borderImage = Ui<Image>("Border", tabHead.actualTab.transform);
		tabHead.selectedSprite = new Sprite { name = "tabSelected" };
		tabHead.notSelectedSprite = new Sprite { name = "tabNotSelected" };
		tab.GetComponent<Button>().onClick.AddListener(tabHead.Clicked);
		controller.bossesChosenTabHeadPrefab = tab;

		// The chosen boss's details: its values, special abilities and the troops given to it (a click removes one).
		GameObject details = Hidden(Ui("Details", root, typeof(BossDetailSpecialAbilityLister)));
		controller.bossDetailsPanel = details;
		controller.bossHP = Label("HP", details.transform, "");
		controller.bossArmor = Label("Armor", details.transform, "");
		controller.bossSpeed = Label("Speed", details.transform, "");
		controller.bossDistance = Label("Distance", details.transform, "");
		controller.bossIndustryValueRemaining = Label("IndustryRemaining", details.transform, "");
		controller.bossIndustryValueTotal = Label("IndustryTotal", details.transform, "");
		controller.bossDetailsSpecialAbilities = Ui("SpecialAbilities", details.transform);
		var lister = details.GetComponent<BossDetailSpecialAbilityLister>();
		lister.specialAbilityPrefab = Engine.Prefab("SpecialAbility", typeof(RectTransform), typeof(SAIconController));
		lister.specialAbilityPrefab.GetComponent<SAIconController>().unitImage = Ui<Image>("Image", lister.specialAbilityPrefab.transform);
		lister.movementSprite = new Sprite { name = "movement" };
		lister.projectileShootingSprite = new Sprite { name = "projectileShooting" };
		lister.forwardBeamSprite = new Sprite { name = "forwardBeam" };
		lister.lateralBeamSprite = new Sprite { name = "lateralBeam" };
		controller.bossDetailsSmartTroops = Ui("SmartTroops", details.transform);
		controller.bossDetailsLandTroops = Ui("LandTroops", details.transform);
		controller.bossDetailsDroneTroops = Ui("DroneTroops", details.transform);
		Button("CancelBoss", details.transform, controller.CancelCurrentBoss);
		GameObject icon = Engine.Prefab("UnitIcon", typeof(RectTransform), typeof(UnitIconController));
		icon.GetComponent<UnitIconController>().unitImage = Ui<Image>("Image", icon.transform);
		controller.unitIconPrefab = icon;

		// The troops to choose from (a click gives one to the chosen boss).
		controller.smartUnitList = Ui("SmartUnits", root);
		controller.landUnitList = Ui("LandUnits", root);
		controller.droneUnitList = Ui("DroneUnits", root);
		GameObject unitChoice = Engine.Prefab("UnitChoice", typeof(RectTransform), typeof(UnitImageController), typeof(BringToFrontOnMouseOver));
		unitChoice.GetComponent<UnitImageController>().unitImage = Ui<Image>("Image", unitChoice.transform);
		controller.unitChoicePrefab = unitChoice;

		// Presets: one button per plan (named after it; the selected one is not interactable), then the new-preset button.
		controller.presetList = Ui("Presets", root);
		controller.newPresetButton = Button("NewPreset", controller.presetList.transform, () => controller.AddNewPreset()).gameObject;
		GameObject preset = Engine.Prefab("Preset", typeof(RectTransform), typeof(Button), typeof(PresetButtonController));
		preset.GetComponent<PresetButtonController>().button = preset.GetComponent<Button>();
		preset.GetComponent<PresetButtonController>().buttonText = Label("Text", preset.transform, "");
		controller.presetButtonPrefab = preset;
		controller.presetName = Ui<InputField>("PresetName", root);
		Button("Save", root, controller.SaveActivePreset);
		controller.deletePresetButton = Button("Delete", root, controller.DeleteActivePreset);
		Button("Back", root, () => controller.BackToMainMenu(false));

		// Asked on switching presets or leaving with unsaved changes.
		GameObject dialogue = Hidden(Ui("SaveDialogue", root));
		controller.modalSaveDialogue = dialogue;
		Label("Question", dialogue.transform, "Save the changes to this battle plan?");
		UnityEngine.Events.UnityAction close = () => dialogue.SetActive(false);
		Button("Save", dialogue.transform, controller.SaveActivePreset, close, controller.ForceLoadSelectedPreset);
		Button("Discard", dialogue.transform, close, controller.ForceLoadSelectedPreset);
		Button("Cancel", dialogue.transform, close);
	}

	/// <summary>Unity's horizontal layout group: lays the children out side by side in sibling order, each its width apart.</summary>
	class Row : MonoBehaviour
	{
		void LateUpdate()
		{
			float x = 0;
			foreach (RectTransform child in transform)
			{
				child.localPosition = new Vector3(x, 0, 0);
				x += child.sizeDelta.x;
			}
		}
	}
}
