using System;
using AdminTools;

namespace RenteNex
{
    // Передача через канал связи хоста (модуль типа 4, подключённый в справочнике каналов связи)
    partial class Comm
    {
        public unsafe int Send(byte* buf, uint len)
        {
            cSetting.LOADED_DLL dll = cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL);
            cSetting.ICommChannel channel = dll == null ? null : dll.Instance as cSetting.ICommChannel;
            if (channel == null || !channel.Connected)
                return cSetting.ERR_NOT_CONNECTED;
            byte[] data = new byte[len];
            for (int i = 0; i < len; i++)
                data[i] = buf[i];
            return channel.Send(data, data.Length);
        }
    }
}
