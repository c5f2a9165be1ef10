/*
 * Stateless conversions between host or device buffers and .NET values. They copy bytes through
 * pointers, read and write ASCII and UTF-16 strings, and pack and unpack BCD digits. They also
 * fill and read DATETIME structs, map day-of-week codes, assemble little-endian integers and turn
 * integers into one-byte-per-bit arrays and back. ReadReq parses a semicolon-separated request
 * string into its three fields. No method depends on another's call order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ZALTETRA
{
    /// <summary>
    /// Класс, содержаший вспомогательные статические методы
    /// </summary>
    class Tools
    {
        /// <summary>
        /// Copies every byte of buffer, so buf must have room for buffer.Length bytes; *len
        /// receives the count copied.
        /// </summary>
        public unsafe static void SetArray(byte[] buffer, byte* buf, uint *len)
        {
            for (int i = 0; i < buffer.Length; ++i)
                *(buf + i) = buffer[i];
            *len = (uint)buffer.Length;
        }

		public unsafe static byte[] GetArray(byte* buf, uint len)
		{
			// A len of 0 gives an empty array.
			byte[] ret = new byte[len];
			for (uint i = 0; i < len; ++i)
				ret[i] = *(buf+i);
			return ret;
		}

        public static String ToString(byte[] b)
        {
            uint len = (uint)b.Length;
            // Encoding.ASCII turns bytes above 0x7F into '?'.
            return Encoding.ASCII.GetString(b, 0, (int)len);
        }

        public unsafe static String ToString(char* wstr)
        {
            // Reads UTF-16 characters up to the first zero character.
            return Marshal.PtrToStringUni((IntPtr)wstr);
        }

        public static String ToString(byte[] buffer, uint len)
        {
            return Encoding.ASCII.GetString(buffer, 0, (int)len);
        }

        /// <summary>
        /// Перевернуть буфер (little endian)
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static byte[] Otherwise(byte[] buffer, byte length )
        {
            // Inserting each byte at the front reverses the first length bytes, for example
            // {1,2,3} with length 3 becomes {3,2,1}.
            List<byte> lx = new List<byte>();

            for (int i = 0; i < length; i++)
            {
                lx.Insert(0, buffer[i]);
            }
            return lx.ToArray();
        }

        /// <summary>
        /// Each byte becomes two ASCII digits, high nibble first. {0x12,0x34} gives "1234"; with
        /// isotherwise set, the front insertions give "3412".
        /// </summary>
        public static byte[] FromBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
        {
            List<byte> lx = new List<byte>();
            int i = 0;
            while (i < length)
            {
                byte elem = buffer[i];
                byte low = (byte)(elem & 0xF);
                byte high = (byte)(elem >> 4);
                if (isotherwise)
                {
                    lx.Insert(0, (byte)(low + '0'));
                    lx.Insert(0, (byte)(high + '0'));
                }
                else
                {
                    lx.Add((byte)(high + '0'));
                    lx.Add((byte)(low + '0'));
                }
                i++;
            }
            
            return lx.ToArray();
        }

        /// <summary>
        /// Занести дату в буфер
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="dt"></param>
        public unsafe static void SetDateToBuffer(DATETIME* buffer, DateTime dt)
        {
            // Only the date and time down to whole seconds is written; milliseconds are dropped.
            buffer->Year = (UInt16)dt.Year;
            buffer->Month = (UInt16)dt.Month;
            buffer->Day = (UInt16)dt.Day;
            buffer->Hour = (UInt16)dt.Hour;
            buffer->Min = (UInt16)dt.Minute;
            buffer->Sec = (UInt16)dt.Second;
        }

        /// <summary>
        /// Дата из буфера DATETIME (без миллисекунд); неверная дата - DateTime.MinValue
        /// </summary>
        public static DateTime ToDateTime(DATETIME dt)
        {
            // Out-of-range parts such as Month 13 or day 30 in February make the constructor
            // throw, and the catch maps that to DateTime.MinValue.
            try
            {
                return new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Min, dt.Sec);
            }
            catch (ArgumentOutOfRangeException)
            {
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Занести строку в буфер широких символов (с завершающим нулём)
        /// </summary>
        public unsafe static void StrToWchar(String str, char* pBuffer)
        {
            // A null buffer makes this a no-op, and a null string writes only the terminator. The
            // buffer must hold str.Length+1 chars, because no size is checked.
            if (pBuffer == null)
                return;
            if (str == null)
                str = "";
            for (int i = 0; i < str.Length; i++)
                pBuffer[i] = str[i];
            pBuffer[str.Length] = '\0';
        }

        public unsafe static void StrToWchar(String str, IntPtr pBuffer)
        {
            StrToWchar(str, (char*)pBuffer.ToPointer());
        }

        /// <summary>
        /// Matches .NET's own DayOfWeek numbering, with Sunday as 0.
        /// </summary>
        public static byte GetDayOfWeek(DateTime dt)
        {
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return 0;
                case DayOfWeek.Monday:
                    return 1;
                case DayOfWeek.Tuesday:
                    return 2;
                case DayOfWeek.Wednesday:
                    return 3;
                case DayOfWeek.Thursday:
                    return 4;
                case DayOfWeek.Friday:
                    return 5;
                case DayOfWeek.Saturday:
                    return 6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Packs pairs of ASCII digits into bytes, using the low 4 bits of each char. With an even
        /// length, "1234" gives {0x12,0x34}. With an odd length, the first byte gets a zero upper
        /// nibble: "123" gives {0x01,0x23}. Setting isotherwise reverses the byte order.
        /// </summary>
        public static byte[] ToBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
        {
            List<byte> lx = new List<byte>();
            int i = 0;
            while (i < length)
            {
                // k depends only on length, so it is 1 on every pass when the length is odd.
                int k = length % 2;
                int indexOfLow;
                if (k != 0)
                    indexOfLow = i - 1;
                else
                    indexOfLow = i;

                byte low = 0;
                // indexOfLow is -1 only on the first pass for an odd length; that pass leaves the
                // upper nibble 0.
                if (indexOfLow >= 0)
                    low = (byte)((buffer[indexOfLow] & 0xF) << 4);
                byte high = (byte)((buffer[indexOfLow + 1] & 0xF) );
                byte res = (byte)(high + low);
                if (isotherwise)
                    lx.Insert(0, res);
                else
                    lx.Add(res);
                i+=2;
            }

            return lx.ToArray();
        }

        /// <summary>
        /// Перевести строку в массив байт (декадник)
        /// </summary>
        /// <param name="str">строка с числом</param>
        /// <param name="reslength">число байт, отводимых для числа, которое меньше строки str</param>
        /// <returns>представленное число</returns>
        public static byte[] ToBCD(String str, byte reslength)
        {            
            // Pads on the left with '0' to reslength*2 digits, and never truncates a longer
            // string. "123" with reslength 2 becomes "0123", packs to {0x01,0x23} and is returned
            // reversed as {0x23,0x01}.
            int length = reslength *  2;
            if (str.Length < length)
                str = new String('0', length - str.Length) + str;
            byte[] buffer = Encoding.ASCII.GetBytes(str);
            return ToBCD(buffer, (byte)buffer.Length, true);
        }

        /// <summary>
        /// Получить день недели и преобразовать его в формат прибора
        /// 0 – понедельник, 1 – вторник и т.д., 6 – воскресенье
        /// </summary>
        /// <param name="dt">Дата</param>
        /// <returns></returns>
        public static byte GetDayOfWeek_toZALTETRA(DateTime dt)
        {
            // Device numbering per the summary above: Monday is 0 and Sunday is 6.
            switch (dt.DayOfWeek)
            {
                case DayOfWeek.Sunday:
                    return 6;
                case DayOfWeek.Monday:
                    return 0;
                case DayOfWeek.Tuesday:
                    return 1;
                case DayOfWeek.Wednesday:
                    return 2;
                case DayOfWeek.Thursday:
                    return 3;
                case DayOfWeek.Friday:
                    return 4;
                case DayOfWeek.Saturday:
                    return 5;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Преобразует строку в дробное число
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static double ToDouble(String str)
        {
            // en-US makes '.' the decimal separator whatever the system culture, so "1.5" parses
            // as 1.5; bad input throws FormatException.
            return Double.Parse(str, new System.Globalization.CultureInfo("en-US")); //разделитель
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe static bool IsValidUTF7Value(char* pValue)
        {
            // Returns true only if every UTF-16 unit up to the terminator is '0' to '9'; an empty
            // string returns true.
            String str = Marshal.PtrToStringUni((IntPtr)pValue);
            for (int i = 0; i < str.Length; ++i)
            {
                ushort value = *(ushort*)(pValue + i);
                if (value < 0x30 || value > 0x39)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the hex digits as decimal: 0x25 (37) gives "25", which becomes 25. Hex digits A to
        /// F make TryParse fail, and the result is 0.
        /// </summary>
        public static Int32 BCDToDec(Int32 val)
        {
            int res;
            String s = val.ToString("X2");
            res = 0;
            Int32.TryParse(s, out res);
            return res;
        }

        /// <summary>
        /// The reverse of BCDToDec: 25 gives "25", which is read as hex 0x25 = 37.
        /// </summary>
        public static Int32 DecToBCD(Int32 val)
        {
            Int32 v = val;
            return Int32.Parse(v.ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
        }
        
        /// <summary>
        /// Reads count bytes from index, with the last byte as the most significant digits:
        /// {0x34,0x12} gives "1234", which becomes 1234. A nibble that is not a digit makes
        /// TryParse fail, and the result is 0.
        /// </summary>
        public static UInt64 INTFromBCD(byte[] buffer, int index, int count)
        {
            List<byte> lx = new List<byte>();
            
            for (int i = index; i < count + index; i++)
            {
                byte elem = buffer[i];
                byte high = (byte)(elem >> 4);
                byte low = (byte)((elem) & 0xF);
                lx.Insert(0, (byte)(low + '0'));
                lx.Insert(0, (byte)(high + '0'));
            }
            String str = ToString(lx.ToArray());
            UInt64 val = 0;
            return UInt64.TryParse(str, out val) == true ? val : 0;
        }

        /// <summary>
        /// Little-endian: 0x01020304 with count 4 gives {0x04,0x03,0x02,0x01}.
        /// </summary>
        public static byte[] IntToArray(Int32 val, int count)
        {
            int arrayInd = 0;
            byte[] buf = new byte[count];
            
            for (int i = 0; i < count; ++i)
            {
                buf[arrayInd] = (byte)(val >> i * 8);
                arrayInd++;
            }
            return buf;         
        }
        
        /// <summary>
        /// Little-endian: {0x04,0x03} gives 0x0304 = 772.
        /// </summary>
        public static UInt64 BuffToINT32(byte[] buffer, int index, int count)
        {
            UInt64 res = 0;
            Int32 kof = 1;
            for(int i = index; i < count + index; ++i)
            {
                res += (uint)(buffer[i] * kof);
                kof = kof << 8;
            }
            return res;
        }

        /// <summary>
        /// Writes one byte, 0 or 1, per bit with the least significant bit first: 6 with len 4
        /// gives {0,1,1,0}.
        /// </summary>
        public unsafe static void IntToBin(System.UInt32 val, System.Byte* lpBuf, int len)
        {
            for (int i = 0; i < len; ++i)
            {
                *(lpBuf + i) = (Byte)((byte)val & 1);
                val = val >> 1;
            }
        }

        /// <summary>
        /// The inverse of IntToBin: byte k is weighted by 2^k. {0,1,1,0} gives 6 and {1,0,1} gives
        /// 5, where the odd last byte is added through lastByte. With len 1 the loop is skipped,
        /// and the result is buf[0].
        /// </summary>
        public unsafe static System.UInt32 BitsToINT32(byte* buf, int len)
        {
            // если меньше 2, то чтение не производится
            uint res = 0;
            uint tmpRes = 0;
            uint lastByte = 0;

            uint kof = 1;

            int index = 0;
            if (len >= 2)
            {
                int c = len - 1;
                for (; index < c; index += 2)
                {
                    res += *(buf + index) * kof;
                    kof = kof << 1;

                    tmpRes += *(buf + 1 + index) * kof;
                    kof = kof << 1;
                }
            }

            if (index < len)
                lastByte = *(buf + index) * kof;

            return tmpRes + res + lastByte;
        }

        /// <summary>
        /// Same weighting for a managed array: {1,0,1} gives 5. Bytes above 1 are added scaled by
        /// their position, not clipped.
        /// </summary>
        public static UInt32 BitsToINT32(byte[] buffer)
        {
            uint res = 0;

            uint kof = 1;
            for (int i = 0; i < buffer.Length; ++i)
            {
                res += (uint)(buffer[i] * kof);
                kof = kof << 1;
            }
            return res;
        }
    }

    /// <summary>
    /// Parses "DataID;Tariff;date". With fewer than three fields, sp[2] throws
    /// IndexOutOfRangeException. DateTime.Parse uses the current culture, and DT holds the boxed
    /// DateTime.
    /// </summary>
    public class ReadReq
    {
		public int DataID;
		public int Tariff;
		public ValueType DT;

        public ReadReq(String str)
        {
            String[] sp = str.Split(';');
            DataID = Int32.Parse(sp[0]);
            Tariff = Int32.Parse(sp[1]);
            DateTime dt = DateTime.Parse(sp[2]);
            DT = dt;
        }
    }
}
