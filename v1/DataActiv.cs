/*
 * Handlers for activation-date parameters such as DATZN. The request name comes from the
 * parameter's paramName and paramIndex0. Reading, filling from group data and writing are
 * delegated to CDataActivParameter, the same routines the DATCF parameters use.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static ce308.Prot;
using ZALTETRA.Config;

namespace v1
{
    //Дата и время активизации
    //Группа 0
    //DATCF() Дата активизации конфигурации
    //DATZN() Дата активизации сезонного графика
    //Группа 1
    //DATCF(1) Дата активизации конфигурации
    class CDataActiv
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> fnList = new List<string>();
            // An already-read value returns an empty list, so no request is made for it.
            if (((CONFIG_VALUE*)ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, ParameterID))->IsRead == 1) return fnList;
            Int32 paramIndex0 = sender.paramIndex0;
            // A negative paramIndex0 gives a call without an argument, otherwise the index goes in
            // the brackets: paramName DATZN with index -1 gives "DATZN()", with index 1 gives
            // "DATZN(1)".
            if (paramIndex0 < 0)
                fnList.Add(String.Format("{0}()", sender.paramName));
            else
                fnList.Add(String.Format("{0}({1})", sender.paramName, paramIndex0));
            return fnList;
        }

        //дата "dd.MM.yy" - значение paramIndex0 ответа: режим и дата активизации, как у DATCF (CDataActivParameter)
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Reading goes through the DATCF routine, so both activation dates are decoded by the
            // same code.
            CDataActivParameter.ReadValueConf(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Filling from group data is delegated the same way.
            CDataActivParameter.SetReadValue(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writing also goes through the DATCF write routine.
            CDataActivParameter.WriteValueCnfg(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack);
        }
    }
}
