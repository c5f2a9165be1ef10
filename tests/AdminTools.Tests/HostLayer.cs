using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using AdminTools;
using AdminTools.Stubs;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Управляемый хост: соединения через cSetting, как их вызывает cMain</summary>
    public class HostLayerTests
    {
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
                // The list is emptied so only this test's packages are checked.
                cMain.MonitorPackage = new cMain.MONITOR_PACKAGE[0];
                Assert.Equal(0, cMain.ChangeActiveCommChan(cGroup.Network.CommChan.Last().ID, -1).Code);

                // Before activation the state is 0, not CONNECTED.
                Assert.Equal(0, cSetting.CheckConnection(4));
                Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_ACTIVATE, 4, false, false, IntPtr.Zero));
                // The channel's connection waits in the listener's backlog, so Accept returns at
                // once.
                using (TcpClient Meter = Listener.AcceptTcpClient())
                {
                    Assert.Equal(cConst.CONNECTED, cSetting.CheckConnection(4));
                    Assert.Equal(0, cSetting.CommConnectToDevice(1, new cSetting.SESSION(), IntPtr.Zero));

                    cSetting.ICommChannel Channel = (cSetting.ICommChannel)cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL).Instance;
                    byte[] Request = Encoding.ASCII.GetBytes("/?!\r\n");
                    Assert.Equal(0, Channel.Send(Request, Request.Length));
                    byte[] Got = new byte[Request.Length];
                    // Read may return fewer bytes than asked for, so it is repeated until all have
                    // arrived.
                    for (int n = 0; n < Got.Length; ) n += Meter.GetStream().Read(Got, n, Got.Length - n);
                    Assert.Equal(Request, Got);

                    byte[] Answer = Encoding.ASCII.GetBytes("/EKT5CE308v1\r\n");
                    Meter.GetStream().Write(Answer, 0, Answer.Length);
                    byte[] Buffer = new byte[64];
                    List<byte> Received = new List<byte>();
                    int Count;
                    // Receive can hand back the answer in parts; parts are collected up to the
                    // full answer length.
                    while (Received.Count < Answer.Length)
                    {
                        Assert.Equal(0, Channel.Receive(Buffer, Buffer.Length, 2000, out Count));
                        Received.AddRange(Buffer.Take(Count));
                    }
                    Assert.Equal(Answer, Received.ToArray());
                    // Nothing more was sent, so a 100 ms wait must end with ERR_TIMEOUT.
                    Assert.Equal(cSetting.ERR_TIMEOUT, Channel.Receive(Buffer, Buffer.Length, 100, out Count));

                    Assert.Contains(cMain.MonitorPackage, p => p.Action == 3 && p.ModuleName == TcpChannel.NAME && p.Value.SequenceEqual(Request));
                    // Received bytes may be logged over several packages; joined together they
                    // must equal the answer.
                    Assert.Equal(Answer, cMain.MonitorPackage.Where(p => p.Action == 4).SelectMany(p => p.Value).ToArray());
                    Assert.Equal(0, cSetting.CommConnectToDevice(0, new cSetting.SESSION(), IntPtr.Zero));
                }
                Assert.Equal(0, cSetting.SetConnection(cConst.CONNECTION_DEACTIVATE, 4, false, false, IntPtr.Zero));
                Assert.Equal(0, cSetting.CheckConnection(4));
            }
            finally
            {
                // Runs even after a failed assertion, so the monitor flag and the loaded channel
                // module never reach the next test.
                cMain.ExchangeMonitorActive = false;
                cSetting.FreeDll(4, 0);
                Listener.Stop();
            }
        }
    }
}
