using System;
using UnityEngine;

[System.Serializable]
public class Timestamp : IComparable<Timestamp>
{
	public int minutes;
	public float seconds;

	public int CompareTo(Timestamp other) 
	{
		if (other.minutes != minutes) {
			// Minutes decide first; seconds break ties only within the same minute.
			return minutes - other.minutes;
		} else if (seconds < other.seconds) {
            return -1;
        } else if (seconds > other.seconds) {
            return 1;
        }
        return 0;
	}

	public float Distance(Timestamp other)
	{
		// Signed difference in seconds, e.g. 2:10 minus 1:50 gives 20. The minutes are subtracted
		// apart from the seconds, so two equal times give exactly 0.
		return 60 * (minutes - other.minutes) + (seconds - other.seconds);
	}

	/// <summary>
	/// Mutates this instance and returns it; use Clone first to keep the original.
	/// </summary>
	public Timestamp AddSeconds(float seconds)
	{
		// Large additions are split into whole minutes first, e.g. 300 becomes 5 minutes plus 0
		// seconds.
		if (seconds > 4 * 60)
		{
			minutes += Mathf.FloorToInt(seconds / 60);
			seconds %= 60;
		}
		this.seconds += seconds;
		// Exactly 60 rolls over too, to the next minute and 0 seconds.
		while (this.seconds >= 60)
		{
			minutes++;
			this.seconds -= 60;
		}
		return this;
	}

	public override string ToString()
	{
		// Minutes are shown as hours and minutes, e.g. 125 minutes and 3.5 seconds prints
		// 02:05:03.500.
		return (minutes / 60).ToString("00") + ":" +(minutes % 60).ToString("00") + ":" + seconds.ToString("00.000");
	}

	public Timestamp Clone()
	{
		return new Timestamp() {minutes = minutes, seconds = seconds};
	}
}
