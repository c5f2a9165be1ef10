using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    class CDoubleDecConfigParametrWithIndex
    {
        /// <summary>
        /// Обработчик для команды запроса данных
        /// </summary>
        public unsafe static System.Collections.Generic.List<string> GetToReadParam
            (ConfigParametr sender,
            SESSION Session, int ConfigID, int GroupID, int ParameterID,
            Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> resList = new List<string>();

            sbyte Disable = ((ZALTETRA.CONFIG_PARAMETR*)ConfigSection.GetValueFomDict
                 (cValueList, ConfigID, GroupID, ParameterID, 0))->m_Disable;
            if (Disable == 1)
                return resList;

            int index1 = sender.paramIndex1;
            if (index1 >= 0)
                resList.Add(string.Format("{0}{1:X2}({2})", sender.paramName, sender.paramIndex0,index1));
            else
                resList.Add(string.Format("{0}{1:X2}()", sender.paramName, sender.paramIndex0));

            return resList;
        }
    }
}
