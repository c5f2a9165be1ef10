/*
 * Holds the handlers for the WINzz and CMDDI parameters and the item that sets up the access and
 * system-command settings. Both request builders return "name()" unless the parameter's first
 * value is already marked as read. The CMDDI handlers use the ParameterID as the value's position
 * in the reply. CProtItem registers its editors first, then adds an access group with the session
 * password, the ADLMS parameter and two DLMS password parameters, and a system-command group with
 * two CMDDI parameters.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    class WINzz_Parametr
    {
        /// <summary>
        /// Static, so one value is shared by every parameter that uses these handlers;
        /// BeforeWriteValue sets it to −1.
        /// </summary>
        static int val_cdwin;
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
                , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> list = new List<string>();
            byte isRead = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0)->State;
            if (isRead == (byte)1)
                return list; //параметр уже читали
            list.Add(String.Format("{0}()", sender.paramName));
            return list;
        }

        unsafe public static void BeforeWriteValue(ConfigParametr sender, SESSION Session, int ConfigID
            , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Only this reset happens here; there is no exchange with the meter.
            val_cdwin = -1;
        }
    }


    class CCMDDI_Parametr
    {
        unsafe public static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID
        , int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            List<string> list = new List<string>();
            byte isRead = ConfigSection.GetValueFomDict(cValueList, ConfigID, GroupID, (int)ParameterID, 0)->State;
            if (isRead == (byte)1)
                return list; //параметр уже читали
            // Every CMDDI parameter sends the same "CMDDI()" request; only the reply position
            // differs.
            list.Add(String.Format("{0}()", sender.paramName));
            return list;
        }

        //CMDDI(адрес)(интерфейс): параметр n группы - значение n, шестнадцатеричное
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // ParameterID is passed both as the key of the value and as the reply position, and
            // reading, parsing and writing all use it, so reordering the group's parameters
            // changes which reply value each one holds.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeter(sender.paramName, ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.WriteMeter(sender.paramName, ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
    }

    unsafe class CProtItem : ConfigItem
    {
        /// <summary>
        /// Инициализация нового экземпляра класса.
        /// <param name="idItem">Id алгоритма.</param>
        /// </summary>
        public CProtItem(int idItem)
        {
            // Same cleanup pattern as in the port item: Dispose(true) runs only if Init or
            // InitProt throws.
            bool needDisposeInConstructor = true;
            try
            {
                Init(idItem, 4106, true);
                InitProt();
                needDisposeInConstructor = false; //добрались досюда без эксепшенов - всё очищать не надо
            }
            finally
            {
                if (needDisposeInConstructor)
                {
                    Dispose(true);
                }
            }
        }

        private ConfigGroup CreateACSESSGroup(int eIDPAS_ID, int ePSW_ID, int eADLMS_ID, int ePSW_User_ID)
        {
            ConfigParametr cCMDDI1;
            ConfigParametr cCMDDI;
            ConfigGroup uuu124 = new ConfigGroup(4101);
            uuu124.AddValue(6002); //группа ВСГ

            // The session password uses the string handlers and the 0–17 editor, with no index.
            cCMDDI = new ConfigParametr(4102, (byte)ZALTETRA.Config.ParametrOption.IsWriting, 
                -1, "IDPAS", -1);// Пароль доступа к сеансу связи
            cCMDDI.OnRead += v1.CStringParametr.ReadValue;
            cCMDDI.OnWrite += v1.CStringParametr.WriteValue;
            cCMDDI.OnGetToRead += v1.CStringParametr.GetToReadParam;
            cCMDDI.OnSetReadData += v1.CStringParametr.SetReadValue;
            cCMDDI.AddEditor(eIDPAS_ID);
            uuu124.AddParametr(cCMDDI);

            // ADLMS is read and written through the hex handlers and edited with the 16–16381
            // editor, which is given the format "X4".
            cCMDDI1 = new ConfigParametr(4105, (byte)ParametrOption.IsWriting, 
                -1, "ADLMS", -1);// Параметр авторизации ADLMS
            cCMDDI1.OnRead += v1.CHexParametr.ReadValue;
            cCMDDI1.OnWrite += v1.CHexParametr.WriteValue;
            cCMDDI1.OnGetToRead += v1.CHexParametr.GetToReadParam;
            cCMDDI1.OnSetReadData += v1.CHexParametr.SetReadValue;
            cCMDDI1.AddEditor(eADLMS_ID);
            uuu124.AddParametr(cCMDDI1);


            // Both PSW0 parameters set only OnWrite, so they have no read or parse handler, and
            // both are marked IsDLMS; their index, 1 or 2, is what separates them.
            ConfigParametr u = new ConfigParametr(4103, (byte)ParametrOption.IsHex, 
                -1, "PSW0",1);// Пароль PSW для доступа к группе пользователей 1 
            u.AddEditor(ePSW_ID);
            u.OnWrite += v1.CPSWParametr.WriteValue;
            u.IsDLMS = true;
            uuu124.AddParametr(u); //добавление параметра в группу

            // The second group uses the editor that allows 0–9, while the first uses the one that
            // allows 1–9.
            ConfigParametr u4104 = new ConfigParametr(4104, (byte)ParametrOption.IsHex, 
                -1, "PSW0",2);// Пароль PSW для доступа к группе пользователей 2 
            u4104.AddEditor(ePSW_User_ID);
            u4104.OnWrite += v1.CPSWParametr.WriteValue;
            u4104.IsDLMS = true;
            uuu124.AddParametr(u4104); //добавление параметра в группу

            return uuu124;
        }

        unsafe private void InitProt()
        {
            ConfigParametr cCMDDI2;
            ConfigParametr cCMDDI;
            ConfigGroup u4124;
            NumericEditor u81;
            NumericEditor u16383;
            LevelNumericEditor u6;
            int CPADR_EnID, IEC_1107_ID, eIDPAS_ID, ePSW_ID, eADLMS_ID, ePSW_User_ID;
            IdNumericEditor u0_17;


            // Editors are registered before CreateACSESSGroup is called, so the ids passed to it
            // already exist.
            u0_17 = new IdNumericEditor(0, 17);
            eIDPAS_ID = AddEditor(u0_17);

            u16383 = new NumericEditor(16, 16381, "X4");
            eADLMS_ID = AddEditor(u16383);

            u6 = new LevelNumericEditor(1, 9);
            ePSW_ID = AddEditor(u6);
            LevelNumericEditor u60 = new LevelNumericEditor(0, 9);
            ePSW_User_ID = AddEditor(u60);

            AddGroup(CreateACSESSGroup(eIDPAS_ID, ePSW_ID, eADLMS_ID, ePSW_User_ID));

            // The enum maps keys 4122, 4123 and 4128 to values 0, 1 and 2, and CPADR_EnID is
            // registered before IEC_1107_ID.
            u81 = new NumericEditor(5, 255);
            EnumEditor u4122_1 = new EnumEditor();
            u4122_1.AddItem(4122, (Int64)0);
            u4122_1.AddItem(4123, (Int64)1);
            u4122_1.AddItem(4128, (Int64)2); // 485-Profibus
            CPADR_EnID = AddEditor(u81);
            IEC_1107_ID = AddEditor(u4122_1);

            //Системные команды
            u4124 = new ConfigGroup(4124);
            u4124.AddValue(6002); //группа ВСГ

            //CMDDI(работа с интерфейсом 1)
            cCMDDI = new ConfigParametr(4125,
                (byte)ParametrOption.IsHex,
                (int)(1), "CMDDI", -1);// работа с 1 портом
            // Both CMDDI parameters use IsHex, third argument 1 and no index; the first one takes
            // the 5–255 editor.
            cCMDDI.OnRead += v1.CCMDDI_Parametr.ReadValue;
            cCMDDI.OnWrite += v1.CCMDDI_Parametr.WriteValue;
            cCMDDI.OnGetToRead += v1.CCMDDI_Parametr.GetToReadParam;
            cCMDDI.OnSetReadData += v1.CCMDDI_Parametr.SetReadValue;
            cCMDDI.AddEditor(CPADR_EnID);
            u4124.AddParametr(cCMDDI);

            //CMDDI(работа с интерфейсом 1)
            cCMDDI2 = new ConfigParametr(4126,
                (byte)ParametrOption.IsHex,
                (int)(1), "CMDDI", -1);// работа с 1 портом
            // The second parameter differs only in its first argument, 4126, and in using the
            // 0/1/2 enum; because it is added after the first, it takes the next position in the
            // group.
            cCMDDI2.OnRead += v1.CCMDDI_Parametr.ReadValue;
            cCMDDI2.OnWrite += v1.CCMDDI_Parametr.WriteValue;
            cCMDDI2.OnGetToRead += v1.CCMDDI_Parametr.GetToReadParam;
            cCMDDI2.OnSetReadData += v1.CCMDDI_Parametr.SetReadValue;
            cCMDDI2.AddEditor(IEC_1107_ID);
            u4124.AddParametr(cCMDDI2);

            AddGroup(u4124);
        }
    }

}
