using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Parts;

/// <summary>
/// The level scene (build index 1): the world, the ship, the frame around the playground, the AI,
/// the event core, the game controller and the canvas, with the fields the editor would set. The
/// defender's layout, the tutorial and multiplayer add their parts in their own files through the
/// partial methods at the end of Build, using the parts kept below.
/// </summary>
public static partial class LevelScene
{
	// The parts the other files of this class build on.
	static GameController game;
	static EventCore eventCore;
	static Transform canvas;
	/// <summary>The defender's layout root: shown only when the player defends.</summary>
	static GameObject defenderSpecific;
	/// <summary>The defender's unit panel (its factories are reset by GameController) and deployment list.</summary>
	static GameObject defenderUnitPanel, deploymentsList;
	/// <summary>The special-ability windows, under the defender's layout.</summary>
	static Transform saMenus;

	public static void Build()
	{
		Resources.Register("Deployables", Assets.deployables);

		GameObject world = Object("World", null, typeof(WorldMover));
		world.tag = "World";
		var worldMover = world.GetComponent<WorldMover>();
		worldMover.speed = 3;
		worldMover.terrain = Assets.terrain;
		worldMover.chunkLength = 20;
		worldMover.chunksAhead = 3;
		worldMover.bossSpawnDistance = 10;
		Object("DefenderObjects", null).tag = "DefenderObjects";

		// The frame: units are switched on as they leave the activate frame into the playground, and
		// whatever reaches a barrier leaves play.
		GameObject frame = Object("Frame", null);
		Place(Solid(Object("ActivateFrame", frame.transform, typeof(ActivatorScript)), 60, 69.5f), 0, 43.25f);
		foreach (var (name, x, z, w, d) in new[] { ("Back", 0f, -14f, 60f, 2f), ("Front", 0f, 82f, 60f, 2f), ("Left", -14f, 34f, 2f, 100f), ("Right", 14f, 34f, 2f, 100f) })
		{
			GameObject barrier = Place(Solid(Object(name, frame.transform, typeof(BarrierReachedScript)), w, d), x, z);
			barrier.layer = Assets.OuterFrame;
		}
		Transform bossSpawnPoint = Object("BossSpawnPoint", frame.transform).transform;
		bossSpawnPoint.position = new Vector3(0, 0, 14);

		ShipControls ship = Ship();

		GameObject attackerCamera = Object("AttackerCamera", null, typeof(Camera));
		attackerCamera.tag = "MainCamera";
		attackerCamera.transform.position = new Vector3(0, 20, -12);
		// GameController moves the defender's camera to this place for a boss fight and keeps its
		// rotation, so both have the one that takes in the ship and the boss from here, and the ship
		// and the units' field from the defender's place.
		attackerCamera.transform.rotation = Quaternion.Euler(79, 0, 0);
		GameObject defenderCamera = Hidden(Object("DefenderCamera", null, typeof(Camera)));
		defenderCamera.tag = "MainCamera";
		defenderCamera.transform.position = new Vector3(0, 30, 4);
		defenderCamera.transform.rotation = attackerCamera.transform.rotation;

		GameObject ai = Object("AI", null, typeof(DefenderAI), typeof(AttackerAI));
		ai.tag = "AI";

		GameObject core = Object("EventCore", null, typeof(EventCore), typeof(UnityNetworkEventDispatcher));
		core.tag = "EventCore";
		eventCore = core.GetComponent<EventCore>();
		eventCore.dispatcher = core.GetComponent<UnityNetworkEventDispatcher>();
		eventCore.shipControls = ship;

		// Single player's network controller: nothing is sent through it (it has no client).
		var mockNetwork = Object("MockNetworkController", null, typeof(NetworkController)).GetComponent<NetworkController>();

		canvas = Ui("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster), typeof(PlaygroundSizer)).transform;
		var sizer = canvas.GetComponent<PlaygroundSizer>();
		sizer.left = Side("Left", out sizer.attackerSpecificLeft, out sizer.defenderSpecificLeft);
		sizer.middle = Side("Middle", out sizer.attackerPlaygroundMask, out sizer.defenderPlaygroundMask);
		sizer.right = Side("Right", out sizer.attackerSpecificRight, out sizer.defenderSpecificRight);
		GameObject attackerSpecific = Ui("AttackerSpecific", canvas);
		defenderSpecific = Hidden(Ui("DefenderSpecific", canvas));
		defenderUnitPanel = Ui("DefenderUnitPanel", defenderSpecific.transform);
		deploymentsList = Ui("DefenderDeploymentsList", defenderUnitPanel.transform);
		deploymentsList.tag = "DefenderDeploymentsList";
		GameObject splitter = Ui("Splitter", defenderSpecific.transform);
		var defenderArea = Ui<LayoutElement>("DefenderArea", defenderSpecific.transform);
		saMenus = Ui("SpecialAbilities", defenderSpecific.transform).transform;
		GameObject pause = Hidden(Ui("PauseMenu", canvas, typeof(AbandonGameController)));
		GameObject report = Hidden(Ui("EndGameReport", canvas, typeof(EndGameReportController), typeof(SceneChanger)));
		GameObject disconnected = Hidden(Ui("PlayerDisconnected", canvas, typeof(SceneChanger)));
		Image fader = Ui<Image>("Fader", canvas);
		var effects = Ui("Effects", canvas, typeof(ParticleSystem), typeof(SupidController)).GetComponent<SupidController>();
		effects.ps = effects.GetComponent<ParticleSystem>();
		effects.inst = Assets.explosion;

		// Made last: its Start resets the ship and the window and starts the round, so the ship and the
		// event core must have started before it.
		GameObject controller = Object("GameController", null, typeof(GameController), typeof(GameClock), typeof(DeployableList),
			typeof(EndGameSequence), typeof(SpecialAbilitySAController), typeof(PowerupSpawner));
		controller.tag = "GameController";
		game = controller.GetComponent<GameController>();
		game.clock = controller.GetComponent<GameClock>();
		game.playgroundSizer = sizer;
		game.attackerCamera = attackerCamera.GetComponent<Camera>();
		game.defenderCameraMonitor = defenderCamera.GetComponent<Camera>();
		game.normalDefenderFOV = 60;
		game.normalDefendeCameraPosition = defenderCamera.transform.position;
		game.endGameReportController = report.GetComponent<EndGameReportController>();
		game.splitterPanel = splitter;
		game.defenderUnitPanel = defenderUnitPanel;
		game.defenderArea = defenderArea;
		game.defenderSpecific = defenderSpecific;
		game.attackerSpecific = attackerSpecific;
		game.worldMover = worldMover;
		game.mockNetworkController = mockNetwork;
		game.shortcutControllers = new ShortcutUnitController[0];
		game.pauseGameMenu = pause;
		game.bossSpawnPoint = bossSpawnPoint;
		game.spawnableBosses = new List<BasicBossData>(Assets.bosses.bossesAvailable);
		sizer.gameController = game;

		var deployableList = controller.GetComponent<DeployableList>();
		deployableList.deployablesChoice = "Deployables";
		deployableList.currentlyAvailableDeployables = new List<GameController.DeployableUnitType>();
		deployableList.saController = controller.GetComponent<SpecialAbilitySAController>();
		deployableList.defenderDeploymentsList = new[] { deploymentsList };
		controller.GetComponent<PowerupSpawner>().availablePowerups = Assets.powerups;
		ai.GetComponent<DefenderAI>().gameController = game;
		ai.GetComponent<DefenderAI>().deployableList = deployableList;

		var ending = controller.GetComponent<EndGameSequence>();
		ending.endGameReport = report;
		// In a match the defender's clock runs defenderDelay (3 s) behind the attacker's, so it learns of the
		// round's end that much later; the host stops serving once its own fade is over, so the fade outlasts
		// the delay or the defender would see a disconnection instead of the end.
		ending.animationDuration = 4;
		ending.ship = ship.transform;
		ending.worldMover = worldMover;
		ending.fader = fader;

		eventCore.gameController = game;
		eventCore.clock = controller.GetComponent<GameClock>();
		eventCore.saController = controller.GetComponent<SpecialAbilitySAController>();
		eventCore.playerDisconnectedMenu = disconnected;
		Button("ReturnToMenu", disconnected.transform, () => disconnected.GetComponent<SceneChanger>().ChangeScene(0));

		Monitors(attackerSpecific, sizer, worldMover);
		BossWindows();
		PauseMenu(pause);
		Report(report);

		Defender();
		Tutorial();
		Multiplayer();
	}

	// The other parts of the level, written in their own files.
	static partial void Defender();
	static partial void Tutorial();
	static partial void Multiplayer();

	static GameObject Place(GameObject g, float x, float z)
	{
		g.transform.position = new Vector3(x, 2.5f, z);
		return g;
	}

	/// <summary>A static trigger, tall like the units' bodies.</summary>
	static GameObject Solid(GameObject g, float width, float depth)
	{
		var box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(width, 10, depth);
		box.isTrigger = true;
		return g;
	}

	/// <summary>The attacker's ship with its three weapons and its shield.</summary>
	static ShipControls Ship()
	{
		GameObject g = Object("AttackerShip", null, typeof(Rigidbody), typeof(ShipControls), typeof(PewPewGun), typeof(LaserGun),
			typeof(BeamController), typeof(CollisionHandler));
		g.tag = "AttackerShip";
		g.transform.position = new Vector3(0, 2.5f, -6);
		g.GetComponent<Rigidbody>().isKinematic = true;
		var body = g.AddComponent<BoxCollider>();
		body.size = new Vector3(1.5f, 2, 1.5f);
		body.isTrigger = true;
		Object("Model", g.transform, typeof(MeshRenderer));
		var ship = g.GetComponent<ShipControls>();
		ship.minx = -8; ship.maxx = 8; ship.miny = -10; ship.maxy = 6;

		var guns = g.GetComponent<PewPewGun>();
		guns.bulletPrefab = Assets.shipBullet;
		guns.maxWeaponLevel = 5; guns.maxSpreadLevel = 6;
		guns.reloadTime = 0.15f;
		guns.overheatLevel = 10; guns.heatBuildup = 2; guns.heatDisipation = 3;

		var laser = g.GetComponent<LaserGun>();
		laser.beam = Hidden(Object("Laser", g.transform));
		laser.blooms = new[] { Hidden(Object("Bloom", g.transform)), Hidden(Object("Bloom", g.transform)), Hidden(Object("Bloom", g.transform)) };
		laser.beamStartPrefab = Assets.beamStart;
		laser.beamEndPrefab = Assets.beamEnd;
		laser.beamEffectPrefab = Assets.beamEffect;
		laser.widthPerLevel = 0.5f;
		laser.maxWeaponLevel = 6; laser.maxSpreadLevel = 4;
		laser.overheatLevel = 3; laser.heatBuildup = 1; laser.heatDisipation = 1;
		laser.baseDamage = 20;

		var beam = g.GetComponent<BeamController>();
		beam.origin = Object("BeamOrigin", g.transform).transform;
		beam.beamObject = Hidden(Object("Beam", g.transform, typeof(BeamBuilder), typeof(MeshFilter), typeof(MeshRenderer)));
		beam.beamBuilder = beam.beamObject.GetComponent<BeamBuilder>();
		beam.maxWeaponLevel = 5; beam.maxSpreadLevel = 3;
		beam.power = 15;
		beam.overheatLevel = 4; beam.heatBuildup = 1; beam.heatDisipation = 2;
		var builder = beam.beamBuilder;
		builder.beamStartPrefab = Assets.beamStart;
		builder.beamEndPrefab = Assets.beamEnd;
		builder.beamEffectPrefab = Assets.beamEffect;
		builder.meshFilter = beam.beamObject.GetComponent<MeshFilter>();
		builder.startMarker = beam.origin.gameObject;
		builder.endMarker = Object("BeamEnd", beam.beamObject.transform);
		builder.baseWidth = builder.width = 0.5f;
		builder.steps = 10;
		builder.pow = 1.5f;
		builder.beamDepth = 0.5f;

		var shield = g.GetComponent<CollisionHandler>();
		shield.maxShield = 100;
		shield.shieldSprite = Hidden(Object("Shield", g.transform, typeof(SpriteRenderer))).GetComponent<SpriteRenderer>();
		shield.blinkShieldDuration = 0.5f;
		shield.explosionPrefab = Assets.explosion;
		shield.particleSystems = new[] { Object("Engine", g.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>() };
		return ship;
	}

	/// <summary>A side of the screen with the attacker's and the defender's parts of it.</summary>
	static RectTransform Side(string name, out GameObject attacker, out GameObject defender)
	{
		GameObject side = Ui(name, canvas);
		attacker = Ui("Attacker", side.transform);
		defender = Hidden(Ui("Defender", side.transform));
		return (RectTransform)side.transform;
	}

	/// <summary>The attacker's monitor (shield, score, the three guns) and the distance to the next boss.</summary>
	static void Monitors(GameObject attackerSpecific, PlaygroundSizer sizer, WorldMover worldMover)
	{
		var monitor = Ui<AttackerMonitor>("AttackerMonitor", attackerSpecific.transform);
		monitor.gameController = game;
		monitor.shieldValue = Ui<Slider>("Shield", monitor.transform);
		monitor.shieldValue.targetGraphic = Ui<Image>("Knob", monitor.shieldValue.transform);
		monitor.shieldValue.gameObject.AddComponent<ShieldIconColorController>();
		monitor.scoreValue = Ui<Text>("Score", monitor.transform);
		monitor.weaponPowerValue = Ui<Text>("WeaponPower", monitor.transform);
		monitor.weaponSpreadValue = Ui<Text>("WeaponSpread", monitor.transform);
		Gun(monitor.transform, "PewPewGun", "1", out monitor.ppgShortcut, out monitor.ppgIcon, out monitor.ppgOverheat, out monitor.ppgPowerSlider,
			out monitor.ppgSpreadSlider, out monitor.ppgHeatSlider, out monitor.ppgPower, out monitor.ppgSpread);
		Gun(monitor.transform, "Laser", "2", out monitor.laserShortcut, out monitor.laserIcon, out monitor.laserOverheat, out monitor.laserPowerSlider,
			out monitor.laserSpreadSlider, out monitor.laserHeatSlider, out monitor.laserPower, out monitor.laserSpread);
		Gun(monitor.transform, "Beam", "3", out monitor.beamShortcut, out monitor.beamIcon, out monitor.beamOverheat, out monitor.beamPowerSlider,
			out monitor.beamSpreadSlider, out monitor.beamHeatSlider, out monitor.beamPower, out monitor.beamSpread);

		var bosses = Ui<BossMonitor>("BossMonitor", sizer.middle);
		bosses.worldMover = worldMover;
		bosses.bossSlotPrefab = Assets.bossSlot;
		bosses.bossesLeftPanel = Ui("BossesLeft", bosses.transform).transform;
		bosses.distanceToBossPanel = (RectTransform)Ui("Distance", bosses.transform).transform;
		bosses.distanceToBossPanel.sizeDelta = new Vector2(300, 20);
		bosses.shipImage = (RectTransform)Ui("Ship", bosses.distanceToBossPanel).transform;
		bosses.shipImage.sizeDelta = new Vector2(20, 20);
		bosses.bossImage = Ui<Image>("Boss", bosses.distanceToBossPanel);
		bosses.bossImage.rectTransform.sizeDelta = new Vector2(30, 30);
		var sticky = bosses.gameObject.AddComponent<StickyUIElement>();
		sticky.anchor = sizer.middle;
		sticky.controly = true;
		sticky.posy = 20;
	}

	static void Gun(Transform parent, string name, string key, out Text shortcut, out Image icon, out Image overheat, out Slider power,
		out Slider spread, out Slider heat, out Text powerText, out Text spreadText)
	{
		Transform gun = Ui(name, parent).transform;
		shortcut = Label("Shortcut", gun, key);
		icon = Ui<Image>("Icon", gun);
		overheat = Ui<Image>("Overheat", gun);
		power = Ui<Slider>("PowerBar", gun);
		spread = Ui<Slider>("SpreadBar", gun);
		heat = Ui<Slider>("Heat", gun);
		powerText = Ui<Text>("Power", gun);
		spreadText = Ui<Text>("Spread", gun);
	}

	/// <summary>
	/// The bosses' ability windows: in single player the bosses' own shots go through them, so they are
	/// here whoever plays; the defender's layout shows them.
	/// </summary>
	static void BossWindows()
	{
		var abilities = game.GetComponent<SpecialAbilitySAController>();
		abilities.empty = Ui("Empty", saMenus);
		var simple = Hidden(Ui("SimpleBoss", saMenus, typeof(SimpleBossSAController))).GetComponent<SimpleBossSAController>();
		simple.saController = abilities;
		simple.shootCooldown = (RectTransform)Ui("Cooldown", simple.transform).transform;
		simple.minx = -8; simple.maxx = 8; simple.miny = 0; simple.maxy = 5;
		abilities.simpleBossWindow = simple.gameObject;
		var laser = Hidden(Ui("LaserBoss", saMenus, typeof(LaserBossSAController))).GetComponent<LaserBossSAController>();
		laser.saController = abilities;
		laser.verticalLaserHeat = Ui<Slider>("VerticalLaserHeat", laser.transform);
		laser.horizontalLaserHeat = Ui<Slider>("HorizontalLaserHeat", laser.transform);
		laser.gunHeat = Ui<Slider>("GunHeat", laser.transform);
		laser.minx = -8; laser.maxx = 8; laser.miny = 0; laser.maxy = 5;
		abilities.laserBossWindow = laser.gameObject;
	}

	/// <summary>Escape opens it; giving up or quitting to the menu ends the round with the report.</summary>
	static void PauseMenu(GameObject pause)
	{
		var abandon = pause.GetComponent<AbandonGameController>();
		Button("Resume", pause.transform, game.CloseMenu);
		abandon.attackerGivesUp = Button("GiveUp", pause.transform, () => game.Quit(false), () => pause.SetActive(false)).gameObject;
		abandon.defenderGivesUp = Button("DefenderGivesUp", pause.transform, () => game.Quit(false), () => pause.SetActive(false)).gameObject;
		abandon.forfeit = Button("QuitToMenu", pause.transform, () => game.Quit(true), () => pause.SetActive(false)).gameObject;
	}

	/// <summary>The end report: the title, both sides' figures and the way on.</summary>
	static void Report(GameObject report)
	{
		var r = report.GetComponent<EndGameReportController>();
		var changer = report.GetComponent<SceneChanger>();
		var title = Ui("Title", report.transform, typeof(Text), typeof(EndGameTitleSetter)).GetComponent<EndGameTitleSetter>();
		title.roundOneEnd = "Round one is over";
		title.roundTwoEnd = "Game over";
		title.forfeit = "Game forfeited ";
		r.title = title;
		r.returnToMenuButton = Button("ReturnToMenu", report.transform, () => changer.ChangeScene(0));
		r.readyForNextRoundButton = Button("ReadyForNextRound", report.transform, changer.ReadyForNextRound);
		r.waitingForEnemy = Hidden(Label("WaitingForEnemy", report.transform, "Waiting for the other player").gameObject).GetComponent<Text>();
		r.actualAttackerScore = Ui("Attacker", report.transform);
		r.scoreGained = Ui<Text>("Score", r.actualAttackerScore.transform);
		r.bossesDestroyed = Ui<Text>("BossesDestroyed", r.actualAttackerScore.transform);
		r.distanceTraveled = Ui<Text>("Distance", r.actualAttackerScore.transform);
		r.attackerDestroyedUnits = Ui("Destroyed", r.actualAttackerScore.transform).transform;
		r.actualDefenderScore = Ui("Defender", report.transform);
		r.scoreDeployed = Ui<Text>("ScoreDeployed", r.actualDefenderScore.transform);
		r.bossesDeployed = Ui<Text>("BossesDeployed", r.actualDefenderScore.transform);
		r.damageDone = Ui<Text>("DamageDone", r.actualDefenderScore.transform);
		r.defenderDeployedUnits = Ui("Deployed", r.actualDefenderScore.transform).transform;
		r.killedUnitPrefab = r.deployedUnitPrefab = Assets.killedUnit;
	}
}
