/*
 * Carries a hit on a named object: when it takes effect, the object's name and the name of what
 * hit it. Serialize writes minutes, seconds and then both names, and Deserialize reads them back
 * in that order.
 */
using UnityEngine.Networking;

public class ObjectHitEvent : MessageBase {

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each get builds a new Timestamp, so the message keeps its own copy of the time. A null set
    /// zeroes both fields.
    /// </summary>
    public Timestamp effectiveTime {
        get {
            return new Timestamp() {
                minutes = minutesEffective,
                seconds = secondsEffective
            };
        }
        set {
            if (value == null) {
                minutesEffective = 0;
                secondsEffective = 0;
            } else {
                this.minutesEffective = value.minutes;
                this.secondsEffective = value.seconds;
            }
        }
    }

    public string objectName;
    public string hitByName;

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(objectName);
        writer.Write(hitByName);
    }


    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        objectName = reader.ReadString();
        hitByName = reader.ReadString();
    }
}
