// Заглушка счётчика ce308 (Энергомера) - внешнего устройства, которого в репозитории нет.
// Состояние счётчика: текстовый файл строк "ключ=значение" (# - комментарий). Записанное сохраняется
// в тот же файл (строка меняется на месте, новый ключ дописывается в конец). Ключи - в PROTOCOL.md.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace AdminTools.Stubs.Meter
{
    public class MeterState
    {
        private readonly string path;
        private readonly List<string> lines = new List<string>();
        private readonly Dictionary<string, int> index = new Dictionary<string, int>(StringComparer.Ordinal);
        private DateTime loaded;

        public MeterState(string path)
        {
            this.path = path;
            Refresh();
        }

        // перечитать файл, если его правили (вызывается перед каждым клиентом)
        public void Refresh()
        {
            if (File.GetLastWriteTimeUtc(path) == loaded) return;
            lines.Clear();
            index.Clear();
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                lines.Add(line);
                string key = KeyOf(line);
                if (key != null) index[key] = lines.Count - 1;
            }
            loaded = File.GetLastWriteTimeUtc(path);
        }

        private static string KeyOf(string line)
        {
            string t = line.TrimStart();
            if (t.Length == 0 || t[0] == '#') return null;
            int eq = t.IndexOf('=');
            return eq <= 0 ? null : t.Substring(0, eq).Trim();
        }

        public string Get(string key)
        {
            int i;
            if (!index.TryGetValue(key, out i)) return null;
            string line = lines[i];
            return line.Substring(line.IndexOf('=') + 1).Trim();
        }

        public string Get(string key, string def)
        {
            string v = Get(key);
            return string.IsNullOrEmpty(v) ? def : v;
        }

        public IEnumerable<string> Keys
        {
            get { foreach (string line in lines) { string k = KeyOf(line); if (k != null) yield return k; } }
        }

        // есть ли в состоянии параметр NAME в любой форме: NAME или NAME(аргументы)
        public bool HasName(string name)
        {
            foreach (string k in index.Keys)
                if (k == name || k.StartsWith(name + "(", StringComparison.Ordinal)) return true;
            return false;
        }

        public void Set(string key, string value)
        {
            int i;
            string line = key + "=" + value;
            if (index.TryGetValue(key, out i)) lines[i] = line;
            else
            {
                lines.Add(line);
                index[key] = lines.Count - 1;
            }
        }

        public void Save()
        {
            string tmp = path + ".tmp";
            File.WriteAllLines(tmp, lines.ToArray(), new UTF8Encoding(false));
            if (File.Exists(path)) File.Delete(path);
            File.Move(tmp, path);
            loaded = File.GetLastWriteTimeUtc(path);
        }

        // ---- часы счётчика: время ПК + смещение clock.offset (секунды) ----
        public DateTime Now
        {
            get { return DateTime.Now.AddSeconds(Offset); }
        }

        private double Offset
        {
            get
            {
                double s;
                return double.TryParse(Get("clock.offset", "0"), NumberStyles.Float, CultureInfo.InvariantCulture, out s) ? s : 0;
            }
        }

        // установка часов: меняется только смещение
        public void SetClock(DateTime meterTime)
        {
            double s = Math.Round((meterTime - DateTime.Now).TotalSeconds);
            Set("clock.offset", s.ToString(CultureInfo.InvariantCulture));
        }

        // ---- значения, идущие от часов: @time, @date, @datetime (IEC), @dlt-date, @dlt-time, @dlt-datetime (DL/T 645) ----
        public static bool IsClock(string item)
        {
            return item != null && item.StartsWith("@", StringComparison.Ordinal);
        }

        public string Expand(string item)
        {
            if (!IsClock(item)) return item;
            DateTime t = Now;
            string ww = ((int)t.DayOfWeek).ToString("00");
            switch (item)
            {
                case "@time": return t.ToString("HH:mm:ss", CultureInfo.InvariantCulture);
                case "@date": return ww + "." + t.ToString("dd.MM.yy", CultureInfo.InvariantCulture);
                case "@datetime": return t.ToString("dd.MM.yy,HH:mm:ss", CultureInfo.InvariantCulture);
                case "@dlt-date": return t.ToString("yyMMdd", CultureInfo.InvariantCulture) + ww;
                case "@dlt-time": return t.ToString("HHmmss", CultureInfo.InvariantCulture);
                case "@dlt-datetime": return t.ToString("yyMMdd", CultureInfo.InvariantCulture) + ww + t.ToString("HHmmss", CultureInfo.InvariantCulture);
            }
            return item;
        }

        // запись в параметр часов: часы ставятся на записанное (дата или время, другая часть - от часов счётчика)
        public bool WriteClock(string marker, string value)
        {
            DateTime t = Now;
            string v = value.Trim();
            string[] f;
            switch (marker)
            {
                case "@time": f = new[] { "HH:mm:ss", "HH:mm", "HHmmss" }; break;
                case "@date": f = new[] { "dd.MM.yy", "dd.MM.yyyy" }; if (v.Length == 11) v = v.Substring(3); break; // ww.dd.mm.yy
                case "@datetime": f = new[] { "dd.MM.yy,HH:mm:ss", "dd.MM.yy HH:mm:ss", "dd.MM.yyyy,HH:mm:ss", "dd.MM.yyyy HH:mm:ss" }; break;
                case "@dlt-date": f = new[] { "yyMMdd" }; v = v.Length >= 6 ? v.Substring(0, 6) : v; break;  // YYMMDDWW
                case "@dlt-time": f = new[] { "HHmmss" }; break;
                case "@dlt-datetime": f = new[] { "yyMMddHHmmss" }; v = v.Length == 14 ? v.Substring(0, 6) + v.Substring(8) : v; break;
                default: return false;
            }
            DateTime p;
            if (!DateTime.TryParseExact(v, f, CultureInfo.InvariantCulture, DateTimeStyles.None, out p)) return false;
            if (marker == "@time" || marker == "@dlt-time") p = t.Date + p.TimeOfDay;
            else if (marker == "@date" || marker == "@dlt-date") p = p.Date + t.TimeOfDay;
            SetClock(p);
            return true;
        }

        // ---- значения IEC: "(v1)(v2)..." или одно значение без скобок ----
        public static List<string> SplitValues(string v)
        {
            List<string> list = new List<string>();
            v = v.Trim();
            if (!v.StartsWith("(", StringComparison.Ordinal))
            {
                list.Add(v);
                return list;
            }
            int pos = 0;
            while (pos < v.Length)
            {
                int open = v.IndexOf('(', pos);
                if (open < 0) break;
                int close = v.IndexOf(')', open + 1);
                if (close < 0) close = v.Length;
                list.Add(v.Substring(open + 1, close - open - 1));
                pos = close + 1;
            }
            return list;
        }

        public static string JoinValues(List<string> values)
        {
            if (values.Count == 1) return values[0];
            StringBuilder sb = new StringBuilder();
            foreach (string s in values) sb.Append('(').Append(s).Append(')');
            return sb.ToString();
        }
    }
}
