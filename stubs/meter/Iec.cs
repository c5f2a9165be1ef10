// Заглушка счётчика ce308 (Энергомера) - внешнего устройства, которого в репозитории нет.
// IEC 61107 (режим C по потоку байтов, 7-битный текст; бит чётности входящих байтов отбрасывается):
// /?адрес!CRLF -> идентификация; ACK 0 Z Y CRLF -> P0 (Y=1) или выдача данных (Y=0);
// SOH P1 STX (пароль) ETX BCC -> ACK/NAK; SOH R1 STX NAME(args)[,NAME(args)...] ETX BCC -> STX NAME(v)(v)CRLF... ETX BCC;
// SOH W1 STX NAME(v)[(v)...] ETX BCC -> ACK; SOH B0 ETX BCC -> конец сеанса; NAK -> повтор последнего ответа.
// /?! SOH R1 STX NAME() ETX BCC одним сообщением (BCC - сумма) -> STX NAME(v) CRLF ETX BCC; model CE208 - IEC без ответа.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace AdminTools.Stubs.Meter
{
    public class Iec
    {
        private const byte SOH = 1, STX = 2, ETX = 3, EOT = 4, ACK = 6, NAK = 0x15;
        private readonly MeterState state;
        private readonly Link link;
        private bool identified, session, authorized;
        private byte[] last = new byte[0];

        public Iec(MeterState state, Link link)
        {
            this.state = state;
            this.link = link;
        }

        public void Handle(int first)
        {
            switch (first & 0x7F)
            {
                case '/':
                    string line = ReadLine('!');
                    int next = line == null ? -1 : link.Read(true) & 0x7F;
                    if (next == SOH) Short(line);
                    else if (next >= 0)
                    {
                        if (next == '\r') ReadLine();
                        Identify(line + "!");
                    }
                    break;
                case ACK: OptionSelect(ReadLine()); break;
                case SOH: Command(); break;
                case NAK: Console.WriteLine("IEC NAK -> repeat"); link.Send(last); break;
                default: break;   //CR, LF и прочие байты между сообщениями
            }
        }

        // строка до LF (или до end, без него; без бита чётности), null - оборвалась
        private string ReadLine(char end = '\n')
        {
            StringBuilder sb = new StringBuilder();
            while (sb.Length < 256)
            {
                int b = link.Read(true);
                if (b < 0) return null;
                b &= 0x7F;
                if (b == end) return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return null;
        }

        // свой адрес /?адрес!; счётчик CE208 (model) отвечает только по DL/T 645
        private bool Mine(string addr)
        {
            string own = state.Get("address", "");
            if (state.Get("model", "").StartsWith("CE208"))
            {
                Console.WriteLine("IEC - model CE208 answers DL/T 645 only, no answer");
                return false;
            }
            if (addr.Length > 0 && addr != own && addr != state.Get("serial", "") && addr.TrimStart('0') != own.TrimStart('0'))
            {
                Console.WriteLine("IEC /?" + addr + "! - other address, no answer");
                return false;
            }
            return true;
        }

        private void Identify(string line)
        {
            if (line == null || !line.StartsWith("?") || !line.EndsWith("!")) return;
            string addr = line.Substring(1, line.Length - 2).Trim();
            if (!Mine(addr)) return;
            identified = true;
            session = authorized = false;
            string ident = "/" + state.Get("manufacturer", "EKT") + state.Get("baud", "5") + state.Get("model", "CE308")
                + "v" + state.Get("version", "1") + "\r\n";
            Console.WriteLine("IEC /?" + addr + "! -> " + ident.Trim());
            Send(Encoding.ASCII.GetBytes(ident));
        }

        private void OptionSelect(string line)
        {
            if (line == null || line.Length < 3 || !identified) return;
            // Only the mode character Y in line[2] is acted on; the baud character Z in line[1] is
            // never read, so the link keeps its speed, unlike IEC 61107 mode C, where both sides
            // switch to the baud rate given by Z after this acknowledgement.
            if (line[2] == '1')
            {
                session = true;
                authorized = false;
                Console.WriteLine("IEC option " + line + " -> programming mode");
                Send(Block(SOH, "P0", "(" + state.Get("serial", "") + ")"));
            }
            else if (line[2] == '0')
            {
                StringBuilder sb = new StringBuilder();
                foreach (string key in state.Keys)
                    if (IsIecName(key)) sb.Append(key).Append('(').Append(string.Join(")(", Values(key))).Append(")\r\n");
                sb.Append("!\r\n");
                Console.WriteLine("IEC option " + line + " -> data readout");
                Send(Block(STX, null, sb.ToString()));
                identified = false;
            }
        }

        private static bool IsIecName(string key)
        {
            if (key.Length == 0 || key[0] < 'A' || key[0] > 'Z' || key.StartsWith("DI.", StringComparison.Ordinal)) return false;
            return key.IndexOf('(') < 0;
        }

        // SOH C D [STX данные] ETX|EOT BCC
        private void Command()
        {
            StringBuilder msg = new StringBuilder();
            byte bcc = 0;
            int b;
            do
            {
                b = link.Read(true);
                if (b < 0) return;
                b &= 0x7F;
                bcc ^= (byte)b;
                msg.Append((char)b);
            } while (b != ETX && b != EOT && msg.Length < 4096);
            int got = link.Read(true);
            if (got < 0) return;
            string m = msg.ToString();
            if ((got & 0x7F) != bcc)
            {
                Console.WriteLine("IEC bad BCC in " + Program.Show(Encoding.ASCII.GetBytes(m)) + " -> NAK");
                link.Send(new[] { NAK });
                return;
            }
            string cmd = m.Length >= 2 ? m.Substring(0, 2) : m;
            int stx = m.IndexOf((char)STX);
            string data = stx < 0 ? "" : m.Substring(stx + 1, m.Length - stx - 2);
            Console.WriteLine("IEC " + cmd + " " + data);
            if (cmd[0] == 'B')
            {
                identified = session = authorized = false;   //конец сеанса, ответа нет
                return;
            }
            if (!session)
            {
                Console.WriteLine("  ignored: no session (send /?! and ACK 0 5 1 first)");
                return;
            }
            switch (cmd[0])
            {
                case 'P': Password(cmd, data); break;
                case 'R': Read(data); break;
                case 'W': Write(data); break;
                default: Send(new[] { NAK }); break;
            }
        }

        // чтение одним сообщением (сканер сети WM-RNet): /?адрес! SOH R1 STX NAME() ETX BCC -> STX NAME(v) CRLF ETX BCC;
        // BCC здесь - сумма байтов после SOH (STX в ответе) по ETX включительно, 7 бит
        private void Short(string line)
        {
            StringBuilder msg = new StringBuilder();
            int b;
            do
            {
                if ((b = link.Read(true)) < 0) return;
                msg.Append((char)(b &= 0x7F));
            } while (b != ETX && msg.Length < 4096);
            int got = link.Read(true);
            string m = msg.ToString();
            Console.WriteLine("IEC /" + line + "! " + Program.Show(Encoding.ASCII.GetBytes(m)));
            if (got < 0 || !line.StartsWith("?") || !Mine(line.Substring(1).Trim())) return;
            int stx = m.IndexOf((char)STX);
            if ((got & 0x7F) != Sum(m) || !m.StartsWith("R") || stx < 0)
            {
                Console.WriteLine("  bad BCC or not a read -> NAK");
                link.Send(new[] { NAK });
                return;
            }
            Read(m.Substring(stx + 1, m.Length - stx - 2), true);
        }

        private static byte Sum(string text)
        {
            int sum = 0;
            foreach (char c in text) sum += c;
            return (byte)(sum & 0x7F);
        }

        private void Password(string cmd, string data)
        {
            string pass = data.Trim().TrimStart('(').TrimEnd(')');
            authorized = cmd == "P1" && pass == state.Get("password", "");
            Console.WriteLine("  password " + (authorized ? "right -> ACK" : "wrong -> NAK"));
            Send(new[] { authorized ? ACK : NAK });
        }

        private void Read(string data, bool sum = false)
        {
            List<KeyValuePair<string, List<string>>> items = Parse(data);
            StringBuilder sb = new StringBuilder();
            if (items == null || items.Count == 0) sb.Append("(ERR12)\r\n");
            else
                foreach (KeyValuePair<string, List<string>> it in items)
                    sb.Append(it.Key).Append('(').Append(string.Join(")(", Lookup(it.Key, it.Value[0]))).Append(")\r\n");
            Console.WriteLine("  -> " + sb.ToString().Replace("\r\n", " "));
            Send(Block(STX, null, sb.ToString(), sum));
        }

        private void Write(string data)
        {
            if (!authorized)
            {
                Console.WriteLine("  no password -> NAK");
                Send(new[] { NAK });
                return;
            }
            List<KeyValuePair<string, List<string>>> items = Parse(data);
            if (items == null || items.Count == 0)
            {
                Send(Block(STX, null, "(ERR12)"));
                return;
            }
            foreach (KeyValuePair<string, List<string>> it in items)
            {
                string old = state.Get(it.Key);
                string first = old == null ? null : MeterState.SplitValues(old)[0];
                if (MeterState.IsClock(first))
                {
                    if (!state.WriteClock(first, it.Value[0]))
                    {
                        Console.WriteLine("  bad clock value -> ERR13");
                        Send(Block(STX, null, it.Key + "(ERR13)"));
                        return;
                    }
                }
                else state.Set(it.Key, MeterState.JoinValues(it.Value));
            }
            state.Save();
            Console.WriteLine("  stored -> ACK");
            Send(new[] { ACK });
        }

        // значения параметра: NAME(args) из состояния; ERR12 - нет такого параметра, ERR13 - нет данных для аргумента
        private List<string> Lookup(string name, string args)
        {
            string v = state.Get(name + "(" + args + ")");
            if (v != null) return Values(name + "(" + args + ")");
            v = state.Get(name);
            if (v == null) return new List<string> { state.HasName(name) ? "ERR13" : "ERR12" };
            List<string> all = Values(name);
            string[] p = args.Split(',');
            int start, len;
            if (args.Trim().Length == 0) return Chunk(all, 1, all.Count);
            if (p.Length == 2 && int.TryParse(p[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out start)
                && int.TryParse(p[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out len))
            {
                if (start < 1 || start > all.Count || len < 1) return new List<string> { "ERR13" };
                return Chunk(all, start, len);
            }
            return all;   //другой аргумент (номер канала, индекс) при ключе без аргумента - всё значение
        }

        // часть списка с номера start (с 1) длиной len, не больше iec.chunk значений; дальше - ERR22 (читать продолжение)
        private List<string> Chunk(List<string> all, int start, int len)
        {
            int chunk;
            if (!int.TryParse(state.Get("iec.chunk", "16"), out chunk) || chunk < 1) chunk = 16;
            int end = Math.Min(all.Count, start - 1 + len);
            int n = Math.Min(end - (start - 1), chunk);
            List<string> res = all.GetRange(start - 1, n);
            if (start - 1 + n < end) res.Add("ERR22");
            return res;
        }

        private List<string> Values(string key)
        {
            List<string> list = MeterState.SplitValues(state.Get(key));
            for (int i = 0; i < list.Count; i++) list[i] = state.Expand(list[i]);
            return list;
        }

        // NAME(a)(b),NAME2(c)... -> имена и значения в скобках (имя без скобок = NAME())
        private static List<KeyValuePair<string, List<string>>> Parse(string data)
        {
            List<KeyValuePair<string, List<string>>> res = new List<KeyValuePair<string, List<string>>>();
            int pos = 0;
            while (pos < data.Length)
            {
                while (pos < data.Length && " ,;\r\n\t".IndexOf(data[pos]) >= 0) pos++;
                if (pos >= data.Length) break;
                int start = pos;
                while (pos < data.Length && data[pos] != '(' && " ,;\r\n\t".IndexOf(data[pos]) < 0) pos++;
                string name = data.Substring(start, pos - start);
                if (name.Length == 0 || name.IndexOf(')') >= 0) return null;
                List<string> groups = new List<string>();
                while (pos < data.Length && data[pos] == '(')
                {
                    int close = data.IndexOf(')', pos);
                    if (close < 0) return null;
                    groups.Add(data.Substring(pos + 1, close - pos - 1));
                    pos = close + 1;
                }
                if (groups.Count == 0) groups.Add("");
                res.Add(new KeyValuePair<string, List<string>>(name, groups));
            }
            return res;
        }

        // блок: start (SOH/STX) [C D STX] текст ETX BCC; BCC - XOR байтов после start по ETX включительно
        private static byte[] Block(byte start, string cmd, string text, bool sum = false)
        {
            string body = (cmd != null ? cmd + (char)STX : "") + text + (char)ETX;
            byte[] b = new byte[body.Length + 2];
            b[0] = start;
            byte bcc = 0;
            for (int i = 0; i < body.Length; i++)
            {
                b[i + 1] = (byte)(body[i] & 0x7F);
                bcc ^= b[i + 1];
            }
            b[b.Length - 1] = sum ? Sum(body) : bcc;
            return b;
        }

        private void Send(byte[] data)
        {
            last = data;
            link.Send(data);
        }
    }
}
