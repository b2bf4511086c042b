/*
 * Network message asking peers to fire a mini shooter's spread. It carries the launcher's name,
 * the seed for bullet names, the firing position, and the effective time split into minutes and
 * seconds.
 */
using UnityEngine;
using UnityEngine.Networking;
public class MiniShootersFireCommand : MessageBase {
    public Vector3 position;
	public string launcherName;
	public string seed;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each read builds a new Timestamp from the two fields; assigning null stores zero for both.
    /// </summary>
    public Timestamp effectiveTime {
        get {
            return new Timestamp() { minutes = minutesEffective, seconds = secondsEffective };
        }
        set {
            if (value == null) {
                minutesEffective = 0;
                secondsEffective = 0.0f;
            } else {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// Deserialize reads the fields back in this same order, so the two methods must change
    /// together.
    /// </summary>
    public override void Serialize(NetworkWriter writer) {
        writer.Write(position);
		writer.Write(launcherName);
        writer.Write(seed);
        // Minutes go out as a packed unsigned integer and are cast back to int on reading.
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader) {
        position = reader.ReadVector3();
		launcherName = reader.ReadString();
        seed = reader.ReadString();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
