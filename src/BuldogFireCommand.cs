/*
 * Network message for one Buldog shot: spawn pose, launcher name, bullet seed and effective time.
 * The Timestamp is stored as separate minutes and seconds fields so it can be written field by
 * field.
 */
using UnityEngine;
using UnityEngine.Networking;

public class BuldogFireCommand : MessageBase
{
    public Vector3 position;
    public Quaternion rotation;
    public string launcherName;
    public string seed;

    public int minutesEffective;
    public float secondsEffective;

    /// <summary>
    /// A null Timestamp is stored as zero minutes and zero seconds; reading always builds a new
    /// Timestamp from the two fields.
    /// </summary>
    public Timestamp effectiveTime { get {
            return new Timestamp() { minutes = minutesEffective, seconds = secondsEffective };
        }
        set
        {
            if (value == null)
            {
                minutesEffective = 0;
                secondsEffective = 0;
            }
            else
            {
                minutesEffective = value.minutes;
                secondsEffective = value.seconds;
            }
        }
    }

    /// <summary>
    /// The write order must match Deserialize exactly; minutes are written as a packed unsigned
    /// int.
    /// </summary>
    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(position);
        writer.Write(rotation);
        writer.Write(launcherName);
        writer.Write(seed);
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
    }

    public override void Deserialize(NetworkReader reader)
    {
        position = reader.ReadVector3();
        rotation = reader.ReadQuaternion();
        launcherName = reader.ReadString();
        seed = reader.ReadString();
        minutesEffective = (int)reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
    }
}
