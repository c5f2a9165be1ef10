/*
 * Reads a meter's serial number with an ASCII command protocol. GetSendData builds a read request
 * for the command selected by CntReq and appends a 7-bit checksum. IsAllResive treats either a
 * lone NAK or any bytes through ETX plus one checksum byte as a complete reply. ParseAnswer
 * validates that checksum and takes the text between the first brackets as the serial number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace ScanWRMNet
{
    internal class MekExchange : Exchange
    {
        private bool isLastCommand = true;
        private int commandIndex = 0;
        private static byte ACK = 6;
        private static byte NAK = 0x15;
        private static byte STX = 2;
        private static byte SON = 1;
        private static byte EOT = 4;
        private static byte ETX = 3;
        private static string readValue = "";

        protected override byte[] GetSendData()
        {
            string[] commands = new string[] {"SNUMB", "IDENT", "VINFO", "FWDAT"};
            // CntReq must be 0..3 to index commands; ReadSN resets it to 0 and raises it after
            // each Execute call.
            string request = string.Concat(new string[] { "/?!", "\u0001", "R1", "\u0002", commands[CntReq], "()", "\u0003" });
            List<byte> buffer = new List<byte>();
            byte[] bytes = Encoding.ASCII.GetBytes(request);
            int i = 0;
            if (i < bytes.Length)
            {
                do
                {
                    buffer.Add(bytes[i]);
                    i++;
                }
                while (i < bytes.Length);
            }
            byte item = CalculateBCC(buffer);
            buffer.Add(item);
            return buffer.ToArray();
        }

        /// <summary>
        /// Adds bytes modulo 256 but restarts from zero at each SOH byte, so only the bytes after
        /// it count, STX and ETX included. The top bit is then cleared.
        /// </summary>
        private static byte CalculateBCC(List<byte> buffer)
        {
            byte sum = 0;
            int index = 0;
            if (0 < buffer.Count)
            {
                do
                {
                    sum = (byte) (buffer[index] + sum);
                    sum = (byte) ((buffer[index] == SON) ? 0 : sum);
                    index++;
                }
                while (index < buffer.Count);
            }
            return (byte) (sum & 0x7f);
        }

        /// <summary>
        /// Sums from the start, or from after the latest STX, up to and including the first ETX.
        /// The result, masked to 7 bits, is compared with the byte after that ETX. If no ETX comes
        /// before the final byte, the result is false; a lone NAK reply is one such case.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool ValidationBCC(List<byte> buffer)
        {
            byte sum = 0;
            int index = 0;
            if (0 < (buffer.Count - 1))
            {
                do
                {
                    byte current = buffer[index];
                    sum = (byte) (current + sum);
                    if (current == ETX)
                    {
                        return (buffer[index + 1] == (byte) (sum & 0x7f));
                    }
                    sum = (byte) ((buffer[index] == STX) ? 0 : sum);
                    index++;
                }
                while (index < (buffer.Count - 1));
            }
            return false;
        }

        //ответ: NAK или STX ... ETX BCC
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool IsAllResive()
        {
            int etx = receiveBytes.IndexOf(ETX);
            return (receiveBytes.Count == 1 && receiveBytes[0] == NAK) || (etx >= 0 && etx + 1 < receiveBytes.Count);
        }

        //STX SNUMB(номер) CRLF ETX BCC: номер - заводской номер счётчика CE303
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ParseAnswer()
        {
            if (!ValidationBCC(receiveBytes))
            {
                return false;
            }
            readValue = Encoding.ASCII.GetString(receiveBytes.ToArray());
            int open = readValue.IndexOf('(');
            int close = readValue.IndexOf(')');
            // Only the first '(' and the first ')' in the reply are used.
            if (open < 0 || close < open || readValue.Substring(open + 1).StartsWith("ERR"))
            {
                return false;
            }
            this.SN = readValue.Substring(open + 1, close - open - 1);
            this.MeterType = "CE303";
            // An empty pair of brackets yields an empty SN and counts as failure.
            return this.SN != "";
        }
    }
}
