/*
 * Network message for a fighter's bounce turn: the unit name, a direction byte, the angle, the
 * position and the effective time. Setting the time to null stores zeros. Serialize and
 * Deserialize mirror each other's field order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class FighterTurn : MessageBase {
    public string unitName;
    public byte direction;
    public short angle;
    public Vector3 position;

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
        writer.WritePackedUInt32(direction);
        // A negative angle survives the round trip. For example, -10 becomes 4294967286, and the
        // short cast on read keeps the low 16 bits, giving -10 again.
        writer.WritePackedUInt32((uint)angle);
        writer.Write(position);
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader) {
        unitName = reader.ReadString();
        direction = (byte)reader.ReadPackedUInt32();
        angle = (short)reader.ReadPackedUInt32();
        position = reader.ReadVector3();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
