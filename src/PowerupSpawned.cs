/*
 * Carries a powerup spawn: when it takes effect, the powerup type, its position, its name and two
 * speed components. The effectiveTime property maps a Timestamp onto the flat minutes and seconds
 * fields. Serialize and Deserialize handle the seven values in the same order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PowerupSpawned : MessageBase {

    public int minutesEffective;
    public float secondsEffective;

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
    public PowerupActivationController.PowerupType powerupType;
    public Vector3 position;
    public string name;
    public float speedx;
    public float speedy;

    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        // The enum is sent as a 32-bit int and cast back on read, so PowerupType must be numbered
        // the same on sender and receiver.
        writer.Write((int)powerupType);
        writer.Write(position);
        writer.Write(name);
        writer.Write(speedx);
        writer.Write(speedy);
    }

    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        powerupType = (PowerupActivationController.PowerupType)reader.ReadInt32();
        position = reader.ReadVector3();
        name = reader.ReadString();
        speedx = reader.ReadSingle();
        speedy = reader.ReadSingle();
    }
}
