/*
 * Carries a ship move: the time it was issued, the time it takes effect and the target position.
 * Two Timestamp properties map onto the flat minute and second fields that are sent, and Stamp
 * sets both in one call. The wire order is effective time, issued time, position, and Deserialize
 * must read them back in that order.
 */
using UnityEngine;
using UnityEngine.Networking;

public class ShipMovedEvent : MessageBase {

    public int minutesEffective;
    public float secondsEffective;
    public int minutesIssued;
    public float secondsIssued;

    public Timestamp effectiveTime
    {
        get
        {
            return new Timestamp()
            {
                minutes = minutesEffective,
                seconds = secondsEffective
            };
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
                this.minutesEffective = value.minutes;
                this.secondsEffective = value.seconds;
            }
        }
    }


    /// <summary>
    /// Works like effectiveTime: each get builds a new Timestamp, and a null set zeroes both issued
    /// fields.
    /// </summary>
    public Timestamp issuedTime {
        get
        {
            return new Timestamp()
            {
                minutes = minutesIssued,
                seconds = secondsIssued
            };
        }
        set
        {
            if (value == null)
            {
                minutesIssued = 0;
                secondsIssued = 0;
            }
            else
            {
              minutesIssued = value.minutes;
                secondsIssued = value.seconds;
            }
        }
    }

    public Vector3 position;

    /// <summary>
    /// Goes through both property setters, so a null argument zeroes that pair of fields.
    /// </summary>
    public void Stamp(Timestamp issuedTime, Timestamp effectiveTime) {
        this.issuedTime = issuedTime;
        this.effectiveTime = effectiveTime;
    }

    /// <summary>
    /// Appends the position to the base text.
    /// </summary>
    public override string ToString() {
        return base.ToString() + position;
    }

    /// <summary>
    /// Each minutes field is packed as an unsigned integer and cast back to int when read.
    /// </summary>
    public override void Serialize(NetworkWriter writer) {
        writer.WritePackedUInt32((uint)minutesEffective);
        writer.Write(secondsEffective);
        writer.WritePackedUInt32((uint)minutesIssued);
        writer.Write(secondsIssued);
        writer.Write(position);
    }

    public override void Deserialize(NetworkReader reader) {
        minutesEffective = (int) reader.ReadPackedUInt32();
        secondsEffective = reader.ReadSingle();
        minutesIssued = (int)reader.ReadPackedUInt32();
        secondsIssued = reader.ReadSingle();
        position = reader.ReadVector3();
    }
}
