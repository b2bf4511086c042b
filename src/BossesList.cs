/*
 * Carries an array of boss ids, written and read with the generated Int32 array helpers.
 */
using UnityEngine.Networking;

public class BossesList : MessageBase {

    public int[] bosses;

    public override void Serialize(NetworkWriter writer) {
        Unity.GeneratedNetworkCode._WriteArrayInt32_None(writer, bosses);
    }

    public override void Deserialize(NetworkReader reader) {
        bosses = Unity.GeneratedNetworkCode._ReadArrayInt32_None(reader);
    }
}
