/*
 * Click handler for a listed pilot name. It hands its own object to the parent window, which
 * copies the child Text into the name field.
 */
using UnityEngine;

public class PlayerNameInListController : MonoBehaviour
{
    public void OnClickAction()
    {
        this.GetComponentInParent<NewPilotWindowController>().SelectPlayer(this.gameObject);
    }
}
