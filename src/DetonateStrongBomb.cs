/*
 * Carries a strong bomb detonation: when it takes effect, where it happens and the bomb's name.
 * The effectiveTime property maps a Timestamp onto the flat minutes and seconds fields that are
 * sent. Deserialize must read the fields in the order Serialize writes them.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DetonateStrongBomb : MessageBase {

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each get returns a new Timestamp, so changes to it do not reach the fields. A null set
    /// stores zero for both fields.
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

    public Vector3 position;
    public string sbName;

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(position);
        writer.Write(sbName);
    }


    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        position = reader.ReadVector3();
        sbName = reader.ReadString();
    }
}
