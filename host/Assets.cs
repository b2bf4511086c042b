/*
 * Builds every data object and prefab the game reads, and keeps them in static fields that the
 * rest of the game uses. GameHost.Start calls Create right after Engine.Reset, so each run starts
 * from fresh objects. Create first names the three layers, then makes the shared effect prefabs,
 * the powerup drop table and the terrain. After that it configures each deployable unit's data and
 * prefab, and it ends by filling the deployables list and the boss list. The helpers build on each
 * other: Prefab sets the layer, UnitPrefab adds VulnerableObject, DamageDealer and a box, Part
 * nests children, and Box and Ball add colliders. Unit reads the drops and explosion fields, so
 * those must be set before any unit data is made.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static Parts;
using Kind = GameController.DeployableUnitType;
using Group = DeployableElement.UnitGroup;

/// <summary>
/// The game's data assets and placeholder prefabs, as the editor would hold them: every deployable
/// unit with its data, both bosses, bullets, explosions, powerups and terrain. Made again on each call,
/// since Engine.Reset clears objects.
/// </summary>
public static class Assets
{
	// The game's layers: the attacker's shots, the defender's units and shots, the frame's barriers.
	public const int Projectiles = 8, Defenders = 9, OuterFrame = 10;

	/// <summary>
	/// These stay null until Create runs, and each call replaces them with new objects.
	/// </summary>
	public static DeployablesList deployables;
	public static SpawnableBossesList bosses;
	public static TerrainChunkList terrain;
	/// <summary>
	/// Entry i is the component of the i-th kind in Powerups, in the same order as drops.powerups.
	/// </summary>
	public static PowerupActivationController[] powerups;
	public static GameObject shipBullet, explosion, hit, beamStart, beamEnd, beamEffect, killedUnit, bossSlot;

	/// <summary>
	/// The order matters. Explosion and hit must exist before the bullet and the units refer to
	/// them. Powerups must run before the first Unit call, because Unit copies drops into every
	/// unit's data.
	/// </summary>
	public static void Create()
	{
		// Names the three layer numbers before any prefab is put on them.
		LayerMask.layerNames[Projectiles] = "Projectiles";
		LayerMask.layerNames[Defenders] = "Defenders";
		LayerMask.layerNames[OuterFrame] = "OuterFrame";

		explosion = Engine.Prefab("Explosion", typeof(ParticleSystem));
		hit = Engine.Prefab("Hit", typeof(ParticleSystem));
		beamStart = Engine.Prefab("BeamStart", typeof(ParticleSystem));
		beamEnd = Engine.Prefab("BeamEnd", typeof(ParticleSystem));
		beamEffect = Engine.Prefab("BeamEffect", typeof(LineRenderer));
		// The ship's bullet goes on the Projectiles layer, not on the Defenders layer that the
		// unit shots use.
		shipBullet = Prefab("Bullet", Projectiles, typeof(BulletCollisionHandler), typeof(ProjectileScript));
		// Gives the bullet a trigger sphere of radius 0.25 and a non-kinematic rigidbody.
		Ball(shipBullet, 0.25f, false);
		shipBullet.GetComponent<BulletCollisionHandler>().damage = 5;
		shipBullet.GetComponent<BulletCollisionHandler>().explosionPrefab = hit;
		shipBullet.GetComponent<ProjectileScript>().projectileParticle = Engine.Prefab("Trail", typeof(ParticleSystem));
		shipBullet.GetComponent<ProjectileScript>().impactParticle = hit;
		killedUnit = Engine.Prefab("Unit", typeof(RectTransform), typeof(KillListElementController));
		var kill = killedUnit.GetComponent<KillListElementController>();
		kill.unitImage = Ui<Image>("Image", killedUnit.transform);
		kill.killedText = Ui<Text>("Count", killedUnit.transform);
		kill.missedText = Ui<Text>("Missed", killedUnit.transform);
		bossSlot = Engine.Prefab("BossSlot", typeof(RectTransform), typeof(BossSlotController));
		bossSlot.GetComponent<BossSlotController>().bossImage = Ui<Image>("Image", bossSlot.transform);
		// The Killed overlay starts hidden; Hidden hands back the same object, which is why it can
		// be assigned here.
		bossSlot.GetComponent<BossSlotController>().bossKilledOverimage = Hidden(Ui("Killed", bossSlot.transform, typeof(Image)));
		// This must run before the first Unit call below; otherwise dropablePowerups would get the
		// previous run's collection or null.
		Powerups();
		Terrain();

		// Unit's last two arguments are hit points and score: the turret has 30 hp and is worth
		// 50.
		var turret = Unit<GroundTurretDeployData>("SimpleTurret", Kind.SimpleTurret, 30, 50);
		turret.shootingFrequency = 1.5f;
		turret.bulletSpeed = 8;
		turret.bulletData = Bullet("TurretBullet", 5, 8);
		// The turret body is a 1.5 by 1.5 kinematic trigger box on the Defenders layer.
		turret.turretPrefab = UnitPrefab("GroundTurret", 1.5f, typeof(GroundTurrentShootingControl));
		turret.turretPrefab.GetComponent<GroundTurrentShootingControl>().turretObject = Part("Head", turret.turretPrefab, new Vector3(0, 1, 0));

		// The deploy data itself has 0 hp and 0 score. The plane that takes hits is airplaneData,
		// with 10 hp and a score of 20.
		var airplane = Unit<SimpleAirplaneDeployData>("SimpleAirplane", Kind.SimpleAirplane, 0, 0);
		airplane.startPosition = new Vector3(0, 0, 30);
		airplane.deployedPosition = new Vector3(0, 0, 14);
		airplane.minX = -6;
		airplane.maxX = 6;
		airplane.chargePosition = new Vector3(0, 0, -8);
		airplane.retreatPosition = new Vector3(0, 0, 90);
		airplane.airplaneData = Unit<SimpleAirplaneData>("SimpleAirplanePlane", Kind.SimpleAirplane, 10, 20);
		airplane.airplaneData.prefab = UnitPrefab("SimpleAirplane", 1);
		airplane.formationPrefab = Formation("AirplaneFormation", typeof(AirplaneFormationController));
		airplane.formationPrefab.tag = "SimpleAirplaneFormation";
		// Three slots at x -2, 0 and 2, with z = |x| / 2. The outer two sit at z 1 and the middle
		// one at z 0.
		foreach (float x in new[] { -2f, 0, 2f }) Part("Slot", airplane.formationPrefab, new Vector3(x, 0, Math.Abs(x) / 2));

		// FormationData gives each of these seven slot positions a plane slot and a matching
		// spread slot.
		var diamond = FormationData("DiamondFormationAirplane", Kind.DiamondFormationAirplane, "DiamondFormation",
			new[] { new Vector3(0, 0, 2), new Vector3(-1, 0, 1), new Vector3(1, 0, 1), new Vector3(-2, 0, 0), new Vector3(2, 0, 0), new Vector3(0, 0, 0), new Vector3(0, 0, -2) });
		diamond.formationPrefab.tag = "DiamondFormation";
		var wedge = FormationData("WedgeFormation", Kind.WedgeFormation, "WedgeFormation",
			new[] { new Vector3(-4.5f, 0, 2.5f), new Vector3(4.5f, 0, 2.5f), new Vector3(-3, 0, 1), new Vector3(3, 0, 1), new Vector3(-1.5f, 0, -0.5f), new Vector3(1.5f, 0, -0.5f), new Vector3(0, 0, -2) });
		// The wedge makes one pass: once the AI flies it, it dives down past the ship and out at the back
		// barrier, to be dodged or to ram.
		wedge.retreatPosition = new Vector3(0, 0, -30);
		// The wedge takes 6 seconds for its retreat move.
		wedge.retreatTime = 6;
		var wedgeController = wedge.formationPrefab.GetComponent<DiamondFormationController>();
		// FormationData sets this to 2; the wedge raises it to its slot count, which is 7 here.
		wedgeController.numberLeftToRetreat = wedgeController.diamondFormation.Length;

		var cruiser = Unit<HeavyCruiserFormationDeployData>("HeavyCruiser", Kind.HeavyCruiser, 0, 0);
		cruiser.startPosition = new Vector3(0, 0, 30);
		cruiser.deployedPosition = new Vector3(0, 0, 14);
		cruiser.retreatPosition = new Vector3(0, 0, 90);
		// The cruiser's bounds are x from -6 to 6 and y from 8 to 16, the same ranges the drone
		// and buldog use.
		cruiser.minx = -6; cruiser.maxx = 6; cruiser.miny = 8; cruiser.maxy = 16;
		cruiser.escortRotationSpeed = 60;
		cruiser.deployTime = 3; cruiser.retreatTime = 4; cruiser.formationMoveSpeed = 2;
		cruiser.reloadTime = 4; cruiser.warmUpTime = 1; cruiser.dischargeTime = 1.5f; cruiser.beamWidth = 1;
		// The cruiser has 80 hp and a score of 150; each escort below has 15 hp and a score of 30.
		cruiser.heavyCruiserParams = Unit<CruiserInfo>("Cruiser", Kind.HeavyCruiser, 80, 150);
		cruiser.escortParams = Unit<EscortInfo>("Escort", Kind.HeavyCruiser, 15, 30);
		cruiser.heavyCruiserPrefab = UnitPrefab("HeavyCruiser", 3, typeof(HeavyCruiserController));
		// The beam child starts hidden.
		cruiser.heavyCruiserPrefab.GetComponent<HeavyCruiserController>().beamGraphic = Part("Beam", cruiser.heavyCruiserPrefab, new Vector3(0, 0, -13.5f), false);
		// Box centres on the child, so a depth of 24 at z -13.5 spans z -25.5 to -1.5. Its near
		// end meets the bloom at -1.5.
		Box(cruiser.heavyCruiserPrefab.GetComponent<HeavyCruiserController>().beamGraphic, cruiser.beamWidth, 24, true, null);
		cruiser.heavyCruiserPrefab.GetComponent<HeavyCruiserController>().bloomGraphic = Part("Bloom", cruiser.heavyCruiserPrefab, new Vector3(0, 0, -1.5f), false);
		cruiser.escortPrefab = UnitPrefab("Escort", 1);
		cruiser.formationPrefab = Formation("CruiserFormation", typeof(HeavyCruiserFormationController));
		cruiser.formationPrefab.tag = "HeavyCruiser";
		Part("CruiserSlot", cruiser.formationPrefab, Vector3.zero);
		GameObject anchor = Part("EscortAnchor", cruiser.formationPrefab, Vector3.zero);
		// The four escort slots sit 3 units from the anchor, left, right, behind and ahead.
		foreach (Vector3 p in new[] { new Vector3(-3, 0, 0), new Vector3(3, 0, 0), new Vector3(0, 0, -3), new Vector3(0, 0, 3) }) Part("Escort", anchor, p);
		// The controller gets the anchor's transform, which is the parent of all four escort
		// slots.
		cruiser.formationPrefab.GetComponent<HeavyCruiserFormationController>().escortAnchor = anchor.transform;

		// The launcher has 60 hp and a score of 120; each launched fighter has 5 hp and a score of
		// 10.
		var launcher = Unit<AircraftLauncherProperties>("AircraftLauncher", Kind.AircraftLauncher, 60, 120);
		launcher.deploymentDistance = 10; launcher.launchDistance = 14; launcher.safeDistance = 16; launcher.safeTime = 3;
		launcher.moveSpeed = 2; launcher.launchCount = 3; launcher.launchFrequency = 1;
		launcher.launchedFighterProps = Unit<LaunchedFighterProperties>("Fighter", Kind.AircraftLauncher, 5, 10);
		launcher.launchedFighterProps.speed = 5;
		launcher.launchedFighterProps.shootingFrequency = 1;
		launcher.launchedFighterProps.prefab = UnitPrefab("Fighter", 1, typeof(FighterController));
		var fighter = launcher.launchedFighterProps.prefab.GetComponent<FighterController>();
		fighter.turningSpeed = 120; fighter.maxBounceAngle = 60;
		// The fighter's y range, -9 to 16, reaches lower than the 8 to 16 the other units use.
		fighter.minx = -8; fighter.maxx = 8; fighter.miny = -9; fighter.maxy = 16;
		launcher.prefab = UnitPrefab("AircraftLauncher", 3, typeof(AircraftLauncherController));
		// The same launcher data goes to the controller and to the VulnerableObject and
		// DamageDealer that UnitPrefab added. Hit points and collision damage therefore come from
		// one object.
		launcher.prefab.GetComponent<AircraftLauncherController>().launcherProps = launcher;
		launcher.prefab.GetComponent<VulnerableObject>().objectProps = launcher;
		launcher.prefab.GetComponent<DamageDealer>().objectProps = launcher;
		// The launcher body is 3 deep, so it reaches z -1.5. The bumper box, 1 deep at z -2.5,
		// covers -2 to -3, just in front of the body's edge.
		GameObject bumper = Part("FrontBumper", launcher.prefab, new Vector3(0, 0, -2.5f), true, typeof(FrontBumperControl));
		Box(bumper, 2.5f, 1, true, null);
		bumper.GetComponent<FrontBumperControl>().aircraftLauncherController = launcher.prefab.GetComponent<AircraftLauncherController>();

		var sideliner = Unit<SidelinerAirplaneDeployData>("Sideliner", Kind.Sideliner, 0, 0);
		sideliner.spawnDelay = 0.5f;
		sideliner.spawnCount = 6;
		sideliner.minDeployX = -4;
		sideliner.maxDeployX = 10;
		sideliner.airplaneData = Unit<SidelinerAirplaneData>("SidelinerPlane", Kind.Sideliner, 8, 15);
		// Passing false gives the sideliner a non-kinematic body, unlike the default UnitPrefab
		// overload.
		sideliner.airplaneData.prefab = UnitPrefab("Sideliner", 1, false);

		var chain = Unit<LasserBarageFormationDeployData>("LaserChain", Kind.LaserChain, 0, 0);
		chain.movementSpeed = 3;
		chain.airplaneData = Unit<DefenceScriptableObject>("LaserChainShip", Kind.LaserChain, 10, 20);
		chain.cruiserPrefab = UnitPrefab("LaserChainShip", 1.5f);
		chain.formationPrefab = Formation("LaserChainFormation", typeof(LaserChainFormationController));
		var chainController = chain.formationPrefab.GetComponent<LaserChainFormationController>();
		// The anchors are 8 apart.
		chainController.leftShipAnchor = Part("Left", chain.formationPrefab, new Vector3(-4, 0, 0));
		chainController.rightShipAnchor = Part("Right", chain.formationPrefab, new Vector3(4, 0, 0));
		chainController.beamObject = Part("Beam", chain.formationPrefab, Vector3.zero, true, typeof(DamageDealer));
		// Part itself sets no layer, so the beam is put on Defenders here.
		chainController.beamObject.layer = Defenders;
		// The beam deals damage with the chain ship's data, not with the formation's zero-hp
		// deploy data.
		chainController.beamObject.GetComponent<DamageDealer>().objectProps = chain.airplaneData;
		// A width of 6.5 spans x -3.25 to 3.25. Each ship box is 1.5 wide and centred on an anchor
		// at ±4, so it reaches ±3.25, and the beam ends exactly at the ships.
		Box(chainController.beamObject, 6.5f, 0.3f, true, null);

		// Shooters takes a count and hp: 8 mini shooters with 4 hp each, then 6 zigzaggers with 5
		// hp each.
		var mini = Shooters("MiniShooter", Kind.MiniShooter, 8, 4);
		var zigzag = Shooters("ZigZagger", Kind.ZigZagger, 6, 5);

		var drone = Unit<LaserDroneInfo>("LaserDrone", Kind.LaserDrone, 40, 90);
		drone.deploySpeed = 8; drone.startPosition = 30; drone.deployedPosition = 14; drone.rotateTime = 1;
		drone.moveSpeed = 3; drone.retreatSpeed = 6; drone.laserWarmupTime = 1;
		drone.minx = -6; drone.maxx = 6; drone.miny = 8; drone.maxy = 16;
		drone.prefab = UnitPrefab("LaserDrone", 1.5f, typeof(LaserDroneController));
		drone.prefab.tag = "LaserDrone";
		var droneController = drone.prefab.GetComponent<LaserDroneController>();
		// The blooms sit at z ±1 and the beams at z ±13. With a depth of 24, the beams span 1 to
		// 25 and -25 to -1, each starting at its bloom.
		droneController.bloomUp = Part("BloomUp", drone.prefab, new Vector3(0, 0, 1), false);
		droneController.bloomDown = Part("BloomDown", drone.prefab, new Vector3(0, 0, -1), false);
		droneController.beamUp = Part("BeamUp", drone.prefab, new Vector3(0, 0, 13), false);
		droneController.beamDown = Part("BeamDown", drone.prefab, new Vector3(0, 0, -13), false);
		Box(droneController.beamUp, 0.5f, 24, true, null);
		Box(droneController.beamDown, 0.5f, 24, true, null);

		var buldog = Unit<BuldogInfo>("Buldog", Kind.Buldog, 70, 140);
		buldog.deploySpeed = 8; buldog.startPosition = 30; buldog.deployedPosition = 14; buldog.absorbTime = 3;
		buldog.imobilizedTime = 1; buldog.damageToExtraShootingTimeConversion = 0.05f;
		buldog.moveSpeed = 3; buldog.retreatSpeed = 6;
		buldog.minx = -6; buldog.maxx = 6; buldog.miny = 8; buldog.maxy = 16;
		// The buldog fires bullets that do 2 damage at speed 9.
		buldog.bulletData = Bullet("BuldogBullet", 2, 9);
		// Buldog builds its prefab by hand rather than with UnitPrefab, because it needs
		// BuldogVulnerableObject in place of VulnerableObject.
		buldog.prefab = Buldog();

		// Element's arguments are unit, group, cooldown between deployments, cost, and whether
		// only one may be active at a time.
		deployables = ScriptableObject.CreateInstance<DeployablesList>();
		deployables.name = "Deployables";
		deployables.deployablesAvailable = new[] {
			Element(turret, Group.Turrets, 3, 120, false),
			Element(airplane, Group.Airplanes, 6, 200, false),
			Element(diamond, Group.Airplanes, 8, 260, false),
			Element(wedge, Group.Airplanes, 8, 260, false),
			Element(cruiser, Group.Bosses, 15, 480, true),
			Element(launcher, Group.AircraftLaunchers, 12, 400, true),
			Element(sideliner, Group.Airplanes, 8, 220, false),
			Element(chain, Group.MovingObstacles, 10, 300, false),
			Element(mini, Group.Airplanes, 6, 180, false),
			Element(zigzag, Group.Airplanes, 6, 180, false),
			Element(drone, Group.ShieldBoosters, 12, 360, true),
			Element(buldog, Group.Bosses, 15, 420, true),
		};

		// Each entry's BossPrefab fills in its own health bar and meshes.
		bosses = ScriptableObject.CreateInstance<SpawnableBossesList>();
		bosses.name = "Bosses";
		bosses.bossesAvailable = new[] { SimpleBoss(), LaserBoss() };
	}

	/// <summary>
	/// This builds on Engine.Prefab and only adds the layer.
	/// </summary>
	static GameObject Prefab(string name, int layer, params Type[] components)
	{
		GameObject g = Engine.Prefab(name, components);
		g.layer = layer;
		return g;
	}

	/// <summary>A child placed in its parent; hidden ones are the parts a script switches on.</summary>
	static GameObject Part(string name, GameObject parent, Vector3 position, bool shown = true, params Type[] components)
	{
		// The new child is placed by local position, so it moves with its parent.
		GameObject g = Object(name, parent.transform, components);
		g.transform.localPosition = position;
		return shown ? g : Hidden(g);
	}

	/// <summary>
	/// A trigger box, tall so that shots at the ship's height meet it, with a rigidbody when given one
	/// (kinematic unless the scripts move it by velocity).
	/// </summary>
	static void Box(GameObject g, float width, float depth, bool trigger, bool? kinematic)
	{
		// Width runs along x and depth along z; the height is always 10.
		var box = g.AddComponent<BoxCollider>();
		box.size = new Vector3(width, 10, depth);
		box.isTrigger = trigger;
		// With null, no rigidbody is added. This is used for child colliders such as beams, the
		// bumper and the buldog's shield and ship colliders, and for the formation planes.
		if (kinematic != null) g.AddComponent<Rigidbody>().isKinematic = kinematic.Value;
	}

	/// <summary>
	/// Unlike Box, Ball always makes a trigger and always adds a rigidbody.
	/// </summary>
	static void Ball(GameObject g, float radius, bool kinematic)
	{
		var ball = g.AddComponent<SphereCollider>();
		ball.radius = radius;
		ball.isTrigger = true;
		g.AddComponent<Rigidbody>().isKinematic = kinematic;
	}

	/// <summary>A defender unit: hit points, ram damage and a body on the defenders' layer.</summary>
	static GameObject UnitPrefab(string name, float size, params Type[] components)
	{
		// This overload always gives a kinematic body.
		return UnitPrefab(name, size, true, components);
	}

	static GameObject UnitPrefab(string name, float size, bool kinematic, params Type[] components)
	{
		GameObject g = Prefab(name, Defenders, components);
		g.AddComponent<VulnerableObject>();
		g.AddComponent<DamageDealer>();
		// The box is square: size by size in x and z.
		Box(g, size, size, true, kinematic);
		return g;
	}

	/// <summary>A formation root: a kinematic body over its units' colliders, so it hears the barriers.</summary>
	static GameObject Formation(string name, Type controller)
	{
		GameObject g = Engine.Prefab(name, controller);
		// Only the root gets a body; the slots made later by Part are plain children.
		g.AddComponent<Rigidbody>().isKinematic = true;
		return g;
	}

	/// <summary>A defender's bullet: the data and its prefab, whose damage comes from the data.</summary>
	static BulletData Bullet(string name, float damage, float speed)
	{
		var data = ScriptableObject.CreateInstance<BulletData>();
		data.name = name;
		// The damage goes into the data, not into the prefab's DamageDealer.
		data.collistionDamage = damage;
		data.speed = speed;
		data.shootClip = Clip(name);
		// Defender bullets share the Defenders layer with the units, not the Projectiles layer.
		data.prefab = Prefab(name, Defenders, typeof(DamageDealer));
		// A 0.6 by 0.6 trigger box with a non-kinematic rigidbody.
		Box(data.prefab, 0.6f, 0.6f, true, false);
		// Binding the data here means the prefab's DamageDealer deals the collistionDamage set
		// above.
		data.prefab.GetComponent<DamageDealer>().objectProps = data;
		return data;
	}

	/// <summary>Diamond and wedge: seven planes in their slots, which spread out into a line.</summary>
	static DiamondFormationAirplaneDeployData FormationData(string name, Kind kind, string prefabName, Vector3[] slots)
	{
		// The deploy data has no hp of its own; each plane has 12 hp and a score of 25.
		var data = Unit<DiamondFormationAirplaneDeployData>(name, kind, 0, 0);
		data.startPosition = new Vector3(0, 0, 30);
		data.deployedPosition = new Vector3(0, 0, 14);
		data.retreatPosition = new Vector3(0, 0, 90);
		data.airplaneData = Unit<SimpleAirplaneData>(name + "Plane", kind, 12, 25);
		// No body of its own: the formation's body carries the planes' colliders, so it hears the barriers.
		data.airplaneData.prefab = Prefab(name + "Plane", Defenders, typeof(VulnerableObject), typeof(DamageDealer));
		// The plane's box is 1 by 1.
		Box(data.airplaneData.prefab, 1, 1, true, null);
		data.airplaneData.bulletData = Bullet(name + "Bullet", 4, 8);
		data.formationPrefab = Formation(prefabName, typeof(DiamondFormationController));
		var controller = data.formationPrefab.GetComponent<DiamondFormationController>();
		controller.diamondFormation = new Transform[slots.Length];
		controller.spreadFormation = new Transform[slots.Length];
		for (int i = 0; i < slots.Length; i++)
		{
			controller.diamondFormation[i] = Part("Slot", data.formationPrefab, slots[i]).transform;
			// The spread slots sit at x = 2i - n + 1. For n = 7 that gives -6, -4, -2, 0, 2, 4, 6:
			// 2 apart and centred on 0.
			controller.spreadFormation[i] = Part("Spread", data.formationPrefab, new Vector3(2 * i - slots.Length + 1, 0, 0)).transform;
		}
		controller.maxFormationChangeTime = 6;
		controller.formationChangeVariation = 2;
		// The wedge overrides this value after the call.
		controller.numberLeftToRetreat = 2;
		controller.minx = -5; controller.maxx = 5; controller.miny = 8; controller.maxy = 14;
		controller.moveSpeed = 2;
		controller.individualShotInterval = 0.3f;
		return data;
	}

	/// <summary>A column of mini shooters (the zigzaggers fly the same way).</summary>
	static MiniShooterDeployData Shooters(string name, Kind kind, int count, float hp)
	{
		// The column's deploy data has 0 hp; the planes get the hp passed in and a score of 8.
		var data = Unit<MiniShooterDeployData>(name, kind, 0, 0);
		data.spawnDelay = 0.3f;
		data.maxShootDelay = 2;
		data.movementSpeed = 3;
		data.spawnCount = count;
		data.airplaneData = Unit<MiniShooterData>(name + "Plane", kind, hp, 8);
		// A non-kinematic body, with a MiniShooterController on each plane.
		data.airplaneData.prefab = UnitPrefab(name, 1, false, typeof(MiniShooterController));
		data.airplaneData.bulletData = Bullet(name + "Bullet", 2, 10);
		return data;
	}

	static GameObject Buldog()
	{
		// Rigidbody is one of the listed components, so it is set kinematic below rather than
		// through Box.
		GameObject g = Prefab("Buldog", Defenders, typeof(BuldogController), typeof(BuldogVulnerableObject), typeof(DamageDealer), typeof(Rigidbody));
		g.tag = "Buldog";
		g.GetComponent<Rigidbody>().isKinematic = true;
		var controller = g.GetComponent<BuldogController>();
		controller.vulnerableObject = g.GetComponent<BuldogVulnerableObject>();
		// The controller and the vulnerable part hold references to each other.
		controller.vulnerableObject.controller = controller;
		// The shield graphic starts hidden.
		controller.shield = Part("Shield", g, Vector3.zero, false);
		GameObject shieldCollider = Part("ShieldCollider", g, Vector3.zero);
		GameObject shipCollider = Part("ShipCollider", g, Vector3.zero);
		shieldCollider.layer = shipCollider.layer = Defenders;
		Box(shieldCollider, 3, 3, true, null);
		Box(shipCollider, 2, 2, true, null);
		// The shield collider starts at zero scale, so its 3 by 3 box covers nothing at first. The
		// controller gets its transform.
		shieldCollider.transform.localScale = Vector3.zero;
		controller.shieldCollider = shieldCollider.transform;
		controller.shipCollider = shipCollider.transform;
		controller.gun = Part("Gun", g, new Vector3(0, 0, -1)).transform;
		// The model carries the Animator that the controller uses as doorsAnimator, and a script
		// that links back to the controller.
		GameObject model = Part("Model", g, Vector3.zero, true, typeof(Animator), typeof(BuldogModelController));
		model.GetComponent<BuldogModelController>().mainController = controller;
		controller.doorsAnimator = model.GetComponent<Animator>();
		return g;
	}

	/// <summary>A boss prefab's common parts: body, meshes and the health bar the boss shows while it fights.</summary>
	static GameObject BossPrefab(string name, Type controller)
	{
		// Every boss also gets a LifecycleLogger.
		GameObject g = Prefab(name, Defenders, controller, typeof(VulnerableBoss), typeof(DamageDealer), typeof(LifecycleLogger));
		// A 6 wide, 3 deep kinematic trigger body.
		Box(g, 6, 3, true, true);
		var boss = g.GetComponent<VulnerableBoss>();
		// The health canvas sits 3 up and 2 along z from the boss.
		GameObject canvas = Part("HealthCanvas", g, new Vector3(0, 3, 2), true, typeof(RectTransform), typeof(Canvas));
		GameObject health = Ui("Health", canvas.transform);
		boss.healthBar = (RectTransform)Ui("Bar", health.transform).transform;
		boss.remainingHealth = Ui<Image>("Remaining", health.transform);
		boss.missingHealth = Ui<Image>("Missing", health.transform);
		// Meshes looks up these three names, so they must stay as they are. Only the normal mesh
		// starts shown.
		Part("NormalMesh", g, Vector3.zero, true, typeof(MeshRenderer));
		Part("CracklingMesh", g, Vector3.zero, false, typeof(MeshRenderer));
		Part("DestroyedMesh", g, Vector3.zero, false, typeof(MeshRenderer));
		return g;
	}

	static BasicBossData Boss(string name, GameController.BossType type, float hp, GameObject prefab)
	{
		// Bosses use Kind.Unknown and a score of 1000. The collision damage of 1000 below replaces
		// the 10 that Unit sets.
		var boss = Unit<BasicBossData>(name, Kind.Unknown, hp, 1000);
		boss.bossType = type;
		boss.collistionDamage = 1000;
		boss.size = 4;
		boss.distance = 45;
		boss.moveSpeed = 3;
		boss.industryValue = 1200;
		boss.prefab = prefab;
		return boss;
	}

	static BasicBossData SimpleBoss()
	{
		GameObject g = BossPrefab("SimpleBoss", typeof(SimpleBossController));
		var controller = g.GetComponent<SimpleBossController>();
		// Meshes fills the controller's three mesh fields straight from the children BossPrefab
		// made.
		Meshes(g, out controller.normalMesh, out controller.cracklingMesh, out controller.destroyedMesh);
		controller.vulnerableElement = g.GetComponent<VulnerableBoss>();
		controller.strongBombStartPoint = Part("BombStart", g, new Vector3(0, 0, -2)).transform;
		controller.strongBombAbilityCooldown = 4;
		controller.strongBombPrefab = Engine.Prefab("StrongBomb", typeof(StrongbombController));
		var bomb = controller.strongBombPrefab.GetComponent<StrongbombController>();
		bomb.fragmentProperties = Bullet("BombFragment", 8, 7);
		// The fragment prefab is the one Bullet made for the fragment data, so the AutoRotator
		// added next lands on that shared prefab.
		bomb.fragmentPrefab = bomb.fragmentProperties.prefab;
		bomb.fragmentPrefab.AddComponent<AutoRotator>();
		return Boss("SimpleBoss", GameController.BossType.SimpleBoss, 300, g);
	}

	static BasicBossData LaserBoss()
	{
		GameObject g = BossPrefab("LaserBoss", typeof(LaserBossController));
		var c = g.GetComponent<LaserBossController>();
		Meshes(g, out c.normalMesh, out c.cracklingMesh, out c.destroyedMesh);
		c.vulnerableElement = g.GetComponent<VulnerableBoss>();
		c.verticalLaserHandlerLeftSide = Part("VerticalLeft", g, new Vector3(-2.5f, 0, 0)).transform;
		c.verticalLaserHandlerRightSide = Part("VerticalRight", g, new Vector3(2.5f, 0, 0)).transform;
		// Each vertical handler gets its own Bloom and Beam child, so the same name repeats under
		// different parents.
		c.verticalLaserBloomLeft = Part("Bloom", c.verticalLaserHandlerLeftSide.gameObject, new Vector3(0, 0, -1), false);
		c.verticalLaserBloomRight = Part("Bloom", c.verticalLaserHandlerRightSide.gameObject, new Vector3(0, 0, -1), false);
		c.verticalLaserBeamLeft = Part("Beam", c.verticalLaserHandlerLeftSide.gameObject, new Vector3(0, 0, -10), false);
		c.verticalLaserBeamRight = Part("Beam", c.verticalLaserHandlerRightSide.gameObject, new Vector3(0, 0, -10), false);
		c.sideLaserBloomLeft = Part("SideBloomLeft", g, new Vector3(-3, 0, 0), false);
		c.sideLaserBloomRight = Part("SideBloomRight", g, new Vector3(3, 0, 0), false);
		c.sideLaserBeamLeft = Part("SideBeamLeft", g, new Vector3(-10, 0, 0), false);
		c.sideLaserBeamRight = Part("SideBeamRight", g, new Vector3(10, 0, 0), false);
		// Like the drone's and the cruiser's, the beams hurt the ship through the DamageDealer above them.
		foreach (GameObject beam in new[] { c.verticalLaserBeamLeft, c.verticalLaserBeamRight }) Box(beam, 0.5f, 18, true, null);
		// A width of 14 at x ±10 spans 3 to 17 on each side, starting at the side bloom at ±3.
		foreach (GameObject beam in new[] { c.sideLaserBeamLeft, c.sideLaserBeamRight }) Box(beam, 14, 0.5f, true, null);
		c.mainGunPoint = Part("GunPoint", g, new Vector3(0, 0, -2)).transform;
		c.bulletData = Bullet("BossBullet", 5, 8);
		c.heatPerSecond = 0.2f;
		c.heatDisipatedPerSecond = 0.3f;
		c.warmUpTime = 1;
		c.timeToSwitchLasers = 2;
		c.timeBetweenShots = 0.6f;
		c.bulletSpeed = 8;
		return Boss("LaserBoss", GameController.BossType.LaserBoss, 400, g);
	}

	static void Meshes(GameObject boss, out GameObject normal, out GameObject crackling, out GameObject destroyed)
	{
		// Transform.Find returns null for a missing name, so a renamed child makes the .gameObject
		// access throw.
		normal = boss.transform.Find("NormalMesh").gameObject;
		crackling = boss.transform.Find("CracklingMesh").gameObject;
		destroyed = boss.transform.Find("DestroyedMesh").gameObject;
	}

	/// <summary>The five powerups, and what a destroyed unit may drop (chances add up over kills).</summary>
	static PowerUpCollection drops;

	static void Powerups()
	{
		// Kinds and chances are parallel arrays; the index i ties them to powerups and
		// drops.powerups.
		Type[] kinds = { typeof(BoostWeaponAction), typeof(BoostWeaponPowerAction), typeof(CoolWeaponPowerAction), typeof(ShieldRepairPowerAction), typeof(ShieldExtendPowerAction) };
		float[] chances = { 2, 1.5f, 1, 1.5f, 0.6f };
		powerups = new PowerupActivationController[kinds.Length];
		drops = ScriptableObject.CreateInstance<PowerUpCollection>();
		drops.name = "Drops";
		drops.powerups = new PowerUpData[kinds.Length];
		for (int i = 0; i < kinds.Length; i++)
		{
			// Each prefab is named after its type and carries the action and a
			// PowerupMovementController.
			GameObject g = Engine.Prefab(kinds[i].Name, kinds[i], typeof(PowerupMovementController));
			// A kinematic trigger sphere of radius 0.75.
			Ball(g, 0.75f, true);
			powerups[i] = (PowerupActivationController)g.GetComponent(kinds[i]);
			var data = ScriptableObject.CreateInstance<PowerUpData>();
			data.name = kinds[i].Name;
			// The type is read from the new component, so the data always matches its prefab.
			data.powerupType = powerups[i].GetPowerupType();
			// The minimum chance is half the maximum: for 1.5 the range is 0.75 to 1.5.
			data.minChanceToDrop = chances[i] / 2;
			data.maxChanceToDrop = chances[i];
			data.maxDropCount = 1;
			drops.powerups[i] = data;
		}
	}

	/// <summary>Two stretches of ground laid in random order, each of a few chunks.</summary>
	static void Terrain()
	{
		var sequences = new TerrainChunkList[2];
		for (int s = 0; s < sequences.Length; s++)
		{
			var sequence = ScriptableObject.CreateInstance<SequencialTerrain>();
			// The sequences are named Terrain0 and Terrain1.
			sequence.name = "Terrain" + s;
			sequence.terrainChunks = new TerrainChunk[3];
			for (int i = 0; i < 3; i++)
			{
				var chunk = ScriptableObject.CreateInstance<TerrainChunk>();
				// The indices are joined as text: s = 1, i = 2 gives Chunk12.
				chunk.name = "Chunk" + s + i;
				chunk.prefab = Engine.Prefab(chunk.name, typeof(MeshRenderer));
				sequence.terrainChunks[i] = chunk;
			}
			sequences[s] = sequence;
		}
		var random = ScriptableObject.CreateInstance<RandomSequences>();
		random.name = "Terrain";
		// The two sequences become the list that RandomSequences draws from.
		random.list = sequences;
		terrain = random;
	}

	/// <summary>A unit's data with the values every unit has.</summary>
	static T Unit<T>(string name, Kind kind, float hp, int score) where T : DefenceScriptableObject
	{
		// T must derive from DefenceScriptableObject, so every unit and boss data gets these
		// common fields.
		var data = ScriptableObject.CreateInstance<T>();
		data.name = name;
		data.unitType = kind;
		data.hp = hp;
		data.armor = 0;
		data.collistionDamage = 10;
		data.score = score;
		// The button sprite is a new empty Sprite named after the unit.
		data.buttonSprite = new Sprite { name = name };
		// This takes whatever drops holds now, which is why Powerups must already have run.
		data.dropablePowerups = drops;
		data.onDestroyExplosionPrefab = explosion;
		data.explosionDuration = 1;
		data.vanishDuration = 0.5f;
		data.onDestroySound = AudioController.SoundType.AirplaneDown;
		return data;
	}

	static DeployableElement Element(DeployableDefenceScriptableObject unit, Group group, float cooldown, int cost, bool onlyOneActive)
	{
		var element = ScriptableObject.CreateInstance<DeployableElement>();
		element.name = unit.name;
		element.unitToDeploy = unit;
		element.group = group;
		element.cooldownBetweenDeployments = cooldown;
		element.cost = cost;
		element.onlyOneActive = onlyOneActive;
		// Every element starts active.
		element.active = true;
		return element;
	}
}
