/*
 * Reads a meter's serial number over a framed binary protocol. GetSendData builds a fixed request
 * addressed with the module ID packed as six BCD bytes. IsAllResive waits until the shared receive
 * buffer holds a whole frame, as declared by its length byte. ParseAnswer checks frame layout,
 * checksum and echoed address before unpacking the number. The helpers convert between ASCII hex
 * digit strings and packed BCD in either byte order, and compute the additive checksum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace ScanWRMNet
{
    internal class InheExchange : Exchange
    {
        private static byte CCSend = 0x11;
        private static byte startCharacter = 0x68;
        private static byte adrresLength = 12;
        private static byte terminator = 0x16;
        private static byte sendAdd = 0x33;
        private static byte CCWithoutNext = 0x91;

        protected override byte[] GetSendData()
        {
            List<byte> list;
            // Fixed four-byte data field, sent as it stands after the length byte 4.
            byte[] buffer = new byte[] { 0x35, 0x37, 0x33, 0x37 };
            (list = new List<byte>(0x10)).Add(startCharacter);
            byte[] collection = ToBCD(this.address, 6);
            int i = 0;
            if (i < collection.Length)
            {
                do
                {
                    list.Add(collection[i]);
                    i++;
                }
                while (i < collection.Length);
            }
            list.Add(startCharacter);
            list.Add(CCSend);
            list.Add(4);
            int j = 0;
            if (j < buffer.Length)
            {
                do
                {
                    list.Add(buffer[j]);
                    j++;
                }
                while (j < buffer.Length);
            }
            // At this point the list holds 14 bytes (start, six address bytes, start, control,
            // length, four data bytes), so the checksum covers all of them; the terminator follows
            // it.
            list.Add(CalcBCC(list.ToArray(), (byte) list.Count));
            list.Add(terminator);
            return list.ToArray();
        }

        /// <summary>
        /// Packs each pair of ASCII hex digits into one byte, first digit in the high nibble. With
        /// isotherwise, each new byte is inserted at the front, reversing byte order: "1234" gives
        /// 12 34 normally and 34 12 reversed.
        /// </summary>
        private static byte[] ToBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
        {
            List<byte> list = new List<byte>();
            int position = 0;
            int count = length;
            if (0 < count)
            {
                int odd = count % 2;
                do
                {
                    int index;
                    if (odd != 0)
                    {
                        index = position - 1;
                    }
                    else
                    {
                        index = position;
                    }
                    byte high = ToByte(buffer[index]);
                    byte low = ToByte(buffer[index + 1]);
                    int highPart;
                    if (index >= 0)
                    {
                        highPart = (high & 15) << 4;
                    }
                    else
                    {
                        highPart = 0;
                    }
                    byte value = (byte) ((low & 15) + ((byte) highPart));
                    if (isotherwise)
                    {
                        list.Insert(0, value);
                    }
                    else
                    {
                        list.Add(value);
                    }
                    position += 2;
                }
                while (position < count);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Left-pads with '0' to reslength*2 digits and packs them reversed: "1234" with reslength
        /// 6 becomes "000000001234" and then 34 12 00 00 00 00. Longer strings are not trimmed, so
        /// they yield more than reslength bytes.
        /// </summary>
        private static byte[] ToBCD(string str, byte reslength)
        {
            int length = reslength * 2;
            if (str.Length < length)
            {
                str = new string('0', length - str.Length) + str;
            }
            byte[] bytes = Encoding.ASCII.GetBytes(str);
            return ToBCD(bytes, (byte) bytes.Length, true);
        }

        /// <summary>
        /// Plain sum of the first length bytes, wrapping modulo 256. Because length is a byte, at
        /// most 255 bytes are summed.
        /// </summary>
        private static byte CalcBCC(byte[] buffer, byte length)
        {
            byte sum = 0;
            byte index = 0;
            if (0 < length)
            {
                do
                {
                    sum = (byte) (buffer[index] + sum);
                    index = (byte) (index + 1);
                }
                while (index < length);
            }
            return sum;
        }

        /// <summary>
        /// Maps one ASCII hex digit to its value: '0'..'9' give 0..9, and 'a'..'f' or 'A'..'F' give
        /// 10..15; for example 'B' (0x42) minus 0x37 gives 11. Each range test relies on byte
        /// wraparound, so a converted value 0..15 fails the later tests, and any other byte is
        /// returned unchanged.
        /// </summary>
        private static byte ToByte(byte b)
        {
            if ((byte) (b - 0x30) <= 9)
            {
                b = (byte) (b - 0x30);
            }
            if ((byte) (b - 0x61) <= 5)
            {
                b = (byte) (b - 0x57);
            }
            if ((byte) (b - 0x41) <= 5)
            {
                b = (byte) (b - 0x37);
            }
            return b;
        }

        /// <summary>
        /// Uses the same six-byte reversed packing as the request, so the result can be compared
        /// with the address echoed in a reply.
        /// </summary>
        private static byte[] ToAddress(string addresCE)
        {
            return ToBCD(addresCE, 6);
        }

        /// <summary>
        /// Returns the first length bytes in reverse order.
        /// </summary>
        private static byte[] Otherwise(byte[] buffer, byte length)
        {
            List<byte> list = new List<byte>();
            int index = 0;
            int count = length;
            if (index < count)
            {
                do
                {
                    list.Insert(0, buffer[index]);
                    index++;
                }
                while (index < count);
            }
            return list.ToArray();
        }

        /// <summary>
        /// A zero count gives an empty array; otherwise Array.Copy throws if the range runs past
        /// the buffer.
        /// </summary>
        private static byte[] GetRange(byte[] buffer, int index, int count)
        {
            if (count != 0)
            {
                byte[] destinationArray = new byte[count];
                Array.Copy(buffer, index, destinationArray, 0, count);
                return destinationArray;
            }
            return new byte[0];
        }

        /// <summary>
        /// Unpacks each byte into two characters, high nibble first, as '0' plus the nibble;
        /// nibbles above 9 give the ASCII characters after '9', not letters. With isotherwise the
        /// byte order is reversed, so bytes 34 12 become "1234".
        /// </summary>
        private static byte[] FromBCD(byte[] buffer, byte length, [MarshalAs(UnmanagedType.U1)] bool isotherwise)
        {
            List<byte> list = new List<byte>();
            int index = 0;
            int count = length;
            if (index < count)
            {
                do
                {
                    byte value = buffer[index];
                    byte low = (byte) (value & 15);
                    byte high = (byte) (value >> 4);
                    if (isotherwise)
                    {
                        list.Insert(0, (byte) (low + 0x30));
                        list.Insert(0, (byte) (high + 0x30));
                    }
                    else
                    {
                        list.Add((byte) (high + 0x30));
                        list.Add((byte) (low + 0x30));
                    }
                    index++;
                }
                while (index < count);
            }
            return list.ToArray();
        }

        //кадр 68 A0..A5 68 C L DATA CS 16 принят целиком
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsAllResive()
        {
            int start = receiveBytes.IndexOf(startCharacter);
            // A frame is ten header bytes (start, six address bytes, start, control, length), then
            // the data, the checksum and the terminator. It therefore needs 12 bytes plus the
            // length value read at start+9; with length 8, the frame ends 20 bytes after start.
            // Bytes before the first start character are ignored.
            return start >= 0 && receiveBytes.Count > start + 9 && receiveBytes.Count >= start + 12 + receiveBytes[start + 9];
        }

        //ответ 91 на чтение номера счётчика (DI 04000402) от модуля address: номер BCD, младший байт первым - счётчик CE208
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ParseAnswer()
        {
            byte[] received = receiveBytes.ToArray();
            // The indexing below assumes IsAllResive has already seen a complete frame.
            int start = receiveBytes.IndexOf(startCharacter);
            byte[] frame = GetRange(received, start, received.Length - start);
            byte length = frame[9];
            if (frame[7] != startCharacter || frame[8] != CCWithoutNext || length <= 4 || frame[10 + length + 1] != terminator
                || CalcBCC(frame, (byte) (10 + length)) != frame[10 + length]
                || !GetRange(frame, 1, 6).SequenceEqual(ToAddress(this.address)))
            {
                return false;
            }
            // Data starts at offset 14, past the header and four identifier bytes, so a length of
            // 8 leaves four serial bytes, that is, eight digits.
            byte[] data = GetRange(frame, 14, length - 4);
            for (int i = 0; i < data.Length; i++)
            {
                // The sendAdd offset is removed from each byte before BCD unpacking.
                data[i] = (byte) (data[i] - sendAdd);
            }
            this.SN = Encoding.ASCII.GetString(FromBCD(data, (byte) data.Length, true));
            this.MeterType = "CE208";
            return true;
        }
    }
}
