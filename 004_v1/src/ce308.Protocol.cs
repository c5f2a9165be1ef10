using System;
using System.Collections.Generic;

namespace ce308
{
    /// <summary>
    /// Обмен со счётчиком: сессия, запросы IEC 61107 "NAME(args)" и DLMS.
    /// Выбранные хостом протокол и канал связи (DeviceSetProtocol / DeviceSetCommunications) запоминаются здесь;
    /// сам обмен - задача протокола (Protocol I/O).
    /// </summary>
    public partial class Protocol
    {
        public List<string> valuesArr = new List<string>();                          //значения последнего ответа
        public Dictionary<string, string[]> groupValues = new Dictionary<string, string[]>(); //ответы группового чтения по имени параметра
        private string protocolPath = "";
        private string commPath = "";

        public unsafe int Load(char* pFileName)
        {
            protocolPath = pFileName == null ? "" : new string(pFileName);
            return 0;
        }

        public unsafe int SetCommDll(char* pFileName)
        {
            commPath = pFileName == null ? "" : new string(pFileName);
            return 0;
        }

        public int OpenSesWhithIdentif(SESSION Session)
        {
            return OpenSesWhithIdentif(Session, true);
        }

        public int OpenSesWhithIdentif(SESSION Session, bool isIdentif)
        {
            throw new NotImplementedException();
        }

        public int CloseSes()
        {
            throw new NotImplementedException();
        }

        public int Read(string param)
        {
            throw new NotImplementedException();
        }

        public int Write(string param)
        {
            throw new NotImplementedException();
        }

        public int ReadGroup(SESSION Session, string param)
        {
            throw new NotImplementedException();
        }

        public int ReadFastWithERR(SESSION Session, string param)
        {
            throw new NotImplementedException();
        }

        public bool IsDLMS()
        {
            throw new NotImplementedException();
        }

        public bool IsGroupRead()
        {
            throw new NotImplementedException();
        }

        public bool IsPLC()
        {
            throw new NotImplementedException();
        }

        public string GetCEAddress()
        {
            throw new NotImplementedException();
        }

        public unsafe byte[] Read(char* pIdentifier, int index, byte* param, bool isoterwise)
        {
            throw new NotImplementedException();
        }
    }
}
