/*
 * Carries one boolean saying whether the whole match is forfeited.
 */
using UnityEngine.Networking;

public class Resign : MessageBase {
    public bool forfeitMatch;

    public override void Serialize(NetworkWriter writer) {
        writer.Write(forfeitMatch);
    }

    public override void Deserialize(NetworkReader reader) {
        forfeitMatch = reader.ReadBoolean();
    }
}
