/*
 * Carries a defender weapon shot: the unit's name, a bullet seed sent as a string, and the time
 * the shot takes effect. The wire order is name, seed, minutes, seconds, and Deserialize reads
 * them back in that same order.
 */
using UnityEngine.Networking;

public class FireDefenderWeapon : MessageBase {
    public string unitName;
    public string bulletSeed;
    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Builds a fresh Timestamp on each get. A null set stores 0 minutes and 0 seconds rather than
    /// leaving the old time.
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

    public override void Serialize(NetworkWriter writer) {
        writer.Write(unitName);
        writer.Write(bulletSeed);
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }


    public override void Deserialize(NetworkReader reader) {
        unitName = reader.ReadString();
        bulletSeed = reader.ReadString();
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
