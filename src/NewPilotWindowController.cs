/*
 * Drives the pilot selection window. On enable, if saved game data exists, it lists known pilots
 * as buttons and prefills the last one used, and clicking a listed name copies it into the input.
 * Update re-checks the name each frame to enable OK. CreatePilot records the name as the last
 * player, adds it to the known list if new, saves, then loads and saves that pilot's own data
 * before returning to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class NewPilotWindowController : MonoBehaviour
{
    public InputField pilotName;
    public Button okButton;
    public GameObject mainMenu;
    public GameObject thisMenu;
    public GameObject playerList;
    public GameObject playerNamePrefab;

    private void OnEnable()
    {
        InterSceneDataTransfer dataTransfer = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();

        // Without game data, the list is neither shown nor rebuilt here and keeps its scene state.
        if (dataTransfer.gameData != null)
        {
            playerList.SetActive(true);

            foreach (Transform child in playerList.transform)
            {
                Destroy(child.gameObject);
            }

            foreach (string player in dataTransfer.gameData.existingPlayers)
            {
                GameObject inst = Instantiate(playerNamePrefab, playerList.transform);
                inst.GetComponentInChildren<Text>().text = player;
            }

            pilotName.text = dataTransfer.gameData.lastPlayer;
        }
    }

    public void SelectPlayer(GameObject button)
    {
        pilotName.text = button.GetComponentInChildren<Text>().text;
    }

    public void CreatePilot()
    {
        if (pilotName.text != string.Empty)
        {
            // Requires gameData to be set, since it is written without a null check.
            InterSceneDataTransfer data = GameObject.FindGameObjectWithTag("InterSceneDataTransfer").GetComponent<InterSceneDataTransfer>();
            data.gameData.lastPlayer = pilotName.text;

            // The check keeps each name in the list only once.
            if (!data.gameData.existingPlayers.Contains(pilotName.text))
            {
                data.gameData.existingPlayers.Add(pilotName.text);
            }

            data.gameData.Save();

            // The pilot's data is loaded by name and saved straight away.
            data.playerData = PlayerSpecificData.LoadFromFile(data.gameData.lastPlayer);

            data.playerData.Save();

            thisMenu.SetActive(false);
            mainMenu.SetActive(true);
        }
        else
        {
            // Update keeps OK disabled for an empty name, so this branch is reached only by other
            // callers and just logs.
            Debug.Log("Validation should prevent this");
        }
    }

    private void Update()
    {
        // A name is accepted when it is non-empty, contains none of the listed symbols and is at
        // most 32 characters. A 33-character name disables OK.
        bool interactable = true;

        if(pilotName.text == string.Empty)
        {
            interactable = false;
        }

        else if(pilotName.text.Contains("~") || pilotName.text.Contains("@") || pilotName.text.Contains("#") || pilotName.text.Contains("$") || pilotName.text.Contains("%")
            || pilotName.text.Contains("^") || pilotName.text.Contains("&") || pilotName.text.Contains("*") || pilotName.text.Contains("`") || pilotName.text.Contains("!")
            || pilotName.text.Contains("(") || pilotName.text.Contains(")") || pilotName.text.Contains("+"))
        {
            interactable = false;
        }

        else if (pilotName.text.Length > 32)
        {
            interactable = false;
        }

        okButton.interactable = interactable;
    }
}
