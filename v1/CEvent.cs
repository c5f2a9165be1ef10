/*
 * Configuration item for event settings, plus CEV_Pred, the handlers for threshold parameters. The
 * constructor stores group, runs Init and then InitPred, and disposes the item if any step throws.
 * InitPred registers a nine-flag check editor and two list editors. It then builds one group with
 * three values and twenty-five EVMnn parameters, each bound to those three editors in that order
 * and handled by EVMzz_Parametr with paramIndex3 set to its event number. CreateReactGroup builds
 * a three-parameter group over the CEV_Pred handlers, all sharing one editor.
 */
using System;
using System.Collections.Generic;
using ZALTETRA.Config;

namespace v1
{
    unsafe class CEventItem : ConfigItem
    {
        private int group;
        public CEventItem(int captionID, int ID, int group)
        {
            bool bDispose = false;
            try
            {
                // Set first, because InitPred derives the read type and index from it.
                this.group = group;
                Init(ID, captionID, true);
                InitPred();
                // Reached only when every step succeeds; otherwise finally disposes the item, and
                // the exception propagates.
                bDispose = true;
            }
            finally
            {
                if (!bDispose)
                {
                    Dispose(true);
                }

            }
        }

        #region Predel
        private ConfigGroup CreateReactGroup(int CaptionID, int EditorTime)
        {
            ConfigParametr lEVMinTmn;
            ConfigParametr lEVMinTex;
            ConfigParametr lEVMminT;

            // CaptionID becomes the group caption, and EditorTime is shared by all three
            // parameters.
            ConfigGroup lGroup = new ConfigGroup(CaptionID);
            lGroup.AddValue(6002);
            //Номер параметра (коснт),
            //Тип редактор не используется,
            //group = 2 для адресного параметра,
            //Название категории (для MDENR, MDTAR)

            lEVMinTmn = new ConfigParametr(0xaf9, 2, -1, "", 0);
            // All three parameters use read type 2, an empty name and a last argument of 0, and
            // share the same four CEV_Pred handlers.
            lEVMinTmn.OnRead += new ConfigParametr.ExecuteValueHandler(CEV_Pred.ReadValue);
            lEVMinTmn.OnWrite += new ConfigParametr.ExecuteValueHandler(CEV_Pred.WriteValue);
            lEVMinTmn.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CEV_Pred.GetToReadParam);
            lEVMinTmn.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CEV_Pred.SetReadValue);
            lEVMinTmn.AddEditor(EditorTime);          
            lGroup.AddParametr(lEVMinTmn);

            lEVMinTex = new ConfigParametr(0xafa, 2, -1, "", 0);
            lEVMinTex.OnRead += new ConfigParametr.ExecuteValueHandler(CEV_Pred.ReadValue);
            lEVMinTex.OnWrite += new ConfigParametr.ExecuteValueHandler(CEV_Pred.WriteValue);
            lEVMinTex.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CEV_Pred.GetToReadParam);
            lEVMinTex.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CEV_Pred.SetReadValue);
            lEVMinTex.AddEditor(EditorTime);
            lGroup.AddParametr(lEVMinTex);

            lEVMminT = new ConfigParametr(0xafb, 2, -1, "", 0);
            lEVMminT.OnRead += new ConfigParametr.ExecuteValueHandler(CEV_Pred.ReadValue);
            lEVMminT.OnWrite += new ConfigParametr.ExecuteValueHandler(CEV_Pred.WriteValue);
            lEVMminT.OnGetToRead += new ConfigParametr.GetToReadValueHandler(CEV_Pred.GetToReadParam);
            lEVMminT.OnSetReadData += new ConfigParametr.ExecuteValueHandler(CEV_Pred.SetReadValue);
            lEVMminT.AddEditor(EditorTime);
            lGroup.AddParametr(lEVMminT);

            return lGroup;
        }
        private void InitPred()
        {
            ConfigCheckEditor lEditor = new ConfigCheckEditor();

            // Nine flags with captions 0x0b22..0x0b2a.
            for (int i = 0; i < 9; i++)
            {
                lEditor.AddItem(0x0b22 + i, 1);
            }
            int ec = AddEditor(lEditor);


            ConfigListEditor lspTime = new ConfigListEditor();
            // Nine entries with captions 0x1586..0x158E and values 0..8.
            for (int i = 0; i < 9; i++)
            {
                lspTime.AddItem(0x1586 + i, i);
            }
            int EditorTime = AddEditor(lspTime);

            ConfigListEditor lspTime1 = new ConfigListEditor();
            // Eight entries with captions 0x159A..0x15A1 and values 0..7.
            for (int i = 0; i < 8; i++)
            {
                lspTime1.AddItem(0x159A + i, i);
            }
            int EditorTime1 = AddEditor(lspTime1);

            // Three group values, matching the three editors each parameter below adds.
            ConfigGroup lGroup = new ConfigGroup(0x157C);
            lGroup.AddValue(0x157D);
            lGroup.AddValue(0x157E);
            lGroup.AddValue(0x157F);

            byte lReadType;
            // Read type 0 when group is nonzero and 2 otherwise; lIndex0 follows the same rule,
            // giving 1 or -1.
            lReadType = (byte)((group != 0) ? 0 : 2);
            int lIndex0 = (group != 0) ? -(-1) : -1;

            for (int i = 0; i < 29; i++)
            {
                
                // For i = 24..28 nothing is created, so the loop yields EVM01..EVM24 with captions
                // 0x15E1..0x15F8. EVM32 is added after the loop.
                switch (i)
                {
                    case 24:                                               
                        break;
                    case 25:
                        break;
                    
                    case 26:
                        break;
                    case 27:
                        break;
                    case 28:
                        break;
                      

                    default:
                        {
                            ConfigParametr lParameter;
                            // e.g. i = 4 gives caption 0x15E5 and the name "EVM05"; D2 pads the
                            // number to two digits.
                            lParameter = new ConfigParametr(0x15E0 + i + 1, lReadType, -1, string.Format("EVM{0:D2}", i + 1), lIndex0);
                            lParameter.OnRead += new ConfigParametr.ExecuteValueHandler(EVMzz_Parametr.ReadValue);
                            lParameter.OnWrite += new ConfigParametr.ExecuteValueHandler(EVMzz_Parametr.WriteValue);
                            lParameter.OnGetToRead += new ConfigParametr.GetToReadValueHandler(EVMzz_Parametr.GetToReadParam);
                            lParameter.OnSetReadData += new ConfigParametr.ExecuteValueHandler(EVMzz_Parametr.SetReadValue);
                            // The event number, i + 1, is kept in paramIndex3 for EVMzz_Parametr.
                            lParameter.paramIndex3 = i + 1;
                            lParameter.AddEditor(ec);
                            lParameter.AddEditor(EditorTime);
                            // The editor order is flags, then the nine-entry list, then the
                            // eight-entry list, the same for every parameter including EVM32.
                            lParameter.AddEditor(EditorTime1);
                            lGroup.AddParametr(lParameter);
                        }
                        break;
                }
            }

            ConfigParametr lParameter32;

            // Added separately, with caption 0x1600 and number 32, so it is the last parameter of
            // the group.
            lParameter32 = new ConfigParametr(0x1600, lReadType, -1, string.Format("EVM{0:D2}", 32), lIndex0);
            lParameter32.OnRead += new ConfigParametr.ExecuteValueHandler(v1.EVMzz_Parametr.ReadValue);
            lParameter32.OnWrite += new ConfigParametr.ExecuteValueHandler(v1.EVMzz_Parametr.WriteValue);
            lParameter32.OnGetToRead += new ConfigParametr.GetToReadValueHandler(v1.EVMzz_Parametr.GetToReadParam);
            lParameter32.OnSetReadData += new ConfigParametr.ExecuteValueHandler(v1.EVMzz_Parametr.SetReadValue);
            lParameter32.paramIndex3 = 32;
            lParameter32.AddEditor(ec);
            lParameter32.AddEditor(EditorTime);
            lParameter32.AddEditor(EditorTime1);
            lGroup.AddParametr(lParameter32);

            AddGroup(lGroup);

        }   
        #endregion
    }

    //пороги событий (EVM): "NAME(idx)"
    class CEV_Pred
    {
        public unsafe static List<string> GetToReadParam(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // ConfigValue.ToRead builds the request list from the parameter and the value store.
            return ConfigValue.ToRead(sender, cValueList, ConfigID, GroupID, ParameterID);
        }

        //порог события - шестнадцатеричное число
        public unsafe static void ReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // The reply element is chosen by paramIndex0, with -1 clamped to 0.
            ConfigValue.ReadMeter(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }

        public unsafe static void WriteValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes element max(paramIndex0, 0) of the paramName list from the stored value.
            ConfigValue.WriteMeter(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }

        public unsafe static void SetReadValue(ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, Dictionary<string, IntPtr> cValueList, void* pProcessCallBack)
        {
            // Takes the value from the group reply under paramName, at the same element as
            // ReadValue.
            ConfigValue.GroupMeter(sender.paramName, Math.Max(sender.paramIndex0, 0), cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
