using System;
using System.Collections.Generic;

namespace ZALTETRA.Config
{
    //Параметр ce308: имя параметра счётчика (IEC 61107 "NAME(idx)") и индексы
    unsafe public partial class ConfigParametr
    {
        public String paramName = "";
        public int paramIndex0 = -1;
        public int paramIndex1 = -1;
        public int paramIndex2 = -1;
        public int paramIndex3 = -1;
        public int paramDivider = 1;   //делитель значения (100, 1000 - знаки после запятой), 0 - без делителя
        public bool paramFlag;

        /// <summary>
        /// Only paramIndex0 and paramIndex1 are set; paramIndex2 and paramIndex3 stay -1. Init
        /// still allocates Command, which this constructor leaves unfilled.
        /// </summary>
        public ConfigParametr(int CaptionID, byte ParamType, int SubGroupIndex, String paramName, int paramIndex0,
            int paramIndex1, int paramDivider, bool paramFlag)
        {
            isTag = false;
            isDoBefore = false;
            Init(CaptionID, ParamType, SubGroupIndex);
            this.paramName = paramName;
            this.paramIndex0 = paramIndex0;
            this.paramIndex1 = paramIndex1;
            this.paramDivider = paramDivider;
            this.paramFlag = paramFlag;
        }

        //идентификатор DL/T 645 вида "04.00.0B.01"
        static bool IsCommandID(String param)
        {
            string[] s = param.Split('.', ',');
            if (s.Length != 4)
                return false;
            int b;
            for (int i = 0; i < 4; i++)
                if (!int.TryParse(s[i], System.Globalization.NumberStyles.HexNumber, null, out b))
                    return false;
            return true;
        }

        /// <summary>
        /// A ValueID past the end of the list yields -1. A negative ValueID throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void GetValueEditor(int ValueID, int* pEditorID)
        {
            *pEditorID = ValueID < EditorIDList.Count ? EditorIDList[ValueID] : -1;
        }
    }

    unsafe partial class ConfigGroup
    {
        public ConfigParametr GetParametr(int ParameterID)
        {
            // ParameterID is the position in ParametrList. An out-of-range id throws
            // ArgumentOutOfRangeException.
            return ParametrList[ParameterID];
        }

        public void GetValueDesc(int ValueID, int* pCaptionID)
        {
            *pCaptionID = ValuesList[ValueID];
        }
    }
}
