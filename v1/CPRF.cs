/*
 * Handlers for profile parameters read from PROFI(n), where each ParameterID selects one
 * three-value block of the reply. GetToReadParam skips values that are disabled or already done.
 * ReadValue, SetReadValue and WriteValue all start at element 1 + 3 * ParameterID and pass it to
 * ConfigValue's multi-value helpers. SaveConstToFile appends one line of text to a file and shows
 * any error in a message box.
 */
using System;
using System.Collections.Generic;

using ZALTETRA.Config;

namespace v1
{
    class CPRF_Parametr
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

            sbyte Disable = ((VALUE*)ConfigSection.GetValueFomDict
                 (cValueList, ConfigID, GroupID, ParameterID, 0))->m_Disable;
            // Unlike the other request builders, values that are already done are also skipped, so
            // a value filled by a group read is not requested again.
            if (Disable == 1 || ConfigValue.IsDone(ConfigValue.Get(cValueList, ConfigID, GroupID, ParameterID, 0)))
                return resList;

            resList.Add(string.Format("{0}({1})", "PROFI", sender.paramIndex0));

            return resList;
        }

        public static void SaveConstToFile(string fileName, string value)
        {
            System.IO.StreamWriter sw = null;
            // Empty text writes nothing and does not create the file.
            if (value.Length > 0)
            {
                try
                {
                    // Creates the file when it is missing and appends otherwise; either way the
                    // line goes at the end of the file.
                    if (!System.IO.File.Exists(fileName))
                        sw = System.IO.File.CreateText(fileName);
                    else
                        sw = System.IO.File.AppendText(fileName);

                    sw.WriteLine(string.Format("{0}", value));
                }
                catch (Exception ex)
                {
                    // The error is shown to the user and then swallowed, so the caller gets no
                    // signal.
                    System.Windows.Forms.MessageBox.Show(ex.Message);
                }
                finally
                {
                    // The writer is disposed on both success and failure, which flushes the
                    // written line.
                    if (sw != null)
                        sw.Dispose();
                }
            }
        }

        public unsafe static void BeforeWriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            //до записи обмена нет
        }
        //PROFI(n): (период)(имя, фаза, условие канала 1)...(канала 6) - значения канала ParameterID (список каналов - его имя), каждое как хочет редактор
        public unsafe static void ReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Block p starts at element 1 + 3p, e.g. ParameterID 2 uses elements 7, 8 and 9.
            ConfigValue.ReadMeterValues(GetToReadParam(sender, Session, ConfigID, GroupID, ParameterID, cValueList, pProcessCallBack), 1 + 3 * ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void SetReadValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            ConfigValue.GroupMeterValues("PROFI", 1 + 3 * ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
        public unsafe static void WriteValue(ZALTETRA.Config.ConfigParametr sender, SESSION Session, int ConfigID, int GroupID, int ParameterID, System.Collections.Generic.Dictionary<string, System.IntPtr> cValueList, void* pProcessCallBack)
        {
            // Writes the same three-element block that ReadValue reads, so channel p's values stay
            // at the same positions.
            ConfigValue.WriteMeterValues("PROFI", 1 + 3 * ParameterID, cValueList, ConfigID, GroupID, ParameterID);
        }
    }
}
