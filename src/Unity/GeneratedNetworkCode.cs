/*
 * Serializes int and float arrays for UNet messages as a ushort element count followed by the
 * elements. Ints are written as packed unsigned 32-bit values and floats as raw singles. Each
 * reader reverses its writer: it reads the count, allocates an array of that size and reads that
 * many elements. A null array is written as count 0 and therefore reads back as an empty array,
 * not null. The methods cj, ck, cl and cm contain the same code as the int array writer.
 */
namespace Unity
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public class GeneratedNetworkCode
	{

		public static void _WriteArrayInt32_None(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			// The count is stored in 16 bits, so the format expects arrays of at most 65535
			// elements.
			writer.Write((ushort)value.Length);
			ushort i = 0;
			while (i < value.Length)
			{
				// The cast keeps the bits, so -1 is sent as 4294967295 and the reader's cast back
				// to int restores -1. Small non-negative values take fewer bytes in the packed
				// form than negative ones.
				writer.WritePackedUInt32((uint)value[i]);
				i += 1;
			}
		}

		public static int[] _ReadArrayInt32_None(UnityEngine.Networking.NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				// A count of zero returns a new empty array, which is how both null and empty
				// input arrays were written.
				return new int[0];
			}
			int[] result = new int[count];
			ushort i = 0;
			while (i < result.Length)
			{
				result[i] = (int)reader.ReadPackedUInt32();
				i += 1;
			}
			return result;
		}

		public static void cj(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort i = 0;
			while (i < value.Length)
			{
				writer.WritePackedUInt32((uint)value[i]);
				i += 1;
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
			ushort i = 0;
			while (i < value.Length)
			{
				writer.WritePackedUInt32((uint)value[i]);
				i += 1;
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
			ushort i = 0;
			while (i < value.Length)
			{
				writer.WritePackedUInt32((uint)value[i]);
				i += 1;
			}
		}

		public static void _WriteArraySingle_None(UnityEngine.Networking.NetworkWriter writer, float[] value)
		{
            if(value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort i = 0;
			while (i < value.Length)
			{
				writer.Write(value[i]);
				i += 1;
			}
		}

		public static float[] _ReadArraySingle_None(UnityEngine.Networking.NetworkReader reader)
		{
			ushort count = reader.ReadUInt16();
			if (count == 0)
			{
				return new float[0];
			}
			float[] result = new float[count];
			ushort i = 0;
			while (i < result.Length)
			{
				// Each value is read as a four-byte single, matching the writer's Write(float).
				result[i] = reader.ReadSingle();
				i += 1;
			}
			return result;
		}

		public static void cm(UnityEngine.Networking.NetworkWriter writer, int[] value)
		{
            if (value == null)
            {
                writer.Write((ushort)0);
                return;
            }
			writer.Write((ushort)value.Length);
			ushort i = 0;
			while (i < value.Length)
			{
				writer.WritePackedUInt32((uint)value[i]);
				i += 1;
			}
		}

	}
}
