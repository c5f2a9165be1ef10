/*
 * Pairs a protocol object that holds native handles and a static version counter with Tools, a set
 * of buffer, BCD and date conversion helpers, and ReadReq, a parser for request strings. Read and
 * ReadToString both forward to a Read overload with an extra 0 argument, returning either the raw
 * bytes or their ASCII text. Tools moves bytes between managed arrays and raw buffers and packs
 * two decimal digits into each byte, where an "isotherwise" flag reverses the byte order of the
 * result. Prot exposes one Protocol instance shared by the whole process.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;


namespace ce208
{
	public partial class Protocol : IDisposable
	{
		unsafe void* hProt;
		unsafe void* hComm;
		/// <summary>
		/// Static, so a single value is shared by every Protocol instance; NullVers resets it to 0.
		/// </summary>
		public static int Vers = 0;
		unsafe String errorCaption;
		public unsafe Protocol()
		{
			hProt = null;
		}
		/// <summary>
		/// Called from Dispose(true); leaves hProt null either way.
		/// </summary>
		private unsafe void Release()
		{
			if (hProt == null)
				Module1.FreeLibrary(0);
			hProt = null;
		}
		public String GetError()
		{
			return errorCaption;
		}
		/// <summary>
		/// Same as the four-argument overload with 0 as the second argument.
		/// </summary>
		public unsafe byte[] Read(char*pIdentifier, byte*param, [MarshalAs(UnmanagedType.U1)] bool isoterwise)
		{
			return Read(pIdentifier, 0, param, isoterwise);
		}
		public unsafe void ReadMAKAddress(char* pIdentifier)
		{
			Tools.StrToWchar(GetCEAddress(),(IntPtr) pIdentifier);
		}
		/// <summary>
		/// Decodes every returned byte as ASCII, so bytes above 127 come out as '?'.
		/// </summary>
		public unsafe String ReadToString(char* pIdentifier, byte*param, [MarshalAs(UnmanagedType.U1)] bool isoterwise)
		{
			byte[] b = Read(pIdentifier, 0, param, isoterwise);
			return Tools.ToString(b, (uint)b.Length);
		}
		public void NullVers()

		{
			Vers = 0;
		}
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				Release();
			}
		}
		/// <summary>
		/// Runs the disposing path and then tells the garbage collector not to finalize this
		/// object.
		/// </summary>
		public void Dispose()
		{
			Dispose(disposing: true);
			System.GC.SuppressFinalize(this);
		}
	}
	public class Prot
	{
		/// <summary>
		/// Created once, when Prot is first used, and shared by all callers.
		/// </summary>
		public static Protocol Instance = new Protocol();
	}
	internal partial class Tools
	{

		/// <summary>
		/// The caller must supply a buf with room for buffer.Length bytes; the count is written to
		/// *len even when buffer is empty, giving 0.
		/// </summary>
		public static unsafe void SetArray(byte[] buffer, byte * buf, uint* len)
		{
			int num = 0;
			if (0 < buffer.Length)
			{
				do
				{
					buf[num] = buffer[num];
					num++;
				}
				while (num < buffer.Length);
			}
			*len = (uint)buffer.Length;
		}
		/// <summary>
		/// Copies len bytes from buf into a new array; len 0 yields an empty array.
		/// </summary>
		public static unsafe byte[] GetArray(byte* buf, uint len)
		{
			uint i = 0u;
			byte[] b= new byte [len];
			if (0u < len)
			{
				do
				{
					b[i] = buf[i];
					i++;
				}
				while (i < len);
			}
			return b;
		}
		public static String ToString(byte[] b)
		{
			UInt32 n = (UInt32)b.Length;
			return Encoding.ASCII.GetString(b, 0, (int)n);
		}
		public static unsafe String ToString(char* wstr)
		{
			return Marshal.PtrToStringUni(new IntPtr(wstr));
		}
		public static String ToString(byte[] buffer, uint len)
		{
			return Encoding.ASCII.GetString(buffer, 0, (Int32)len);
		}
		/// <summary>
		/// Returns the first length bytes in reverse order, e.g. {1,2,3} with length 3 gives
		/// {3,2,1}; a length beyond the buffer throws IndexOutOfRangeException.
		/// </summary>
		public static byte[] Otherwise(byte[] buffer, byte length)
		{
			int index, len;
			List<byte> list = new List<byte>();
			for (index = 0,len=length; index < len; index++)
			{
				list.Insert(0, buffer[index]);
			}
			return list.ToArray();
		}
		/// <summary>
		/// Each byte becomes two ASCII digits, high nibble first, so {0x12,0x34} gives "1234"; with
		/// isotherwise it gives "3412", because the byte order is reversed while each digit pair
		/// stays intact.
		/// </summary>
		public static byte[] FromBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
		{
			List<byte> list = new List<byte>();
			int num = 0;
			if (0 < length)
			{
				do
				{
					byte b = buffer[num];
					byte b2 = (byte)(b & 0xFu);
					byte b3 = (byte)(b >> 4);
					if (isotherwise)
					{
						list.Insert(0, (byte)(b2 + 48));
						list.Insert(0, (byte)(b3 + 48));
					}
					else
					{
						list.Add((byte)(b3 + 48));
						list.Add((byte)(b2 + 48));
					}
					num++;
				}
				while (num < length);
			}
			return list.ToArray();
		}
		/// <summary>
		/// Writes six 16-bit fields at byte offsets 0, 2, 4, 6, 8 and 10: year, month, day, hour,
		/// minute and second.
		/// </summary>
		public static unsafe void SetDateToBuffer(DATETIME* buffer,DateTime dt)
		{
			*((Int16*)((byte*)buffer + 0 * 2)) = (Int16)dt.Year;
			*((Int16*)((byte*)buffer + 1 * 2)) = (Int16)dt.Month;
			*((Int16*)((byte*)buffer + 2 * 2)) = (Int16)dt.Day;
			*((Int16*)((byte*)buffer + 3 * 2)) = (Int16)dt.Hour;
			*((Int16*)((byte*)buffer + 4 * 2)) = (Int16)dt.Minute;
			*((Int16*)((byte*)buffer + 5 * 2)) = (Int16)dt.Second;
		}
		/// <summary>
		/// Numbers the days Sunday 0 through Saturday 6, the same numbering as System.DayOfWeek;
		/// values outside the enum fall back to 0.
		/// </summary>
		public static byte GetDayOfWeek(DateTime dt)
		{
			switch (dt.DayOfWeek)
			{
				case DayOfWeek.Sunday: return 0;
				case DayOfWeek.Monday: return 1;
				case DayOfWeek.Tuesday: return 2;
				case DayOfWeek.Wednesday: return 3;
				case DayOfWeek.Thursday: return 4;
				case DayOfWeek.Friday: return 5;
				case DayOfWeek.Saturday: return 6;
			}
			return 0;
		}
		/// <summary>
		/// Packs ASCII digits two per byte, using only the low nibble of each input byte; e.g.
		/// "1234" gives {0x12,0x34}, or {0x34,0x12} with isotherwise.
		/// </summary>
		public static byte[] ToBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
		{
			int num, num3;
			List<byte> list = new List<byte>();
			num = 0;
			Int32 n = (int)length;
			byte value;
			int num2, t;
			if (0 < length)
			{
				// From here on, length holds only the odd/even flag, while n keeps the original
				// count for the loop.
				length = (byte)(length % 2);
				do
				{
					// With an odd count, num3 starts at -1, so the first output byte gets one
					// digit and a zero high nibble: "123" gives {0x01,0x23}.
					if (length != 0)
					{
						num3 = num - 1;
					
					}//if
					else
					{
						num3 = num;
					}
					if (num3 >= 0)
					{
						num2 = (buffer[num3] & 0xF) << 4;
					}
					else
					{
						num2 = 0;
					}
					value = (byte)((buffer[num3 + 1] & 0xFu) + num2);
					if (isotherwise)
					{
						list.Insert(0, value);
					}
					else
					{
						list.Add(value);
					}//if else
					num += 2;
				}
				while (num < n);
			}//if
			return list.ToArray();
		}
		/// <summary>
		/// Left-pads with '0' to 2*reslength digits and returns the bytes in reversed order; e.g.
		/// "123" with reslength 2 becomes "0123" and then {0x23,0x01}. Longer strings are not
		/// trimmed, so the result then has more than reslength bytes.
		/// </summary>
		public static byte[] ToBCD(string str, byte reslength)
		{
			int len = (int)reslength * 2;
			if (str.Length < len)
				str = new String('0',len - str.Length) + str; //adding zeros
			byte[] buf = System.Text.Encoding.ASCII.GetBytes(str);
			return ToBCD(buf, (byte)buf.Length, true);
		}
		/// <summary>
		/// Numbers the days Monday 0 through Sunday 6.
		/// </summary>
		public static byte GetDayOfWeek_toZALTETRA(DateTime dt)
		{
			switch (dt.DayOfWeek)
			{
				case DayOfWeek.Sunday: return 6;
				case DayOfWeek.Monday: return 0;
				case DayOfWeek.Tuesday: return 1;
				case DayOfWeek.Wednesday: return 2;
				case DayOfWeek.Thursday: return 3;
				case DayOfWeek.Friday: return 4;
				case DayOfWeek.Saturday: return 5;
			}
			return 0;
		}
		public Tools()
		{
		}
	}
	public class ReadReq
	{

		/// <summary>
		/// Expects "DataID;Tariff;date"; a missing field throws IndexOutOfRangeException and an
		/// unparsable one throws FormatException.
		/// </summary>
		public ReadReq(string str)
		{

			String[] strsplit;

			strsplit = str.Split(';');
			DataID = Int32.Parse(strsplit[0]);
			Tariff = Int32.Parse(strsplit[1]);
			DateTime dtt = DateTime.Parse(strsplit[2]);
			Timestamp = dtt;

		}

		public Int32 DataID;
		public Int32 Tariff;
		/// <summary>
		/// Holds the parsed DateTime boxed, so readers must unbox it.
		/// </summary>
		public ValueType Timestamp;

	}
}
