/*
 * Runs the end-of-round sequence. Setting state to AttackerWon or AttackerLost clears the ready
 * flags, swaps roles on the server, stops the game and starts a countdown from animationDuration.
 * Each frame then fades the fader in and, after a win, moves the ship forward. When the countdown
 * ends, the children of the defender objects are destroyed, state returns to Inactive and the
 * report is shown. The match then either ends, with the server shutting the network down, or a
 * second round begins.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class EndGameSequence : MonoBehaviour {
	public enum State {Inactive,  AttackerWon, AttackerLost}
	State _state;
	public GameObject endGameReport;
	public float animationDuration;
	public float durationLeft;
	public Transform ship;
	public WorldMover worldMover;
	public Image fader;

	/// <summary>
	/// StateChanged runs only on a real change, so assigning the current state again does nothing.
	/// </summary>
	public State state {
		get {
			return _state;
		}
		set {
			if (_state != value) {
				_state = value;
				StateChanged();
			}
		}
	}

	// Use this for initialization
	void Start () {
		state = State.Inactive;
	}

	void Update()
	{
		if(state == State.Inactive) {
			return;
		}
		if(state == State.AttackerWon) {
			UpdateGameOver();
		}
		else
		{
			UpdateGameOver();
		}
	}

	void StateChanged()
	{
		if(state == State.AttackerWon || state == State.AttackerLost) {
			if (state == State.AttackerWon) //wygral 
			{//obsluga koniec gry
				GameObject.FindGameObjectWithTag("AttackerShip").GetComponent<ShipControls>().currentWeaponry.StopShootMain(Vector3.zero, true, 0);
			}
			GetComponent<GameController>().networkController.inLevelNetworkHandler.readyStates = new bool[2];
			SwitchPlayerRoles();
			durationLeft = animationDuration;
			GetComponent<GameController>().gameRunning = false;
			Time.timeScale = 1.0f;
		}
	}

	public void FaderTransparent() {
		fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, 0);
	}

	void UpdateGameOver() {
		if(state==State.AttackerWon) {
			ship.position += Vector3.forward * worldMover.speed * Time.deltaTime;
		}
		// Alpha rises from 0 to 1 as the countdown runs, e.g. duration 2 with 0.5 left gives 0.75.
		fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, (animationDuration - durationLeft)/animationDuration);
		if(durationLeft <= 0) {
			GameObject defenderObjects = GameObject.FindGameObjectWithTag("DefenderObjects");
			foreach (Transform child in defenderObjects.transform) {
				Destroy(child.gameObject);
			}
			state = State.Inactive;
			GameController gameController = GetComponent<GameController>();
			gameController.attackerScore.distanceTraveled = gameController.worldMover.distanceTraveled;
			gameController.endGameReportController.RefreshDistance(gameController.attackerScore.distanceTraveled);
			gameController.endGameReportController.gameObject.SetActive(true);
			// When finalRound is false the first round has just ended: it is set true and the game
			// is reset for the swapped roles.
			if(gameController.networkController.finalRound)
			{
				if(gameController.networkController.iAmServer)
				{
					NetworkServer.Shutdown();
				}
				gameController.gameRunning = false;
				endGameReport.SetActive(true);
			}
            else
            {
                gameController.networkController.finalRound = true;
				gameController.ResetGame();
				gameController.gameRunning = false;
            }
			Cursor.visible = true;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.lockState = CursorLockMode.None;
		}
		else
		{
			durationLeft-=Time.deltaTime;
			if(durationLeft<0) {
				durationLeft = 0;
			}
		}
	}

	void SwitchPlayerRoles()
	{
		GameController gameController = GetComponent<GameController>();
		if(gameController.networkController.iAmServer)
		{
			// Server-side swap: slot 0 takes slot 1's role, and slot 1 flips to the other role.
			gameController.networkController.inLevelNetworkHandler.playerRoles[0] = gameController.networkController.inLevelNetworkHandler.playerRoles[1];
			gameController.networkController.inLevelNetworkHandler.playerRoles[1] = (gameController.networkController.inLevelNetworkHandler.playerRoles[1]==ReadyToPlayEvent.Role.Defender?ReadyToPlayEvent.Role.Attacker:ReadyToPlayEvent.Role.Defender);
		}
	}

	void StartGame()
	{
	}
}
