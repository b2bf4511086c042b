using UnityEngine;
using UnityEngine.UI;
using static Parts;

public static partial class MenuScene
{
	/// <summary>
	/// The multiplayer lobby: the match list (GameLister, which hides its parent, this root, once a match is
	/// joined) with the searching panel and the password prompt; the create-match form and the waiting
	/// screen are menus of their own beside it.
	/// </summary>
	static void Lobby(GameObject multiplayer, GameObject main, NetworkController network)
	{
		Transform canvas = multiplayer.transform.parent;
		GameObject create = Hidden(Ui("CreateMatchMenu", canvas, typeof(CreateMatchMenuController)));
		// NetworkController finds the waiting screen by this name once its own reference is gone.
		GameObject wait = Hidden(Ui("WaitForPlayersController", canvas, typeof(WaitForPlayersController)));
		network.waitForOthersMenu = wait;

		// The match list: a row per match (a toggle with the match's name), a spacer after the rows.
		GameObject listerObject = Ui("GameLister", multiplayer.transform, typeof(GameLister));
		var lister = listerObject.GetComponent<GameLister>();
		lister.networkController = network;
		lister.gameListObject = Ui("Games", listerObject.transform, typeof(ToggleGroup));
		lister.gameListToggleGroup = lister.gameListObject.GetComponent<ToggleGroup>();
		GameObject row = Engine.Prefab("Game", typeof(RectTransform), typeof(Toggle), typeof(GameToggleControl));
		row.GetComponent<Toggle>().onValueChanged.AddListener(row.GetComponent<GameToggleControl>().OnValueChanged);
		Label("Name", row.transform, "");
		lister.gameItemPrefab = row;
		lister.bufferPrefab = Engine.Prefab("Buffer", typeof(RectTransform));
		lister.createGameButton = Button("Create", listerObject.transform, Swap(create, multiplayer)).gameObject;
		lister.joinGameButton = Button("Join", listerObject.transform, lister.JoinSelectedMatch).gameObject;
		lister.joinRandomGameButton = Button("JoinRandom", listerObject.transform, lister.JoinRandomGame).gameObject;
		lister.backButton = Button("Back", listerObject.transform, Swap(main, multiplayer)).gameObject;
		lister.waitForPlayersMenu = lister.waitForOthersMenu = wait;

		GameObject searching = Hidden(Ui("Searching", multiplayer.transform));
		lister.blockingPanel = searching;
		lister.informationBox = Label("Information", searching.transform, "");
		lister.waitTimeText = Label("WaitTime", searching.transform, "");
		lister.cancelGameButton = Button("Cancel", searching.transform, lister.CancelLookForRandomGame);

		GameObject prompt = Hidden(Ui("PasswordPrompt", multiplayer.transform));
		lister.requestPasswordMenu = prompt;
		lister.requestPasswordField = Ui<InputField>("Password", prompt.transform);
		Button("OK", prompt.transform, lister.PasswordProvided);
		Button("Cancel", prompt.transform, lister.CancelJoinSelectedGame);

		// Create a match: a name and password, or public; Create is enabled once there is a name or public is on.
		var form = create.GetComponent<CreateMatchMenuController>();
		form.gameName = Ui<InputField>("Name", create.transform);
		form.password = Ui<InputField>("Password", create.transform);
		form.publicGameToggle = Ui<Toggle>("Public", create.transform);
		form.errorArea = Label("Error", create.transform, "");
		form.createButtonToggle = Button("Create", create.transform, form.CreateMatchNow);
		form.createButtonToggle.interactable = false;
		form.waitForOthersMenu = wait;
		form.gameName.onValueChanged.AddListener(text => form.ValuesUpdated());
		form.publicGameToggle.onValueChanged.AddListener(form.ToggleUpdated);
		Button("Back", create.transform, Swap(multiplayer, create));

		// Waiting for the other player: both names, the battle plan to play, ready, cancel.
		var waiting = wait.GetComponent<WaitForPlayersController>();
		waiting.networkController = network;
		waiting.multiplayerMenu = multiplayer;
		waiting.myPlayerName = Label("MyName", wait.transform, "");
		waiting.otherPlayerName = Label("OtherName", wait.transform, "");
		waiting.battlePlanDropdown = Ui<Dropdown>("BattlePlan", wait.transform);
		waiting.readyButton = Button("Ready", wait.transform, waiting.ToggleReady);
		waiting.readyButton.gameObject.AddComponent<Image>();
		waiting.readyColor = new Color(0, 1, 0, 1);
		waiting.notReadyColor = new Color(1, 0, 0, 1);
		Button("Cancel", wait.transform, waiting.CancelGame);
	}
}
