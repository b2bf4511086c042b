using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Kind = GameController.DeployableUnitType;

/// <summary>Single player as the defender against the computer attacker: deploying, abilities, the bosses and the report.</summary>
public class DefenderTests
{
	const string Panel = "Canvas/DefenderSpecific/DefenderUnitPanel/";
	const string Slots = Panel + "DefenderDeploymentsList/";
	const string FactorySlots = Panel + "FactoryUnitsList/";
	const string Drop = " Canvas/Middle/Defender/DropArea";
	const string Abilities = "Canvas/DefenderSpecific/SpecialAbilities/";

	static Harness Defender()
	{
		return LevelTests.Level("Defender");
	}

	/// <summary>A known offer instead of the random one.</summary>
	static void Offer(Harness h, params Kind[] units)
	{
		h.At<DeployableList>("GameController").UpdateDeployables(units.Select(u => (int)u).ToArray());
		h.Frames(1);
	}

	/// <summary>Orders reach the units after twice this delay; a short one keeps the test short.</summary>
	static void ShortOrderDelay(Harness h)
	{
		h.At<NetworkController>("MockNetworkController").defenderDelay = 0.25f;
	}

	/// <summary>The pointer over a point of the ground, as the defender's camera sees it (and a click there).</summary>
	static void Aim(Harness h, Vector3 ground, string click = "")
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(ground);
		h.Do("mouse " + (int)Math.Round(screen.x) + " " + (int)Math.Round(screen.y) + click);
	}

	static T Tagged<T>(string tag) where T : Component
	{
		return GameObject.FindGameObjectWithTag(tag).GetComponent<T>();
	}

	[Fact]
	public void DeploysByDragAndDropAndByFactory()
	{
		using (var h = Defender())
		{
			var game = h.At<GameController>("GameController");
			Assert.Equal(GameController.WindowConfigurationType.Defender, game.windowConfigurationType);
			Assert.True(h.Shown("Canvas/DefenderSpecific"));
			Assert.False(h.Shown("Canvas/AttackerSpecific"));
			Assert.Same(game.defenderCameraMonitor, Camera.main);

			// The offer made at the start shows in both lists.
			var offered = h.At<DeployableList>("GameController").currentlyAvailableDeployables.Select(k => k.ToString()).ToList();
			Assert.Equal(5, offered.Count);
			Assert.Equal(offered, h.At(Slots).transform.Cast<Transform>().Select(t => t.name));
			Assert.Equal(offered, h.At(FactorySlots).transform.Cast<Transform>().Select(t => t.name));

			Offer(h, Kind.SimpleTurret, Kind.SimpleAirplane, Kind.LaserDrone, Kind.HeavyCruiser);
			h.host.Execute("hover " + Slots + "SimpleTurret");
			Assert.Same(h.At<UnitSlotController>(Slots + "SimpleTurret"), game.mouseOverSlot);
			h.host.Settle();
			Assert.Null(game.mouseOverSlot);

			// Dropped on the ground the turret stands at the drop point; again only once its 3 s cooldown is over.
			Aim(h, new Vector3(3, 0, 15));
			h.Do("drag " + Slots + "SimpleTurret" + Drop);
			Transform turret = h.At("World/dragNdrop-0").transform;
			Assert.InRange(turret.position.x, 2.95f, 3.05f);
			Assert.InRange(turret.position.z, 14.5f, 15f);
			Assert.Equal(0f, turret.position.y, 3);
			h.Do("drag " + Slots + "SimpleTurret" + Drop);
			Assert.Null(GameObject.Find("World/dragNdrop-1"));
			h.Do("wait 3");
			h.Do("drag " + Slots + "SimpleTurret" + Drop);
			Assert.NotNull(GameObject.Find("World/dragNdrop-1"));
			// The cruiser waits out the order delay at its start before it comes in.
			h.Do("drag " + Slots + "HeavyCruiser" + Drop);
			Assert.Equal(30f, Tagged<HeavyCruiserFormationController>("HeavyCruiser").transform.position.z);

			// A factory given the airplanes deploys them at once and each time their 6 s cooldown ends.
			h.Do("drag " + FactorySlots + "SimpleAirplane " + Panel + "Factories/Factory2");
			Assert.Contains("Deployed|Factory2-1|(SimpleAirplane)", h.log.ToString());
			Assert.StartsWith("00:05.", h.At<UnityEngine.UI.Text>(Panel + "Factories/Factory2/TimeToDeploy").text);
			h.Do("wait 6");
			Assert.Contains("Deployed|Factory2-2|(SimpleAirplane)", h.log.ToString());
			Assert.Equal(2, GameObject.FindGameObjectsWithTag("SimpleAirplaneFormation").Length);
		}
	}

	[Fact]
	public void SpecialAbilitiesChangeWhatUnitsDo()
	{
		using (var h = Defender())
		{
			ShortOrderDelay(h);
			h.At<AttackerAI>("AI").enabled = false;
			Offer(h, Kind.SimpleAirplane, Kind.DiamondFormationAirplane, Kind.LaserDrone, Kind.Buldog);
			Aim(h, new Vector3(0, 0, 14));

			// Airplanes: a charge order is taken, patrol takes it back, a new charge is carried out at the end of a patrol leg.
			h.Do("drag " + Slots + "SimpleAirplane" + Drop);
			var planes = Tagged<AirplaneFormationController>("SimpleAirplaneFormation");
			h.Do("click " + Abilities + "SimpleAirplane/Charge");
			h.Do("wait 0.5");
			Assert.Equal(AirplaneFormationController.State.Charging, planes.desiredState);
			h.Do("click " + Abilities + "SimpleAirplane/Patrol");
			h.Do("wait 0.5");
			Assert.Equal(AirplaneFormationController.State.Patroling, planes.desiredState);
			h.Do("click " + Abilities + "SimpleAirplane/Charge");

			// Diamond formation: it waits out the order delay before coming in; with shoot armed and then move, a click
			// orders the move alone; spread out once deployed, then back into the diamond once the spreading is done.
			h.Do("drag " + Slots + "DiamondFormationAirplane" + Drop);
			Assert.False(h.Shown(Abilities + "SimpleAirplane"));
			var diamond = Tagged<DiamondFormationController>("DiamondFormation");
			Assert.Equal(30f, diamond.transform.position.z);
			h.Do("click " + Abilities + "DiamondFormation/Shoot");
			h.Do("click " + Abilities + "DiamondFormation/Move");
			Aim(h, new Vector3(3, 0, 12), " 0");
			h.Do("wait 0.5");
			Assert.True(diamond.isMoving && !diamond.shootWhenReady);
			h.Do("click " + Abilities + "DiamondFormation/Spread");
			h.Do("wait 3");
			Assert.Equal(DiamondFormationController.Formation.Spread, diamond.currentTargetFormation);
			h.Do("click " + Abilities + "DiamondFormation/Diamond");

			// The laser drone, put down further back, turns and then moves as ordered while it came in, from where it
			// stopped; the bulldog raises its shield.
			Aim(h, new Vector3(0, 0, 22));
			h.Do("drag " + Slots + "LaserDrone" + Drop);
			var drone = Tagged<LaserDroneController>("LaserDrone");
			Assert.Equal(LaserDroneController.Rotation.Vertical, drone.rotation);
			h.Do("click " + Abilities + "LaserDrone/Rotate");
			h.Do("click " + Abilities + "LaserDrone/Move");
			Aim(h, new Vector3(4, 0, 12), " 0");
			Aim(h, new Vector3(0, 0, 14));
			h.Do("drag " + Slots + "Buldog" + Drop);
			var buldog = Tagged<BuldogController>("Buldog");
			h.Do("click " + Abilities + "Buldog/Shield");
			h.Do("wait 2");
			Assert.Equal(LaserDroneController.Rotation.Horizontal, drone.rotation);
			Assert.InRange(drone.transform.position.z, 12, 14);
			Assert.Equal(BuldogController.State.Shielded, buldog.state);
			Assert.True(buldog.shield.activeSelf);

			h.Do("wait 2");
			Assert.Equal(DiamondFormationController.Formation.Diamond, diamond.currentTargetFormation);
			Assert.Equal(AirplaneFormationController.State.Charging, planes.state);
			Assert.True(planes.transform.position.z < 13);
		}
	}

	[Fact]
	public void ComputerAttackerDodgesAndShootsBossesEndInTheReport()
	{
		using (var h = Defender())
		{
			ShortOrderDelay(h);
			var game = h.At<GameController>("GameController");
			var world = h.At<WorldMover>("World");
			world.SelectBosses(new BossesList { bosses = new[] { (int)GameController.BossType.SimpleBoss, (int)GameController.BossType.LaserBoss } });
			Offer(h, Kind.SimpleTurret);
			Transform ship = h.At("AttackerShip").transform;
			var shipControls = ship.GetComponent<ShipControls>();

			// A sturdy turret ahead: the ship keeps clear of it and of its shots, and fires at it.
			Aim(h, new Vector3(4, 0, ship.position.z + 16));
			h.Do("drag " + Slots + "SimpleTurret" + Drop);
			var turret = h.At<VulnerableObject>("World/dragNdrop-0");
			turret.hp = 1000;
			int sequence = shipControls.intSequence;
			float nearest = float.MaxValue;
			int shots = 0;
			for (int i = 0; i < 240; i++)
			{
				h.Frames(1);
				Vector3 d = turret.transform.position - ship.position;
				nearest = Math.Min(nearest, new Vector3(d.x, 0, d.z).magnitude);
				shots = Math.Max(shots, h.At("DefenderObjects").transform.Cast<Transform>().Count(t => t.name.StartsWith("DP-")));
			}
			Assert.True(shots > 0);
			Assert.True(nearest > 3);
			Assert.Equal(100f, ship.GetComponent<CollisionHandler>().shield);
			Assert.True(shipControls.intSequence > sequence + 10);
			Assert.True(turret.hp < 1000);

			// The first boss comes: the defender's camera moves to the attacker's view for the fight. From here the
			// ship is made sturdy, so that the bombs aimed at it do not end the round early.
			var hull = ship.GetComponent<CollisionHandler>();
			hull.maxShield = hull.shield = 1e6f;
			Vector3 normal = game.defenderCameraMonitor.transform.position, close = game.attackerCamera.transform.position;
			world.distanceToBoss = world.bossSpawnDistance;
			h.Do("wait 1.5");
			Assert.True(h.Shown(Abilities + "SimpleBoss"));
			float z = game.defenderCameraMonitor.transform.position.z;
			Assert.InRange(z, close.z + 1, normal.z - 1);
			h.Do("wait 2");
			Assert.Equal(WorldMover.State.BossFighting, world.state);
			Assert.Equal(close, game.defenderCameraMonitor.transform.position);
			var boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<VulnerableBoss>();
			Assert.InRange(Camera.main.WorldToScreenPoint(boss.transform.position).y, 0, Screen.height);

			// The strong bomb, armed by its button, flies at the point clicked.
			h.Do("click " + Abilities + "SimpleBoss/StrongBomb");
			Vector3 target = new Vector3(ship.position.x, 0, ship.position.z);
			Aim(h, target, " 0");
			h.Do("wait 0.5");
			var bomb = h.At("DefenderObjects").transform.Cast<Transform>().Single(t => t.GetComponent<StrongbombController>() != null);
			Assert.InRange(bomb.GetComponent<StrongbombController>().targetPosition.z, target.z - 1, target.z + 1);

			// The boss sent aside by a right-click: the ship goes after it, and its fire finishes the boss
			// (weakened to keep the test short); the camera moves back.
			Aim(h, new Vector3(6, 0, boss.transform.position.z), " 1");
			h.Do("wait 3");
			Assert.True(ship.position.x > 3, ship.position + " " + boss.transform.position);
			boss.hp = 10;
			h.Do("wait 6.5");
			Assert.Equal(1, game.attackerScore.bossesKilled);
			Assert.Equal(normal, game.defenderCameraMonitor.transform.position);
			Assert.False(h.Shown("Canvas/EndGameReport"));

			// The laser boss: its guns and both lasers start on their buttons.
			world.distanceToBoss = world.bossSpawnDistance;
			h.Do("wait 3.5");
			var laser = GameObject.FindGameObjectWithTag("Boss").GetComponent<LaserBossController>();
			h.Do("click " + Abilities + "LaserBoss/MainGun");
			h.Do("click " + Abilities + "LaserBoss/VerticalLaser");
			h.Do("click " + Abilities + "LaserBoss/HorizontalLaser");
			h.Do("wait 1.5");
			Assert.NotEqual(LaserBossController.FrontGunState.Idle, laser.gunState);
			Assert.Equal(LaserBossController.LaserState.Shooting, laser.verticalLaserState);
			Assert.Equal(LaserBossController.LaserState.Shooting, laser.horizontalLaserState);
			Assert.True(laser.verticalLaserBeamLeft.activeSelf && laser.sideLaserBeamRight.activeSelf);
			// The gun heats as it fires, and stops once it is too hot.
			h.Do("wait 5");
			Assert.Equal(LaserBossController.FrontGunState.Idle, laser.gunState);

			// With both bosses down the report shows the defender's figures.
			laser.GetComponent<VulnerableBoss>().hp = 10;
			h.Do("wait 5");
			Assert.Equal(2, game.attackerScore.bossesKilled);
			Assert.True(h.Shown("Canvas/EndGameReport/Defender"));
			Assert.False(h.Shown("Canvas/EndGameReport/Attacker"));
			Assert.Equal("Game over", h.At<UnityEngine.UI.Text>("Canvas/EndGameReport/Title").text);
			Assert.Equal("2", h.At<UnityEngine.UI.Text>("Canvas/EndGameReport/Defender/BossesDeployed").text);
			Assert.Equal("50.00", h.At<UnityEngine.UI.Text>("Canvas/EndGameReport/Defender/ScoreDeployed").text);
			Assert.NotEqual("0", h.At<UnityEngine.UI.Text>("Canvas/EndGameReport/Defender/DamageDone").text);
			Assert.Equal(1, h.At("Canvas/EndGameReport/Defender/Deployed").transform.childCount);
		}
	}
}
