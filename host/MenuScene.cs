/*
 * Builds the menu scene's objects in one pass: three tagged root objects (the scene-data transfer,
 * the audio controller with a fresh set of sound bindings, the network controller), then a canvas
 * holding the main menu and five menus that start hidden. The menu buttons move between these
 * roots with Swap pairs, each showing one menu and hiding the one it was pressed in. Planner and
 * Lobby fill in the planner and multiplayer roots. The order of steps matters: the network
 * controller and the canvas children must exist before Lobby runs, because Lobby uses the
 * controller and places its own menus under the multiplayer menu's parent.
 */
using UnityEngine;
using UnityEngine.UI;
using static Parts;

/// <summary>
/// The menu scene (build index 0): the objects its scripts look up by tag, name or path, or reference
/// from their fields, with those fields set as the editor would.
/// </summary>
public static partial class MenuScene
{
	public static void Build()
	{
		GameObject transfer = Object("InterSceneDataTransfer", null, typeof(InterSceneDataTransfer));
		transfer.tag = "InterSceneDataTransfer";

		GameObject audio = Object("AudioController", null);
		audio.tag = "AudioController";
		var bindings = ScriptableObject.CreateInstance<SoundBindings>();
		bindings.name = "SoundBindings";
		bindings.menuMusic = Clip("menuMusic");
		bindings.level1 = Clip("level1");
		bindings.level2 = Clip("level2");
		bindings.boss = Clip("boss");
		bindings.airplaneShotDownClip = Clip("airplaneShotDown");
		bindings.pewPewGunClip = Clip("pewPewGun");
		bindings.pewPewGunHit = Clip("pewPewGunHit");
		bindings.groundTurretShot = Clip("groundTurretShot");
		// The chained assignment sets all four effect volumes to full, 1.
		bindings.airplaneShotDownVolume = bindings.pewPewGunVolume = bindings.pewPewGunHitVolume = bindings.groundTurretShotVolume = 1f;
		audio.AddComponent<AudioController>().soundBindings = bindings;

		GameObject network = Object("NetworkController", null, typeof(NetworkController));
		network.tag = "NetworkController";
		var networkController = network.GetComponent<NetworkController>();

		Transform canvas = Ui("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster)).transform;

		GameObject main = Ui("MainMenu", canvas, typeof(StartMenuController));
		GameObject newPilot = Hidden(Ui("NewPlayerMenu", canvas, typeof(NewPilotWindowController)));
		GameObject audioMenu = Hidden(Ui("AudioMenu", canvas, typeof(AudioWindowController)));
		GameObject planner = Hidden(Ui("BattlePlanner", canvas));
		GameObject single = Hidden(Ui("SinglePlayerMenu", canvas, typeof(SinglePlayerMenuController)));
		// Hidden deactivates each of these menu roots, so MainMenu is the only menu active when
		// the scene starts.
		GameObject multiplayer = Hidden(Ui("MultiplayerMenu", canvas));

		// Main menu: the pilot's name is a button that opens the new-pilot window.
		var start = main.GetComponent<StartMenuController>();
		// Button places its caption in a child Text named "Text", so this field holds that
		// caption, and writing the pilot's name to it relabels the button.
		start.pilotName = Button("PilotName", main.transform, Swap(newPilot, main)).GetComponentInChildren<Text>();
		start.multiplayerMenu = multiplayer;
		start.battlePlanMenu = planner;
		// The warning is parented to the planner rather than the main menu, so it can only be seen
		// while the planner root is active.
		start.noPlanWarning = Hidden(Label("NoPlanWarning", planner.transform, "Create a battle plan before playing multiplayer").gameObject);
		Button("SinglePlayer", main.transform, Swap(single, main));
		Button("Multiplayer", main.transform, start.GoToMultiplayer);
		Button("BattlePlanner", main.transform, Swap(planner, main));
		Button("Audio", main.transform, Swap(audioMenu, main));
		Button("Quit", main.transform, start.Quit);
		Planner(planner, main);
		// This call must come after multiplayer has been parented to the canvas, since Lobby adds
		// the create-match and waiting menus to that parent.
		Lobby(multiplayer, main, networkController);

		// New pilot: a name field, OK, and the known pilots as a list of buttons.
		var pilotWindow = newPilot.GetComponent<NewPilotWindowController>();
		pilotWindow.pilotName = Ui<InputField>("PilotName", newPilot.transform);
		pilotWindow.okButton = Button("OK", newPilot.transform, pilotWindow.CreatePilot);
		pilotWindow.mainMenu = main;
		pilotWindow.thisMenu = newPilot;
		pilotWindow.playerList = Ui("PlayerList", newPilot.transform);
		GameObject pilotEntry = Engine.Prefab("PlayerName", typeof(RectTransform), typeof(PlayerNameInListController));
		// The entry's button is wired to the handler of the prefab's own list controller.
		Button("Button", pilotEntry.transform, pilotEntry.GetComponent<PlayerNameInListController>().OnClickAction);
		pilotWindow.playerNamePrefab = pilotEntry;

		// Audio settings: four sliders, Save and Cancel both close the window.
		var audioWindow = audioMenu.GetComponent<AudioWindowController>();
		audioWindow.master = Ui<Slider>("Master", audioMenu.transform);
		audioWindow.music = Ui<Slider>("Music", audioMenu.transform);
		audioWindow.sound = Ui<Slider>("Sound", audioMenu.transform);
		audioWindow.ui = Ui<Slider>("UI", audioMenu.transform);
		// Listeners run in the order they were added, so Save or Cancel finishes before the window
		// hides and the main menu returns.
		Button("Save", audioMenu.transform, audioWindow.Save, Swap(main, audioMenu));
		Button("Cancel", audioMenu.transform, audioWindow.Cancel, Swap(main, audioMenu));

		// Single player: the four modes and the way back.
		var singleMenu = single.GetComponent<SinglePlayerMenuController>();
		// Single player shares the scene's network controller.
		singleMenu.networkController = networkController;
		Button("Attacker", single.transform, singleMenu.StartAttackerRole);
		Button("Defender", single.transform, singleMenu.StartDefenderRole);
		Button("Tutorial", single.transform, singleMenu.StartTutorial);
		Button("Normal", single.transform, singleMenu.StartNormal);
		Button("Back", single.transform, Swap(main, single));
	}
}
