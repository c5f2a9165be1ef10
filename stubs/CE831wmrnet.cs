// Заглушка драйвера модема CE831 сети WM-RNet (COMM\CE831wmrnet.dll, его загружает ZALTETRABridge.Communication сканера ScanWRMNet).
// Радиосеть модема - его настройки: текст UTF-8 "идентификатор=хост:порт;..." (модули сети и заглушки счётчиков, которые
// отвечают за них, например "000000000101=127.0.0.1:5000"); адресов в коде нет. Связь с модулем (Connect) - канал TcpChannel
// к счётчику модуля; запрос передаётся ему, ответ - обратно. Модуль, за которым счётчик не отвечает, молчит.
using System;
using System.Collections.Generic;
using System.Text;

namespace AdminTools.Stubs
{
    public class CE831wmrnet : IDisposable
    {
        public const string NAME = "CE831wmrnet";
        public const int ERR_NO_NETWORK = 1, ERR_NOT_ACTIVE = 2;

        private byte[] Setting = new byte[0];
        private bool Active = false;
        private TcpChannel Module = null;

        //модули радиосети из настроек: идентификатор -> хост:порт счётчика
        private Dictionary<string, string> Network()
        {
            Dictionary<string, string> Modules = new Dictionary<string, string>();
            foreach (string Item in Encoding.UTF8.GetString(Setting).Split(new[] { ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int Eq = Item.IndexOf('=');
                if (Eq > 0) Modules[Item.Substring(0, Eq).Trim()] = Item.Substring(Eq + 1).Trim();
            }
            return Modules;
        }

        public byte[] GetSettings()
        {
            return (byte[])Setting.Clone();
        }

        public int SetSettings(byte[] Value)
        {
            Setting = (byte[])(Value ?? new byte[0]).Clone();
            return 0;
        }

        /// <summary>Диалог настроек модема: модули радиосети</summary>
        public int ShowSetting(IntPtr MainHWND)
        {
            string[] Values = frmProperty.Edit(NAME, new[] { cConst.SETTING_CAP }, new[] { Encoding.UTF8.GetString(Setting) });
            if (Values == null) return 1;
            Setting = Encoding.UTF8.GetBytes(Values[0]);
            return 0;
        }

        public string GetErrorDescription(int Code)
        {
            return Code == ERR_NO_NETWORK ? "В настройках модема нет модулей сети" : Code == ERR_NOT_ACTIVE ? "Модем не активирован" : "Ошибка модема " + Code;
        }

        /// <summary>Состав радиосети: идентификаторы модулей</summary>
        public string[] GetModulesDescriptions()
        {
            return new List<string>(Network().Keys).ToArray();
        }

        public int Activate()
        {
            if (Network().Count == 0) return ERR_NO_NETWORK;
            Active = true;
            return 0;
        }

        public int DeActivate()
        {
            Connect(false, "");
            Active = false;
            return 0;
        }

        /// <summary>Связь с модулем ID (Open) или её завершение</summary>
        public int Connect(bool Open, string ID)
        {
            if (Module != null) Module.DeActivate();
            Module = null;
            if (!Open) return 0;
            if (!Active) return ERR_NOT_ACTIVE;
            string Address;
            if (!Network().TryGetValue(ID, out Address)) return 0;
            Module = new TcpChannel { Name = NAME };
            if (Module.Activate(Encoding.UTF8.GetBytes(Address)) != 0) Module = null;   //счётчик модуля не отвечает: запросы уходят в эфир без ответа
            return 0;
        }

        public int Send(byte[] Buffer, int Count)
        {
            if (!Active) return ERR_NOT_ACTIVE;
            if (Module != null) return Module.Send(Buffer, Count);
            cSetting.ExchangeMonitor(cConst.DLL_COMM, NAME, cSetting.MONITOR_SEND, Buffer, Count);
            return 0;
        }

        /// <summary>Принятые байты (не более Count); ждёт первые не дольше TimeOut мс, ничего не принято - ReceiveCount 0</summary>
        public int Receive(byte[] Buffer, int Count, int TimeOut, out int ReceiveCount)
        {
            ReceiveCount = 0;
            if (!Active) return ERR_NOT_ACTIVE;
            if (Module == null)
            {
                System.Threading.Thread.Sleep(Math.Max(TimeOut, 0));
                return 0;
            }
            //тишина в эфире и закрытое счётчиком соединение - ничего не принято
            int Result = Module.Receive(Buffer, Count, TimeOut, out ReceiveCount);
            return Result == cSetting.ERR_TIMEOUT || Result == cSetting.ERR_EXCHANGE ? 0 : Result;
        }

        public void Dispose()
        {
            DeActivate();
        }
    }
}
