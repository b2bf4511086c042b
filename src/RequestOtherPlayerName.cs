/*
 * Has no fields, so only the message type carries meaning.
 */
using UnityEngine.Networking;

public class RequestOtherPlayerName : MessageBase {
}
