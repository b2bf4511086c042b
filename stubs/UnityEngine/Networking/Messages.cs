// Stand-in for Unity: UNet messages and their binary format (little-endian; UNet's packed uint32; ushort-prefixed UTF-8 strings).
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
	/// <summary>
	/// NetworkWriter writes a message field by field into a growing buffer, and NetworkReader reads
	/// the fields back in the same order. The reader throws IndexOutOfRangeException when a read
	/// would pass the end of its byte array.
	/// </summary>
	public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

	/// <summary>A message; the default writes and reads nothing (the messages without fields rely on that).</summary>
	public abstract class MessageBase
	{
		public virtual void Serialize(NetworkWriter writer) { }
		public virtual void Deserialize(NetworkReader reader) { }
	}

	public class MsgType
	{
		public const short Connect = 32;
		public const short Disconnect = 33;
		public const short Error = 34;
		public const short Highest = 47;
	}

	public class NetworkMessage
	{
		public short msgType;
		public NetworkConnection conn;
		public NetworkReader reader;

		public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
		{
			TMsg msg = new TMsg();
			msg.Deserialize(reader);
			return msg;
		}
	}

	public class NetworkWriter
	{
		readonly MemoryStream buffer = new MemoryStream();

		public byte[] ToArray() { return buffer.ToArray(); }

		void Bytes(params byte[] b) { buffer.Write(b, 0, b.Length); }

		public void Write(bool value) { buffer.WriteByte(value ? (byte)1 : (byte)0); }
		public void Write(short value) { Bytes(BitConverter.GetBytes(value)); }
		public void Write(ushort value) { Bytes(BitConverter.GetBytes(value)); }
		public void Write(int value) { Bytes(BitConverter.GetBytes(value)); }
		public void Write(float value) { Bytes(BitConverter.GetBytes(value)); }
		public void Write(Vector3 value) { Write(value.x); Write(value.y); Write(value.z); }
		public void Write(Quaternion value) { Write(value.x); Write(value.y); Write(value.z); Write(value.w); }

		/// <summary>A null string is written as an empty one.</summary>
		public void Write(string value)
		{
			byte[] b = Encoding.UTF8.GetBytes(value ?? "");
			if (b.Length > ushort.MaxValue)
				throw new IndexOutOfRangeException("NetworkWriter: string too long (" + b.Length + " bytes)");
			Write((ushort)b.Length);
			Bytes(b);
		}

		/// <summary>UNet's packing: 1 byte up to 240, 2 up to 2287, 3 up to 67823, 4 up to 2^24-1, else 5.</summary>
		public void WritePackedUInt32(uint value)
		{
			if (value <= 240) {
				Bytes((byte)value);
			} else if (value <= 2287) {
				Bytes((byte)((value - 240) / 256 + 241), (byte)((value - 240) % 256));
			} else if (value <= 67823) {
				Bytes(249, (byte)((value - 2288) / 256), (byte)((value - 2288) % 256));
			} else if (value <= 16777215) {
				Bytes(250, (byte)value, (byte)(value >> 8), (byte)(value >> 16));
			} else {
				Bytes(251, (byte)value, (byte)(value >> 8), (byte)(value >> 16), (byte)(value >> 24));
			}
		}
	}

	public class NetworkReader
	{
		readonly byte[] buffer;
		int pos;

		public NetworkReader(byte[] buffer) { this.buffer = buffer ?? new byte[0]; }

		public uint Position { get { return (uint)pos; } }
		public int Length { get { return buffer.Length; } }

		byte[] Take(int count)
		{
			if (count < 0 || pos + count > buffer.Length)
				throw new IndexOutOfRangeException("NetworkReader: reading " + count + " bytes at " + pos + " of " + buffer.Length);
			byte[] b = new byte[count];
			Array.Copy(buffer, pos, b, 0, count);
			pos += count;
			return b;
		}

		byte ReadByte() { return Take(1)[0]; }

		public bool ReadBoolean() { return ReadByte() != 0; }
		public short ReadInt16() { return BitConverter.ToInt16(Take(2), 0); }
		public ushort ReadUInt16() { return BitConverter.ToUInt16(Take(2), 0); }
		public int ReadInt32() { return BitConverter.ToInt32(Take(4), 0); }
		public float ReadSingle() { return BitConverter.ToSingle(Take(4), 0); }
		public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
		public Quaternion ReadQuaternion() { return new Quaternion(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle()); }
		public string ReadString() { return Encoding.UTF8.GetString(Take(ReadUInt16())); }

		public uint ReadPackedUInt32()
		{
			uint a0 = ReadByte();
			if (a0 < 241)
				return a0;
			if (a0 <= 248)
				return 240 + 256 * (a0 - 241) + ReadByte();
			if (a0 == 249) {
				uint a1 = ReadByte();
				return 2288 + 256 * a1 + ReadByte();
			}
			byte[] b = Take(a0 == 250 ? 3 : a0 == 251 ? 4 : throw new IndexOutOfRangeException("NetworkReader: bad packed uint32 prefix " + a0));
			uint v = 0;
			for (int i = b.Length - 1; i >= 0; i--)
				v = (v << 8) | b[i];
			return v;
		}
	}

	/// <summary>
	/// A class, not a namespace as in Unity: the scripts write NetworkSystem.ErrorMessage under
	/// `using UnityEngine.Networking;` alone, which C# resolves only to a type.
	/// </summary>
	public static class NetworkSystem
	{
		public class ErrorMessage : MessageBase
		{
			public int errorCode;

			public override void Serialize(NetworkWriter writer) { writer.Write(errorCode); }
			public override void Deserialize(NetworkReader reader) { errorCode = reader.ReadInt32(); }
			public override string ToString() { return "ErrorMessage " + errorCode; }
		}
	}
}
