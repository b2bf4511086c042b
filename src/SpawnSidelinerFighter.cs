/*
 * Network message asking peers to spawn one sideliner. It carries the side, the z position, the
 * launcher's name, and the effective time split into minutes and seconds.
 */
using UnityEngine;
using UnityEngine.Networking;
public class SpawnSidelinerFighter: MessageBase {
    public float zPosition;
    public bool spawnOnLeft;
	public string launcherName;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each read builds a new Timestamp; assigning null stores zero minutes and seconds.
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
	/// Deserialize must read the fields in exactly this order.
	/// </summary>
	public override void Serialize(NetworkWriter writer) {
        writer.Write(zPosition);
        writer.Write(spawnOnLeft);
		writer.Write(launcherName);
        // Minutes travel as a packed unsigned integer and are cast back to int on reading.
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader) {
        zPosition = reader.ReadSingle();
        spawnOnLeft = reader.ReadBoolean();
		launcherName = reader.ReadString();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
