/*
 * Carries one defender deployment over the network: when it takes effect as minutes plus seconds,
 * the unit type, a world position, a group seed string and a variable-length list of float
 * parameters. Serialize writes the fields in a fixed order and Deserialize reads them back in the
 * same order, so any change to one must be mirrored in the other. Each field is written at a fixed
 * size except the seed string and the float list, which carries a length prefix.
 */
using UnityEngine;
using UnityEngine.Networking;

public class DeployDefenderUnit : MessageBase {

    public int minutesEffective;
    public float secondsEffective;

    public GameController.DeployableUnitType unitType;
    public Vector3 unitPosition;
    public string groupSeed;

    public float[] extraParams;

    /// <summary>
    /// Each get builds a new Timestamp from the two fields, so changing the returned object does
    /// not change the message; setting null stores zero minutes and zero seconds.
    /// </summary>
    public Timestamp effectiveTime
    {
        get
        {
            Timestamp timestamp = new Timestamp();
            timestamp.minutes = minutesEffective;
            timestamp.seconds = secondsEffective;
            return timestamp;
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

    public override void Deserialize(NetworkReader reader)
    {
        minutesEffective = reader.ReadInt32();
        secondsEffective = reader.ReadSingle();
        // The unit type travels as a 16-bit value, so enum members must stay within the range of a
        // short.
        unitType = (GameController.DeployableUnitType)reader.ReadInt16();
        unitPosition = new Vector3(reader.ReadSingle(), reader.ReadSingle(), reader.ReadSingle());
        groupSeed = reader.ReadString();

        int cnt = reader.ReadInt32();
        // The count is checked against the bytes still unread before allocating: with 12 bytes
        // left at most 3 floats fit, so a count of 4 or a negative count throws instead of
        // allocating an oversized array.
        long remainingBytes = (long)reader.Length - (long)reader.Position;
        if (cnt < 0 || cnt > remainingBytes / sizeof(float))
        {
            throw new System.IndexOutOfRangeException("DeployDefenderUnit extraParams count " + cnt + " does not fit in message");
        }
        extraParams = new float[cnt];

        for (int i = 0; i < cnt; i++)
        {
            extraParams[i] = reader.ReadSingle();
        }
    }

    public override void Serialize(NetworkWriter writer)
    {
        writer.Write(minutesEffective);
        writer.Write(secondsEffective);
        writer.Write((short)unitType);
        writer.Write(unitPosition.x);
        writer.Write(unitPosition.y);
        writer.Write(unitPosition.z);
        writer.Write(groupSeed);

        // The length prefix is what tells Deserialize how many floats follow; extraParams must be
        // non-null here.
        writer.Write(extraParams.Length);
        for (int i = 0; i < extraParams.Length; i++)
        {
            writer.Write(extraParams[i]);
        }
    }
}
