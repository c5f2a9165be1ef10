/*
 * Handlers for parameters that share one MDENR(n) word, where each parameter of a group is a bit
 * field described by Field. Only parameter 0 produces the read request. ReadValue and SetReadValue
 * pick element paramIndex0 of the reply and extract the field for ParameterID. Write builds the
 * whole word once per group from all the group's values, keeping any bits outside Field, and marks
 * each value written when that single write succeeded. BeforWriteValue resets isWrite so that the
 * next write builds the word again; CMDENR_DZN_Parametr reuses Write with its own state.
 */
using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class CMDENR_Parametr
    {
        /// <summary>
        /// Public and static, so one flag is shared by every CMDENR parameter in the process.
        /// BeforWriteValue clears it and Write sets it.
        /// </summary>
        public static bool isWrite = false;
        public unsafe static System.Collections.Generic.List<string> GetToReadParam
            (ConfigParametr sender,
            SESSION Session, int ConfigID, int GroupID, int ParameterID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> resList = new List<string>();

            sbyte Disable = ((VALUE*)ConfigSection.GetValueFomDict
                 (cValueList, ConfigID, GroupID, ParameterID, 0))->m_Disable;
            if (Disable == 1)
                return resList;

            // Parameters other than 0 produce no request and rely on the same reply.
            if (ParameterID > 0)
                return resList;

            resList.Add(string.Format("{0}({1})", "MDENR", sender.paramIndex0));

            return resList;
        }

        public unsafe static void BeforWriteValue(ConfigParametr sender,
            SESSION Session, int ConfigID, int GroupID, int ParameterID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Forces the next Write to send a fresh word, even for the group that was written
            // last.
            isWrite = false;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // Values that are already done are not overwritten.
            if (!ConfigValue.IsDone(v))
                SetValue(v, ParameterID, Pick(ConfigValue.Read(String.Format("MDENR({0})", sender.paramIndex0)), sender), sender);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            if (!ConfigValue.IsDone(v))
                SetValue(v, ParameterID, Pick(ConfigValue.Group("MDENR"), sender), sender);
        }
        public unsafe static void SetReadValueInOneItem(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            SetReadValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            Write(sender, ref isWrite, ref writtenGroup, ref writeOk, ConfigID, GroupID, ParameterID, cValueList);
        }
        //параметр группы режимов со своим именем (TAVER у CLimZoneItem_): пишется он сам - шестнадцатеричное число, не слово MDENR
        public unsafe static void WriteValueWithApply(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            CHexParametr.WriteValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }

        //MDENR(n): параметры группы - поля шестнадцатеричного слова: 0-4 - биты 0-4, 5 - бит 5, 6 - биты 8-11 (сдвиг, маска)
        static readonly int[,] Field = { { 0, 1 }, { 1, 1 }, { 2, 1 }, { 3, 1 }, { 4, 1 }, { 5, 1 }, { 8, 0xF } };
        /// <summary>
        /// Result of the last word write. Later parameters of the same group reuse it, so they are
        /// marked written only if that write succeeded.
        /// </summary>
        static bool writeOk;
        /// <summary>
        /// Key of the last written group, ConfigID * 1000 + GroupID, e.g. config 3 and group 12
        /// give 3012; -1 before any write.
        /// </summary>
        static int writtenGroup = -1;

        //слово пишется один раз на группу (BeforWriteValue сбрасывает isWrite, writtenGroup - записанная группа): поля всех параметров группы в запросе
        //(состояние записи - своё у каждого класса MDENR)
        internal unsafe static void Write(ConfigParametr sender, ref bool isWrite, ref int writtenGroup, ref bool writeOk, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList)
        {
            VALUE* v = ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0);
            // A missing value skips both the write and the marking.
            if (v == null)
                return;
            // The word is sent for the first parameter of a group, and later parameters of that
            // group only reuse writeOk. A different group key sends the word again even without
            // BeforWriteValue.
            if (!isWrite || writtenGroup != ConfigID * 1000 + GroupID)
            {
                isWrite = true;
                writtenGroup = ConfigID * 1000 + GroupID;
                writeOk = ConfigValue.WriteAt("MDENR", Math.Max(sender.paramIndex0, 0), old =>
                {
                    // Starts from the current word, or from 0 when there is none, so bits outside
                    // Field keep their values.
                    long x = old == null ? 0 : ConfigValue.Hex(old);
                    for (int i = 0; i < Field.GetLength(0); i++)
                    {
                        // Field i takes the value of group parameter i; e.g. value 3 for parameter
                        // 6 puts 3 into bits 8-11, giving 0x300 over a zero word. Parameters
                        // without a value leave their bits unchanged.
                        VALUE* p = ConfigValue.Get(cValueList, ConfigID, GroupID, i, 0);
                        if (p != null)
                            x = ConfigValue.PutField(x, Field, i, ConfigValue.GetLong(p));
                    }
                    return ConfigValue.LikeHex(old, x);
                });
            }
            if (writeOk)
                v->State = 1;
        }

        //значение paramIndex0 ответа (ответ из одного значения - оно)
        static string Pick(string[] values, ConfigParametr sender)
        {
            // e.g. paramIndex0 2 with the reply {"1","2","3"} picks "3"; a negative paramIndex0
            // picks element 0.
            return ConfigValue.At(values, Math.Max(sender.paramIndex0, 0)) ?? ConfigValue.At(values, 0);
        }

        unsafe static void SetValue(VALUE* v, int ParameterID, string s, ConfigParametr sender)
        {
            // ParameterID 7 or above has no field and is left unset. Otherwise the value is field
            // ParameterID of the hex word, e.g. ParameterID 6 from "0305" gives 3.
            if (s != null && ParameterID < Field.GetLength(0))
                ConfigValue.SetLong(v, ConfigValue.GetField(s, Field, ParameterID));
        }
    }
}
