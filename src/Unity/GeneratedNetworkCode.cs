namespace Unity
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class GeneratedNetworkCode
	{

		/// <summary>
		/// Wire format is a ushort count followed by each element as a packed uint. Null is written
		/// as count 0, so it reads back as an empty array, never null.
		/// </summary>
		public static void _WriteArrayInt32_None(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			// Lengths above 65535 wrap on the cast: 65536 elements write count 0 but still write
			// every element, and the reader falls out of step.
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				// Negative ints are cast to uint, so they take the packed form's longest encoding;
				// the reader casts back to int, giving the same value.
				writer.WritePackedUInt32((uint)value[num2]);
				num2 += 1;
			}
		}

		public static int[] _ReadArrayInt32_None(UnityEngine.Networking.NetworkReader reader)
		{
			ushort num = reader.ReadUInt16();
			// Count 0 yields a fresh empty array, which is the form null takes after a round trip.
			if (num == 0)
			{
				return new int[0];
			}
			int[] array = new int[num];
			ushort num2 = 0;
			while (num2 < array.Length)
			{
				array[num2] = (int)reader.ReadPackedUInt32();
				num2 += 1;
			}
			return array;
		}

		public static void cj(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				writer.WritePackedUInt32((uint)value[num2]);
				num2 += 1;
			}
		}

		public static void ck(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				writer.WritePackedUInt32((uint)value[num2]);
				num2 += 1;
			}
		}

		public static void cl(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				writer.WritePackedUInt32((uint)value[num2]);
				num2 += 1;
			}
		}

		public static void _WriteArraySingle_None(UnityEngine.Networking.NetworkWriter writer, float[] value)
		{
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			// Floats are written at full width, unpacked, after the same ushort count as the int
			// arrays.
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				writer.Write(value[num2]);
				num2 += 1;
			}
		}

		public static float[] _ReadArraySingle_None(UnityEngine.Networking.NetworkReader reader)
		{
			ushort num = reader.ReadUInt16();
			if (num == 0)
			{
				return new float[0];
			}
			float[] array = new float[num];
			ushort num2 = 0;
			while (num2 < array.Length)
			{
				array[num2] = reader.ReadSingle();
				num2 += 1;
			}
			return array;
		}

		public static void cm(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort num2 = 0;
			while (num2 < value.Length)
			{
				writer.WritePackedUInt32((uint)value[num2]);
				num2 += 1;
			}
		}

	}
}
