/*
 * Belongs to a toggle in the game list. When switched on, it writes its child Text's label into
 * the parent GameLister's selectedRoom. Switching off leaves selectedRoom unchanged, and without a
 * GameLister parent nothing happens.
 */
using UnityEngine;
using UnityEngine.UI;

using Toggle = UnityEngine.UI.Toggle;

public class GameToggleControl : MonoBehaviour
{
    private GameLister gameLister;

    // Start is called before the first frame update
    void Start()
    {
        gameLister = this.GetComponentInParent<GameLister>();
    }

    public void OnValueChanged(bool newValue)
    {
        if(gameLister == null)
        {
            return;
        }

        if(newValue)
        {
            gameLister.selectedRoom = this.GetComponentInChildren<Text>().text;
        }
    }
}
