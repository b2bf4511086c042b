/*
 * Drives the start menu: quitting, showing the pilot name and moving on to the multiplayer or
 * battle-plan menus. Game and player data are read lazily from the InterSceneDataTransfer object.
 * Each assignment goes through a setter that calls GameDataUpdated, so the pilot label follows the
 * player data. Update keeps fetching the player data until it holds a non-empty name.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartMenuController : MonoBehaviour {

	public GameObject multiplayerMenu;
	public GameObject battlePlanMenu;
	public GameObject noPlanWarning;

	private GameSpecificData _gsd;
	/// <summary>
	/// The first read assigns through the setter, so loading the data also refreshes the pilot
	/// label.
	/// </summary>
	public GameSpecificData gsd {
		get {
			if(_gsd == null) gsd = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().gameData;
			return _gsd;
		}
		set {
			_gsd = value;
			GameDataUpdated();
		}
	}

	private PlayerSpecificData _psd;
	public PlayerSpecificData psd {
		get {
			if(_psd == null) psd = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData;
			return _psd;
		}
		set {
			_psd = value;
			GameDataUpdated();
		}
	}

	public void Quit() {
		Application.Quit();
	}

	public Text pilotName;

	/// <summary>
	/// Music is restarted only when the menu clip is not the one already playing.
	/// </summary>
	void OnEnable() {
		noPlanWarning.SetActive(false);
		AudioController audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
		if(audioController.music[audioController.musicPlaying].clip != audioController.soundBindings.menuMusic) {
			audioController.SwitchMusic(AudioController.MusicType.Menu, true);
		}
		// Reading psd loads the data first if needed, so this line always ends with a fresh fetch
		// and a label refresh.
		if(psd != null) {
			psd = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData;
		}
	}

	void Start () {
		if(gsd == null) {
		}
	}
	
	void Update () {
		// This re-fetches every frame while no name is set, so the label updates as soon as a name
		// arrives.
		if(psd == null || psd.playerName == string.Empty) {
			psd = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>().playerData;
		}
	}
	
	public void GameDataUpdated() {
		// Reads the field: with no pilot yet, reading psd would set it again and recurse.
		if(_psd != null) pilotName.text = _psd.playerName;
	}

	/// <summary>
	/// With no saved battle plans, the battle-plan menu opens with a warning instead of the
	/// multiplayer menu. The start menu hides itself either way.
	/// </summary>
	public void GoToMultiplayer() {
		InterSceneDataTransfer idt = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();
		if(idt.playerData.battlePlans.Count == 0) {
			battlePlanMenu.SetActive(true);
			noPlanWarning.SetActive(true);
		} else {
			multiplayerMenu.SetActive(true);
		}
		gameObject.SetActive(false);
	}
}
