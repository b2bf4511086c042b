/*
 * Holds a TimeSyncEvent record pairing a Timestamp with a target player guid, plus an empty
 * ServerClosed message.
 */
using UnityEngine;
using UnityEngine.Networking;

public class TimeSyncEvent
{
    public Timestamp timestamp;
    public string targetPlayerGuid;

    override public string ToString()
    {
        return "Time sync with data : " + timestamp + " for player " + targetPlayerGuid;
    }
}

public class ServerClosed : MessageBase
{
    
}
