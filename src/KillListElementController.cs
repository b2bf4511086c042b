/*
 * One row of the end-game unit lists. It shows a unit sprite and two whole-number counts, used
 * both for killed/missed and for deployed/survived.
 */
using UnityEngine;
using UnityEngine.UI;

public class KillListElementController : MonoBehaviour
{
    public Image unitImage;
    public Text killedText;
    public Text missedText;
    
    public void Setup(Sprite sprite, int killed, int missed)
    {
        unitImage.sprite = sprite;
        killedText.text = killed.ToString("0");
        missedText.text = missed.ToString("0");
    }
}
