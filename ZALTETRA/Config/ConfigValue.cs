using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ZALTETRA.Config
{
    /// <summary>
    /// Значение запроса конфигурации (VALUE) в том виде, который задаёт тип редактора (cMain.WriteConfigValueToBuffer):
    /// VType 0 - long (да/нет, список, целое), 1 - double, 2 - DATETIME, 3 - строка (wchar), 4 - набор флажков
    /// (по элементу редактора: byte - EditorType 10, long - EditorType 11). State = 1 - значение прочитано / записано.
    /// Обмен: IEC 61107 "NAME(args)" и DL/T 645 через ce308.Prot.dll.
    /// </summary>
    unsafe static class ConfigValue
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static VALUE* Get(Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID, int ValueID)
        {
            return ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, ValueID);
        }

        //нет такого значения в запросе или оно уже прочитано
        public static bool IsDone(VALUE* v)
        {
            return v == null || v->State == 1;
        }

        public static void SetLong(VALUE* v, long x)
        {
            if (v == null) return;
            switch (v->VType)
            {
                case 1: *(double*)v->VBuffer = x; break;
                case 3: SetString(v, x.ToString()); return;
                case 4: SetFlags(v, x); return;
                default: *(long*)v->VBuffer = x; break;
            }
            v->State = 1;
        }

        public static void SetDouble(VALUE* v, double x)
        {
            if (v == null) return;
            switch (v->VType)
            {
                case 0: *(long*)v->VBuffer = (long)Math.Round(x); break;
                case 3: SetString(v, x.ToString(Inv)); return;
                default: *(double*)v->VBuffer = x; break;
            }
            v->State = 1;
        }

        public static void SetString(VALUE* v, String s)
        {
            if (v == null) return;
            int max = (int)(v->VSize / 2) - 1;
            if (s.Length > max) s = s.Substring(0, Math.Max(max, 0));
            Tools.StrToWchar(s, v->VBuffer);
            v->State = 1;
        }

        public static void SetDate(VALUE* v, DateTime dt)
        {
            if (v == null) return;
            Tools.SetDateToBuffer((DATETIME*)v->VBuffer, dt);
            ((DATETIME*)v->VBuffer)->MSec = 0;
            v->State = 1;
        }

        //флажки: элемент i = 1, если бит i установлен (значение элементов редактора - 1, нижняя граница - 0)
        public static void SetFlags(VALUE* v, long mask)
        {
            if (v == null) return;
            int size = FlagSize(v);
            for (int i = 0; i < v->VSize / size; i++)
            {
                long bit = (mask >> i) & 1;
                if (size == 1) ((byte*)v->VBuffer)[i] = (byte)bit; else ((long*)v->VBuffer)[i] = bit;
            }
            v->State = 1;
        }

        //значение строкой счётчика: строка, целое (десятичное, иначе шестнадцатеричное), дробное или дата
        public static void SetText(VALUE* v, String s)
        {
            if (v == null || s == null) return;
            long x;
            switch (v->VType)
            {
                case 1: SetDouble(v, Dbl(s)); break;
                case 2: SetDate(v, Date(s)); break;
                case 3: SetString(v, s); break;
                default:
                    if (long.TryParse(s.Trim(), NumberStyles.Integer, Inv, out x) || long.TryParse(s.Trim(), NumberStyles.HexNumber, Inv, out x))
                        SetLong(v, x);
                    break;
            }
        }

        public static String GetText(VALUE* v)
        {
            switch (v->VType)
            {
                case 1: return GetDouble(v).ToString(Inv);
                case 3: return GetString(v);
                default: return GetLong(v).ToString(Inv);
            }
        }

        public static long GetLong(VALUE* v)
        {
            switch (v->VType)
            {
                case 1: return (long)Math.Round(*(double*)v->VBuffer);
                case 3: return long.Parse(GetString(v).Trim(), Inv);
                case 4: return GetFlags(v);
                default: return *(long*)v->VBuffer;
            }
        }

        public static double GetDouble(VALUE* v)
        {
            switch (v->VType)
            {
                case 0: return *(long*)v->VBuffer;
                case 3: return Double.Parse(GetString(v).Trim().Replace(',', '.'), Inv);
                default: return *(double*)v->VBuffer;
            }
        }

        public static String GetString(VALUE* v)
        {
            return Marshal.PtrToStringUni(v->VBuffer) ?? "";
        }

        public static DateTime GetDate(VALUE* v)
        {
            return Tools.ToDateTime(*(DATETIME*)v->VBuffer);
        }

        public static long GetFlags(VALUE* v)
        {
            int size = FlagSize(v);
            long mask = 0;
            for (int i = 0; i < v->VSize / size; i++)
                if ((size == 1 ? ((byte*)v->VBuffer)[i] : ((long*)v->VBuffer)[i]) != 0)
                    mask |= 1L << i;
            return mask;
        }

        //размер элемента набора: byte у редактора значения с EditorType 10, иначе long (EditorType 11)
        static int FlagSize(VALUE* v)
        {
            int editor;
            EDITOR_DESC desc = new EDITOR_DESC();
            v1.Sections.ConfigSectionv1.Config_section.GetValueEditor(v->ConfigID, v->GroupID, v->ParameterID, v->ValueID, &editor);
            v1.Sections.ConfigSectionv1.Config_section.GetEditorDesc(v->ConfigID, editor, &desc);
            return desc.EditorType == 10 ? 1 : 8;
        }

        #region IEC 61107
        /// <summary>Значения ответа на "NAME(args)"; ошибка обмена или ответ ERRnn - null</summary>
        public static String[] Read(String request)
        {
            if (!ce308.Prot.dll.IsGroupRead())
                return null; //параметры "NAME()" - только у протокола IEC 61107 (элемент с группами DL/T 645 читает их без этих)
            try
            {
                if (ce308.Prot.dll.Read(request) != 0)
                    return null;
            }
            catch (ce308.ProtocolException e)
            {
                if (e.Code == ERR_DEVICE && e.Message.Contains("(ERR"))
                    return null; //ответ ERRnn: значения нет, остальные параметры читаются
                throw;
            }
            return Checked(ce308.Prot.dll.valuesArr.ToArray());
        }

        /// <summary>Все значения "NAME()": ответ, оборванный ERR22 (читать продолжение), дочитывается "NAME(start,len)"</summary>
        public static String[] ReadAll(String name)
        {
            List<String> values = new List<String>(Read(name + "()") ?? new String[0]);
            String[] more;
            while (values.Count > 0 && values[values.Count - 1] == "ERR22" && (more = Read(String.Format("{0}({1},255)", name, values.Count))) != null)
            {
                values.RemoveAt(values.Count - 1);
                values.AddRange(more);
            }
            return values.ToArray();
        }

        /// <summary>Значения параметра из ответа группового чтения (ReadGroup)</summary>
        public static String[] Group(String name)
        {
            String[] values;
            if (!ce308.Prot.dll.groupValues.TryGetValue(name, out values))
                return null;
            return Checked(values);
        }

        static String[] Checked(String[] values)
        {
            if (values == null || values.Length == 0 || values[0].StartsWith("ERR"))
                return null;
            return values;
        }

        /// <summary>Запись "NAME(v1)(v2)..."</summary>
        public static bool Write(String name, params String[] values)
        {
            if (!ce308.Prot.dll.IsGroupRead())
                return false; //только у протокола IEC 61107
            return ce308.Prot.dll.Write(name + "(" + String.Join(")(", values) + ")") == 0;
        }

        /// <summary>
        /// Запись одного значения из нескольких ("NAME(v0)(v1)..."): значения читаются, значение index заменяется
        /// (change получает прежнее, чтобы сохранить его формат), записываются все
        /// </summary>
        public static bool WriteAt(String name, int index, Func<String, String> change)
        {
            return WriteAt(name, new[] { index }, (k, old) => change(old));
        }

        /// <summary>То же для нескольких значений: значение index[k] заменяется на change(k, прежнее)</summary>
        public static bool WriteAt(String name, int[] index, Func<int, String, String> change)
        {
            String[] values = ReadAll(name);
            int n = values.Length;
            foreach (int i in index)
                if (i >= values.Length) Array.Resize(ref values, i + 1);
            for (int i = n; i < values.Length; i++) values[i] = "0";
            for (int k = 0; k < index.Length; k++) values[index[k]] = change(k, values[index[k]]);
            return Write(name, values);
        }

        #region Обработчики параметров "NAME(args)" (GetToReadParam, ReadValue, SetReadValue, WriteValue)
        /// <summary>Запрос "NAME()" или "NAME(paramIndex0)"; параметр уже прочитан - запросов нет</summary>
        public static List<String> ToRead(ConfigParametr sender, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            List<String> str_to_read = new List<String>();
            if (ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID, 0)->State == 1)
                return str_to_read; //параметр уже читали
            if (sender.paramIndex0 < 0)
                str_to_read.Add(String.Format("{0}()", sender.paramName));
            else
                str_to_read.Add(String.Format("{0}({1})", sender.paramName, sender.paramIndex0));
            return str_to_read;
        }

        /// <summary>ReadValue: значение index ответа на каждый запрос - в буфер параметра (формат счётчика)</summary>
        public static void ReadMeter(IEnumerable<String> requests, int index, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            foreach (String request in requests)
                SetMeter(Get(cValueList, ConfigID, GroupID, ParameterID, 0), At(Read(request), index));
        }

        /// <summary>SetReadValue: значение index параметра name из ответа группового чтения</summary>
        public static void GroupMeter(String name, int index, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            VALUE* v = Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (!IsDone(v))
                SetMeter(v, At(Group(name), index));
        }

        /// <summary>WriteValue: запись значения index "NAME(v0)(v1)..." в формате прежнего</summary>
        public static void WriteMeter(String name, int index, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            VALUE* v = Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && WriteAt(name, index, old => ToMeter(old, v)))
                v->State = 1;
        }

        /// <summary>ValueID значений параметра по порядку: все (dbl null), только с дробным редактором (true) или кроме них (false)</summary>
        public static int[] ValueIDs(Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID, bool? dbl = null)
        {
            List<int> ids = new List<int>();
            VALUE* v;
            for (int i = 0; (v = Get(cValueList, ConfigID, GroupID, ParameterID, i)) != null; i++)
                if (dbl == null || (v->VType == 1) == dbl) ids.Add(i);
            return ids.ToArray();
        }

        /// <summary>Значение first + k ответа - в значение ids[k] параметра, как его хочет редактор (SetMeter)</summary>
        public static void SetMeter(String[] values, int first, int[] ids, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            for (int k = 0; k < ids.Length; k++)
                SetMeter(Get(cValueList, ConfigID, GroupID, ParameterID, ids[k]), At(values, first + k));
        }

        /// <summary>WriteValue: значения ids параметра - в значения first, first + 1... "NAME(v0)(v1)..." в формате прежних</summary>
        public static void WriteMeter(String name, int first, int[] ids, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            int[] index = new int[ids.Length];
            for (int k = 0; k < ids.Length; k++) index[k] = first + k;
            if (ids.Length > 0 && WriteAt(name, index, (k, old) => ToMeter(old, Get(cValueList, ConfigID, GroupID, ParameterID, ids[k]))))
                foreach (int i in ids) Get(cValueList, ConfigID, GroupID, ParameterID, i)->State = 1;
        }

        /// <summary>ReadMeter, GroupMeter, WriteMeter для всех значений параметра: значения first, first + 1... ответа</summary>
        public static void ReadMeterValues(IEnumerable<String> requests, int first, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            foreach (String request in requests)
                SetMeter(Read(request), first, ValueIDs(cValueList, ConfigID, GroupID, ParameterID), cValueList, ConfigID, GroupID, ParameterID);
        }

        public static void GroupMeterValues(String name, int first, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            if (!IsDone(Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                SetMeter(Group(name), first, ValueIDs(cValueList, ConfigID, GroupID, ParameterID), cValueList, ConfigID, GroupID, ParameterID);
        }

        public static void WriteMeterValues(String name, int first, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            WriteMeter(name, first, ValueIDs(cValueList, ConfigID, GroupID, ParameterID), cValueList, ConfigID, GroupID, ParameterID);
        }

        //поле i (сдвиг field[i, 0], маска field[i, 1]) шестнадцатеричного слова
        public static long GetField(String hex, int[,] field, int i)
        {
            return (Hex(hex) >> field[i, 0]) & field[i, 1];
        }

        //слово x с полем i, заменённым на value
        public static long PutField(long x, int[,] field, int i, long value)
        {
            return (x & ~((long)field[i, 1] << field[i, 0])) | ((value & field[i, 1]) << field[i, 0]);
        }

        /// <summary>ReadValue / SetReadValue: поле параметра ParameterID слова "NAME()" (group - из ответа группового чтения)</summary>
        public static void ReadField(String name, bool group, int[,] field, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            VALUE* v = Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (IsDone(v))
                return;
            String[] values = group ? Group(name) : Read(name + "()");
            if (values != null && ParameterID < field.GetLength(0))
                SetLong(v, GetField(values[0], field, ParameterID));
        }

        /// <summary>WriteValue: слово "NAME()" читается, поле параметра ParameterID заменяется, слово записывается</summary>
        public static void WriteField(String name, int[,] field, Dictionary<string, IntPtr> cValueList, int ConfigID, int GroupID, int ParameterID)
        {
            VALUE* v = Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && ParameterID < field.GetLength(0) && WriteAt(name, 0, old => LikeHex(old, PutField(old == null ? 0 : Hex(old), field, ParameterID, GetLong(v)))))
                v->State = 1;
        }
        #endregion

        //число в формате прежнего значения: столько же знаков после точки
        public static String LikeDouble(String old, double x)
        {
            int dot = old == null ? -1 : old.IndexOf('.');
            return x.ToString("F" + (dot < 0 ? 0 : old.Length - dot - 1), Inv);
        }

        //шестнадцатеричное число не короче прежнего значения (не меньше двух цифр)
        public static String LikeHex(String old, long x)
        {
            return x.ToString("X" + Math.Max(old == null ? 2 : old.Trim().Length, 2));
        }

        /// <summary>
        /// Значение счётчика в буфер: целые и флажки - шестнадцатеричные, дробные - с точкой, даты - dd.MM.yy, строки - как есть
        /// </summary>
        public static void SetMeter(VALUE* v, String s)
        {
            if (v == null || s == null) return;
            if (v->VType == 0 || v->VType == 4) SetLong(v, Hex(s)); else SetText(v, s);
        }

        /// <summary>Значение из буфера строкой счётчика в формате прежнего значения old</summary>
        public static String ToMeter(String old, VALUE* v)
        {
            switch (v->VType)
            {
                case 1: return LikeDouble(old, GetDouble(v));
                case 2: return LikeDate(old, GetDate(v));
                case 3: return GetString(v);
                default: return LikeHex(old, GetLong(v));
            }
        }

        //дата в формате прежнего значения (dd.MM.yy, dd.MM, HH:mm...; нет прежнего - dd.MM.yy)
        public static String LikeDate(String old, DateTime x)
        {
            DateTime t;
            foreach (String f in DateFormats)
                if (old != null && DateTime.TryParseExact(old.Trim(), f, Inv, DateTimeStyles.None, out t))
                    return x.ToString(f, Inv);
            return x.ToString("dd.MM.yy", Inv);
        }

        //значение index ответа или null
        public static String At(String[] values, int index)
        {
            return values != null && index >= 0 && index < values.Length ? values[index] : null;
        }

        //имя параметра из запроса "NAME(args)"
        public static String NameOf(String request)
        {
            int i = request.IndexOf('(');
            return i < 0 ? request : request.Substring(0, i);
        }

        public static long Hex(String s)
        {
            return Convert.ToInt64(s.Trim(), 16);
        }

        public static double Dbl(String s)
        {
            return Double.Parse(s.Trim(), Inv);
        }

        public static String Dbl(double x, int decimals)
        {
            return x.ToString("F" + decimals, Inv);
        }

        //дата счётчика "dd.MM.yy" (или "dd.MM")
        public static DateTime Date(String s)
        {
            return DateTime.ParseExact(s.Trim(), DateFormats, Inv, DateTimeStyles.None);
        }

        static readonly String[] DateFormats = { "dd.MM.yy", "dd.MM.yyyy", "dd.MM", "HH:mm", "HH:mm:ss", "dd.MM.yy,HH:mm:ss", "dd.MM.yy,HH:mm" };
        #endregion

        #region DL/T 645
        /// <summary>Данные идентификатора DI (Command) старшим байтом первым; ошибка - null</summary>
        public static byte[] ReadDI(SESSION Session, byte* command)
        {
            byte[] b;
            try
            {
                b = ce308.Prot.dll.Read((char*)Session.Identifier, 0, command, true);
            }
            catch (ce308.ProtocolException e)
            {
                if (e.Code == ERR_DEVICE && e.Message.Contains(": ERR"))
                    return null; //ответ с ошибкой (нет такого идентификатора): значения нет
                throw;
            }
            return b == null || b.Length == 0 ? null : b;
        }

        //идентификатор DL/T 645 "DI3.DI2.DI1.DI0" байтами (как ConfigParametr.Command)
        public static byte[] DI(int di3, int di2, int di1, int di0)
        {
            return new byte[] { (byte)di3, (byte)di2, (byte)di1, (byte)di0 };
        }

        public static String ReadDIString(SESSION Session, byte[] di)
        {
            fixed (byte* p = di) return ReadDIString(Session, p);
        }

        public static bool WriteDIString(SESSION Session, byte[] di, String hex)
        {
            fixed (byte* p = di) return WriteDIString(Session, p, hex);
        }

        /// <summary>Поле (сдвиг, маска) слова состояния DI (двоичное, старший байт первым); нет данных - null</summary>
        public static long? ReadBits(SESSION Session, byte* command, int shift, long mask)
        {
            String hex = ReadDIString(Session, command);
            return hex == null || hex.Length == 0 ? (long?)null : (Convert.ToInt64(hex, 16) >> shift) & mask;
        }

        /// <summary>Запись поля слова состояния DI: слово читается, поле заменяется, слово записывается той же длины</summary>
        public static bool WriteBits(SESSION Session, byte* command, int shift, long mask, long value)
        {
            String hex = ReadDIString(Session, command) ?? "00";
            long x = (Convert.ToInt64(hex, 16) & ~(mask << shift)) | ((value & mask) << shift);
            return WriteDIString(Session, command, x.ToString("X" + hex.Length));
        }

        public static long? ReadBits(SESSION Session, byte[] di, int shift, long mask)
        {
            fixed (byte* p = di) return ReadBits(Session, p, shift, mask);
        }

        public static bool WriteBits(SESSION Session, byte[] di, int shift, long mask, long value)
        {
            fixed (byte* p = di) return WriteBits(Session, p, shift, mask, value);
        }

        //число BCD (цифры строки данных); нет данных - null
        public static long? BCD(String hex)
        {
            long x;
            return hex != null && long.TryParse(hex, NumberStyles.None, Inv, out x) ? x : (long?)null;
        }

        //число BCD из digits цифр (старшие лишние отбрасываются)
        public static String ToBCD(long x, int digits)
        {
            String s = Math.Abs(x).ToString("D" + digits, Inv);
            return s.Substring(s.Length - digits);
        }

        /// <summary>Данные как число BCD строкой ("0100" - DDhh)</summary>
        public static String ReadDIString(SESSION Session, byte* command)
        {
            byte[] b = ReadDI(Session, command);
            if (b == null) return null;
            String s = "";
            foreach (byte x in b) s += x.ToString("X2");
            return s;
        }

        /// <summary>Запись данных идентификатора DI (старшим байтом первым)</summary>
        public static bool WriteDI(SESSION Session, byte* command, byte[] data)
        {
            String hex = "";
            foreach (byte x in data) hex += x.ToString("X2");
            return ce308.Prot.dll.Write(String.Format("{0:X2}.{1:X2}.{2:X2}.{3:X2}({4})", command[0], command[1], command[2], command[3], hex)) == 0;
        }

        public static bool WriteDIString(SESSION Session, byte* command, String bcd)
        {
            byte[] b = new byte[bcd.Length / 2];
            for (int i = 0; i < b.Length; i++) b[i] = Convert.ToByte(bcd.Substring(i * 2, 2), 16);
            return WriteDI(Session, command, b);
        }
        #endregion
    }
}
