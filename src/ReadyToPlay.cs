/*
 * Carries a single ready flag, written and read as one boolean.
 */
using UnityEngine.Networking;

public class ReadyToPlay : MessageBase {

    public bool state;

    public override void Serialize(NetworkWriter writer) {
        writer.Write(state);
    }

    public override void Deserialize(NetworkReader reader) {
        state = (reader.ReadBoolean());
    }
}
