/*
 * Network message announcing a launched fighter. It carries the unit name, rotation, position,
 * launcher name, and an effective time split into whole minutes and seconds. Serialize and
 * Deserialize must keep the same field order. Setting effectiveTime to null stores zero time.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FighterLaunched : MessageBase {
    public string unitName;
    public Quaternion rotation;
    public Vector3 position;
    public string launcherName;

    public int minutesEffective;
    public float secondsEffective;

    public Timestamp effectiveTime {
        get {
            return new Timestamp { minutes = minutesEffective, seconds = secondsEffective };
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

    public override void Serialize(NetworkWriter writer) {
        writer.Write(unitName);
        writer.Write(rotation);
        writer.Write(position);
        writer.Write(launcherName);
        // Minutes are written as a packed unsigned integer and cast back to int on read.
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader) {
        unitName = reader.ReadString();
        rotation = reader.ReadQuaternion();
        position = reader.ReadVector3();
        launcherName = reader.ReadString();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
