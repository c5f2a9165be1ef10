// Заглушка модуля хранилища (тип 5, STORAGE\FileStorage.dll хоста setting.dll): хранит то, что записывает программа,
// в текстовых файлах папки программы STORAGE\<модуль устройств>_<версия>\<идентификатор>_<сеть>_<адрес>\<вид>.txt
// (строки "ключ=значение", UTF-16) и возвращает при чтении. Настроек нет.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace AdminTools.Stubs
{
    public unsafe class FileStorage : cSetting.IStorageModule, IDisposable
    {
        public const string NAME = "FileStorage";
        public const string FOLDER = "STORAGE";

        private bool Active = false;
        private string Device = "";     //папка устройства: <модуль>_<версия>
        //значения событий журналов до IsLast: файл журнала -> записи
        private Dictionary<string, SortedDictionary<string, string>> Journal = new Dictionary<string, SortedDictionary<string, string>>();

        public bool Connected
        {
            get { return Active; }
        }

        public int Activate(byte[] Setting)
        {
            try
            {
                Directory.CreateDirectory(Path.Combine(cMain.PROG_FOLDER, FOLDER));
            }
            catch (Exception)
            {
                return cSetting.ERR_FILE;
            }
            Active = true;
            return 0;
        }

        public int DeActivate()
        {
            int Result = SaveJournal();
            Active = false;
            return Result;
        }

        public void Dispose()
        {
            DeActivate();
        }

        public int LoadDevice(string FileName)
        {
            int Bar = FileName.LastIndexOf('|');
            if (Bar <= 0 || Bar == FileName.Length - 1) return cSetting.ERR_NO_DEVICE;
            string Module = FileName.Substring(0, Bar);
            Module = Module.Substring(Module.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            if (Module.LastIndexOf('.') > 0) Module = Module.Substring(0, Module.LastIndexOf('.'));
            int Result = SaveJournal();
            Device = SafeName(Module + "_" + FileName.Substring(Bar + 1));
            return Result;
        }

        public int FreeDevice()
        {
            int Result = SaveJournal();
            Device = "";
            return Result;
        }

        public int ExecuteDeviceInfo(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.DEVICE_INFORMATION* pInfo)
        {
            return Execute(Action, StorageDevice, "device", 1, null, (i, Records) =>
            {
                if (Action == 1)
                {
                    Records["Description"] = ReadText(pInfo->Description);
                    Records["SerialNumber"] = ReadText(pInfo->SerialNumber);
                }
                else
                {
                    if (Records.ContainsKey("Description")) WriteText(pInfo->Description, Records["Description"]);
                    if (Records.ContainsKey("SerialNumber")) WriteText(pInfo->SerialNumber, Records["SerialNumber"]);
                }
            });
        }

        public int ExecuteInformation(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.INFO_DESC* pInfoDesc, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            return Execute(Action, StorageDevice, "info", Count, fProcessCallBack, (i, Records) =>
            {
                string Key = pInfoDesc[i].InfoID.ToString(), Text;
                if (Action == 1)
                {
                    Records[Key] = ReadText(pInfoDesc[i].Desc);
                    pInfoDesc[i].State = 1;
                }
                else if (Records.TryGetValue(Key, out Text))
                {
                    WriteText(pInfoDesc[i].Desc, Text);
                    pInfoDesc[i].State = 1;
                }
                else pInfoDesc[i].State = 0;
            });
        }

        public int ExecuteValue(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.REQ_VALUE* Value, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            return ExecuteValues("value", Action, StorageDevice, Value, Count, fProcessCallBack);
        }

        public int ExecuteState(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.REQ_VALUE* Value, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            return ExecuteValues("state", Action, StorageDevice, Value, Count, fProcessCallBack);
        }

        //Значения конфигурации и состояния: ключ "ID;группа;параметр;значение", значение "VType;байты буфера (hex)"
        private int ExecuteValues(string Kind, byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.REQ_VALUE* Value, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            return Execute(Action, StorageDevice, Kind, Count, fProcessCallBack, (i, Records) =>
            {
                string Key = Value[i].ID + ";" + Value[i].GroupID + ";" + Value[i].ParameterID + ";" + Value[i].ValueID, Stored;
                if (Action == 1)
                {
                    Records[Key] = Value[i].VType + ";" + ReadBytes(Value[i].VBuffer, Value[i].VSize);
                    Value[i].State = 1;
                }
                else if (Records.TryGetValue(Key, out Stored))
                {
                    WriteBytes(Value[i].VBuffer, Value[i].VSize, Stored.Substring(Stored.IndexOf(';') + 1));
                    Value[i].State = 1;
                }
                else Value[i].State = 0;
            });
        }

        public int ExecuteDataInfo(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.DATA_INFO* pDataInfo, uint Count)
        {
            return Execute(Action, StorageDevice, "datainfo", Count, null, (i, Records) =>
            {
                string Key = pDataInfo[i].DataID.ToString(), Stored;
                if (Action == 1)
                {
                    Records[Key] = pDataInfo[i].ValType + ";" + pDataInfo[i].PeriodType + ";" + pDataInfo[i].PeriodCount;
                }
                else if (Records.TryGetValue(Key, out Stored))
                {
                    string[] Field = Stored.Split(';');
                    pDataInfo[i].ValType = byte.Parse(Field[0]);
                    pDataInfo[i].PeriodType = byte.Parse(Field[1]);
                    pDataInfo[i].PeriodCount = ushort.Parse(Field[2]);
                }
            });
        }

        public int ExecuteMCInfo(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.MC_INFO* pMCInfo, uint Count)
        {
            return Execute(Action, StorageDevice, "mcinfo", Count, null, (i, Records) =>
            {
                string Key = pMCInfo[i].DataID + ";" + pMCInfo[i].MCID, Stored;
                if (Action == 1)
                {
                    Records[Key] = pMCInfo[i].PQGroup + ";" + pMCInfo[i].PQType + ";" + pMCInfo[i].PQMSU;
                }
                else if (Records.TryGetValue(Key, out Stored))
                {
                    string[] Field = Stored.Split(';');
                    pMCInfo[i].PQGroup = int.Parse(Field[0]);
                    pMCInfo[i].PQType = int.Parse(Field[1]);
                    pMCInfo[i].PQMSU = int.Parse(Field[2]);
                }
            });
        }

        public int ExecuteMCDevice(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.MC_DEVICE* pMCDevice, uint Count)
        {
            return Execute(Action, StorageDevice, "mcdevice", Count, null, (i, Records) =>
            {
                string Key = pMCDevice[i].DataID + ";" + pMCDevice[i].MCID, Stored;
                if (Action == 1)
                {
                    Records[Key] = pMCDevice[i].ID + ";" + pMCDevice[i].NetAddr + ";" + pMCDevice[i].Addr + ";" + ReadText(pMCDevice[i].pIdentifier);
                }
                else if (Records.TryGetValue(Key, out Stored))
                {
                    string[] Field = Stored.Split(new[] { ';' }, 4);
                    pMCDevice[i].ID = uint.Parse(Field[0]);
                    pMCDevice[i].NetAddr = uint.Parse(Field[1]);
                    pMCDevice[i].Addr = uint.Parse(Field[2]);
                    WriteText(pMCDevice[i].pIdentifier, Field[3]);
                }
            });
        }

        //Тарифы данных: ключ - DataID, значение - номера тарифов через ";"
        public int SaveTariffInfo(cSetting.STORAGE_DEVICE StorageDevice, cSetting.STORAGE_TARIFF_DESC* pDesc, uint Count)
        {
            HashSet<int> Written = new HashSet<int>();
            return Execute(1, StorageDevice, "tariff", Count, null, (i, Records) =>
            {
                string Key = pDesc[i].DataID.ToString();
                Records[Key] = (Written.Add(pDesc[i].DataID) ? "" : Records[Key] + ";") + pDesc[i].TariffID;
            });
        }

        //Данные: ключ "DataID;MCID;тариф;дата", значение "состояние;значение". Текущие значения (тип периода 6 или средние - тип
        //значений 7, см. ExecuteDataInfo) программа спрашивает с текущим временем: им отвечает последняя запись показателя и тарифа с её датой
        public int ExecuteData(byte Action, cSetting.STORAGE_DEVICE StorageDevice, cSetting.REQ_DATA* pReqData, uint Count, cSetting.ptrProcessCallBack fProcessCallBack)
        {
            SortedDictionary<string, string> Info = null;
            return Execute(Action, StorageDevice, "data", Count, fProcessCallBack, (i, Records) =>
            {
                string Item = pReqData[i].DataID + ";" + pReqData[i].MCID + ";" + pReqData[i].TariffID + ";", Key = Item + DTString(pReqData[i].DT), Stored, Type;
                if (Action == 0 && !Records.ContainsKey(Key) && (Info = Info ?? Load(Path.Combine(DeviceFolder(StorageDevice), "datainfo.txt"))).TryGetValue(pReqData[i].DataID.ToString(), out Type) && (Type.StartsWith("7;") || Type.Split(';')[1] == "6"))
                {
                    Key = Records.Keys.LastOrDefault(k => k.StartsWith(Item, StringComparison.Ordinal)) ?? Key;
                    ushort[] DT = Key.Substring(Item.Length).Split('-', ' ', ':').Select(ushort.Parse).ToArray();
                    pReqData[i].DT = new cSetting.DATETIME { Year = DT[0], Month = DT[1], Day = DT[2], Hour = DT[3], Min = DT[4], Sec = DT[5] };
                }
                if (Action == 1)
                {
                    Records[Key] = pReqData[i].State + ";" + pReqData[i].Value.ToString("R", CultureInfo.InvariantCulture);
                }
                else if (Records.TryGetValue(Key, out Stored))
                {
                    string[] Field = Stored.Split(';');
                    pReqData[i].State = int.Parse(Field[0]);
                    pReqData[i].Value = double.Parse(Field[1], CultureInfo.InvariantCulture);
                }
            });
        }

        //События журналов: ключ "журнал;источник;дата;значение", значение "VType;байты (hex)"; сохраняются при IsLast
        public int ExecuteJournalEvents(cSetting.STORAGE_DEVICE StorageDevice, int JournalID, int SourceIndex, cSetting.DATETIME EventDT, cSetting.EVENT_VALUE* RValue, bool IsLast)
        {
            string Folder = DeviceFolder(StorageDevice);
            if (Folder == "") return cSetting.ERR_NO_DEVICE;
            string FileName = Path.Combine(Folder, "journal.txt");
            SortedDictionary<string, string> Records;
            if (!Journal.TryGetValue(FileName, out Records))
            {
                Records = new SortedDictionary<string, string>(StringComparer.Ordinal);
                Journal[FileName] = Records;
            }
            if (RValue != null)
            {
                Records[JournalID + ";" + SourceIndex + ";" + DTString(EventDT) + "." + EventDT.MSec.ToString("D3") + ";" + RValue->ValueID] = RValue->VType + ";" + ReadBytes(RValue->VBuffer, RValue->VSize);
            }
            return IsLast ? SaveJournal() : 0;
        }

        private int SaveJournal()
        {
            try
            {
                foreach (KeyValuePair<string, SortedDictionary<string, string>> File in Journal)
                {
                    SortedDictionary<string, string> Records = Load(File.Key);
                    foreach (KeyValuePair<string, string> Record in File.Value) Records[Record.Key] = Record.Value;
                    Save(File.Key, Records);
                }
            }
            catch (Exception)
            {
                return cSetting.ERR_FILE;
            }
            finally
            {
                Journal.Clear();
            }
            return 0;
        }

        //Чтение (Action 0) или запись (1) записей вида для прибора; Item обрабатывает i-ю структуру вызывающего
        private int Execute(byte Action, cSetting.STORAGE_DEVICE StorageDevice, string Kind, uint Count, cSetting.ptrProcessCallBack fProcessCallBack, Action<int, SortedDictionary<string, string>> Item)
        {
            string Folder = DeviceFolder(StorageDevice);
            if (Folder == "") return cSetting.ERR_NO_DEVICE;
            string FileName = Path.Combine(Folder, Kind + ".txt");
            int Result = 0;
            try
            {
                SortedDictionary<string, string> Records = Load(FileName);
                for (int i = 0; i < Count && Result == 0; i++)
                {
                    Item(i, Records);
                    if (fProcessCallBack != null && fProcessCallBack(1) == 0) Result = cSetting.ERR_CANCELED;
                }
                if (Action == 1) Save(FileName, Records);
            }
            catch (Exception)
            {
                return cSetting.ERR_FILE;
            }
            return Result;
        }

        //Папка прибора или "", если устройство не задано
        private string DeviceFolder(cSetting.STORAGE_DEVICE StorageDevice)
        {
            if (Device == "") return "";
            string Identifier = ReadText(StorageDevice.pIdentifier).Trim();
            return Path.Combine(cMain.PROG_FOLDER, FOLDER, Device, SafeName(Identifier + "_" + StorageDevice.dNetAddress + "_" + StorageDevice.dAddress));
        }

        private static string SafeName(string Name)
        {
            foreach (char c in Path.GetInvalidFileNameChars().Concat(new[] { '\\', '/', ':', '*', '?', '"', '<', '>', '|' })) Name = Name.Replace(c, '_');
            return Name;
        }

        private static string DTString(cSetting.DATETIME DT)
        {
            return DT.Year.ToString("D4") + "-" + DT.Month.ToString("D2") + "-" + DT.Day.ToString("D2") + " " + DT.Hour.ToString("D2") + ":" + DT.Min.ToString("D2") + ":" + DT.Sec.ToString("D2");
        }

        private static SortedDictionary<string, string> Load(string FileName)
        {
            SortedDictionary<string, string> Records = new SortedDictionary<string, string>(StringComparer.Ordinal);
            if (File.Exists(FileName))
            {
                foreach (string Line in File.ReadAllLines(FileName, Encoding.Unicode))
                {
                    int Eq = Line.IndexOf('=');
                    if (Eq > 0) Records[Line.Substring(0, Eq)] = Unescape(Line.Substring(Eq + 1));
                }
            }
            return Records;
        }

        //Обратное экранированию в Save: \\ \r \n
        private static string Unescape(string Text)
        {
            StringBuilder Result = new StringBuilder();
            for (int k = 0; k < Text.Length; k++)
            {
                if (Text[k] == '\\' && k + 1 < Text.Length)
                {
                    k++;
                    Result.Append(Text[k] == 'n' ? '\n' : (Text[k] == 'r' ? '\r' : Text[k]));
                }
                else Result.Append(Text[k]);
            }
            return Result.ToString();
        }

        private static void Save(string FileName, SortedDictionary<string, string> Records)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FileName));
            File.WriteAllLines(FileName, Records.Select(r => r.Key + "=" + r.Value.Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n")), Encoding.Unicode);
        }

        private static string ReadText(IntPtr pText)
        {
            return pText == IntPtr.Zero ? "" : Marshal.PtrToStringUni(pText);
        }

        //Текст в буфер BSTR вызывающего: не длиннее буфера, с завершающим нулём
        private static void WriteText(IntPtr pBuffer, string Text)
        {
            if (pBuffer == IntPtr.Zero) return;
            int Length = Math.Min(Text.Length, Marshal.ReadInt32(pBuffer, -4) / 2);
            Marshal.Copy(Text.ToCharArray(), 0, pBuffer, Length);
            Marshal.WriteInt16(pBuffer, Length * 2, 0);
        }

        private static string ReadBytes(IntPtr pBuffer, uint Size)
        {
            if (pBuffer == IntPtr.Zero || Size == 0) return "";
            byte[] Bytes = new byte[Size];
            Marshal.Copy(pBuffer, Bytes, 0, Bytes.Length);
            return BitConverter.ToString(Bytes).Replace("-", "");
        }

        //Байты в буфер вызывающего: не больше Size, за ними - ноль (конец строки), если есть место
        private static void WriteBytes(IntPtr pBuffer, uint Size, string Hex)
        {
            if (pBuffer == IntPtr.Zero) return;
            int Length = Math.Min(Hex.Length / 2, (int)Size);
            for (int k = 0; k < Length; k++) Marshal.WriteByte(pBuffer, k, Convert.ToByte(Hex.Substring(k * 2, 2), 16));
            for (int k = Length; k < Math.Min(Length + 2, (int)Size); k++) Marshal.WriteByte(pBuffer, k, 0);
        }
    }
}
