// Stand-in for Unity: the legacy Network class, reduced to what the scripts read.
using UnityEngine.Networking;

namespace UnityEngine
{
	public class Network
	{
		public static bool isServer { get { return NetworkServer.active; } }
	}

	public enum NetworkDisconnection
	{
		LostConnection = 20,
		Disconnected = 19
	}
}
