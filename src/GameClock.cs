/*
 * Keeps the game's running time in a Timestamp, advancing it by each frame's delta only while the
 * GameController on the same object reports the game running. With debug on it copies the time
 * into inspector fields and a text label. Other code reads the time through GetNow, which returns
 * a copy, through UpdateWithNow, which fills a caller's object, or through the static Now lookup.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameClock : MonoBehaviour {
    public bool debug;
    [SerializeField]
    int minutes;
    [SerializeField]
    float seconds;
    public GameController gameController;
    public Text text;
    public Timestamp timestamp = new Timestamp();

    // Use this for initialization
    void Start () {
        gameController = GetComponent<GameController>();
    }
	
	// Update is called once per frame
	void Update () {
        if (gameController.gameRunning)
        {
            // Time.deltaTime is scaled by Time.timeScale, which GameController sets to 0 when the
            // game stops, so the clock freezes with the game.
            timestamp.AddSeconds(Time.deltaTime);
        }
        if (debug)
        {
            minutes = timestamp.minutes;
            seconds = timestamp.seconds;
            // For 3 minutes and 7.25 seconds this shows "00:03:07.250".
            text.text = "00:" + minutes.ToString("00") + ":" + seconds.ToString("00.000");
        }
    }

    public void Reset(int minutes, float seconds)
    {
        timestamp.minutes = minutes;
        timestamp.seconds = seconds;
    }

    public Timestamp GetNow()
    {
        // A fresh copy is returned so callers cannot move the clock by editing the result.
        Timestamp result = new Timestamp();
        result.minutes = timestamp.minutes;
        result.seconds = timestamp.seconds;
        return result;
    }

    public void UpdateWithNow(Timestamp copy)
    {
        copy.minutes = timestamp.minutes;
        copy.seconds = timestamp.seconds;
    }

    public static Timestamp Now()
    {
        // Searches for the object tagged GameController on every call, which must carry a
        // GameClock component.
        return GameObject.FindGameObjectWithTag("GameController").GetComponent<GameClock>().GetNow();
    }
}
