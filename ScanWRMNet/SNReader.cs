/*
 * Scans a wireless meter network through a modem library and exports the results. Init loads the
 * library from ProtocolsDir and restores its settings and the protocol timing from SettingsDir.
 * GetNetConfig lists the module IDs, GetSerialNumber reads one module's serial number, and Save
 * writes the collected list to an Excel workbook. Each long operation runs a static worker through
 * a delegate's BeginInvoke while the UI thread pumps messages until it completes. Workers pass
 * results back through static fields shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using ClosedXML.Excel;

namespace ScanWRMNet
{
    internal delegate void GetNetConfigAsyncMethodCaller(ZALTETRABridge.Communication comm);
    internal delegate void GetSNAsyncMethodCaller(ZALTETRABridge.Communication comm, string id);
    internal delegate void SaveAsyncMethodCaller(string fileName, List<IDInfo> IDs);

    internal class SNReader : IDisposable
    {
        /// <summary>
        /// GetSN checks this flag before it touches the modem; Stop sets it together with
        /// Exchange's flag.
        /// </summary>
        public static bool stop = false;
        private static string error = "";
        private ZALTETRABridge.Communication comm;
        /// <summary>
        /// Holds the result of the last ReadNetConfig run, which GetNetConfig copies into IDs.
        /// </summary>
        private static IDInfo[] list = new IDInfo[0];
        private static string commFileName = "CE831wmrnet.dll";
        /// <summary>
        /// Single shared result object, filled by GetSN and returned by GetSerialNumber.
        /// </summary>
        private static IDInfo scanID = new IDInfo();
        private string protocolDir;
        private string settingsDir;
        public List<IDInfo> IDs;
        private bool scanAll;
        private bool isLoad;
        /// <summary>
        /// Most recent exchange created by GetSN; Stop checks it only to see whether any exchange
        /// exists yet.
        /// </summary>
        private static Exchange exch;

        public SNReader()
        {
            this.comm = new ZALTETRABridge.Communication();
            this.scanAll = true;
            string empty = string.Empty;
            this.protocolDir = empty;
            this.settingsDir = empty;
            this.IDs = new List<IDInfo>();
            this.isLoad = false;
        }

        private void Cleanup()
        {
            this.comm.FreeDll();
        }

        /// <summary>Загрузка модуля модема ProtocolsDir\CE831wmrnet.dll, его настроек и настроек протокола</summary>
        public void Init()
        {
            // If the library fails to load, an error box is shown and neither the modem settings
            // nor the protocol timing is loaded. isLoad then stays false, which disables
            // ShowSettings, GetNetConfig and Save.
            this.isLoad = false;
            try
            {
                this.comm.Load(this.protocolDir + @"\" + commFileName);
                this.isLoad = true;
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            // The modem settings file is named after the loaded library, so it can only be found
            // after Load succeeds.
            this.LoadSettings();
            this.LoadProtSett();
        }

        /// <summary>Диалог настроек модема; настройки сохраняются</summary>
        public void ShowSettings()
        {
            if (this.isLoad)
            {
                this.comm.ShowSetting();
                // Saved under a file named after the library, where LoadSettings looks on the next
                // Init.
                this.SaveSetting();
            }
        }

        public string GetNetConfig()
        {
            if (!this.isLoad)
            {
                return "Не загружена DLL";
            }
            GetNetConfigAsyncMethodCaller caller = new GetNetConfigAsyncMethodCaller(ScanWRMNet.SNReader.ReadNetConfig);
            string result = "";
            // The worker fills the static error and list fields. Polling IsCompleted with DoEvents
            // keeps the UI responsive, and EndInvoke rethrows any exception the worker let escape.
            IAsyncResult asyncResult = caller.BeginInvoke(this.comm, null, null);
            if (!asyncResult.IsCompleted)
            {
                do
                {
                    Application.DoEvents();
                }
                while (!asyncResult.IsCompleted);
            }
            caller.EndInvoke(asyncResult);
            // error is empty when modules were found and holds a message otherwise; it becomes the
            // return value.
            result = error;
            // IDs is rebuilt from the new scan, so records holding serial numbers read earlier are
            // dropped.
            this.IDs.Clear();
            int i = 0;
            if (i < list.Length)
            {
                do
                {
                    this.IDs.Add(list[i]);
                    i++;
                }
                while (i < list.Length);
            }
            return result;
        }

        /// <summary>
        /// Each call resets and returns the same static IDInfo, so a caller that keeps results must
        /// copy the fields before the next call.
        /// </summary>
        public IDInfo GetSerialNumber(string id)
        {
            scanID.ID = id;
            scanID.SN = "";
            scanID.State = "";
            scanID.MeterType = "";
            GetSNAsyncMethodCaller caller = new GetSNAsyncMethodCaller(ScanWRMNet.SNReader.GetSN);
            IAsyncResult asyncResult = caller.BeginInvoke(this.comm, id, null, null);
            if (!asyncResult.IsCompleted)
            {
                do
                {
                    Application.DoEvents();
                }
                while (!asyncResult.IsCompleted);
            }
            caller.EndInvoke(asyncResult);
            return scanID;
        }

        public void Stop([MarshalAs(UnmanagedType.U1)] bool value)
        {
            stop = value;
            // Exchange's flag is static, so one call stops whichever exchange is running; before
            // any exchange exists, only the local flag is set.
            if (exch != null)
            {
                Exchange.Stop(value);
            }
        }

        public void Save(string fileName, [MarshalAs(UnmanagedType.U1)] bool saveWithNull)
        {
            if (this.isLoad)
            {
                List<IDInfo> IDs = new List<IDInfo>();
                int i = 0;
                if (i < this.IDs.Count)
                {
                    do
                    {
                        // Modules without a serial number are left out unless saveWithNull is set.
                        if (saveWithNull || (this.IDs[i].SN != ""))
                        {
                            IDs.Add(this.IDs[i]);
                        }
                        i++;
                    }
                    while (i < this.IDs.Count);
                }
                SaveAsyncMethodCaller caller = new SaveAsyncMethodCaller(ScanWRMNet.SNReader.SaveToFile);
                // Runs the export off the UI thread with the same polling pattern as GetNetConfig.
                IAsyncResult asyncResult = caller.BeginInvoke(fileName, IDs, null, null);
                if (!asyncResult.IsCompleted)
                {
                    do
                    {
                        Application.DoEvents();
                    }
                    while (!asyncResult.IsCompleted);
                }
                caller.EndInvoke(asyncResult);
            }
        }

        public string ProtocolsDir
        {
            get
            {
                return this.protocolDir;
            }
            set
            {
                this.protocolDir = value;
            }
        }

        public string SettingsDir
        {
            get
            {
                return this.settingsDir;
            }
            set
            {
                this.settingsDir = value;
            }
        }

        public bool ScanAll
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.scanAll;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.scanAll = value;
            }
        }

        private void LoadProtSett()
        {
            string line;
            // Reads SettingsDir\scanWRM_dll.dss. The first line is Time, and every later line
            // overwrites the request count, so the last one wins. int.TryParse writes 0 when a
            // line does not parse, replacing the default. If the file does not exist, the Exchange
            // settings are left as they are.
            string path = this.CreateSettingFileName("scanWRM.dll");
            if (File.Exists(path))
            {
                try
                {
                    int time;
                    int requests;
                    StreamReader reader = new StreamReader(path);
                    int lineIndex = 0;
                    // These defaults remain when the file has fewer lines.
                    requests = 2;
                    time = 0x9c4;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (lineIndex == 0)
                        {
                            int.TryParse(line, out time);
                        }
                        else
                        {
                            int.TryParse(line, out requests);
                        }
                        lineIndex++;
                    }
                    reader.Close();
                    // This also sets the post-receive wait to the same time value.
                    Exchange.SetSettings(time, requests);
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        /// <summary>
        /// Writes Time and Request on separate lines, in the order LoadProtSett reads them; write
        /// errors are ignored.
        /// </summary>
        public void SaveProtSett()
        {
            TextWriter writer;
            FileStream stream = null;
            writer = null;
            string path = this.CreateSettingFileName("scanWRM.dll");
            try
            {
                stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                writer = new StreamWriter(stream);
                writer.WriteLine(Exchange.Time.ToString());
                writer.WriteLine(Exchange.Request.ToString());
            }
            catch (Exception)
            {
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Reads byte by byte until ReadByte throws at end of stream. The catch ends the loop, so
        /// any read error likewise returns the bytes read so far. If the file does not exist, the
        /// result is null.
        /// </summary>
        private static byte[] LoadByteArray(string fileName)
        {
            BinaryReader reader;
            FileStream stream = null;
            reader = null;
            if (File.Exists(fileName))
            {
                List<byte> bytes = new List<byte>();
                try
                {
                    stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                    reader = new BinaryReader(stream);
                    reader.BaseStream.Position = 0L;
                    while (true)
                    {
                        bytes.Add(reader.ReadByte());
                    }
                }
                catch (Exception)
                {
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
                return bytes.ToArray();
            }
            return null;
        }

        /// <summary>
        /// Exceptions are caught here and not passed on; the writer and stream are closed either
        /// way.
        /// </summary>
        private static void SaveByteArray(string fileName, byte[] bytesArray)
        {
            int index;
            BinaryWriter writer;
            FileStream stream = null;
            writer = null;
            try
            {
                stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
                writer = new BinaryWriter(stream);
                index = 0;
                while (index < bytesArray.Length)
                {
                    writer.Write(bytesArray[index]);
                    index++;
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Builds SettingsDir\name.dss from the file name alone with dots turned into underscores,
        /// so "scanWRM.dll" gives "scanWRM_dll.dss". The directory is created if it does not exist.
        /// An empty SettingsDir makes the DirectoryInfo constructor throw.
        /// </summary>
        private string CreateSettingFileName(string dllFileName)
        {
            DirectoryInfo directory;
            FileInfo file = new FileInfo(dllFileName);
            string fileName = this.settingsDir + @"\" + file.Name.Replace('.', '_') + ".dss";
            if ((directory = new DirectoryInfo(this.settingsDir)).Exists)
            {
                return fileName;
            }
            directory.Create();
            return fileName;
        }

        private void SaveSetting()
        {
            if (this.isLoad)
            {
                // The isLoad check keeps GetName from being called with no library loaded.
                string path = this.CreateSettingFileName(this.comm.GetName());
                try
                {
                    SaveByteArray(path, this.comm.GetSettings());
                }
                catch (Exception exception)
                {
                    MessageBox.Show(exception.Message);
                }
            }
        }

        private void LoadSettings()
        {
            if (this.isLoad)
            {
                byte[] settings;
                string path = this.CreateSettingFileName(this.comm.GetName());
                if (File.Exists(path))
                {
                    try
                    {
                        // The saved bytes are handed back unchanged to the library as its
                        // settings.
                        settings = LoadByteArray(path);
                        if (settings != null)
                        {
                            this.comm.SetSettings(settings);
                        }
                    }
                    catch (Exception exception)
                    {
                        MessageBox.Show(exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a worker thread. It lists the module descriptions, keeps those that pass
        /// IsCe208, and publishes the error text and found list through the static fields. On an
        /// exception, the message is shown and kept, and the list holds whatever was found before
        /// it.
        /// </summary>
        private static void ReadNetConfig(ZALTETRABridge.Communication comm)
        {
            List<IDInfo> found;
            int index;
            string[] modulesDescriptions = null;
            string id = null;
            (found = new List<IDInfo>()).Clear();
            bool activated = false;
            try
            {
                try
                {
                    // Set before the first call, so the finally block deactivates even when
                    // GetModulesDescriptions throws.
                    activated = true;
                    if ((modulesDescriptions = comm.GetModulesDescriptions()).Length == 0)
                    {
                        error = "Счетчики не найдены";
                        list = found.ToArray();
                        return;
                    }
                    comm.DeActivate();
                    index = 0;
                    while (index < modulesDescriptions.Length)
                    {
                        id = modulesDescriptions[index];
                        // Only IDs that fit the six-byte BCD address used by InheExchange are
                        // kept.
                        if (IsCe208(id))
                        {
                            found.Add(new IDInfo(id, ""));
                        }
                        index++;
                    }
                }
                catch (Exception exception)
                {
                    error = exception.Message;
                    MessageBox.Show(exception.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    list = found.ToArray();
                    return;
                }
            }
            finally
            {
                if (activated)
                {
                    comm.DeActivate();
                }
            }
            string message;
            if (found.Count == 0)
            {
                message = "Счетчики не найдены";
            }
            else
            {
                message = "";
            }
            error = message;
            list = found.ToArray();
        }

        /// <summary>
        /// True for up to 12 ASCII digits, the length that packs into six BCD address bytes. An
        /// empty ID passes, because the loop is skipped.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool IsCe208(string id)
        {
            if (id.Length > 12)
            {
                return false;
            }
            int index = 0;
            if (0 < id.Length)
            {
                do
                {
                    if ((id[index] < '0') || (id[index] > '9'))
                    {
                        return false;
                    }
                    index++;
                }
                while (index < id.Length);
            }
            return true;
        }

        /// <summary>
        /// Tries MekExchange first and, if that gives no serial number or throws, InheExchange.
        /// State becomes "OK" on success, otherwise the last exception message, or a no-answer text
        /// if neither set it. When stop is set, scanID keeps blank fields and the modem is not
        /// touched.
        /// </summary>
        private static void GetSN(ZALTETRABridge.Communication comm, string id)
        {
            string serial = null;
            string cetype;
            string meterType = null;
            scanID.ID = id;
            scanID.SN = "";
            scanID.State = "";
            scanID.MeterType = "";
            if (!stop)
            {
                serial = "";
                // Exceptions from Activate or Connect are not caught here; they reach
                // GetSerialNumber through EndInvoke and skip the deactivation below.
                comm.Activate();
                comm.Connect(true, scanID.ID);
                scanID.MeterType = "";
                try
                {
                    exch = new MekExchange();
                    // Passed by ref; ReadSN overwrites it only when it returns, so on success it
                    // carries the exchange's MeterType.
                    meterType = "CE303";
                    if ((serial = exch.ReadSN(comm, scanID.ID, ref meterType)) != "")
                    {
                        scanID.SN = serial;
                        scanID.MeterType = meterType;
                        scanID.State = "OK";
                    }
                }
                catch (Exception exception)
                {
                    scanID.State = exception.Message;
                }
                // serial is still empty both when the first read threw and when it returned no
                // number.
                if (serial == "")
                {
                    try
                    {
                        exch = new InheExchange();
                        cetype = "";
                        if ((serial = exch.ReadSN(comm, scanID.ID, ref cetype)) != "")
                        {
                            scanID.SN = serial;
                            scanID.MeterType = cetype;
                            scanID.State = "OK";
                        }
                    }
                    catch (Exception exception)
                    {
                        scanID.State = exception.Message;
                    }
                }
                if (scanID.State == "")
                {
                    scanID.State = "Cчетчик не отвечает";
                }
                // Undoes the Connect and Activate above once both attempts are done.
                comm.Connect(false, scanID.ID);
                comm.DeActivate();
            }
        }

        /// <summary>
        /// Writes a sheet named "Net" with a merged title row named Titles, a date row, headers in
        /// row 4 and one row per module from row 5 (list index 0 goes to row 5). Cells are
        /// formatted as text, and "CE" is removed from the meter type, so "CE303" is written as
        /// "303". Any error is shown in a message box instead of propagating.
        /// </summary>
        private static void SaveToFile(string filename, List<IDInfo> IDs)
        {
            IXLWorksheet worksheet;
            int index;
            XLWorkbook workbook;
            IXLStyle style;
            string meterType;
            try
            {
                workbook = new XLWorkbook();
                worksheet = workbook.Worksheets.Add("Net");
                worksheet.Cell(1, 1).Value = "Результат сканирования сети WMRNET";
                DateTime time = DateTime.Now;
                worksheet.Cell(2, 1).Value = "от " + time.ToString();
                worksheet.Range(1, 1, 1, 3).Merge().AddToNamed("Titles");
                worksheet.Cell(4, 1).Value = "Идентификатор";
                worksheet.Cell(4, 2).Value = "Заводской номер";
                worksheet.Cell(4, 3).Value = "Тип счетчика";
                index = 0;
                while (index < IDs.Count)
                {
                    try
                    {
                        int row = index + 5;
                        worksheet.Cell(row, 1).Style.NumberFormat.Format = "@";
                        worksheet.Cell(row, 2).Style.NumberFormat.Format = "@";
                        worksheet.Cell(row, 3).Style.NumberFormat.Format = "@";
                        worksheet.Cell(row, 1).Value = IDs[index].ID;
                        worksheet.Cell(row, 2).Value = IDs[index].SN;
                        // A null MeterType makes Replace throw; the per-row catch then leaves that
                        // row's type cell empty, with ID and SN already written.
                        if (IDs[index].MeterType != string.Empty)
                        {
                            meterType = IDs[index].MeterType.Replace("CE", "");
                        }
                        else
                        {
                            meterType = "";
                        }
                        worksheet.Cell(row, 3).Value = meterType;
                    }
                    catch (Exception)
                    {
                    }
                    index++;
                }
                // A bold, centred style is applied to the range named Titles.
                style = workbook.Style;
                style.Font.Bold = true;
                style.Alignment.Horizontal = XLAlignmentHorizontalValues.Center;
                workbook.NamedRanges.NamedRange("Titles").Ranges.Style = style;
                worksheet.Columns().AdjustToContents();
                workbook.SaveAs(filename);
            }
            catch (Exception exception)
            {
                MessageBox.Show(exception.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Disposing frees the modem library loaded by Init.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.Cleanup();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
