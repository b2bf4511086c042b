// Stand-in for Unity: the matchmaking ids and the access token.
using System;

namespace UnityEngine.Networking.Types
{
	public enum NetworkID : ulong { Invalid = ulong.MaxValue }

	public enum NodeID : ushort { Invalid = 0 }

	public class NetworkAccessToken
	{
		public byte[] array;

		public NetworkAccessToken() { array = new byte[64]; }
		public NetworkAccessToken(byte[] array) { this.array = array; }

		public string GetByteString() { return Convert.ToBase64String(array); }
		/// <summary>
		/// Unlike Unity, this stub does not require a 64-byte array.
		/// </summary>
		public bool IsValid() { return array != null && Array.Exists(array, b => b != 0); }
	}
}
