/*
 * Holds one value in raw-byte, integer and floating forms and turns it into text: type 9 as
 * trimmed ASCII, a transformed value as its double, and anything else as a "valType=" label with
 * the code.
 */
using System;
using System.Text;

namespace ce308
{
	public class VARVALUE_CS
	{
		public byte[] value_p;

		public byte valType;

		public int valLength;

		public int longval;

		public double doubleval;

		public bool isTransf;

		public ulong intval;

		public string Display()
		{
			byte b = this.valType;
			byte b2 = b;
			if (b2 == 9)
			{
				return Encoding.ASCII.GetString(this.value_p).TrimEnd(new char[]
				{
					'\0',
					' '
				});
			}
			if (this.isTransf)
			{
				double num = this.doubleval;
				return num.ToString();
			}
			byte b3 = b;
			return "valType=" + b3;
		}

		/// <summary>
		/// Copies len bytes from the pointer into a new array; a len of 0 yields an empty array.
		/// </summary>
		private unsafe byte[] GetArray(byte* buf, uint len)
		{
			uint i = 0U;
			byte[] array = new byte[(int)len];
			if (i < len)
			{
				do
				{
					array[(int)i] = buf[(int)((UIntPtr)i)];
					i += 1U;
				}
				while (i < len);
			}
			return array;
		}
	}
}
