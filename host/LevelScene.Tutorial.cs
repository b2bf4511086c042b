/*
 * Builds the tutorial as one prefab tree and makes it loadable from the "tutorial" bundle. A
 * TutorialController sits at the root, with its own canvas under it. Two sequences hang under that
 * canvas, and each is linked back to the controller. Every step is a child of its sequence that
 * starts hidden and carries its own text. Buttons call the sequence's methods, such as
 * ChooseAttacker or NextState, and the finished tree is registered last.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Parts;

/// <summary>
/// The "tutorial" asset bundle: its "Tutorial" prefab is what GameController instantiates in tutorial
/// mode: the controller, the opening menu and the attacker's lesson with a screen for each step.
/// </summary>
public static partial class LevelScene
{
	static partial void Tutorial()
	{
		GameObject tutorial = Engine.Prefab("Tutorial", typeof(TutorialController));
		var controller = tutorial.GetComponent<TutorialController>();
		// The tutorial canvas has its own GraphicRaycaster, so its buttons take clicks on their
		// own and do not rely on the level's canvas.
		Transform tutorialCanvas = Ui("Canvas", tutorial.transform, typeof(Canvas), typeof(GraphicRaycaster)).transform;

		var initial = Ui("InitialSequence", tutorialCanvas, typeof(InitialTutorialSequence)).GetComponent<InitialTutorialSequence>();
		initial.controller = controller;
		// The choice panel starts inactive, so the two training buttons appear only once the
		// tutorial's code shows it.
		initial.mainPanel = Hidden(Ui("MainPanel", initial.transform));
		Label("Text", initial.mainPanel.transform, "Choose your training");
		Button("Attacker", initial.mainPanel.transform, initial.ChooseAttacker);
		Button("Defender", initial.mainPanel.transform, initial.ChooseDefender);

		var a = Ui("AttackerSequence", tutorialCanvas, typeof(AttackerSequence)).GetComponent<AttackerSequence>();
		Transform s = a.transform;
		a.controller = controller;
		// Only a few screens get a button calling NextState; the rest carry text alone, so the
		// sequence has to advance past them without a click.
		a.mainPanel = Screen("MainPanel", s, "Attacker training: fly the ship, dodge and shoot.");
		Button("Start", a.mainPanel.transform, a.NextState);
		a.movementText = Screen("MovementText", s, "Move the ship (ShipHorizontal, ShipVertical).");
		a.secondMovementText = Screen("SecondMovementText", s, "Well flown.");
		Button("OK", a.secondMovementText.transform, a.NextState);
		a.firstWaveWarning = Screen("FirstWaveWarning", s, "Enemies ahead: dodge them!");
		// The clock is a child of the warning screen, so it is hidden and shown along with that
		// screen.
		a.warningClock = Ui<Text>("Clock", a.firstWaveWarning.transform);
		a.firstWaveDodgedMessage = Screen("FirstWaveDodged", s, "Dodged. Now watch what a hit does.");
		a.firstHitMessage = Screen("FirstHitMessage", s, "You were hit: your shield went down.");
		Button("OK", a.firstHitMessage.transform, a.NextState);
		a.healthPointer = Screen("HealthPointer", s, "Shield");
		a.shootingInstructions = Screen("ShootingInstructions", s, "Shoot with Fire1.");
		a.heatText = Screen("HeatText", s, "Shooting heats the gun.");
		a.heatPointer = Screen("HeatPointer", s, "Heat");
		a.overheatNowText = Screen("OverheatNowText", s, "Keep shooting until the gun overheats.");
		a.coolingOffText = Screen("CoolingOffText", s, "An overheated gun cools off before it shoots again.");
		a.weaponChangeText = Screen("WeaponChangeText", s, "Switch to the laser with 2.");
		a.weaponChangePointer1 = Screen("WeaponChangePointer1", s, "Laser");
		a.weaponChangePointer2 = Screen("WeaponChangePointer2", s, "Beam");
		a.laserDamageText = Screen("LaserDamageText", s, "The laser burns what it touches. Switch to the beam with 3.");
		a.selfTargetingBeamText = Screen("SelfTargetingBeamText", s, "The beam finds its target itself.");
		a.warningClock2 = Ui<Text>("Clock", a.selfTargetingBeamText.transform);
		a.multipleEnemiesText = Screen("MultipleEnemiesText", s, "Several enemies: score over 600.");
		a.scorePointer = Screen("ScorePointer", s, "Score");
		a.bossIntro = Screen("BossIntro", s, "A boss is coming.");
		a.bossDistancePointer = Screen("BossDistancePointer", s, "Distance to the boss");
		a.smartbombText = Screen("SmartbombText", s, "The boss fired a smartbomb: get away from it.");
		// Extra component types pass through Screen's params, so this screen holds a
		// GameObjectToUiTracker next to its text.
		a.smartbombPointer = Screen("SmartbombPointer", s, "Smartbomb", typeof(GameObjectToUiTracker));
		a.smartbombDetonationText = Screen("SmartbombDetonationText", s, "The smartbomb went off.");
		a.powerupText = Screen("PowerupText", s, "A powerup: fly into it.", typeof(GameObjectToUiTracker));
		a.bossLowHp = Screen("BossLowHp", s, "The boss is almost down: finish it.");
		a.bossDead = Screen("BossDead", s, "Boss destroyed. Training complete.");
		Button("MainMenu", a.bossDead.transform, a.GoToMainMenu);

		// Registration comes after the whole tree is built, so every sequence field is already set
		// when the prefab is loaded under the key "Tutorial".
		AssetBundle.Register("Assets/AssetBundles/tutorial", new Dictionary<string, Object> { ["Tutorial"] = tutorial });
	}

	/// <summary>A step's screen: a hidden text that the sequence shows.</summary>
	static GameObject Screen(string name, Transform parent, string text, params System.Type[] components)
	{
		// With no extra types the params array is empty and Ui adds nothing; Hidden makes the
		// returned screen start inactive.
		GameObject g = Hidden(Ui(name, parent, components));
		// The label is the screen's child, so it hides and shows together with the screen.
		Label("Text", g.transform, text);
		return g;
	}
}
