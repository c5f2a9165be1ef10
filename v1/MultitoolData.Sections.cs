/*
 * Holds the v1 sections as static objects, together with the date converters used by configuration
 * parameters. The fields of Sections are initialized in declaration order the first time the class
 * is used, so each section's constructor runs at that point, data first. BilingDateOperation and
 * DailyFreezingTimeOperation convert between a four-digit device string and a DateTime. DateParam
 * uses the converter a parameter carries to read or write that parameter's value 0.
 */
using System;
using System.Windows.Forms;
using ZALTETRA.Config;
using ZALTETRA.Calendar;
using ZALTETRA.Command;
using ZALTETRA.Data;

namespace v1
{
    class Sections
    {
        public static Data_v1 DataSectionv1 = new Data_v1();
        public static Config_v1 ConfigSectionv1 = new Config_v1();
        public static Journal_v1 JournalSectionv1 = new Journal_v1();
        public static Info_v1 InfoSectionv1 = new Info_v1();
        public static Commands_v1 CommandSectionv1 = new Commands_v1();
        public static State_v1 StateSectionv1 = new State_v1();
        public static FuncSection_v1 FuncSectionv1 = new FuncSection_v1();
    }

    class BilingDateOperation : ZALTETRA.Config.IDateParamOperation
    {

        #region IDateParamOperation Members
        /// <summary>
        /// Reads "DDHH": "0514" gives day 5 at 14:00 in January of a fixed year. Day 00 becomes day
        /// 1, so writing it back gives "0114". A string shorter than four characters, non-digit
        /// text or an hour above 23 throws.
        /// </summary>
        public virtual DateTime TranslateRead(string str)
        {
            int dd = int.Parse(str.Substring(0, 2));
            int dd1;
            if (dd == 0) dd1 = 1; else dd1 = dd;
            int hh = int.Parse(str.Substring(2, 2));
            DateTime dt1 = new DateTime(2012, 1, dd1, hh, 0, 0);
            return dt1;
        }

        public virtual string TranslateToWrite(DateTime dt)
        {
            return string.Format("{0:D2}{1:D2}", dt.Day, dt.Hour);
        }
        #endregion
    }

    class DailyFreezingTimeOperation : ZALTETRA.Config.IDateParamOperation
    {

        #region IDateParamOperation Members

        /// <summary>
        /// Reads "HHMM": "2330" gives 23:30 on a fixed day and is written back as "2330".
        /// </summary>
        public virtual DateTime TranslateRead(string str)
        {
            int hh = int.Parse(str.Substring(0, 2));
            int mm = int.Parse(str.Substring(2, 2));
            DateTime dt1 = new DateTime(2012, 1, 1, hh, mm, 0);
            return dt1;
        }

        public virtual string TranslateToWrite(DateTime dt)
        {
            return string.Format("{0:D2}{1:D2}", dt.Hour, dt.Minute);
        }
        #endregion
    }

    class DateParam
    {
        /// <summary>
        /// Reads the device string for sender.Command and stores the converted date in value 0 of
        /// the parameter. If the read returns null or the parameter has no converter, nothing is
        /// stored.
        /// </summary>
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            string hex = ConfigValue.ReadDIString(Session, sender.Command);
            if (hex != null && sender.DateParamOperation != null)
                ConfigValue.SetDate(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0), sender.DateParamOperation.TranslateRead(hex));
        }
        /// <summary>
        /// State becomes 1 only when WriteDIString returns true. The null checks come first, so a
        /// missing value or converter skips the write and v is never dereferenced when null.
        /// </summary>
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (v != null && sender.DateParamOperation != null && ConfigValue.WriteDIString(Session, sender.Command, sender.DateParamOperation.TranslateToWrite(ConfigValue.GetDate(v))))
                v->State = 1;
        }
    }
}
