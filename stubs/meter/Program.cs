// Заглушка счётчика ce308 (Энергомера) - внешнего устройства, которого в репозитории нет.
// Отдельная консольная программа: слушает TCP-порт на 127.0.0.1 и отвечает на запросы модуля устройства
// (IEC 61107 "NAME(args)" и кадры DL/T 645-2007) из своего состояния (файл "ключ=значение").
// Клиенты обслуживаются по одному. Запуск: dotnet run --project stubs/meter -- <порт> <файл состояния>
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace AdminTools.Stubs.Meter
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 2 || !int.TryParse(args[0], out port) || port <= 0 || port > 65535 || !File.Exists(args[1]))
            {
                Console.Error.WriteLine("usage: Meter <port> <state-file>");
                return 2;
            }
            MeterState state = new MeterState(Path.GetFullPath(args[1]));
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                Console.WriteLine("client " + client.Client.RemoteEndPoint);
                try
                {
                    state.Refresh();
                    Serve(client, state);
                }
                catch (Exception e)
                {
                    Console.WriteLine("client error: " + e.Message);
                }
                finally
                {
                    client.Close();
                }
                Console.WriteLine("client closed");
            }
        }

        private static void Serve(TcpClient client, MeterState state)
        {
            client.NoDelay = true;
            Link link = new Link(client.GetStream());
            Iec iec = new Iec(state, link);
            Dlt645 dlt = new Dlt645(state, link);
            while (true)
            {
                int b = link.Read(false);
                if (b < 0) return;
                if (b == 0xFE || b == 0x68) dlt.Handle(b);   //кадр DL/T 645 (байты, не текст)
                else iec.Handle(b);
            }
        }

        public static string Show(byte[] data)
        {
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
            {
                int c = b & 0x7F;
                if (c >= 0x20 && c < 0x7F) sb.Append((char)c);
                else sb.Append('<').Append(b.ToString("X2")).Append('>');
            }
            return sb.ToString();
        }
    }

    // Поток байтов клиента: ожидание первого байта сообщения без срока, внутри сообщения - до 3 с на байт
    public class Link
    {
        private const int BYTE_TIMEOUT = 3000;
        private readonly NetworkStream stream;

        public Link(NetworkStream stream)
        {
            this.stream = stream;
        }

        // байт, -1 - клиент закрыл соединение, -2 - истёк срок внутри сообщения
        public int Read(bool inMessage)
        {
            stream.ReadTimeout = inMessage ? BYTE_TIMEOUT : Timeout.Infinite;
            try
            {
                return stream.ReadByte();
            }
            catch (IOException e)
            {
                SocketException se = e.InnerException as SocketException;
                if (inMessage && se != null && se.SocketErrorCode == SocketError.TimedOut) return -2;
                return -1;
            }
        }

        public void Send(byte[] data)
        {
            stream.Write(data, 0, data.Length);
            stream.Flush();
        }
    }
}
