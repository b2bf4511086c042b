using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Kind = GameController.DeployableUnitType;

/// <summary>The level's jobs in single player as the attacker: the ship, the units, the bosses, pause and the report.</summary>
public class LevelTests
{
	/// <summary>A new pilot starts single player in the given mode (Attacker, Defender, Normal or Tutorial);
	/// setUp runs before the first command.</summary>
	internal static Harness Level(string mode, Action setUp = null)
	{
		var h = new Harness();
		setUp?.Invoke();
		h.Do("type Canvas/NewPlayerMenu/PilotName Ann");
		h.Do("click Canvas/NewPlayerMenu/OK");
		h.Do("click Canvas/MainMenu/SinglePlayer");
		h.Do("click Canvas/SinglePlayerMenu/" + mode);
		return h;
	}

	/// <summary>A ground turret put down by the defender at a world position (as the other player would).</summary>
	static VulnerableObject Turret(Harness h, Vector3 at)
	{
		Vector3 local;
		h.At<DeployableList>("GameController").DeployAt(Kind.SimpleTurret, at - h.At("World").transform.position, "T" + at.x, true, 0, out local, 0, false);
		h.Frames(1);
		return h.At("World/T" + at.x).GetComponent<VulnerableObject>();
	}

	static void Invulnerable(Harness h)
	{
		var shield = h.At<CollisionHandler>("AttackerShip");
		shield.maxShield = shield.shield = 1e6f;
	}

	[Fact]
	public void ShipFliesShootsAndSwitchesWeapons()
	{
		using (var h = Level("Attacker"))
		{
			Assert.True(h.Shown("Canvas/AttackerSpecific"));
			Assert.False(h.Shown("Canvas/DefenderSpecific"));
			var audio = h.At<AudioController>("AudioController");
			Assert.Equal("level1", audio.music[audio.musicPlaying].clip.name);
			Assert.True(audio.music[audio.musicPlaying].isPlaying);
			// A looping sound's slot taken over by a one-shot is no longer that emitter's to stop.
			var emitter = new GameObject("Emitter");
			audio.PlayCustomSound(audio.soundBindings.pewPewGunClip, Vector3.zero, emitter);
			for (int i = 0; i < audio.genericMax; i++) audio.PlaySound(AudioController.SoundType.PewPewGun, Vector3.zero);
			audio.StopSound(emitter);
			Assert.Equal(audio.genericMax, audio.GetComponentsInChildren<AudioSource>().Count(s => s.isPlaying && !s.loop));

			var ship = h.At<ShipControls>("AttackerShip");
			h.Do("axis ShipHorizontal 0.5 0.1");
			Assert.Equal(3f, ship.transform.position.x, 3);
			h.Do("axis ShipHorizontal 1 0.5");
			h.Do("axis ShipVertical -1 0.5");
			Assert.Equal(new Vector3(8, 2.5f, -10), ship.transform.position);

			// Fire1: volleys of bullets fly ahead and hit the turret in front.
			VulnerableObject turret = Turret(h, ship.transform.position + new Vector3(0, -2.5f, 14));
			h.Do("button Fire1 0.5");
			Assert.True(ship.intSequence >= 3);
			Assert.Contains(Engine.Active<BulletCollisionHandler>(), b => b.transform.position.z > ship.transform.position.z + 4);
			h.Do("wait 1");
			Assert.True(turret.hp <= 25);

			// 2: the laser heats while it fires, burns the turret down and cools afterwards.
			h.Do("key Alpha2");
			Assert.Same(ship.laserGun, ship.currentWeaponry);
			h.Do("button Fire1 1.5");
			Assert.True(turret.destroyed);
			Assert.Equal(1, h.At<GameController>("GameController").attackerScore.kills[Kind.SimpleTurret]);
			float heat = ship.laserGun.GetHeatFactor();
			Assert.True(heat > 0.25f);
			h.Do("wait 0.5");
			Assert.True(ship.laserGun.GetHeatFactor() < heat);

			// 3: the beam locks on the nearest enemy in reach and burns it.
			h.Do("key Alpha3");
			Assert.Same(ship.selfTargetingBeam, ship.currentWeaponry);
			VulnerableObject target = Turret(h, ship.transform.position + new Vector3(-2, -2.5f, 5));
			h.Do("button Fire1 0.3");
			Assert.Equal(target.transform.position.x, h.At<BeamBuilder>("AttackerShip/Beam").endPoint.x);
			Assert.True(target.hp < 30);
			Assert.False(h.Shown("AttackerShip/Beam"));

			h.Do("key Alpha1");
			Assert.Same(ship.guns, ship.currentWeaponry);

			// Reset for the next round while overheated, the guns, the laser and the beam fire again.
			h.At<PewPewGun>("AttackerShip").overheated = h.At<LaserGun>("AttackerShip").overheated = h.At<BeamController>("AttackerShip").overheated = true;
			ship.Reset();
			Assert.False(ship.selfTargetingBeam.IsOverheated());
			int volleys = ship.intSequence;
			h.Do("button Fire1 0.2");
			Assert.True(ship.intSequence > volleys);
			h.Do("key Alpha2");
			h.Do("button Fire1 0.2");
			Assert.True(h.Shown("AttackerShip/Laser"));

			// A widest volley reported 0.1 s late: each bullet starts where its own flight has taken it, the
			// backward ones behind; a muzzle flash of a bullet with no scale set keeps its own size.
			Assets.shipBullet.GetComponent<ProjectileScript>().muzzleParticle = Assets.hit;
			for (int i = 1; i < 6; i++) ship.guns.UpgradeMainWeaponSpread();
			ship.FireMainGunOnce(Vector3.zero, "late-", 0.1f);
			Assert.Equal(0.5f, h.At("late-9").transform.position.x, 3);
			Assert.Equal(-1.7f, h.At("late-9").transform.position.z, 3);
			h.Frames(1);
			Assert.Equal(Vector3.one, h.At("late-9-muzzleParticle").transform.localScale);
		}
	}

	static bool Shots(string bullet)
	{
		return Engine.Active<DamageDealer>().Any(d => d.objectProps.name == bullet && d.GetComponent<VulnerableObject>() == null);
	}

	[Fact]
	public void DefenderAIDeploysUnitsThatMoveFireAndDropPowerups()
	{
		using (var h = Level("Attacker"))
		{
			Invulnerable(h);
			var ship = h.At<ShipControls>("AttackerShip");
			ship.powerupChanceMultiplier = 1;
			var list = h.At<DeployableList>("GameController");
			List<Kind> offer = list.currentlyAvailableDeployables.ToList();
			Assert.Equal(5, offer.Distinct().Count());
			h.Frames(60);
			var deployed = Engine.Active<VulnerableObject>().Select(v => v.objectProps.unitType).Distinct().ToList();
			Assert.NotEmpty(deployed);
			Assert.All(deployed, kind => Assert.Contains(kind, offer));

			// Every unit in the list, put down at once: each moves and fires in its own way.
			for (int i = 0; i < list.deployables.deployablesAvailable.Length; i++)
			{
				Vector3 at;
				Assert.True(list.DeployAt(i, new Vector3(6 - i, 0, 19), "U" + i + "-", true, 0, out at, 0, false));
			}
			var fired = new Dictionary<Kind, Func<bool>> {
				[Kind.SimpleTurret] = () => Shots("TurretBullet"),
				[Kind.SimpleAirplane] = () => Engine.Active<AirplaneFormationController>().Any(f => f.state >= AirplaneFormationController.State.Patroling),
				[Kind.DiamondFormationAirplane] = () => Shots("DiamondFormationAirplaneBullet"),
				[Kind.WedgeFormation] = () => Engine.Active<VulnerableObject>().Any(v => v.objectProps.unitType == Kind.WedgeFormation && v.transform.position.z < 0),
				[Kind.HeavyCruiser] = () => Engine.Active<HeavyCruiserController>().Any(c => c.beamGraphic.activeSelf),
				[Kind.AircraftLauncher] = () => Engine.Active<FighterController>().Any(),
				[Kind.Sideliner] = () => Engine.Active<VulnerableObject>().Any(v => v.objectProps.unitType == Kind.Sideliner && Mathf.Abs(v.transform.position.x) < 6),
				[Kind.LaserChain] = () => Engine.Active<LaserChainFormationController>().Any(c => c.transform.position.z < 15),
				[Kind.MiniShooter] = () => Shots("MiniShooterBullet"),
				[Kind.ZigZagger] = () => Shots("ZigZaggerBullet"),
				[Kind.LaserDrone] = () => Engine.Active<LaserDroneController>().Any(d => d.beamDown.activeSelf),
				[Kind.Buldog] = () => Shots("BuldogBullet"),
			};
			// The carrier, put down with no delay, launches on its first approach (in about 3 s), before it ever turns back.
			string carrier = Engine.Active<AircraftLauncherController>().Single(c => c.name.StartsWith("U")).name;
			int firstLaunch = -1;
			var seen = new HashSet<Kind>();
			for (int frame = 0; frame < 60 * 15; frame++)
			{
				h.Frames(1);
				seen.UnionWith(fired.Where(f => f.Value()).Select(f => f.Key));
				if (firstLaunch < 0 && Engine.Active<FighterController>().Any(f => f.name.StartsWith(carrier))) firstLaunch = frame;
			}
			Assert.Equal(fired.Keys.OrderBy(k => k), seen.OrderBy(k => k));
			Assert.InRange(firstLaunch, 0, 60 * 4);

			// Units that rammed the ship were destroyed: kills and score, and the powerups they dropped
			// at the ship were collected.
			var score = h.At<GameController>("GameController").attackerScore;
			Assert.True(score.kills.Values.Sum() > 0 && score.score > 0);
			Assert.True(ship.guns.GetWeaponSpreadLevel() > 1);

			// However much chance is saved up, a destroyed unit drops a kind at most maxDropCount (1) times.
			VulnerableObject unit = Turret(h, new Vector3(0, 0, 19));
			ship.powerupStates[PowerupActivationController.PowerupType.MainWeaponSpreadUpgrade] = 3;
			int boosts = Engine.Active<BoostWeaponAction>().Count();
			unit.TakeDamage(1000);
			Assert.Equal(boosts + 1, Engine.Active<BoostWeaponAction>().Count());
		}
	}

	[Fact]
	public void ComputerDefenderChargesWithEachOfItsAircraft()
	{
		// Only airplanes, on short legs: the first formation charges, is shot down on its way out, and the next one
		// charges too.
		using (var h = Level("Attacker", () => {
			foreach (DeployableElement e in Assets.deployables.deployablesAvailable)
			{
				e.active = e.unitToDeploy.unitType == Kind.SimpleAirplane;
				if (e.unitToDeploy is SimpleAirplaneDeployData plane) plane.deployTime = plane.patrolTime = plane.chargeTime = plane.retreatTime = 1;
			}
		}))
		{
			Invulnerable(h);
			h.At<DeployableList>("GameController").UpdateDeployables(new[] { (int)Kind.SimpleAirplane });
			var charged = new HashSet<AirplaneFormationController>();
			for (int frame = 0; frame < 60 * 18 && charged.Count < 2; frame++)
			{
				h.Frames(1);
				var formations = Engine.Active<AirplaneFormationController>();
				charged.UnionWith(formations.Where(f => f.state == AirplaneFormationController.State.Charging));
				foreach (var f in formations.Where(f => f.state == AirplaneFormationController.State.Retreating))
					foreach (VulnerableObject plane in f.GetComponentsInChildren<VulnerableObject>()) plane.TakeDamage(1000);
			}
			Assert.Equal(2, charged.Count);
		}
	}

	[Fact]
	public void SwitchedOnBeamsTakeTheShieldDown()
	{
		using (var h = Level("Attacker"))
		{
			Invulnerable(h);
			var list = h.At<DeployableList>("GameController");
			Vector3 local;
			list.DeployAt(Kind.LaserDrone, new Vector3(-4, 0, 14) - h.At("World").transform.position, "D", true, 0, out local, 0, false);
			list.DeployAt(Kind.HeavyCruiser, new Vector3(4, 0, 14) - h.At("World").transform.position, "C", true, 0, out local, 0, false);
			h.At<GameController>("GameController").SpawnBoss(GameController.BossType.LaserBoss);
			h.Frames(2);
			var hull = h.At<CollisionHandler>("AttackerShip");
			var beams = new[] { Engine.Active<LaserBossController>().Single().verticalLaserBeamLeft, Engine.Active<LaserDroneController>().Single(d => d.name == "D").beamDown,
				Engine.Active<HeavyCruiserController>().Single(c => c.name.StartsWith("C")).beamGraphic };
			foreach (GameObject beam in beams)
			{
				float shield = hull.shield;
				hull.transform.position = new Vector3(beam.transform.position.x, 2.5f, beam.transform.position.z);
				beam.SetActive(true);
				h.Frames(2);
				Assert.True(hull.shield < shield, beam.transform.parent.name);
			}
		}
	}

	[Fact]
	public void TheSimpleBossDropsOneStrongBombAtATime()
	{
		using (var h = Level("Attacker"))
		{
			// A match past its first minute, where a command timed for now must still be applied at once.
			Invulnerable(h);
			h.At<GameClock>("GameController").Reset(1, 0.5f);
			var world = h.At<WorldMover>("World");
			world.SelectBosses(new BossesList { bosses = new[] { (int)GameController.BossType.SimpleBoss } });
			world.distanceToBoss = world.bossSpawnDistance;
			int flying = 0;
			for (int frame = 0; frame < 60 * 30; frame++)
			{
				h.Frames(1);
				flying = Math.Max(flying, Engine.Active<StrongbombController>().Count());
			}
			Assert.Equal(1, flying);
		}
	}

	static bool Fights(GameObject boss)
	{
		var simple = boss.GetComponent<SimpleBossController>();
		var laser = boss.GetComponent<LaserBossController>();
		return simple != null ? simple.strongbombRemainingCD > 0 : laser.verticalLaserState != LaserBossController.LaserState.Idle;
	}

	[Theory]
	[InlineData("Attacker", "Game over", true)]
	[InlineData("Normal", "Round one is over", false)]
	public void WorldScrollsBossesFightAndTheLastBossEndsTheRound(string mode, string title, bool finalRound)
	{
		using (var h = Level(mode, () => { foreach (BasicBossData b in Assets.bosses.bossesAvailable) { b.hp = 1; b.distance = 30; b.collistionDamage = 0; } }))
		{
			Invulnerable(h);
			var world = h.At<WorldMover>("World");
			var score = h.At<GameController>("GameController").attackerScore;
			var marker = (RectTransform)h.At("Canvas/Middle/BossMonitor/Distance/Ship").transform;
			float markerAt = marker.anchoredPosition.x;
			h.Frames(60);
			Assert.True(world.distanceTraveled > 2.9f && marker.anchoredPosition.x > markerAt);
			Assert.Equal(2, world.bossesLeftToSpawn.Count);

			h.Do("key Alpha3");
			for (int i = 0; i < 2; i++)
			{
				for (int wait = 0; wait < 150 && world.state != WorldMover.State.BossFighting; wait++) h.Frames(10);
				var boss = GameObject.FindGameObjectWithTag("Boss").GetComponent<VulnerableBoss>();
				h.Frames(90);
				Assert.True(Fights(boss.gameObject));
				// The beam takes the nearest enemy first, and the boss in its turn.
				for (int shot = 0; shot < 20 && !boss.destroyed; shot++)
				{
					h.Do("button Fire1 1");
					h.Do("wait 0.5");
				}
				Assert.True(boss.destroyed);
			}
			h.Do("wait 4.5");
			Assert.True(h.Shown("Canvas/EndGameReport"));
			Assert.Equal(title, h.At<Text>("Canvas/EndGameReport/Title").text);
			Assert.Equal("2", h.At<Text>("Canvas/EndGameReport/Attacker/BossesDestroyed").text);
			// The last boss's 1000 points are in the report too, though not units shot during the fade.
			Assert.InRange(float.Parse(h.At<Text>("Canvas/EndGameReport/Attacker/Score").text), score.score - 999, score.score);
			Assert.Equal(finalRound, h.Shown("Canvas/EndGameReport/ReturnToMenu"));
			Assert.Equal(!finalRound, h.Shown("Canvas/EndGameReport/ReadyForNextRound"));
			if (!finalRound)
			{
				// Round two on this machine with the roles swapped: the computer flies the ship at the bosses.
				h.Do("click Canvas/EndGameReport/ReadyForNextRound");
				Assert.False(h.Shown("Canvas/EndGameReport"));
				Assert.Equal(GameController.WindowConfigurationType.Defender, h.At<GameController>("GameController").windowConfigurationType);
				for (int wait = 0; wait < 90 && !h.Shown("Canvas/EndGameReport"); wait++) h.Do("wait 1");
				Assert.Equal(2, world.bossesKilled.Count);
				Assert.True(h.Shown("Canvas/EndGameReport/ReturnToMenu"));
				// The player dropped nothing: the computer's units of round one did not carry over.
				Assert.Equal("0.00", h.At<Text>("Canvas/EndGameReport/Defender/ScoreDeployed").text);
			}
		}
	}

	[Fact]
	public void ShipDestroyedEndsTheRoundAsLost()
	{
		using (var h = Level("Attacker"))
		{
			h.At<CollisionHandler>("AttackerShip").shield = 1;
			var ending = h.At<EndGameSequence>("GameController");
			for (int wait = 0; wait < 60 && ending.state != EndGameSequence.State.AttackerLost; wait++) h.Frames(30);
			Assert.Equal(EndGameSequence.State.AttackerLost, ending.state);
			Assert.True(h.At<CollisionHandler>("AttackerShip").shipDestroyed);
			h.Do("wait 4.5");
			Assert.True(h.Shown("Canvas/EndGameReport/Attacker"));
			Assert.Equal("Game over", h.At<Text>("Canvas/EndGameReport/Title").text);
		}
	}

	[Fact]
	public void EscapePausesQuitEndsWithTheReportAndItReturnsToTheMenu()
	{
		using (var h = Level("Attacker", () => GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>().audioSettings.musicVolume = 0.5f))
		{
			var world = h.At<WorldMover>("World");
			var audio = h.At<AudioController>("AudioController");
			h.Do("key Escape");
			Assert.True(h.Shown("Canvas/PauseMenu"));
			Assert.False(h.Shown("Canvas/PauseMenu/GiveUp"));
			Assert.Equal(0f, Time.timeScale);
			float distance = world.distanceTraveled;
			h.Frames(30);
			Assert.Equal(distance, world.distanceTraveled);

			h.Do("click Canvas/PauseMenu/Resume");
			Assert.False(h.Shown("Canvas/PauseMenu"));
			h.Frames(30);
			Assert.True(world.distanceTraveled > distance);
			// The music comes back at the music volume, not at the master volume.
			h.Do("wait 2");
			Assert.Equal(0.5f, audio.music[audio.musicPlaying].volume, 3);

			h.Do("key Escape");
			h.Do("click Canvas/PauseMenu/QuitToMenu");
			h.Do("wait 4.5");
			Assert.True(h.Shown("Canvas/EndGameReport"));
			Assert.Equal("Game forfeited ", h.At<Text>("Canvas/EndGameReport/Title").text);
			h.Do("click Canvas/EndGameReport/ReturnToMenu");
			Assert.True(h.Shown("Canvas/MainMenu"));
			Assert.Equal("Ann", h.At("Canvas/MainMenu/PilotName").GetComponentInChildren<Text>().text);
		}
	}

	[Fact]
	public void ComputerDefenderNamesNeverMatchAnEarlierUnit()
	{
		using (var h = Level("Attacker"))
		{
			// A column of mini shooters seeded "GT-5" is named GT-50 to GT-57; the computer's 50th
			// deployment, a sideliner wave, must not take the name of one of them.
			Invulnerable(h);
			var list = h.At<DeployableList>("GameController");
			Vector3 at;
			list.DeployAt(Kind.MiniShooter, new Vector3(0, 0, 19), "GT-5", true, 0, out at, 0, false);
			h.At<EventCore>("EventCore").EnqueueEventForLater(new UnitsAvailable { units = new[] { (int)Kind.Sideliner } });
			h.At<GameController>("GameController").defenderIntSeq = 50;
			list.remainingCooldowns[Array.FindIndex(list.deployables.deployablesAvailable, e => e.unitToDeploy.unitType == Kind.Sideliner)] = 0;
			h.Do("wait 2");
			Assert.Contains(Engine.Active<VulnerableObject>(), v => v.objectProps.unitType == Kind.Sideliner && v.name.StartsWith("GT-50"));
		}
	}
}
