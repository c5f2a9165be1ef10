using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using AdminTools;
using AdminTools.Stubs;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Управляемый хост: соединения, хранилище и печать через cSetting, как их вызывает cMain</summary>
    public class HostLayerTests
    {
        private static cSetting.STORAGE_DEVICE Device(string Identifier, uint Address)
        {
            cSetting.STORAGE_DEVICE Storage = new cSetting.STORAGE_DEVICE();
            Storage.pIdentifier = Marshal.StringToBSTR(Identifier);
            Storage.dNetAddress = 0;
            Storage.dAddress = Address;
            return Storage;
        }

        [Fact]
        public void CommChannelConnectsToTheHostAndPortOfItsSettingAndShowsPackagesInTheMonitor()
        {
            Fresh.Start();
            TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
            Listener.Start();
            try
            {
                Assert.Contains(cSetting.CommDllList, d => d.Visible && d.DllCaption == "Канал связи TCP (клиент)");
                int Port = ((IPEndPoint)Listener.LocalEndpoint).Port;
                Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "Счётчик на стенде", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:" + Port)));
                cMain.ExchangeMonitorActive = true;
                cMain.MonitorPackage = new cMain.MONITOR_PACKAGE[0];
                Assert.Equal(0, cMain.ChangeActiveCommChan(cGroup.Network.CommChan.Last().ID, -1).Code);

                Assert.Equal(0, cSetting.CheckConnection(4));
                Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, 4, false, false, IntPtr.Zero));
                using (TcpClient Meter = Listener.AcceptTcpClient())
                {
                    Assert.Equal(cConst.CONNECTED, cSetting.CheckConnection(4));
                    Assert.Equal(0, cSetting.CommConnectToDevice(1, new cSetting.SESSION(), IntPtr.Zero));

                    cSetting.ICommChannel Channel = (cSetting.ICommChannel)cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL).Instance;
                    byte[] Request = Encoding.ASCII.GetBytes("/?!\r\n");
                    Assert.Equal(0, Channel.Send(Request, Request.Length));
                    byte[] Got = new byte[Request.Length];
                    for (int n = 0; n < Got.Length; ) n += Meter.GetStream().Read(Got, n, Got.Length - n);
                    Assert.Equal(Request, Got);

                    byte[] Answer = Encoding.ASCII.GetBytes("/EKT5CE308v1\r\n");
                    Meter.GetStream().Write(Answer, 0, Answer.Length);
                    byte[] Buffer = new byte[64];
                    List<byte> Received = new List<byte>();
                    int Count;
                    while (Received.Count < Answer.Length)
                    {
                        Assert.Equal(0, Channel.Receive(Buffer, Buffer.Length, 2000, out Count));
                        Received.AddRange(Buffer.Take(Count));
                    }
                    Assert.Equal(Answer, Received.ToArray());
                    Assert.Equal(cSetting.ERR_TIMEOUT, Channel.Receive(Buffer, Buffer.Length, 100, out Count));

                    Assert.Contains(cMain.MonitorPackage, p => p.Action == 3 && p.ModuleName == TcpChannel.NAME && p.Value.SequenceEqual(Request));
                    Assert.Equal(Answer, cMain.MonitorPackage.Where(p => p.Action == 4).SelectMany(p => p.Value).ToArray());
                    Assert.Equal(0, cSetting.CommConnectToDevice(0, new cSetting.SESSION(), IntPtr.Zero));
                }
                Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_DEACTIVATE, 4, false, false, IntPtr.Zero));
                Assert.Equal(0, cSetting.CheckConnection(4));
            }
            finally
            {
                cMain.ExchangeMonitorActive = false;
                cSetting.FreeDll(4, 0);
                Listener.Stop();
            }
        }

        [Fact]
        public unsafe void StorageGivesBackTheInformationValuesAndDataWrittenAndKeepsJournalEvents()
        {
            Fresh.Start();
            string Root = Path.Combine(cMain.PROG_FOLDER, FileStorage.FOLDER);
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Assert.Contains(cSetting.StorageDllList, d => d.Visible && d.DllCaption == "Хранилище в файлах программы");
            Assert.True(cGroup.AddNewDirectoryItem(2, FileStorage.NAME, "Архив", "Файлы", new byte[0]));
            Assert.Equal(0, cMain.ChangeActiveStorage(cGroup.Network.Storage.Last().ID, -1).Code);
            Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, 5, false, false, IntPtr.Zero));
            IntPtr Module = Marshal.StringToBSTR(cMain.GetDllPathByName(2, "ce308") + "|1");
            Assert.Equal(0, cSetting.StorageLoadDevice(Module));
            cSetting.STORAGE_DEVICE Storage = Device("CE308-1", 5);
            cMain.RequestType = 14;
            try
            {
                //сведения об устройстве
                cSetting.DEVICE_INFORMATION Info = new cSetting.DEVICE_INFORMATION();
                Info.Description = Marshal.StringToBSTR("CE308 v1");
                Info.SerialNumber = Marshal.StringToBSTR("009218054000123");
                Assert.Equal(0, cSetting.StorageExecuteDeviceInfo(1, Storage, &Info));
                Info.Description = Marshal.StringToBSTR(cConst.MAX_STRING);
                Info.SerialNumber = Marshal.StringToBSTR(cConst.MAX_STRING);
                Assert.Equal(0, cSetting.StorageExecuteDeviceInfo(0, Storage, &Info));
                Assert.Equal("CE308 v1", Marshal.PtrToStringUni(Info.Description));
                Assert.Equal("009218054000123", Marshal.PtrToStringUni(Info.SerialNumber));

                //информация
                cSetting.INFO_DESC[] Items = new cSetting.INFO_DESC[2];
                Items[0].InfoID = 0; Items[0].Desc = Marshal.StringToBSTR("Счётчик CE308");
                Items[1].InfoID = 3; Items[1].Desc = Marshal.StringToBSTR("2026");
                fixed (cSetting.INFO_DESC* p = Items) Assert.Equal(0, cSetting.StorageExecuteInformation(1, Storage, p, 2, cMain.fProcessCallBack));
                Assert.All(Items, i => Assert.Equal(1, i.State));
                Items = new cSetting.INFO_DESC[2];
                Items[0].InfoID = 3; Items[0].Desc = Marshal.StringToBSTR(cConst.MAX_STRING);
                Items[1].InfoID = 7; Items[1].Desc = Marshal.StringToBSTR(cConst.MAX_STRING);
                fixed (cSetting.INFO_DESC* p = Items) Assert.Equal(0, cSetting.StorageExecuteInformation(0, Storage, p, 2, cMain.fProcessCallBack));
                Assert.Equal(1, Items[0].State);
                Assert.Equal("2026", Marshal.PtrToStringUni(Items[0].Desc));
                Assert.Equal(0, Items[1].State);

                //значения конфигурации: целое и строка
                cSetting.REQ_VALUE[] Values = new cSetting.REQ_VALUE[2];
                Values[0].ID = 1; Values[0].GroupID = 2; Values[0].ValueID = 0; Values[0].VType = 0; Values[0].VSize = 8;
                Values[0].VBuffer = Marshal.StringToBSTR(new string('\0', 8));
                Marshal.WriteInt64(Values[0].VBuffer, 42);
                Values[1].ID = 1; Values[1].GroupID = 2; Values[1].ValueID = 1; Values[1].VType = 3; Values[1].VSize = 6;
                Values[1].VBuffer = Marshal.StringToBSTR("ABC");
                fixed (cSetting.REQ_VALUE* p = Values) Assert.Equal(0, cSetting.StorageExecuteValue(1, Storage, p, 2, cMain.fProcessCallBack));
                Values[0].VBuffer = Marshal.StringToBSTR(new string('\0', 8));
                Values[1].VBuffer = Marshal.StringToBSTR(cConst.MAX_STRING);
                Values[1].VSize = (uint)cConst.MAX_STRING.Length * 2;
                Values[0].State = Values[1].State = 0;
                fixed (cSetting.REQ_VALUE* p = Values) Assert.Equal(0, cSetting.StorageExecuteValue(0, Storage, p, 2, cMain.fProcessCallBack));
                Assert.Equal(42, Marshal.ReadInt64(Values[0].VBuffer));
                Assert.Equal("ABC", Marshal.PtrToStringUni(Values[1].VBuffer));
                Assert.All(Values, v => Assert.Equal(1, v.State));

                //данные с тарифами
                cSetting.REQ_DATA[] Data = new cSetting.REQ_DATA[1];
                Data[0].DataID = 4; Data[0].MCID = 1; Data[0].TariffID = 2; Data[0].State = 0; Data[0].Value = 1234.5;
                Data[0].DT.Year = 2026; Data[0].DT.Month = 12; Data[0].DT.Day = 1;
                fixed (cSetting.REQ_DATA* p = Data) Assert.Equal(0, cSetting.StorageExecuteData(1, Storage, p, 1, cMain.fProcessCallBack));
                Data[0].State = (int)cConst.DATA_FLAG.WRITTEN; Data[0].Value = 0;
                fixed (cSetting.REQ_DATA* p = Data) Assert.Equal(0, cSetting.StorageExecuteData(0, Storage, p, 1, cMain.fProcessCallBack));
                Assert.Equal(0, Data[0].State);
                Assert.Equal(1234.5, Data[0].Value);

                //события журнала: значения по одному, последнее - IsLast
                cSetting.DATETIME EventDT = new cSetting.DATETIME();
                EventDT.Year = 2026; EventDT.Month = 12; EventDT.Day = 1; EventDT.Hour = 10;
                cSetting.EVENT_VALUE Event = new cSetting.EVENT_VALUE();
                Event.VType = 0; Event.VSize = 8; Event.VBuffer = Marshal.StringToBSTR(new string('\0', 8));
                Marshal.WriteInt64(Event.VBuffer, 7);
                Assert.Equal(0, cSetting.StorageExecuteJournalEvents(Storage, 1, 0, EventDT, &Event, false));
                Event.ValueID = 1;
                Assert.Equal(0, cSetting.StorageExecuteJournalEvents(Storage, 1, 0, EventDT, &Event, true));
                string[] Journal = File.ReadAllLines(Directory.GetFiles(Root, "journal.txt", SearchOption.AllDirectories).Single());
                Assert.Equal(new[] { "1;0;2026-12-01 10:00:00.000;0=0;0700000000000000", "1;0;2026-12-01 10:00:00.000;1=0;0700000000000000" }, Journal);
            }
            finally
            {
                cMain.RequestType = 0;
                cSetting.StorageFreeDevice();
                cSetting.FreeDll(5, 0);
            }
        }

        [Fact]
        public unsafe void PrintWritesTheDeviceAndItsConfigurationValuesToAFile()
        {
            Fresh.Start();
            string Folder = Path.Combine(cMain.PROG_FOLDER, TextPrint.FOLDER);
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            cSetting.STORAGE_DEVICE Storage = Device("CE308-7", 7);
            cSetting.DEVICE_INFORMATION Info = new cSetting.DEVICE_INFORMATION();
            Info.Description = Marshal.StringToBSTR("CE308 v1");
            Info.SerialNumber = Marshal.StringToBSTR("009218054000777");
            cSetting.REQ_VALUE[] Values = new cSetting.REQ_VALUE[2];
            Values[0].ID = 1; Values[0].GroupID = 0; Values[0].VType = 0; Values[0].VSize = 8;
            Values[0].VBuffer = Marshal.StringToBSTR(new string('\0', 8));
            Marshal.WriteInt64(Values[0].VBuffer, 123);
            Values[1].ID = 1; Values[1].GroupID = 1; Values[1].VType = 3; Values[1].VSize = 14;
            Values[1].VBuffer = Marshal.StringToBSTR("Тариф 1");

            Assert.Equal(0, cSetting.PrintActivate(IntPtr.Zero));
            Assert.Equal(0, cSetting.PrintLoadDevice(Marshal.StringToBSTR(cMain.GetDllPathByName(2, "ce308") + "|1")));
            Assert.Equal(0, cSetting.PrintExecuteDeviceInfo(1, Storage, &Info));
            fixed (cSetting.REQ_VALUE* p = Values) Assert.Equal(0, cSetting.PrintExecuteValue(1, Storage, p, 2, null));
            Assert.Equal(0, cSetting.PrintFreeDevice());
            Assert.Equal(0, cSetting.PrintDeActivate());

            string Text = File.ReadAllText(Directory.GetFiles(Folder, "CE308-7_*.txt").Single());
            Assert.Contains("Устройство: ce308, версия 1", Text);
            Assert.Contains("Заводской номер: 009218054000777", Text);
            Assert.Contains("Конфигурация 1, группа 0, параметр 0, значение 0: 123", Text);
            Assert.Contains("Конфигурация 1, группа 1, параметр 0, значение 0: Тариф 1", Text);
        }
    }
}
