/*
 * Starts a single-player game from menu buttons: each Start method stores its window mode in the
 * InterSceneDataTransfer object found by tag, then StartGame switches the network controller to
 * level mode, marks it single player and loads levelScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SinglePlayerMenuController : MonoBehaviour {
    public NetworkController networkController;
    public InterSceneDataTransfer dto;

	// Use this for initialization
	void Start () {
        dto = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();
	}

    public void StartDefenderRole() {
        dto.mode = GameController.WindowConfigurationType.Defender;
        StartGame();
    }

    public void StartAttackerRole() {
        dto.mode = GameController.WindowConfigurationType.Attacker;
        StartGame();
    }

    public void StartTutorial() {
        dto.mode = GameController.WindowConfigurationType.Tutorial;
        StartGame();
    }

    public void StartNormal() {
        dto.mode = GameController.WindowConfigurationType.Undefined;
        StartGame();
    }

    /// <summary>
    /// The mode must already be stored in dto, as each public Start method does before calling
    /// this.
    /// </summary>
    void StartGame() {
        networkController.ChangeToLevelMode();
        networkController.singlePlayer = true;

        SceneManager.LoadScene("levelScene");
    }
}
