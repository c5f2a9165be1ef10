// Заглушка счётчика ce308 (Энергомера) - внешнего устройства, которого в репозитории нет.
// DL/T 645-2007: [FE...] 68 A0..A5 68 C L DATA CS 16; адрес - 6 байт BCD, младший первым (AA - любой байт);
// DATA передаются +0x33; CS - сумма байтов от первого 68 до CS по модулю 256.
// 11 чтение (DI0..DI3) -> 91 DI+данные; 14 запись (DI, пароль PA P0 P1 P2, оператор C0..C3, данные) -> 94;
// 13 чтение адреса -> 93; 15 запись адреса -> 95; 08 широковещательная установка времени (без ответа);
// ошибка -> C|0xC0 с байтом ошибки (01 прочее, 02 нет данных, 04 пароль). Кадр с плохой суммой - без ответа.
using System;
using System.Collections.Generic;
using System.Text;

namespace AdminTools.Stubs.Meter
{
    public class Dlt645
    {
        private readonly MeterState state;
        private readonly Link link;

        public Dlt645(MeterState state, Link link)
        {
            this.state = state;
            this.link = link;
        }

        public void Handle(int b)
        {
            while (b == 0xFE) b = link.Read(true);
            if (b != 0x68) return;
            List<byte> f = new List<byte> { 0x68 };
            for (int i = 0; i < 9; i++)
            {
                if ((b = link.Read(true)) < 0) return;
                f.Add((byte)b);
            }
            int len = f[9];
            for (int i = 0; i < len + 2; i++)
            {
                if ((b = link.Read(true)) < 0) return;
                f.Add((byte)b);
            }
            byte[] frame = f.ToArray();
            Console.WriteLine("DLT645 " + Hex(frame, 0, frame.Length, false));
            if (frame[7] != 0x68 || frame[frame.Length - 1] != 0x16 || Sum(frame, frame.Length - 2) != frame[frame.Length - 2])
            {
                Console.WriteLine("  bad frame or checksum - no answer");
                return;
            }
            byte c = frame[8];
            byte[] data = new byte[len];
            for (int i = 0; i < len; i++) data[i] = (byte)(frame[10 + i] - 0x33);
            byte[] own = Address();
            bool all99 = true, mine = true;
            for (int i = 0; i < 6; i++)
            {
                all99 &= frame[1 + i] == 0x99;
                mine &= frame[1 + i] == own[i] || frame[1 + i] == 0xAA;
            }
            if (c == 0x08 && (all99 || mine))
            {
                if (len >= 6) state.WriteClock("@dlt-datetime", Hex(data, 3, 3, true) + "00" + Hex(data, 0, 3, true));
                state.Save();
                Console.WriteLine("  time set, no answer");
                return;
            }
            if (!mine)
            {
                Console.WriteLine("  other address - no answer");
                return;
            }
            switch (c)
            {
                case 0x11: Read(data); break;
                case 0x14: Write(data); break;
                case 0x13: Answer(0x93, own); break;
                case 0x15:
                    if (len < 6) { Error(c, 0x01); break; }
                    state.Set("dlt645.address", Hex(data, 0, 6, true));
                    state.Save();
                    Answer(0x95, new byte[0]);
                    break;
                default: Error(c, 0x01); break;
            }
        }

        private void Read(byte[] data)
        {
            if (data.Length < 4) { Error(0x11, 0x01); return; }
            string key = Key(data);
            string v = state.Get(key);
            if (v == null) { Error(0x11, 0x02); return; }
            byte[] val = FromHex(state.Expand(v));
            if (val == null) { Error(0x11, 0x01); return; }
            byte[] ans = new byte[4 + val.Length];
            Array.Copy(data, ans, 4);
            for (int i = 0; i < val.Length; i++) ans[4 + i] = val[val.Length - 1 - i];   //младший байт первым
            Answer(0x91, ans);
        }

        private void Write(byte[] data)
        {
            if (data.Length < 12) { Error(0x14, 0x01); return; }
            string pass = state.Get("dlt645.password", "");
            if (pass.Length > 0 && pass.ToUpperInvariant() != Hex(data, 4, 1, false) + Hex(data, 5, 3, true))
            {
                Error(0x14, 0x04);
                return;
            }
            string key = Key(data);
            string value = Hex(data, 12, data.Length - 12, true);
            string old = state.Get(key);
            if (MeterState.IsClock(old))
            {
                if (!state.WriteClock(old, value)) { Error(0x14, 0x01); return; }
            }
            else state.Set(key, value);
            state.Save();
            Answer(0x94, new byte[0]);
        }

        // ключ состояния: DI.DI3.DI2.DI1.DI0, как "04.00.0B.01" в модуле
        private static string Key(byte[] data)
        {
            return string.Format("DI.{0:X2}.{1:X2}.{2:X2}.{3:X2}", data[3], data[2], data[1], data[0]);
        }

        // адрес dlt645.address (12 цифр) -> 6 байт BCD, младший первым
        private byte[] Address()
        {
            string a = state.Get("dlt645.address", state.Get("serial", "0")).PadLeft(12, '0');
            a = a.Substring(a.Length - 12);
            byte[] r = FromHex(a) ?? new byte[6];
            Array.Reverse(r);
            return r;
        }

        private void Answer(byte c, byte[] data)
        {
            int pre;
            if (!int.TryParse(state.Get("dlt645.preamble", "0"), out pre) || pre < 0) pre = 0;
            byte[] own = Address();
            byte[] f = new byte[pre + 12 + data.Length];
            int p = 0;
            for (; p < pre; p++) f[p] = 0xFE;
            f[p] = 0x68;
            Array.Copy(own, 0, f, p + 1, 6);
            f[p + 7] = 0x68;
            f[p + 8] = c;
            f[p + 9] = (byte)data.Length;
            for (int i = 0; i < data.Length; i++) f[p + 10 + i] = (byte)(data[i] + 0x33);
            byte[] body = new byte[10 + data.Length];
            Array.Copy(f, p, body, 0, body.Length);
            f[f.Length - 2] = Sum(body, body.Length);
            f[f.Length - 1] = 0x16;
            Console.WriteLine("  -> " + Hex(f, 0, f.Length, false));
            link.Send(f);
        }

        private void Error(byte c, byte err)
        {
            Answer((byte)(c | 0xC0), new[] { err });
        }

        private static byte Sum(byte[] b, int count)
        {
            int s = 0;
            for (int i = 0; i < count; i++) s += b[i];
            return (byte)s;
        }

        // hex count байтов с from; reverse - в обратном порядке (как число: старший байт первым)
        private static string Hex(byte[] b, int from, int count, bool reverse)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++) sb.Append(b[reverse ? from + count - 1 - i : from + i].ToString("X2"));
            return sb.ToString();
        }

        private static byte[] FromHex(string s)
        {
            s = s.Replace(" ", "").Replace(".", "");
            if (s.Length % 2 != 0) return null;
            byte[] r = new byte[s.Length / 2];
            for (int i = 0; i < r.Length; i++)
                if (!byte.TryParse(s.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber, null, out r[i])) return null;
            return r;
        }
    }
}
