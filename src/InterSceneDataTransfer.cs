/*
 * Keeps game-wide and player save data on one object that survives scene loads, and loads it the
 * first time it is needed. Start runs either when Unity calls it or earlier, from the gameData or
 * playerData getter. It destroys any duplicate carrying this object's tag and marks the survivor
 * DontDestroyOnLoad. It then loads the last player's data or, when there is none, opens the
 * new-player menu.
 */
using UnityEngine;

public class InterSceneDataTransfer : MonoBehaviour
{
	public GameController.WindowConfigurationType mode;

	private GameSpecificData _gameData;

	private PlayerSpecificData _playerData;

	private BattlePlan _battlePlan;

	public GameSpecificData gameData 
	{
		get
		{
			if (_gameData == null)
				Start ();
			return _gameData;
		}
	}

	public PlayerSpecificData playerData 
	{
		get
		{
			// Checks _gameData rather than _playerData, so when Start found no last player this
			// returns null until the setter fills it.
			if (_gameData == null)
				Start ();
			return _playerData;
		}
		set { _playerData = value; }
	}

	private void Start()
	{
		// Already run by an early read of gameData or playerData: Unity's later call does nothing.
		if (_gameData != null)
			return;

		// The count includes this object itself, so a second copy brought in by a scene load
		// destroys itself before loading anything.
		if(GameObject.FindGameObjectsWithTag(gameObject.tag).Length > 1) 
		{
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
		
		LoadDataFromDisk();

		// if there's no player, create one!
		if (_gameData != null && _gameData.lastPlayer != null)
			LoadPlayerDataFromDisk ();
		else
			CreateNewPlayer ();
	}

	private void LoadDataFromDisk() 
	{
		_gameData = GameSpecificData.LoadFromFile();
	}

	private void LoadPlayerDataFromDisk()
	{
		_playerData = PlayerSpecificData.LoadFromFile (gameData.lastPlayer);
	}

	private void CreateNewPlayer()
	{
		var go = GameObject.Find("/Canvas");
		// Activates only the child named NewPlayerMenu and hides every other child of the root
		// Canvas. Menu music is switched in only when the playing clip isn't already the menu
		// clip.
		foreach (Transform child in go.transform) {
			if (child.gameObject.name == "NewPlayerMenu")
			{
				var audioController = GameObject.FindGameObjectWithTag("AudioController").GetComponent<AudioController>();
				if(audioController.music[audioController.musicPlaying].clip != audioController.soundBindings.menuMusic)
				{
					audioController.SwitchMusic(AudioController.MusicType.Menu, true);
				}
				child.gameObject.SetActive(true);
			}
			else
			{
				child.gameObject.SetActive(false);
			}
		}
	}

	public BattlePlan battlePlan
	{
		get { return _battlePlan; }
		set { _battlePlan = value; }
	}

	public void GenerateRandomBattlePlan()
	{
	}
}
