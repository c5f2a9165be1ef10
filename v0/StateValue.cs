using System;
using System.Globalization;
using ZALTETRA;
using ZALTETRA.State;
using static ce308.Prot;

namespace v0
{
    // Значение состояния, прочитанное у счётчика, - в буфер запроса хоста (STATE_VALUE) по типу его просмотрщика (VType,
    // cMain.WriteStateValueToBuffer): 0 - целое Int64, 1 - дробное, 2 - дата DATETIME, 3 - строка, 4 - флажки (байт на флажок).
    internal static unsafe class StateValue
    {
        // открыть сессию, если её ещё не открыли (закрывает её StateGroup.GetStateValue по *IsOpenSes)
        public static void Open(SESSION Session, bool* IsOpenSes)
        {
            if (!*IsOpenSes)
            {
                dll.OpenSesWhithIdentif(Session, true);
                *IsOpenSes = true;
            }
        }

        public static STATE_VALUE* Get(IntPtr ptr)
        {
            return StateSection.GetValue(ptr);
        }

        // значения параметра счётчика NAME(args): ответы ERR.. - нет значений
        public static string[] Read(SESSION Session, string param)
        {
            dll.ReadFastWithERR(Session, param);
            string[] val;
            // The answer is cached under the name before '(', so "STAT_()" is looked up as "STAT_"
            // and "RELAY()" as "RELAY".
            string name = param.IndexOf('(') < 0 ? param : param.Substring(0, param.IndexOf('('));
            // A missing entry and an answer starting with ERR both give an empty array, so callers
            // must check Length before indexing.
            if (!dll.groupValues.TryGetValue(name, out val) || (val.Length > 0 && val[0].StartsWith("ERR")))
                return new string[0];
            return val;
        }

        // значения группы состояния: параметр n - значение n ответа NAME(args)
        public static void ReadByParameter(SESSION Session, string param, System.Collections.Generic.List<IntPtr> values, bool* IsOpenSes)
        {
            Open(Session, IsOpenSes);
            string[] val = Read(Session, param);
            foreach (IntPtr ptr in values)
            {
                STATE_VALUE* sv = Get(ptr);
                // Values whose ParameterID falls outside the answer, including negative ids, are
                // left untouched and not marked read.
                if (sv->ParameterID >= 0 && sv->ParameterID < val.Length)
                    Set(ptr, val[sv->ParameterID]);
            }
        }

        // текст ответа счётчика: число (для флажков - hex-маска, бит i - флажок i), дата "dd.mm.yy[,hh:mm[:ss]]", строка
        public static void Set(IntPtr ptr, string text)
        {
            STATE_VALUE* sv = StateSection.GetValue(ptr);
            // Null text or a missing buffer returns before IsRead is set, so the value stays
            // unread.
            if (text == null || sv->VBuffer == IntPtr.Zero)
                return;
            long l;
            switch (sv->VType)
            {
                case 0:
                    // Text that is not an integer is taken as a meter date and stored as
                    // yyyyMMddHHmmss digits. Text that is neither throws FormatException.
                    if (!long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
                        l = long.Parse(ToDate(text).ToString("yyyyMMddHHmmss"));
                    *(long*)sv->VBuffer = l;
                    break;
                case 1:
                    *(double*)sv->VBuffer = Tools.ToDouble(text);
                    break;
                case 2:
                    Tools.SetDateToBuffer((DATETIME*)sv->VBuffer, ToDate(text));
                    break;
                case 3:
                    // VSize counts bytes, two per UTF-16 char, and one char is kept for the
                    // terminator. For example, VSize 64 allows 31 chars.
                    int max = (int)sv->VSize / 2 - 1;
                    Tools.StrToWchar(max >= 0 && text.Length > max ? text.Substring(0, max) : text, sv->VBuffer);
                    break;
                case 4:
                    // Hex text "A" gives flag bytes 0,1,0,1 followed by zeros. Text that is not
                    // hex throws.
                    ulong mask = ulong.Parse(text, NumberStyles.HexNumber);
                    // Bytes past bit 63 are set to 0 explicitly, because a ulong shift in C# uses
                    // only the low six bits of the count and would repeat the mask.
                    for (int i = 0; i < sv->VSize; i++)
                        ((byte*)sv->VBuffer)[i] = (byte)(i < 64 ? (mask >> i) & 1 : 0);
                    break;
                default:
                    return;
            }
            // Reached only after one of the known VType cases has written the buffer.
            sv->IsRead = 1;
        }

        // дата счётчика: "dd.mm.yy", "dd.mm.yy,hh:mm", "dd.mm.yy,hh:mm:ss"
        public static DateTime ToDate(string text)
        {
            // Date and time may be separated by a comma or a space, and seconds are optional.
            // Two-digit years follow the invariant calendar's cutoff. Any other text throws
            // FormatException.
            return DateTime.ParseExact(text.Trim(), new[] { "dd.MM.yy", "dd.MM.yy,HH:mm", "dd.MM.yy,HH:mm:ss", "dd.MM.yy HH:mm", "dd.MM.yy HH:mm:ss" },
                CultureInfo.InvariantCulture, DateTimeStyles.None);
        }
    }
}
