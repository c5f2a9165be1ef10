/*
 * Handlers for a second set of MDENR word parameters. They read exactly like CMDENR_Parametr but
 * keep their own write state, so a word written for one set does not count as written for the
 * other. ReadValue and SetReadValueInOneItem delegate to CMDENR_Parametr. WriteValue calls
 * CMDENR_Parametr.Write with this class's isWrite, writtenGroup and writeOk.
 */
using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class CMDENR_DZN_Parametr
    {
        /// <summary>
        /// Separate from CMDENR_Parametr.isWrite; the BeforWriteValue below resets only this flag.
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

            // As in CMDENR_Parametr, only parameter 0 requests the word.
            if (ParameterID > 0)
                return resList;

            resList.Add(string.Format("{0}({1})", "MDENR", sender.paramIndex0));

            return resList;
        }

        public unsafe static void BeforWriteValue(ConfigParametr sender,
            SESSION Session, int ConfigID, int GroupID, int ParameterID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            isWrite = false;
        }

        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            CMDENR_Parametr.ReadValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
        public unsafe static void SetReadValueInOneItem(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            CMDENR_Parametr.SetReadValueInOneItem(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //запись - как у CMDENR_Parametr, с состоянием записи этого класса
            CMDENR_Parametr.Write(sender, ref isWrite, ref writtenGroup, ref writeOk, ConfigID, GroupID, ParameterID, cValueList);
        }

        /// <summary>
        /// Both are passed by ref to Write, which updates them; writtenGroup -1 means no group has
        /// been written yet.
        /// </summary>
        static bool writeOk;
        static int writtenGroup = -1;
    }
}
