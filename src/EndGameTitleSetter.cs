/*
 * Sets the Text on this object to one of the configured strings, chosen by ending type. Forfeit
 * appends the player's name directly, and the resignation endings append the name in parentheses.
 */
using UnityEngine;
using UnityEngine.UI;

public class EndGameTitleSetter : MonoBehaviour
{
    public string roundOneEnd;
    public string roundTwoEnd;
    public string forfeit;

    public void SetProperTitle(EndGameReportController.EndingType endingType, string playerName)
    {
        switch (endingType)
        {
            case EndGameReportController.EndingType.Forfeit:
                // No separator is added, so any spacing must already be in the forfeit string.
                // Example: "Forfeited by " plus "P1".
                this.GetComponent<Text>().text = forfeit + playerName;
                break;

            case EndGameReportController.EndingType.RoundOneNormal:
                this.GetComponent<Text>().text = roundOneEnd;
                break;
            case EndGameReportController.EndingType.RoundTwoNormal:
                this.GetComponent<Text>().text = roundTwoEnd;
                break;
            case EndGameReportController.EndingType.RoundOneSomeoneQuit:
                // Example: roundOneEnd "Round over" and name "P1" give "Round over (P1 resigned)".
                this.GetComponent<Text>().text = roundOneEnd + " (" + playerName + " resigned)";
                break;
            case EndGameReportController.EndingType.RoundTwoSomeoneQuit:
                this.GetComponent<Text>().text = roundTwoEnd + " (" + playerName + " resigned)";
                break;
        }
    }
}
