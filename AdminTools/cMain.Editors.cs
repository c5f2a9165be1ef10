using System.Runtime.InteropServices;

namespace AdminTools
{
    public partial class cMain
    {
        /// <summary>Коды результата функций модуля устройства</summary>
        public enum ERROR_TYPE { EXECUTE_SUCCESS = 0 }

        /// <summary>Единицы глубины запроса</summary>
        public enum DEEP_PERIOD_TYPE : byte { DOTE_SEC = 0, DOTE_MIN, DOTE_HOUR, DOTE_DAY, DOTE_MONTH, DOTE_YEAR }

        //
        // Load the editors of the config from the device into Editor
        // returns 0 if successful, the coded error otherwise
        //
        public static int LoadConfigEditor(int DeviceID, int ConfigID)
        {
            // Editor is replaced even on failure, with an empty or partly filled array.
            return LoadEditors(DeviceID, ConfigID, false, out Editor);
        }

        //
        // Load the editors of the command from the device into CommandEditor
        //
        public static int LoadCommandEditor(int DeviceID, int CommandID)
        {
            return LoadEditors(DeviceID, CommandID, true, out CommandEditor);
        }

        /// <summary>
        /// Reads the editor count, then each editor and its items, into Editors. Stops at the first
        /// nonzero code and returns it, leaving entries after the failure at default values.
        /// Editors is empty if the count call fails.
        /// </summary>
        private unsafe static int LoadEditors(int DeviceID, int ID, bool IsCommand, out EDITOR[] Editors)
        {
            int i, j, n = 0;
            int rc;
            cSetting.EDITOR_DESC uEditor = new cSetting.EDITOR_DESC();
            cSetting.EDITOR_ITEM_DESC uItem = new cSetting.EDITOR_ITEM_DESC();
            //
            Editors = new EDITOR[0];
            rc = IsCommand ? cSetting.DeviceGetCommandEditorCount(DeviceID, ID, &n) : cSetting.DeviceGetEditorCount(DeviceID, ID, &n);
            if (rc != 0) return rc;
            Editors = new EDITOR[n];
            for (i = 0; (i < Editors.Length) && (rc == 0); i++)
            {
                // Each string field is preallocated from cConst.MAX_STRING before the call and
                // read back with Trim afterwards. All three are freed on every iteration, success
                // or not.
                uEditor.Format = Marshal.StringToBSTR(cConst.MAX_STRING);
                uEditor.MinLimit = Marshal.StringToBSTR(cConst.MAX_STRING);
                uEditor.MaxLimit = Marshal.StringToBSTR(cConst.MAX_STRING);
                uEditor.ItemCount = 0;
                // описатели редакторов команд и конфигурации одинаковы
                rc = IsCommand ? cSetting.DeviceGetCommandEditorDesc(DeviceID, ID, i, (cSetting.COMMAND_EDITOR_DESC*)&uEditor) : cSetting.DeviceGetEditorDesc(DeviceID, ID, i, &uEditor);
                if (rc == 0)
                {
                    Editors[i].EditorType = uEditor.EditorType;
                    Editors[i].Format = Marshal.PtrToStringUni(uEditor.Format).Trim();
                    Editors[i].MinLimit = Marshal.PtrToStringUni(uEditor.MinLimit).Trim();
                    Editors[i].MaxLimit = Marshal.PtrToStringUni(uEditor.MaxLimit).Trim();
                    Editors[i].Item = new EDITOR_ITEM_DESC[uEditor.ItemCount];
                    for (j = 0; (j < Editors[i].Item.Length) && (rc == 0); j++)
                    {
                        // CaptionID starts at -1 and the value buffer is preallocated. The buffer
                        // is freed after each item whatever rc is.
                        uItem.CaptionID = -1;
                        uItem.ValueBuffer = Marshal.StringToBSTR(cConst.MAX_STRING);
                        rc = IsCommand ? cSetting.DeviceGetCommandEditorItemDesc(DeviceID, ID, i, j, (cSetting.COMMAND_EDITOR_ITEM_DESC*)&uItem) : cSetting.DeviceGetEditorItemDesc(DeviceID, ID, i, j, &uItem);
                        if (rc == 0)
                        {
                            Editors[i].Item[j].CaptionID = uItem.CaptionID;
                            Editors[i].Item[j].Value = Marshal.PtrToStringUni(uItem.ValueBuffer).Trim();
                        }
                        Marshal.FreeBSTR(uItem.ValueBuffer);
                    }
                }
                Marshal.FreeBSTR(uEditor.Format);
                Marshal.FreeBSTR(uEditor.MinLimit);
                Marshal.FreeBSTR(uEditor.MaxLimit);
            }
            return rc;
        }
    }
}
