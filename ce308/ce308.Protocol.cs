using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AdminTools;

namespace ce308
{
    /// <summary>
    /// Ошибка обмена со счётчиком: код ошибки хоста и её текст (из языкового модуля хоста или заданный)
    /// </summary>
    public class ProtocolException : Exception
    {
        public readonly int Code;

        /// <summary>
        /// The text is resolved when the exception is built, from the host language module.
        /// </summary>
        public ProtocolException(int code) : base(HostText(code)) { Code = code; }

        public ProtocolException(int code, string text) : base(text) { Code = code; }

        //текст ошибки хоста по коду (LANGUAGE/main.lng)
        public static string HostText(int code)
        {
            // A BSTR made from cConst.MAX_STRING is the output buffer the host writes into
            // (capacity passed as 255), freed in finally after the text is copied. A non-zero host
            // result gives the code as decimal text.
            IntPtr p = Marshal.StringToBSTR(cConst.MAX_STRING);
            try { return cSetting.GetCaptionDescription(cConst.LNG_MAIN, cSetting.MAIN_DLL, code, p, 255) == 0 ? Marshal.PtrToStringUni(p) : code.ToString(); }
            finally { Marshal.FreeBSTR(p); }
        }
    }

    /// <summary>
    /// Обмен со счётчиком: сессия, запросы IEC 61107 "NAME(args)" и DL/T 645 (по идентификатору "04.00.01.01").
    /// Протокол, выбранный пользователем (DeviceSetProtocol: имя модуля протокола в пути - IEC61107 или DLT645),
    /// задаёт кадры; обмен идёт через подключённый канал связи хоста (модуль типа 4).
    /// Ошибки обмена - исключение ProtocolException с кодом хоста (ERR_TIMEOUT, ERR_EXCHANGE, ERR_NOT_CONNECTED, ERR_CONNECT -
    /// неверный пароль); запись без доступа и чтение без сеанса - ERR_DEVICE с текстом cConst.SESSION_ERR_CAP, ответ ERR.. - ERR_DEVICE с ответом.
    /// </summary>
    public partial class Protocol
    {
        public List<string> valuesArr = new List<string>();                          //значения последнего ответа
        public Dictionary<string, string[]> groupValues = new Dictionary<string, string[]>(); //ответы группового чтения по имени параметра
        private string protocolPath = "";
        private string commPath = "";

        internal const string IEC61107 = "IEC61107";    //имена модулей протокола (тип 3)
        internal const string DLT645 = "DLT645";
        private const int ANSWER_TIMEOUT = 2000;        //мс, ожидание ответа счётчика
        private const int REPEAT = 3;                   //попыток при неверной контрольной сумме
        private const byte SOH = 1, STX = 2, ETX = 3, ACK = 6, NAK = 0x15;

        private bool isOpenSes = false;
        private string identification = "";             //ответ на идентификацию IEC: "/EKT5CE308v1.2"
        private string address = "";                    //адрес счётчика: номер из P0 (IEC) или адрес DL/T 645
        private byte[] dltAddress = new byte[6];
        private string password = "";

        //модуль протокола хоста с заданным кадром
        internal Protocol(string name)
        {
            protocolPath = name;
        }

        //имя протокола из пути "...\PROTOCOL\IEC61107.dll"
        private string Name
        {
            get
            {
                // Takes what follows the last '\' or '/' and cuts at the first dot:
                // "C:\A\PROTOCOL\IEC61107.dll" → "IEC61107". A path without separators is used
                // whole.
                string n = protocolPath.Substring(Math.Max(protocolPath.LastIndexOf('\\'), protocolPath.LastIndexOf('/')) + 1);
                return n.IndexOf('.') >= 0 ? n.Substring(0, n.IndexOf('.')) : n;
            }
        }

        internal bool IsDLT { get { return Name == DLT645; } }

        /// <summary>Модель счётчика из идентификации ("CE308"); для DL/T 645 - имя протокола</summary>
        internal string Model
        {
            get
            {
                if (IsDLT) return "DL/T 645";
                int v = identification.LastIndexOf('v');
                // Characters from index 5 up to the last 'v': "/EKT5CE308v1.2" → "CE308"; with no
                // 'v' past index 5, the rest of the line.
                return identification.Length < 5 ? "" : identification.Substring(5, (v > 5 ? v : identification.Length) - 5);
            }
        }

        /// <summary>Версия счётчика из идентификации ("1.2")</summary>
        internal string Version
        {
            get
            {
                int v = identification.LastIndexOf('v');
                // Text after the last 'v': "1.2"; empty when there is no 'v' or it comes before
                // index 5.
                return IsDLT || v < 5 ? "" : identification.Substring(v + 1);
            }
        }

        public unsafe int Load(char* pFileName)
        {
            string path = pFileName == null ? "" : new string(pFileName);
            string old = protocolPath;
            protocolPath = path;
            // Only the two protocol names are accepted. On rejection the previous path stays, so a
            // loaded protocol remains usable. Acceptance marks the session closed without sending
            // B0.
            if (Name != IEC61107 && Name != DLT645)
            {
                protocolPath = old;
                return cSetting.ERR_DLL_NOT_FOUND;
            }
            isOpenSes = false;
            return 0;
        }

        public unsafe int SetCommDll(char* pFileName)
        {
            commPath = pFileName == null ? "" : new string(pFileName);
            return 0;
        }

        public int OpenSesWhithIdentif(SESSION Session)
        {
            return OpenSesWhithIdentif(Session, true);
        }

        /// <summary>
        /// Открыть сессию: идентификация по идентификатору (иначе адресу) сессии, выбор режима программирования,
        /// пароль UserPass сессии (IEC); DL/T 645 - чтение адреса счётчика
        /// </summary>
        public int OpenSesWhithIdentif(SESSION Session, bool isIdentif)
        {
            isOpenSes = false;
            if (Name != IEC61107 && Name != DLT645)
                throw new ProtocolException(cSetting.ERR_DLL_NOT_LOADED);
            password = (Session.UserPass == IntPtr.Zero ? "" : Marshal.PtrToStringUni(Session.UserPass) ?? "").Trim();
            string addr = Session.Identifier == IntPtr.Zero ? "" : (Marshal.PtrToStringUni(Session.Identifier) ?? "").Trim();
            // The identifier string takes priority; the numeric address is used only when the
            // identifier is empty and the address is non-zero.
            if (addr.Length == 0 && Session.dAddress != 0)
                addr = Session.dAddress.ToString();
            if (IsDLT)
            {
                DltOpen(addr);
                isOpenSes = true;
                return 0;
            }

            // With an empty address the request is "/?!\r\n".
            List<byte> a = IecRequest(Encoding.ASCII.GetBytes("/?" + addr + "!\r\n"));
            identification = Encoding.ASCII.GetString(a.ToArray()).Trim();
            if (identification.Length < 5 || identification[0] != '/')
                throw new ProtocolException(cSetting.ERR_EXCHANGE);
            //ACK 0 Z 1: скорость Z из идентификации, режим программирования; ответ P0 (номер счётчика)
            a = IecRequest(Encoding.ASCII.GetBytes((char)ACK + "0" + identification[4] + "1\r\n"));
            // Receive never returns an empty list, so a[0] exists.
            if (a[0] != SOH)
                throw new ProtocolException(cSetting.ERR_EXCHANGE);
            List<KeyValuePair<string, string[]>> p0 = IecValues(a);
            address = p0.Count > 0 && p0[0].Value.Length > 0 ? p0[0].Value[0] : "";
            // Set before the password step so that CloseSes sends B0 when the password is refused.
            isOpenSes = true;
            //неверный пароль: сеанс не установлен (не SESSION_ERR_CAP - по этому тексту мастер заданий подключается снова)
            if (password.Length > 0 && IecRequest(IecBlock("P1", "(" + password + ")"))[0] != ACK)
            {
                CloseSes();
                throw new ProtocolException(cSetting.ERR_CONNECT);
            }
            return 0;
        }

        /// <summary>Закрыть сессию (IEC: B0); результат - код ошибки хоста</summary>
        public int CloseSes()
        {
            // The flag is cleared first, so the session counts as closed even when B0 fails; that
            // failure is returned as a code, not thrown.
            bool wasOpen = isOpenSes;
            isOpenSes = false;
            if (!wasOpen || IsDLT)
                return 0;
            try { Send(IecBlock("B0", null)); }
            catch (ProtocolException e) { return e.Code; }
            return 0;
        }

        /// <summary>Чтение одного параметра: IEC "NAME(args)" или DL/T 645 "04.00.01.01"; значения - в valuesArr</summary>
        public int Read(string param)
        {
            CheckSes();
            valuesArr.Clear();
            if (IsDLT)
            {
                // DL/T 645 values arrive low byte first and are shown high byte first.
                valuesArr.Add(Hex(DltRead(Di(param)), true));
                return 0;
            }
            foreach (KeyValuePair<string, string[]> item in IecRead(param))
            {
                foreach (string v in item.Value)
                    if (v.StartsWith("ERR") && v != "ERR22")
                        throw new ProtocolException(cSetting.ERR_DEVICE, ProtocolException.HostText(cSetting.ERR_DEVICE) + ": " + item.Key + "(" + v + ")");
                valuesArr.AddRange(item.Value);
            }
            return 0;
        }

        /// <summary>Запись: IEC "NAME(v)" или DL/T 645 "04.00.01.02(hhmmss)" (значение hex, старший байт первым)</summary>
        public int Write(string param)
        {
            CheckSes();
            if (IsDLT)
            {
                byte[] di = Di(param);
                int p = param.IndexOf('(');
                byte[] value = FromHex(p < 0 ? "" : param.Substring(p + 1).TrimEnd(')'));
                // The password is padded to 8 hex digits and the last 8 are used: "1234" → 00 00
                // 12 34 → frame bytes 00 34 12 00. Bytes 8..11 stay zero.
                string pass = password.PadLeft(8, '0');
                byte[] data = new byte[12 + value.Length];
                data[0] = di[3]; data[1] = di[2]; data[2] = di[1]; data[3] = di[0];
                byte[] pa = FromHex(pass.Substring(pass.Length - 8));   //PA P2 P1 P0 -> в кадре PA P0 P1 P2
                data[4] = pa[0]; data[5] = pa[3]; data[6] = pa[2]; data[7] = pa[1];
                // The value is written low byte first: "123456" → 56 34 12.
                for (int i = 0; i < value.Length; i++)
                    data[12 + i] = value[value.Length - 1 - i];
                DltRequest(0x14, data, dltAddress);
                return 0;
            }
            // ACK is success and NAK means no write access; any other reply is reported as the
            // device's answer.
            List<byte> a = IecRequest(IecBlock("W1", param));
            if (a[0] == ACK)
                return 0;
            if (a[0] == NAK)
                throw new ProtocolException(cSetting.ERR_DEVICE, cConst.SESSION_ERR_CAP);
            List<KeyValuePair<string, string[]>> items = IecValues(a);
            string answer = items.Count > 0 ? items[0].Key + "(" + string.Join(")(", items[0].Value) + ")" : Encoding.ASCII.GetString(a.ToArray());
            throw new ProtocolException(cSetting.ERR_DEVICE, ProtocolException.HostText(cSetting.ERR_DEVICE) + ": " + answer);
        }

        /// <summary>
        /// Групповое чтение "N1(a),N2(b)..." (сессия открывается, если не открыта): значения по именам - в groupValues,
        /// все по порядку - в valuesArr; ответы ERR.. остаются значениями (их разбирает вызывающий)
        /// </summary>
        public int ReadGroup(SESSION Session, string param)
        {
            // Opens with identification only if needed; an already open session is reused.
            if (!isOpenSes)
                OpenSesWhithIdentif(Session);
            groupValues.Clear();
            valuesArr.Clear();
            if (IsDLT)
            {
                // For DL/T 645 the list holds identifiers separated by comma, semicolon or space.
                foreach (string di in param.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries))
                    groupValues[di] = new[] { Hex(DltRead(Di(di)), true) };
            }
            else
            {
                foreach (KeyValuePair<string, string[]> item in IecRead(param))
                    groupValues[item.Key] = groupValues.TryGetValue(item.Key, out string[] old) ? old.Concat(item.Value).ToArray() : item.Value;
            }
            foreach (string[] v in groupValues.Values)
                valuesArr.AddRange(v);
            return 0;
        }

        /// <summary>Чтение части списка "NAME(start,len)" с ответами ERR..: как ReadGroup</summary>
        public int ReadFastWithERR(SESSION Session, string param)
        {
            return ReadGroup(Session, param);
        }

        public bool IsDLMS()
        {
            return false;
        }

        //групповое чтение - у IEC 61107
        public bool IsGroupRead()
        {
            return Name == IEC61107;
        }

        public bool IsPLC()
        {
            return false;
        }

        /// <summary>Адрес (номер) счётчика открытой сессии</summary>
        public string GetCEAddress()
        {
            return address;
        }

        /// <summary>Чтение DL/T 645 по идентификатору param (4 байта, DI3 первым) у счётчика сессии; isoterwise - старший байт первым</summary>
        public unsafe byte[] Read(char* pIdentifier, int index, byte* param, bool isoterwise)
        {
            CheckSes();
            // param must point to at least 4 bytes.
            byte[] v = DltRead(new[] { param[0], param[1], param[2], param[3] });
            if (isoterwise)
                Array.Reverse(v);
            return v;
        }

        private void CheckSes()
        {
            if (!isOpenSes)
                throw new ProtocolException(cSetting.ERR_DEVICE, cConst.SESSION_ERR_CAP);
        }

        #region Канал связи
        //подключённый канал связи хоста
        private cSetting.ICommChannel Channel()
        {
            // Looked up on every call, so a channel dropped between calls gives ERR_NOT_CONNECTED.
            cSetting.ICommChannel channel = cSetting.ConnectedChannel();
            if (channel == null)
                throw new ProtocolException(cSetting.ERR_NOT_CONNECTED);
            return channel;
        }

        private void Send(byte[] data)
        {
            int r = Channel().Send(data, data.Length);
            if (r != 0)
                throw new ProtocolException(r);
        }

        //приём, пока ответ не полный; нет байтов за ANSWER_TIMEOUT - ERR_TIMEOUT
        private List<byte> Receive(Func<List<byte>, bool> complete)
        {
            cSetting.ICommChannel channel = Channel();
            List<byte> answer = new List<byte>();
            byte[] buffer = new byte[1024];
            // complete is checked before each read, so a reply finished by earlier reads ends the
            // loop. Each read waits up to ANSWER_TIMEOUT, and its error code is thrown.
            while (!complete(answer))
            {
                int count;
                int r = channel.Receive(buffer, buffer.Length, ANSWER_TIMEOUT, out count);
                if (r != 0)
                    throw new ProtocolException(r);
                for (int i = 0; i < count; i++)
                    answer.Add(buffer[i]);
            }
            return answer;
        }
        #endregion

        #region IEC 61107
        //SOH C [STX данные] ETX BCC; BCC - XOR байтов после SOH по ETX
        private static byte[] IecBlock(string cmd, string data)
        {
            // B0 without data → SOH 'B' '0' ETX BCC, with BCC = 0x42^0x30^0x03 = 0x71. Characters
            // are masked to 7 bits.
            string body = cmd + (data == null ? "" : (char)STX + data) + (char)ETX;
            byte[] b = new byte[body.Length + 2];
            b[0] = SOH;
            for (int i = 0; i < body.Length; i++)
            {
                b[i + 1] = (byte)(body[i] & 0x7F);
                // The last byte starts at zero and accumulates the XOR of every byte after SOH,
                // ETX included.
                b[b.Length - 1] ^= b[i + 1];
            }
            return b;
        }

        //ответ полный: ACK/NAK, строка идентификации до LF, блок SOH/STX до ETX и BCC
        private static bool IecComplete(List<byte> a)
        {
            if (a.Count == 0)
                return false;
            int first = a[0] & 0x7F;
            // Compared with the top bit cleared, as the whole reply is handled as 7-bit.
            if (first == '/')
                return (a[a.Count - 1] & 0x7F) == '\n';
            if (first == STX || first == SOH)
            {
                int etx = a.FindIndex(b => (b & 0x7F) == ETX);
                // One byte after ETX is required: the BCC.
                return etx >= 0 && a.Count > etx + 1;
            }
            // Any other first byte, such as ACK or NAK, is a complete one-byte reply.
            return true;
        }

        //запрос и ответ (7 бит); неверный BCC - NAK, счётчик повторяет ответ
        private List<byte> IecRequest(byte[] request)
        {
            Send(request);
            for (int i = 1; ; i++)
            {
                List<byte> a = Receive(IecComplete);
                for (int k = 0; k < a.Count; k++)
                    a[k] = (byte)(a[k] & 0x7F);
                // These replies carry no BCC and are returned unchecked.
                if (a[0] == ACK || a[0] == NAK || a[0] == '/')
                    return a;
                if (a[0] != STX && a[0] != SOH)
                    throw new ProtocolException(cSetting.ERR_EXCHANGE);
                byte bcc = 0;
                // The BCC covers everything between the first byte and the last one.
                for (int k = 1; k < a.Count - 1; k++)
                    bcc ^= a[k];
                if (bcc == a[a.Count - 1])
                    return a;
                // With REPEAT 3, up to three answers are checked, and a NAK is sent after each of
                // the first two failures.
                if (i >= REPEAT)
                    throw new ProtocolException(cSetting.ERR_EXCHANGE);
                Send(new[] { NAK });
            }
        }

        //чтение R1: ответ - блок STX со строками NAME(v)(v)
        private List<KeyValuePair<string, string[]>> IecRead(string param)
        {
            List<byte> a = IecRequest(IecBlock("R1", param));
            if (a[0] != STX)
                throw new ProtocolException(cSetting.ERR_EXCHANGE);
            return IecValues(a);
        }

        //строки блока "NAME(v1)(v2)" -> имя и значения
        private static List<KeyValuePair<string, string[]>> IecValues(List<byte> block)
        {
            int stx = block.IndexOf(STX), etx = block.IndexOf(ETX);
            // Without STX the text starts at index 0; Math.Max keeps the length non-negative when
            // ETX is missing or comes before STX.
            string text = Encoding.ASCII.GetString(block.ToArray(), stx + 1, Math.Max(etx - stx - 1, 0));
            List<KeyValuePair<string, string[]>> res = new List<KeyValuePair<string, string[]>>();
            foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int p = line.IndexOf('(');
                if (p < 0)
                    continue;
                List<string> values = new List<string>();
                // Reads consecutive "(…)" groups and stops at the first character that is not '('
                // or at a group without ')': "ET0PE(1.5)(2.0)" → 1.5, 2.0. "()" gives an empty
                // value.
                for (int c; p < line.Length && line[p] == '(' && (c = line.IndexOf(')', p)) > 0; p = c + 1)
                    values.Add(line.Substring(p + 1, c - p - 1));
                res.Add(new KeyValuePair<string, string[]>(line.Substring(0, line.IndexOf('(')), values.ToArray()));
            }
            return res;
        }
        #endregion

        #region DL/T 645
        //адрес счётчика: 12 цифр идентификатора или адреса сессии (пусто - любой, AA); ответ 93 - адрес счётчика
        private void DltOpen(string addr)
        {
            byte[] to = new byte[6];
            for (int i = 0; i < 6; i++)
                to[i] = 0xAA;
            if (addr.Length > 0)
            {
                // Padded to 12 digits, read as 6 byte pairs, then reversed so the frame gets the
                // low pair first: "123456789012" → 12 90 78 56 34 12. More than 12 digits or
                // non-numeric text gives ERR_NO_DEVICE.
                addr = addr.PadLeft(12, '0');
                if (addr.Length > 12 || !ulong.TryParse(addr, out ulong n))
                    throw new ProtocolException(cSetting.ERR_NO_DEVICE);
                to = FromHex(addr);
                Array.Reverse(to);
            }
            // The first 6 bytes of the reply data become the meter address used for later
            // requests.
            byte[] own = DltRequest(0x13, new byte[0], to);
            if (own.Length < 6)
                throw new ProtocolException(cSetting.ERR_EXCHANGE);
            Array.Copy(own, dltAddress, 6);
            address = Hex(dltAddress, true);
        }

        //идентификатор "04.00.01.01" или "04.00.01.01(...)" -> DI3..DI0
        private static byte[] Di(string param)
        {
            string[] s = (param.IndexOf('(') >= 0 ? param.Substring(0, param.IndexOf('(')) : param).Split('.');
            byte[] di = new byte[4];
            if (s.Length != 4)
                throw new ProtocolException(cSetting.ERR_DEVICE, ProtocolException.HostText(cSetting.ERR_DEVICE) + ": " + param);
            for (int i = 0; i < 4; i++)
                di[i] = byte.Parse(s[i], NumberStyles.HexNumber);
            return di;
        }

        //чтение 11: DI0..DI3 -> значение (младший байт первым)
        private byte[] DltRead(byte[] di)
        {
            // The identifier is sent DI0 first. The first four reply bytes are dropped, and a
            // shorter reply gives an empty value.
            byte[] d = DltRequest(0x11, new[] { di[3], di[2], di[1], di[0] }, dltAddress);
            byte[] v = new byte[Math.Max(d.Length - 4, 0)];
            Array.Copy(d, 4, v, 0, v.Length);
            return v;
        }

        //кадр 68 A0..A5 68 C L DATA+33 CS 16; ответ C|80 (ошибка C|C0: 04 - пароль); неверная сумма - запрос повторяется
        private byte[] DltRequest(byte c, byte[] data, byte[] to)
        {
            byte[] f = new byte[12 + data.Length];
            f[0] = f[7] = 0x68;
            Array.Copy(to, 0, f, 1, 6);
            f[8] = c;
            f[9] = (byte)data.Length;
            for (int i = 0; i < data.Length; i++)
                f[10 + i] = (byte)(data[i] + 0x33);
            for (int i = 0; i < f.Length - 2; i++)
                f[f.Length - 2] += f[i];
            f[f.Length - 1] = 0x16;
            for (int n = 1; ; n++)
            {
                // The whole request is resent when the reply frame fails its checks, up to REPEAT
                // times.
                Send(f);
                List<byte> a = Receive(DltComplete);
                // Bytes before the first 0x68 are skipped; DltComplete guarantees the start byte
                // and the full length.
                int s = a.IndexOf(0x68);
                int len = a[s + 9];
                byte cs = 0;
                for (int i = s; i < s + 10 + len; i++)
                    cs += a[i];
                if (a[s + 7] != 0x68 || a[s + 11 + len] != 0x16 || cs != a[s + 10 + len])
                {
                    if (n >= REPEAT)
                        throw new ProtocolException(cSetting.ERR_EXCHANGE);
                    continue;
                }
                byte[] d = new byte[len];
                for (int i = 0; i < len; i++)
                    d[i] = (byte)(a[s + 10 + i] - 0x33);
                // Bit 0x40 in the reply control marks an error reply. Error byte 0x04 maps to
                // SESSION_ERR_CAP, and others to "ERRxx".
                if ((a[s + 8] & 0x40) != 0)
                    throw new ProtocolException(cSetting.ERR_DEVICE, d.Length > 0 && d[0] == 0x04 ? cConst.SESSION_ERR_CAP
                        : ProtocolException.HostText(cSetting.ERR_DEVICE) + ": ERR" + (d.Length > 0 ? d[0] : 0).ToString("X2"));
                // A normal reply echoes the request control with 0x80 set: 0x11 → 0x91.
                if (a[s + 8] != (c | 0x80))
                    throw new ProtocolException(cSetting.ERR_EXCHANGE);
                return d;
            }
        }

        //кадр полный: [FE..] 68 ... L ... CS 16
        private static bool DltComplete(List<byte> a)
        {
            int s = a.IndexOf(0x68);
            // L at s+9 can be read only once s+10 bytes are in; the full frame is 12 bytes plus L.
            return s >= 0 && a.Count >= s + 10 && a.Count >= s + 12 + a[s + 9];
        }

        //байты -> hex; reverse - старший байт первым
        private static string Hex(byte[] b, bool reverse)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < b.Length; i++)
                sb.Append(b[reverse ? b.Length - 1 - i : i].ToString("X2"));
            return sb.ToString();
        }

        private static byte[] FromHex(string s)
        {
            s = s.Replace(" ", "");
            // Spaces are removed first, and an odd trailing character is ignored: "1A 2B" → 1A 2B.
            byte[] r = new byte[s.Length / 2];
            for (int i = 0; i < r.Length; i++)
                r[i] = byte.Parse(s.Substring(2 * i, 2), NumberStyles.HexNumber);
            return r;
        }
        #endregion
    }
}
