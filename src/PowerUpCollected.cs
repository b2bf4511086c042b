/*
 * Carries a powerup pickup: the time it takes effect and the name of the collected powerup's game
 * object. The effectiveTime property maps a Timestamp onto the two flat time fields that are sent.
 */
using UnityEngine.Networking;

public class PowerUpCollected : MessageBase {

    /// <summary>
    /// The static values are shared by all instances and are not written by Serialize. UNKNOWN
    /// holds the default 0.
    /// </summary>
    public static short MainWeaponUpgrade = 1;
    public static short UNKNOWN;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// A null set zeroes the time; a get always builds a new Timestamp.
    /// </summary>
    public Timestamp effectiveTime {
        get {
            return new Timestamp() {
                minutes = minutesEffective,
                seconds = secondsEffective
            };
        }
        set {
            if(value == null) {
                minutesEffective = 0;
                secondsEffective = 0;
            } else {
                this.minutesEffective = value.minutes;
                this.secondsEffective = value.seconds;
            }
        }
    }

    public string powerupGameobjectName;

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write(powerupGameobjectName);

    }


    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        powerupGameobjectName = reader.ReadString();
    }
}
