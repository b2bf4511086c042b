/*
 * Carries a player's ready request: the wanted role, an id, and the battle plan as three int
 * arrays. The server's ClientReadyHandler uses these to assign roles and store plans, and
 * StartTheGame reads the plan.
 */
using UnityEngine.Networking;

public class ReadyToPlayEvent : MessageBase {
    /// <summary>
    /// Sent as its int value (Attacker 0, Defender 1, Whatever 2, Spectator 3), so reordering the
    /// members changes what received values mean.
    /// </summary>
    public enum Role { Attacker, Defender, Whatever, Spectator };
    public Role roleType;
    public string guid;

    public int[] bosses;
    public int[] units;
    /// <summary>
    /// Parallel to units: StartTheGame cuts the starting unit list at the first index whose entry
    /// here is above 0.
    /// </summary>
    public int[] unitBoss;

    public ReadyToPlayEvent() {

    }
    public override string ToString() {
        return "Ready to play role : " + roleType;
    }

    public override void Serialize(NetworkWriter writer) {
        writer.Write((int)roleType);
        writer.Write(guid);

        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, this.bosses);
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, this.units);
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, this.unitBoss);
    }

    public override void Deserialize(NetworkReader reader) {
        roleType = (Role)reader.ReadInt32();
        guid = reader.ReadString();

        this.bosses = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
        this.units = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
        this.unitBoss = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
    }
}
