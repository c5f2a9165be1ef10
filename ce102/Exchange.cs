/*
 * Builds command frames and hands them to the shared Comm_Dll.dll object. Exchange.Send asks the
 * virtual CreateSendBuffer for the bytes, copies them into unmanaged memory and passes pointer and
 * count to Comm.Send. Ce102Exch overrides CreateSendBuffer: CreatePAL packs password, a length
 * byte, the command word and data, and the result goes with both addresses to CreateCommand.
 * Static helpers escape and unescape the END and ESC byte values, compute a table-driven CRC8,
 * convert to and from hex text and copy between arrays and raw pointers.
 */
using System;
using System.Text;
using RenteNex;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ce102
{
    class Exchange
    {
        public Exchange()
        {

        }

        public unsafe void Send()
        {
            int I;
            List<byte> bytes = CreateSendBuffer();
            // Block sized exactly to the frame; it is allocated before the try, so the finally
            // frees only a block that exists.
            IntPtr sendBuffer = Marshal.AllocHGlobal(bytes.Count);
            {
                I = 0;
                if (0<bytes.Count)
                {
                    do
                    {
                        (*((byte*)(((long)sendBuffer.ToPointer())+I))) = bytes[I];
                        I += 1;
                    }
                    while(I< bytes.Count);
                    
                }
                // The finally frees the block whether Comm.Send returns or throws.
                try
                {
                    Comm_Dll.dll.Send((byte*)sendBuffer.ToPointer(), (uint)bytes.Count);
                }
                finally
                {
                    Marshal.FreeHGlobal(sendBuffer);
                }
            }
        }

        /// <summary>
        /// Base version gives an empty frame, so a plain Exchange sends a zero count.
        /// </summary>
        protected virtual List<byte> CreateSendBuffer()
        {
            return new List<byte>();
        }

        /// <summary>
        /// Hook for judging whether a reply is complete; the base accepts any input, even an empty
        /// list.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected virtual bool IsAllResive(List<byte> receiveBytes)
        {
            return true;
        }
    }

    partial class Ce102Exch: Exchange
    {
        /// <summary>
        /// Replacement turns each ESC into ESC repESC and each END into ESC repEND; AntiReplacement
        /// reverses both pairs.
        /// </summary>
        static byte END = 192;
        static byte ESC = 219;
        static byte repEND = 220;
        static byte repESC = 221;
        static byte OPT = 72;

        /// <summary>
        /// Request parameters set by Init and read by CreateSendBuffer when Send builds the frame.
        /// </summary>
        private ushort AddrD;
        private ushort AddrS;
        private uint Passw;
        private ushort cmd;
        private byte[] sendData;
        /// <summary>
        /// Created by Init or the parameterless constructor, so GetResiveData never sees null.
        /// </summary>
        private List<byte> resiveData;

        public Ce102Exch( ushort AddrD, ushort AddrS, uint Passw, ushort cmd)
        {
            // An empty payload means CreatePAL adds no data bytes.
            Init(AddrD, AddrS, Passw, cmd, new byte[]{ });
        }

        public Ce102Exch(ushort AddrD, ushort AddrS, uint Passw, ushort cmd, byte[] Data)
        {
            Init(AddrD, AddrS, Passw, cmd, Data);
        }

        /// <summary>
        /// Leaves addresses, password, command and sendData at their defaults; only the reply list
        /// is created.
        /// </summary>
        public Ce102Exch()
        {
            resiveData = new List<byte>();
        }

        public byte[] GetResiveData()
        {
            // Returns a copy, so callers cannot change the stored list through it.
            return resiveData.ToArray();
        }

        protected override List<byte> CreateSendBuffer()
        {
            return CreateCommand(AddrD, AddrS,CreatePAL(Passw, cmd, sendData));
        }

        /// <summary>
        /// Turns hex text back into bytes, two characters per byte: 51, 70 ('3', 'F') give 0x3F.
        /// Each step reads buffer[i + 1], so the input must have an even length.
        /// </summary>
        public static byte[] FromBCD(byte[] buffer)
        {
            int i;
            List<byte> data = new List<byte>();
            i = 0;
            if (0<buffer.Length)
            {
                do
                {
                    data.Add(FromBCDChar(buffer[i], buffer[i + 1]));
                    i += 2;
                }
                while(i< buffer.Length);
                
            }
            return data.ToArray();
        }

        /// <summary>
        /// Expands each byte into two ASCII hex digits, high nibble first: 0x3F gives 51 ('3') and
        /// 70 ('F'). Output is twice the input length.
        /// </summary>
        public static byte[] ToBCD(byte[] buffer)
        {
            int I;
            byte tmpB, tmpV;
            List<byte> data = new List<byte>();
            I = 0;
            if (0<buffer.Length)
            {
                do
                {
                    tmpV = (byte)((uint)buffer[I] >> 4);
                    int val;
                    // 0..9 plus 48 gives '0'..'9'; 10..15 plus 55 gives 'A'..'F' (10 + 55 = 65).
                    if (tmpV< 10)
                    {
                        val = (tmpV+48);
                    }
                    else
                    {
                        val = (tmpV+55);
                    }
                    data.Add((byte)val);
                    // Mask 15 keeps the low nibble, converted the same way.
                    tmpB = (byte)((uint)buffer[I]&15u);
                    if (tmpB< 10)
                    {
                        val = (tmpB+48);
                    }
                    else
                    {
                        val = (tmpB+55);
                    }
                    data.Add((byte)val);
                    I += 1;
                }
                while(I< buffer.Length);
                
            }
            return data.ToArray();
        }

        /// <summary>
        /// Copies len bytes from buf into a new array; buf must point to at least len readable
        /// bytes, and len 0 gives an empty array.
        /// </summary>
        public static unsafe byte[] GetArray(byte* buf, uint len)
        {
            uint I;
            byte[] data = new byte[(int)len];
            I = 0U;
            if (0U< len)
            {
                do
                {
                    data[ (int)I] = (*((byte*)(((long)I)+((long)buf))));
                    I += 1u;
                }
                while(I< len);
                
            }
            return data;
        }

        /// <summary>
        /// Writes buffer into buf, which must have room for buffer.Length bytes, then stores that
        /// length through len as a 32-bit value.
        /// </summary>
        public static unsafe void SetArray( byte[] buffer, byte* buf, uint* len)
        {
            int I = 0;
            if (0<buffer.Length)
            {
                do
                {
                    (*((byte*)(((long)I) + ((long)buf)))) = buffer[I];
                    I += 1;
                }
                while(I< buffer.Length);
                
            }
            (*((int*)len)) = buffer.Length;
        }

        /// <summary>
        /// Hex pairs each followed by a space: {0x3F, 0x01} gives "3F01", an insert at 2 gives "3F
        /// 01", one at 5 gives "3F 01 ", and I = 6 ends the loop, so the text ends with a space.
        /// </summary>
        public static string ToString(byte[] data)
        {
            string buffer = new ASCIIEncoding().GetString(ToBCD(data));
            int I = 0;
            if (0<buffer.Length)
            {
                do
                {
                    buffer = buffer.Insert(I + 2, " ");
                    I += 3;
                }
                while(I< buffer.Length);
                
            }
            return buffer;
        }

        /// <summary>
        /// Same formatting as the array overload, on a copy of the list.
        /// </summary>
        public static string ToString(List<byte> data)
        {
            string buffer = new ASCIIEncoding().GetString(ToBCD(data.ToArray()));
            int I = 0;
            if (0<buffer.Length)
            {
                do
                {
                    buffer = buffer.Insert(I + 2, " ");
                    I += 3;
                }
                while(I< buffer.Length);
                
            }
            return buffer;
        }

        private static byte ToBCDChar(byte b)
        {
            int val;
            if (b< 10)
            {
                val = (b+48);
            }
            else
            {
                val = (b+55);
            }
            return (byte)val;
        }

        /// <summary>
        /// Codes 65 and up count as 'A'..'F' (minus 55), others as '0'..'9' (minus 48), so input
        /// must be uppercase as ToBCD writes it. '3', 'F' give 3 and 15, and (3 &lt;&lt; 4) + 15 =
        /// 63 = 0x3F.
        /// </summary>
        private static byte FromBCDChar(byte b1, byte b2)
        {
            int val;
            if (b1 >= 65)
            {
                val = (b1-55);
            }
            else
            {
                val = (b1-48);
            }
            int val2;
            byte b = (byte)val;
            if (b2 >= 65)
            {
                val2 = (b2-55);
            }
            else
            {
                val2 = (b2-48);
            }
            return (byte)((byte)(b<<4)+ (byte)val2);
        }

        /// <summary>
        /// Shared by both parameterised constructors; makes the reply list only if absent and keeps
        /// the caller's Data array itself.
        /// </summary>
        private void Init(ushort AddrD, ushort AddrS, uint Passw, ushort cmd, byte[] Data)
        {
            if (resiveData==null)
            {
                resiveData = new List<byte>();
            }
            this.AddrD = AddrD;
            this.AddrS = AddrS;
            this.Passw = Passw;
            this.cmd = cmd;
            sendData = Data;
        }

        /// <summary>
        /// Password as four bytes, low byte first, then Data.Length + 208 as one byte (modulo 256),
        /// command high then low byte, then Data. Passw 0x12345678, cmd 0x0102 and two data bytes
        /// give 78 56 34 12 D2 01 02 and the data.
        /// </summary>
        private static List<byte> CreatePAL(uint Passw, ushort cmd, byte[] Data)
        {
            List<byte> data = new List<byte>();
            data.Add((byte)Passw);
            data.Add((byte)(Passw>>8));
            data.Add((byte)(Passw>>16));
            data.Add((byte)(Passw>>24));
            data.Add((byte)((byte)Data.Length+ 208));
            data.Add((byte)(cmd>> 8));
            data.Add((byte)cmd);
            data.AddRange(Data);
            return data;
        }

        /// <summary>
        /// Escapes in place: {0xC0, 0x05} becomes {0xDB, 0xDC, 0x05}. After an insert the index
        /// moves onto the added byte, which is neither ESC nor END, so it is stepped over, not
        /// escaped again.
        /// </summary>
        private static void Replacement(ref List<byte> Data)
        {
            int i = 0;
            if (0<Data.Count)
            {
                do
                {
                    if (Data[i]==ESC)
                    {
                        Data.Insert(i + 1, repESC);
                    }
                    else
                    {
                        if (Data[i]==END)
                        {
                            Data[i] = ESC;
                            Data.Insert(i + 1, repEND);
                        }
                    }
                    i += 1;
                }
                while(i< Data.Count);
                
            }
        }

        /// <summary>
        /// Undoes Replacement on the same list and returns it: {0xDB, 0xDC, 0x05} becomes {0xC0,
        /// 0x05}. An ESC before any other byte stays as is; the last byte has no successor, so it
        /// is never checked, and lists of under two bytes come back unchanged.
        /// </summary>
        private static List<byte> AntiReplacement(List<byte> Data)
        {
            int I = 0;
            if (0<Data.Count - 1)
            {
                do
                {
                    if (Data[I]==ESC)
                    {
                        int tmpI = I + 1;
                        if (Data[tmpI]==repESC)
                        {
                            Data[I] = ESC;
                            Data.RemoveAt(tmpI);
                        }
                        else
                        {
                            if (Data[tmpI]==repEND)
                            {
                                Data[I] = END;
                                Data.RemoveAt(tmpI);
                            }
                        }
                    }
                    I += 1;
                }
                while(I< Data.Count - 1);
                
            }
            return Data;
        }

        /// <summary>
        /// Starts at 0; each byte XORed with the running value indexes crc8tab for the next value.
        /// An empty list gives 0.
        /// </summary>
        private static byte CalculateCRC8(List<byte> list)
        {
            int I;
            byte crc8 = 0;
            I = 0;
            if (0<list.Count)
            {
                do
                {
                    crc8 = crc8tab[list[I] ^ crc8];
                    I += 1;
                }
                while(I< list.Count);
                
            }
            return crc8;
        }

        /// <summary>
        /// Indexed by a byte XOR a byte, so every index lies in 0..255.
        /// </summary>
        static byte[] crc8tab;

        /// <summary>
        /// Runs before Ce102Exch is first used, so crc8tab is filled before any CRC is computed.
        /// </summary>
        static Ce102Exch()
        {
            crc8tab = new byte[]{(byte)0,(byte)181,(byte)223,(byte)106,(byte)11,(byte)190,(byte)212,(byte)97,(byte)22,(byte)163,(byte)201,(byte)124,(byte)29,(byte)168,(byte)194,(byte)119,(byte)44,(byte)153,(byte)243,(byte)70,(byte)39,(byte)146,(byte)248,(byte)77,(byte)58,(byte)143,(byte)229,(byte)80,(byte)49,(byte)132,(byte)238,(byte)91,(byte)88,(byte)237,(byte)135,(byte)50,(byte)83,(byte)230,(byte)140,(byte)57,(byte)78,(byte)251,(byte)145,(byte)36,(byte)69,(byte)240,(byte)154,(byte)47,(byte)116,(byte)193,(byte)171,(byte)30,(byte)127,(byte)202,(byte)160,(byte)21,(byte)98,(byte)215,(byte)189,(byte)8,(byte)105,(byte)220,(byte)182,(byte)3,(byte)176,(byte)5,(byte)111,(byte)218,(byte)187,(byte)14,(byte)100,(byte)209,(byte)166,(byte)19,(byte)121,(byte)204,(byte)173,(byte)24,(byte)114,(byte)199,(byte)156,(byte)41,(byte)67,(byte)246,(byte)151,(byte)34,(byte)72,(byte)253,(byte)138,(byte)63,(byte)85,(byte)224,(byte)129,(byte)52,(byte)94,(byte)235,(byte)232,(byte)93,(byte)55,(byte)130,(byte)227,(byte)86,(byte)60,(byte)137,(byte)254,(byte)75,(byte)33,(byte)148,(byte)245,(byte)64,(byte)42,(byte)159,(byte)196,(byte)113,(byte)27,(byte)174,(byte)207,(byte)122,(byte)16,(byte)165,(byte)210,(byte)103,(byte)13,(byte)184,(byte)217,(byte)108,(byte)6,(byte)179,(byte)213,(byte)96,(byte)10,(byte)191,(byte)222,(byte)107,(byte)1,(byte)180,(byte)195,(byte)118,(byte)28,(byte)169,(byte)200,(byte)125,(byte)23,(byte)162,(byte)249,(byte)76,(byte)38,(byte)147,(byte)242,(byte)71,(byte)45,(byte)152,(byte)239,(byte)90,(byte)48,(byte)133,(byte)228,(byte)81,(byte)59,(byte)142,(byte)141,(byte)56,(byte)82,(byte)231,(byte)134,(byte)51,(byte)89,(byte)236,(byte)155,(byte)46,(byte)68,(byte)241,(byte)144,(byte)37,(byte)79,(byte)250,(byte)161,(byte)20,(byte)126,(byte)203,(byte)170,(byte)31,(byte)117,(byte)192,(byte)183,(byte)2,(byte)104,(byte)221,(byte)188,(byte)9,(byte)99,(byte)214,(byte)101,(byte)208,(byte)186,(byte)15,(byte)110,(byte)219,(byte)177,(byte)4,(byte)115,(byte)198,(byte)172,(byte)25,(byte)120,(byte)205,(byte)167,(byte)18,(byte)73,(byte)252,(byte)150,(byte)35,(byte)66,(byte)247,(byte)157,(byte)40,(byte)95,(byte)234,(byte)128,(byte)53,(byte)84,(byte)225,(byte)139,(byte)62,(byte)61,(byte)136,(byte)226,(byte)87,(byte)54,(byte)131,(byte)233,(byte)92,(byte)43,(byte)158,(byte)244,(byte)65,(byte)32,(byte)149,(byte)255,(byte)74,(byte)17,(byte)164,(byte)206,(byte)123,(byte)26,(byte)175,(byte)197,(byte)112,(byte)7,(byte)178,(byte)216,(byte)109,(byte)12,(byte)185,(byte)211,(byte)102};
        }
    }
}
