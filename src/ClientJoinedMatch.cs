/*
 * Tells the other side a player's name and node id; the node id is sent as a packed unsigned
 * integer.
 */
using UnityEngine.Networking;

public class ClientJoinedMatch : MessageBase {

    public string playerName;
    public int nodeId;

    public override void Serialize(NetworkWriter writer) {
        writer.Write(playerName);
        writer.WritePackedUInt32((uint)nodeId);

    }

    public override void Deserialize(NetworkReader reader) {

        playerName = reader.ReadString();
        nodeId = (int)reader.ReadPackedUInt32();
    }
}
