/*
 * Static helpers between ints, bytes and BitArray. GetBittArray returns the 32 bits of an int with
 * the lowest bit first. ConvertToByte packs a BitArray of up to eight bits into one byte with bit
 * 0 lowest. CreateBitArray returns eight cleared bits.
 */
using System;
using System.Collections;
using ZALTETRA;
using ZALTETRA.Config;

namespace v1
{
	class CShowParametr
	{
		public static BitArray GetBittArray(int val)
		{
			int[] values = new int[] { val };
			BitArray myBA1 = new BitArray(values);
			bool[] values2 = new bool[myBA1.Count];
			myBA1.CopyTo(values2, 0);
			return myBA1;
		}

		public static byte ConvertToByte(BitArray b)
		{
			byte[] convert = new byte[1];
			b.CopyTo(convert, 0);
			return convert[0];
		}

		public static BitArray CreateBitArray()
		{
			int i;
			BitArray myBA1 = new BitArray(8);
			for (i = 0; i < 8; i++)
			{
				myBA1[i] = false;
			}
			return myBA1;
		}
	}
}
