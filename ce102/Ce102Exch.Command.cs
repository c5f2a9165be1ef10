using System.Collections.Generic;

namespace ce102
{
    partial class Ce102Exch
    {
        // Кадр CE102: END, [OPT, AddrD, AddrS, PAL, CRC8] с заменой END/ESC, END; CRC8 - по OPT..PAL
        private static List<byte> CreateCommand(ushort AddrD, ushort AddrS, List<byte> pal)
        {
            List<byte> data = new List<byte>();
            data.Add(OPT);
            data.Add((byte)AddrD);
            data.Add((byte)(AddrD >> 8));
            data.Add((byte)AddrS);
            data.Add((byte)(AddrS >> 8));
            data.AddRange(pal);
            // CRC8 is taken before escaping, so it covers the raw OPT..PAL bytes; the END
            // delimiters are added after escaping and stay unescaped.
            data.Add(CalculateCRC8(data));
            Replacement(ref data);
            data.Insert(0, END);
            data.Add(END);
            return data;
        }
    }
}
