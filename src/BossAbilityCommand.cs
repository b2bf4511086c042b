/*
 * Carries a boss ability use: when it takes effect (whole minutes plus seconds), the boss type, an
 * ability code, a name and two positions. Serialize and Deserialize handle the fields in the same
 * order, which the receiver needs in order to decode them.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BossAbilityCommand : MessageBase {

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// Each get builds a new Timestamp from the two fields, so editing the returned object leaves
    /// the message unchanged. Setting null stores 0 minutes and 0 seconds.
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
    public GameController.BossType bossType;
    public int saCode;
    public string name;
    public Vector3 position;
    public Vector3 position2;

    public override void Serialize(NetworkWriter writer) {
        // Minutes go out as a packed unsigned integer, which uses fewer bytes for small values.
        // The int cast on read restores the same bits.
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.Write((int)bossType);
        writer.WritePackedUInt32((uint)saCode);
        writer.Write(name);
        writer.Write(position);
        writer.Write(position2);
    }

    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        bossType = (GameController.BossType)reader.ReadInt32();
        saCode = (int)reader.ReadPackedUInt32();
        name = reader.ReadString();
        position = reader.ReadVector3();
        position2 = reader.ReadVector3();
    }
}
