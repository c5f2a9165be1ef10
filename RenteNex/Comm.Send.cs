using System;
using AdminTools;

namespace RenteNex
{
    // Передача через канал связи хоста (модуль типа 4, подключённый в справочнике каналов связи)
    partial class Comm
    {
        public unsafe int Send(byte* buf, uint len)
        {
            cSetting.ICommChannel channel = cSetting.ConnectedChannel();
            // Without a connected channel, nothing is copied and no bytes are sent.
            if (channel == null)
                return cSetting.ERR_NOT_CONNECTED;
            // The channel accepts only a managed array, so len bytes are copied out of buf. buf
            // must hold at least len bytes.
            byte[] data = new byte[len];
            for (int i = 0; i < len; i++)
                data[i] = buf[i];
            return channel.Send(data, data.Length);
        }
    }
}
