using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Parts;

/// <summary>
/// The defender's layout in the level: the deployment lists and their slots, the factories, the drop
/// area over the playground with the ground a drop lands on, and the ability windows of the units and
/// the bosses.
/// </summary>
public static partial class LevelScene
{
	static partial void Defender()
	{
		var deployableList = game.GetComponent<DeployableList>();
		var abilities = game.GetComponent<SpecialAbilitySAController>();

		// Slots: a drag source showing its unit's picture.
		GameObject slot = Engine.Prefab("UnitSlot", typeof(RectTransform), typeof(UnitSlotController));
		slot.GetComponent<UnitSlotController>().unitImage = Ui<Image>("Image", slot.transform);

		// The offered units twice: dropped on the playground they deploy there, dropped on a factory they are
		// given to it; then the factories, which the deployables list resets when the offer changes.
		UnitList(deploymentsList, slot, UnitSlotController.BehaviourType.DragToDeploy);
		GameObject factoryUnits = UnitList(Ui("FactoryUnitsList", defenderUnitPanel.transform), slot, UnitSlotController.BehaviourType.DragToAssign);
		GameObject factories = Ui("Factories", defenderUnitPanel.transform);
		for (int i = 1; i <= 3; i++)
		{
			var factory = Ui<FactoryController>("Factory" + i, factories.transform);
			factory.pointer = -1;
			factory.deployableList = deployableList;
			factory.unitIcon = Ui<Image>("Icon", factory.transform);
			factory.remainingCdImage = Ui<Image>("Cooldown", factory.transform);
			factory.timeToDeploy = Ui<Text>("TimeToDeploy", factory.transform);
		}
		deployableList.defenderDeploymentsList = new[] { deploymentsList, factoryUnits, factories };

		// The drop area covers the defender's view of the playground; a drop (and a unit's or boss's move or
		// shot order) goes where the pointer's ray meets the ground. The ground touches every unit, so it bears
		// the name the launchers' front bumpers ignore; the activate frame above it takes no rays ("Ignore
		// Raycast" layer).
		Ui("DropArea", canvas.Find("Middle/Defender"), typeof(DeployOnDragController));
		GameObject ground = Object("DeployRestriction", null, typeof(BoxCollider));
		ground.transform.position = new Vector3(0, -0.5f, 34);
		ground.GetComponent<BoxCollider>().size = new Vector3(26, 1, 96);
		GameObject.Find("Frame/ActivateFrame").layer = 2;

		// The units' ability windows, shown by the deployables list when a unit with abilities comes in.
		var airplane = Window<SimpleAirplaneSAController>("SimpleAirplane");
		airplane.saController = abilities;
		Ability("Patrol", airplane.transform, airplane.RequestPatrol);
		Ability("Charge", airplane.transform, airplane.RequestCharge);
		Ability("Retreat", airplane.transform, airplane.RequestRetreat);
		abilities.simpleAirplaneWindow = airplane.gameObject;

		var diamond = Window<DiamondAirplaneFormationSAController>("DiamondFormation");
		diamond.saController = abilities;
		diamond.minx = -6; diamond.maxx = 6; diamond.miny = 8; diamond.maxy = 16;
		diamond.moveBorder = Ui<Image>("Border", Ability("Move", diamond.transform, diamond.MoveOnNextClick));
		Transform shoot = Ability("Shoot", diamond.transform, diamond.ShootOnNextClick);
		diamond.shootBorder = Ui<Image>("Border", shoot);
		diamond.shootCooldownImage = Ui<Image>("Cooldown", shoot);
		diamond.retreatBorder = Hidden(Ui("Border", Ability("Retreat", diamond.transform, diamond.RequestRetreat), typeof(Image))).GetComponent<Image>();
		Transform toDiamond = Ability("Diamond", diamond.transform, diamond.RequestFormationDiamond);
		diamond.currentStateDiamond = Ui<Image>("Current", toDiamond);
		diamond.wantedStateDiamond = Ui<Image>("Wanted", toDiamond);
		Transform toSpread = Ability("Spread", diamond.transform, diamond.RequestFormationSpread);
		diamond.currentStateSpread = Ui<Image>("Current", toSpread);
		diamond.wantedStateSpread = Ui<Image>("Wanted", toSpread);
		abilities.diamondAirplaneFormationWindow = diamond.gameObject;

		var cruiser = Window<HeavyCruiserSAController>("HeavyCruiser");
		cruiser.saController = abilities;
		cruiser.minx = -6; cruiser.maxx = 6; cruiser.miny = 8; cruiser.maxy = 16;
		cruiser.moveBorder = Ui<Image>("Border", Ability("Move", cruiser.transform, cruiser.MoveOnNextClick));
		shoot = Ability("Shoot", cruiser.transform, cruiser.RequestShoot);
		cruiser.shootBorder = Ui<Image>("Border", shoot);
		cruiser.shootCooldownImage = Ui<Image>("Cooldown", shoot);
		cruiser.retreatBorder = Ui<Image>("Border", Ability("Retreat", cruiser.transform, cruiser.RequestRetreat));
		abilities.heavyCruiserFormationWindow = cruiser.gameObject;

		// The drone's buttons show a command as pending (sent, not yet in effect) or active.
		var drone = Window<LaserDroneSAController>("LaserDrone");
		drone.saController = abilities;
		Transform move = Ability("Move", drone.transform, drone.MoveOnNextClick);
		drone.currentStateMoving = Ui<Image>("Active", move);
		drone.currentStatePendingMove = Ui<Image>("Pending", move);
		shoot = Ability("Shoot", drone.transform, drone.IssueShootOrder);
		drone.currentStateShooting = Ui<Image>("Active", shoot);
		drone.currentStatePendingShot = Ui<Image>("Pending", shoot);
		drone.verticalShot = Hidden(Ui("Vertical", shoot, typeof(Image))).GetComponent<Image>();
		drone.horizontalShot = Ui<Image>("Horizontal", shoot);
		Transform rotate = Ability("Rotate", drone.transform, drone.RequestRotate);
		drone.currentStateRotating = Ui<Image>("Active", rotate);
		drone.currentStatePendingRotation = Ui<Image>("Pending", rotate);
		Ability("Retreat", drone.transform, drone.RequestRetreat);
		abilities.laserDroneWindow = drone.gameObject;

		var buldog = Window<BuldogSAController>("Buldog");
		buldog.saController = abilities;
		Ability("Move", buldog.transform, buldog.MoveOnNextClick);
		Ability("Shield", buldog.transform, buldog.IssueActivateShieldOrder);
		Ability("Retreat", buldog.transform, buldog.RequestRetreat);
		abilities.buldogWindow = buldog.gameObject;

		// The bosses' windows (made with the level) get their buttons.
		var simpleBoss = abilities.simpleBossWindow.GetComponent<SimpleBossSAController>();
		Ability("Move", simpleBoss.transform, simpleBoss.MoveOnNextClick);
		Ability("StrongBomb", simpleBoss.transform, simpleBoss.ShootStrongBombOnNextClick);
		var laserBoss = abilities.laserBossWindow.GetComponent<LaserBossSAController>();
		Ability("Move", laserBoss.transform, laserBoss.MoveOnNextClick);
		Ability("MainGun", laserBoss.transform, laserBoss.IssueToggleMainGunOrder);
		Ability("VerticalLaser", laserBoss.transform, laserBoss.IssueToggleVerticalLaserOrder);
		Ability("HorizontalLaser", laserBoss.transform, laserBoss.IssueToggleHorizontalLaserOrder);
		Ability("RotateUp", laserBoss.transform, laserBoss.IssueRotateUpOrder);
		Ability("RotateDown", laserBoss.transform, laserBoss.IssueRotateDownOrder);
	}

	static GameObject UnitList(GameObject list, GameObject slot, UnitSlotController.BehaviourType behaviour)
	{
		var display = list.AddComponent<SpawnableUnitsDisplayController>();
		display.unitSlotPrefab = slot;
		display.slotBehaviour = behaviour;
		return list;
	}

	static T Window<T>(string name) where T : Component
	{
		return Hidden(Ui(name, saMenus, typeof(T))).GetComponent<T>();
	}

	/// <summary>An ability's button with its icon, which comes to the front while hovered.</summary>
	static Transform Ability(string name, Transform window, UnityAction request)
	{
		Button button = Button(name, window, request);
		var icon = button.gameObject.AddComponent<SAIconController>();
		icon.unitImage = Ui<Image>("Icon", button.transform);
		icon.Init(new Sprite { name = name });
		return button.transform;
	}
}
