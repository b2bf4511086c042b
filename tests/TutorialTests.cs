using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using State = AttackerSequence.State;

/// <summary>The tutorial from the "tutorial" asset bundle: its opening menu and the attacker's training.</summary>
public class TutorialTests
{
	const string Initial = "Tutorial(Clone)/Canvas/InitialSequence/", Steps = "Tutorial(Clone)/Canvas/AttackerSequence/";

	/// <summary>A new pilot starts the tutorial; onLoad runs once the level is built, before its first frame.</summary>
	static Harness Tutorial(UnityAction<Scene, LoadSceneMode> onLoad = null)
	{
		return LevelTests.Level("Tutorial", () => SceneManager.sceneLoaded += onLoad);
	}

	/// <summary>Attacker training up to its first wave, which comes two seconds after the movement lesson.</summary>
	static AttackerSequence FirstWave(Harness h)
	{
		h.Do("click " + Initial + "MainPanel/Attacker");
		h.Do("click " + Steps + "MainPanel/Start");
		h.Do("axis ShipHorizontal 1 0.5");
		h.Do("axis ShipHorizontal -1 0.4");
		h.Do("click " + Steps + "SecondMovementText/OK");
		h.Do("wait 2");
		return h.At<AttackerSequence>(Steps.TrimEnd('/'));
	}

	/// <summary>A quarter of a second of the player's flying: towards the nearest enemy ahead, firing.</summary>
	static void Hunt(Harness h)
	{
		Transform ship = h.At("AttackerShip").transform;
		VulnerableObject target = Engine.Active<VulnerableObject>().Where(v => !v.destroyed && v.transform.position.z > ship.position.z && v.transform.position.z < 20)
			.OrderBy(v => v.transform.position.z).FirstOrDefault();
		float dx = (target == null ? 0 : target.transform.position.x) - ship.position.x;
		h.host.Execute("button Fire1 0.25");
		if (Mathf.Abs(dx) > 0.3f) h.host.Execute(FormattableString.Invariant($"axis ShipHorizontal {Mathf.Sign(dx) * 0.25f} {Mathf.Min(Mathf.Abs(dx) / 15, 0.25f)}"));
		h.host.Settle();
	}

	static void Until(Func<bool> done, Action step)
	{
		for (int i = 0; i < 400 && !done(); i++) step();
		Assert.True(done());
	}

	[Fact]
	public void AttackerTrainingRunsStepByStepBackToTheMainMenu()
	{
		using (var h = Tutorial())
		{
			// The opening menu: the computer defender is off, no bosses wait and the ship is not the player's.
			Assert.True(h.Shown(Initial + "MainPanel"));
			Assert.False(h.At<DefenderAI>("AI").enabled);
			Assert.Empty(h.At<WorldMover>("World").bossesLeftToSpawn);
			var ship = h.At<ShipControls>("AttackerShip");
			Assert.False(ship.shipControlledByPlayer);

			h.Do("click " + Initial + "MainPanel/Attacker");
			var seq = h.At<AttackerSequence>(Steps.TrimEnd('/'));
			Assert.False(h.Shown(Initial + "MainPanel"));
			Assert.True(h.Shown(Steps + "MainPanel"));
			Assert.Equal(State.Initial, seq.state);
			Assert.Single(h.At<WorldMover>("World").bossesLeftToSpawn);

			// Movement, then its confirmation, which waits for a click.
			h.Do("click " + Steps + "MainPanel/Start");
			Assert.True(ship.shipControlledByPlayer && h.Shown(Steps + "MovementText"));
			h.Do("axis ShipHorizontal 1 0.5");
			Assert.Equal(State.Movement, seq.state);
			h.Do("axis ShipHorizontal -1 0.4");
			Assert.Equal(State.MovementConfirmation, seq.state);
			Assert.False(ship.shipControlledByPlayer);
			h.Do("click " + Steps + "SecondMovementText/OK");

			// The first wave: a warning with a two-second clock, then the wedge, dodged at the edge as it dives past.
			Assert.Equal(State.FirstWaveWarning, seq.state);
			Assert.True(h.Shown(Steps + "FirstWaveWarning/Clock"));
			h.Do("axis ShipHorizontal 1 0.5");
			h.Do("wait 1.5");
			Assert.Equal(State.FirstWaveDeployed, seq.state);
			Assert.False(h.Shown(Steps + "FirstWaveWarning/Clock"));
			Assert.NotNull(GameObject.Find("WedgeFormation(Clone)"));
			var shield = ship.GetComponent<CollisionHandler>();
			Until(() => seq.state != State.FirstWaveDeployed, () => h.Frames(30));

			// Dodged: the ship is taken out of the player's hands and flown into the next wedge's lead.
			Assert.Equal(State.FirstWaveDodged, seq.state);
			Assert.Equal(shield.maxShield, shield.shield);
			Assert.True(h.Shown(Steps + "FirstWaveDodged") && !ship.shipControlledByPlayer);
			Until(() => seq.state != State.FirstWaveDodged, () => h.Frames(30));

			// The first hit stops the time while the shield is pointed out.
			Assert.Equal(State.HealthNotification, seq.state);
			Assert.Equal(0, ship.transform.position.x, 1);
			Assert.True(shield.shield < shield.maxShield);
			Assert.Equal(0, Time.timeScale);
			Assert.True(h.Shown(Steps + "FirstHitMessage") && h.Shown(Steps + "HealthPointer"));
			h.Do("click " + Steps + "FirstHitMessage/OK");
			Assert.Equal(1, Time.timeScale);

			// Eleven volleys, eleven more from a cold gun, then on until it overheats, and five seconds to cool.
			Assert.Equal(State.Shooting, seq.state);
			h.Do("button Fire1 2");
			Assert.Equal(State.Overheat, seq.state);
			Assert.True(h.Shown(Steps + "HeatText") && h.Shown(Steps + "HeatPointer"));
			h.Do("button Fire1 2");
			Assert.Equal(State.IntentionalOverheat, seq.state);
			h.Do("button Fire1 3.5");
			Assert.Equal(State.CoolingOff, seq.state);
			Assert.True(ship.currentWeaponry.IsOverheated());
			h.Do("wait 5");

			// The weapon change: the laser, then the self-targeting beam for six seconds.
			Assert.Equal(State.WeaponChange, seq.state);
			h.Do("key Alpha2");
			Assert.Equal(State.LaserDamage, seq.state);
			h.Do("key Alpha3");
			Assert.Equal(State.SelfTargetingBeam, seq.state);
			h.Do("wait 6");

			// Several enemies: the wedge and the mini shooters come again as they go, until the score is over 600.
			Assert.Equal(State.MultipleEnemies, seq.state);
			Assert.True(h.Shown(Steps + "ScorePointer"));
			h.Do("key Alpha1");
			Until(() => seq.state != State.MultipleEnemies, () => Hunt(h));
			Assert.True(h.At<GameController>("GameController").attackerScore.score > 600);

			// The boss comes fast, harmless until it is low on hit points, then fights to its death.
			Assert.Equal(State.Boss, seq.state);
			Assert.True(h.Shown(Steps + "BossIntro"));
			Until(() => seq.state != State.Boss, () => Hunt(h));
			Assert.Equal(State.BossLowHp, seq.state);
			Assert.True(h.Shown(Steps + "BossLowHp"));
			Until(() => seq.state != State.BossLowHp, () => Hunt(h));
			Assert.Equal(State.BossDeath, seq.state);
			Assert.Null(GameObject.FindGameObjectWithTag("Boss"));
			Assert.True(h.Shown(Steps + "BossDead"));

			// Back to the main menu through the report.
			h.Do("click " + Steps + "BossDead/MainMenu");
			h.Do("wait 5");
			h.Do("click Canvas/EndGameReport/ReturnToMenu");
			Assert.True(h.Shown("Canvas/MainMenu"));
		}
	}

	[Fact]
	public void WithoutTheBundleTheTutorialDoesNotStart()
	{
		// The bundle is taken as soon as the level is built, so the game's own load finds none.
		using (var h = Tutorial((scene, mode) => AssetBundle.LoadFromFile("Assets/AssetBundles/tutorial")))
		{
			h.Frames(60);
			Assert.Contains("Failed to load AssetBundle!", h.log.ToString());
			Assert.Throws<ArgumentException>(() => h.At("Tutorial(Clone)"));
			Assert.True(h.At<DefenderAI>("AI").enabled);
		}
	}

	[Fact]
	public void FlyingIntoTheFirstWaveIsAHitThatSkipsTheDodge()
	{
		using (var h = Tutorial())
		{
			AttackerSequence seq = FirstWave(h);
			var shield = h.At<CollisionHandler>("AttackerShip");
			h.Do("key Alpha2");
			h.Do("axis ShipHorizontal 0.5 0.25");
			Assert.InRange(shield.transform.position.x, -4, 4);
			Until(() => seq.state != State.FirstWaveDeployed, () => h.Frames(10));
			Assert.Equal(State.HealthNotification, seq.state);
			Assert.True(shield.shield < shield.maxShield);
			Assert.False(h.Shown(Steps + "FirstWaveDodged"));
			Assert.Single(Engine.Active<DiamondFormationController>());

			// The laser taken up during the wave makes way for the basic gun, whose shots are counted.
			h.Do("click " + Steps + "FirstHitMessage/OK");
			h.Do("button Fire1 2");
			Assert.Equal(State.Overheat, seq.state);
		}
	}
}
