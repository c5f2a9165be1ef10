// Заглушка модуля канала связи (тип 4, COMM\TcpChannel.dll хоста setting.dll): TCP-клиент.
// Настройки (блок ExecuteSetting) - текст UTF-8 "хост:порт", например "127.0.0.1:5000"; адрес в коде не задан,
// без настроек канал не открывается (ERR_SETTING). Пакеты обмена передаются монитору программы (3 - передан, 4 - принят).
using System;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace AdminTools.Stubs
{
    public class TcpChannel : cSetting.ICommChannel, IDisposable
    {
        public const string NAME = "TcpChannel";
        private const int CONNECT_TIMEOUT = 5000;   //мс
        public string Name = NAME;                  //имя модуля в мониторе обмена

        private TcpClient Client = null;
        private byte[] ActiveSetting = new byte[0];

        public bool Connected
        {
            get { return Client != null && Client.Connected; }
        }

        public int Activate(byte[] Setting)
        {
            DeActivate();
            string Text = Encoding.UTF8.GetString(Setting ?? new byte[0]).Trim('\0', ' ');
            int Colon = Text.LastIndexOf(':');
            int Port;
            if (Colon <= 0 || !int.TryParse(Text.Substring(Colon + 1), out Port) || Port <= 0 || Port > 65535) return cSetting.ERR_SETTING;

            TcpClient NewClient = new TcpClient();
            try
            {
                if (!NewClient.ConnectAsync(Text.Substring(0, Colon), Port).Wait(CONNECT_TIMEOUT)) throw new TimeoutException();
            }
            catch (Exception)
            {
                NewClient.Close();
                return cSetting.ERR_CONNECT;
            }
            NewClient.NoDelay = true;
            Client = NewClient;
            ActiveSetting = (byte[])(Setting ?? new byte[0]).Clone();
            return 0;
        }

        public int DeActivate()
        {
            if (Client != null) Client.Close();
            Client = null;
            return 0;
        }

        public void Dispose()
        {
            DeActivate();
        }

        public int ConnectToDevice(byte Action, byte[] Setting)
        {
            if (Client == null) return cSetting.ERR_NOT_CONNECTED;
            if (Action == 1)
            {
                //настройки канала сменились или устройство закрыло соединение - подключаемся заново
                Socket S = Client.Client;
                bool Closed = !S.Connected || (S.Poll(0, SelectMode.SelectRead) && S.Available == 0);
                if (Closed || !ActiveSetting.SequenceEqual(Setting ?? new byte[0]))
                {
                    int Result = Activate(Setting);
                    if (Result != 0) return Result;
                }
            }
            //ответы, оставшиеся от прежнего обмена, отбрасываются
            byte[] Rest = new byte[1024];
            try
            {
                while (Client.Client.Available > 0) Client.Client.Receive(Rest);
            }
            catch (SocketException)
            {
                return cSetting.ERR_EXCHANGE;
            }
            return 0;
        }

        public int Send(byte[] Buffer, int Count)
        {
            if (!Connected) return cSetting.ERR_NOT_CONNECTED;
            try
            {
                Client.GetStream().Write(Buffer, 0, Count);
            }
            catch (Exception)
            {
                return cSetting.ERR_EXCHANGE;
            }
            cSetting.ExchangeMonitor(cConst.DLL_COMM, Name, cSetting.MONITOR_SEND, Buffer, Count);
            return 0;
        }

        public int Receive(byte[] Buffer, int Count, int TimeOut, out int ReceiveCount)
        {
            ReceiveCount = 0;
            if (!Connected) return cSetting.ERR_NOT_CONNECTED;
            try
            {
                if (!Client.Client.Poll((int)Math.Min((long)Math.Max(TimeOut, 0) * 1000, int.MaxValue), SelectMode.SelectRead)) return cSetting.ERR_TIMEOUT;
                ReceiveCount = Client.Client.Receive(Buffer, 0, Count, SocketFlags.None);
            }
            catch (Exception)
            {
                return cSetting.ERR_EXCHANGE;
            }
            //ноль байт после ожидания - устройство закрыло соединение
            if (ReceiveCount == 0) return cSetting.ERR_EXCHANGE;
            cSetting.ExchangeMonitor(cConst.DLL_COMM, Name, cSetting.MONITOR_RECEIVE, Buffer, ReceiveCount);
            return 0;
        }
    }
}
