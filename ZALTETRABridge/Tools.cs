using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ZALTETRABridge
{
    internal class Tools
    {
        /// <summary>
        /// Формирует массив из SAFEARRAY и задает длину
        /// </summary>
        /// <param name="buffer">Данные</param>
        /// <param name="buf">Указатель на SAFEARRAY</param>
        /// <param name="len">Длина</param>
        public static unsafe void SetArray(byte[] buffer, byte* buf, uint* len)
        {
            // The caller must supply room for buffer.Length bytes at buf, because nothing here
            // checks its size.
            for (int i = 0; i < buffer.Length; i++)
            {
                buf[i] = buffer[i];
            }
            *len = (uint)buffer.Length;
        }

        /// <summary>
        /// Формирует массив из SAFEARRAY
        /// </summary>
        /// <param name="buf">Указатель на SAFEARRAY</param>
        /// <param name="len">Длина данных</param>
        public static unsafe byte[] GetArray(byte* buf, uint len)
        {
            // A len of 0 returns an empty array without reading buf.
            byte[] bufArray = new byte[len];
            for (uint i = 0; i < len; i++)
            {
                bufArray[i] = buf[i];
            }
            return bufArray;
        }

        /// <summary>
        /// Преобразует массив байт в строку
        /// </summary>
        /// <param name="b">Массив для преобразования</param>
        /// <param name="length">Длина данных для преобразования</param>
        public static string ToString(byte[] b, uint length)
        {
            // Bytes above 0x7F decode as '?' under ASCII.
            string s = System.Text.ASCIIEncoding.ASCII.GetString(b, 0, (int)length);
            return s;
        }

        /// <summary>
        /// Преобразует массив байт в строку
        /// </summary>
        /// <param name="b">Маcсив для преобразования</param>
        public static string ToString(byte[] b)
        {
            uint length = (uint)b.Length;
            string s = System.Text.ASCIIEncoding.ASCII.GetString(b, 0, (int)length);
            return s;
        }

        /// <summary>
        /// Преобразует строку Unicode по указателю в строку
        /// </summary>
        /// <param name="wstr">Указатель на строку</param>
        public static unsafe string GetString(char* wstr)
        {
            System.IntPtr intp = new System.IntPtr(wstr);
            // Reading stops at the first null character, and a null pointer yields null.
            string s = Marshal.PtrToStringUni(intp);
            return s;
        }

        /// <summary>
        /// Преобразует массив байт в строку BCD
        /// </summary>
        /// <param name="buffer">Маcсив для преобразования</param>
        /// <param name="length">Длина данных для преобразования</param>
        /// <param name="isotherwise">Направление записи старшего и младшего байта</param>
        public static byte[] FromBCD(byte[] buffer, byte length, bool isotherwise)
        {
            List<byte> result = new List<byte>();

            byte high, low, tmp;

            // Each byte becomes two ASCII digits, high nibble first; length must not exceed
            // buffer.Length. Example: {0x12, 0x34} gives "1234", or "3412" with isotherwise.
            for (int i = 0; i < length; i++)
            {
                tmp = (byte)(buffer[i] & 15);

                low = (byte)(tmp + (byte)'0');
                high = (byte)((buffer[i] >> 4) + (byte)'0');
                if (isotherwise)
                {
                    // Inserting low and then high at the front keeps each digit pair in order but
                    // reverses the byte order.
                    result.Insert(0, low);
                    result.Insert(0, high);
                }
                else
                {
                    result.Add(high);
                    result.Add(low);
                }
            }

            return result.ToArray();
        }
    }
}
