using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Xunit;

namespace AdminTools.Tests
{
    public class Ce102FramesTests
    {
        /// <summary>
        /// Кадр CE102 (Ce102Exch.Send) уходит через канал связи хоста: END, OPT, адреса (младший байт первым), PAL,
        /// CRC8 (полином 0xB5) по OPT..PAL, END; байты END/ESC внутри заменены парами ESC-repEND/ESC-repESC
        /// </summary>
        [Fact]
        public void FrameGoesThroughTheCommChannel()
        {
            // Port 0 lets the system pick a free port, read back from LocalEndpoint.
            TcpListener Device = new TcpListener(IPAddress.Loopback, 0);
            Device.Start();
            using (MeterStandIn Stand = new MeterStandIn { Port = ((IPEndPoint)Device.LocalEndpoint).Port })
            {
                Stand.Connect();
                using (Socket Link = Device.AcceptSocket())
                {
                    // Looked up by name, so a renamed type shows up as a failure at run time, not
                    // at build time.
                    Type Exch = typeof(cSetting).Assembly.GetType("ce102.Ce102Exch");
                    object Frame = Activator.CreateInstance(Exch, (ushort)0x1234, (ushort)0xC0DB, 0u, (ushort)0x0101, new byte[] { 0xC0, 0x01 });
                    Exch.GetMethod("Send").Invoke(Frame, null);
                    byte[] Got = new byte[64];
                    Link.ReceiveTimeout = 5000;
                    int n = Link.Receive(Got);
                    // Addresses go low byte first: 0x1234 is 34-12. In 0xC0DB, DB becomes DB-DD
                    // and C0 becomes DB-DC.
                    Assert.Equal("C0-48-34-12-DB-DD-DB-DC-00-00-00-00-D2-01-01-DB-DC-01-B4-C0", BitConverter.ToString(Got, 0, n));
                }
            }
            Device.Stop();
        }
    }
}
