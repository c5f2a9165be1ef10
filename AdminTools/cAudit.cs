using System;
using System.IO;
using System.Text;

namespace AdminTools
{
    /// <summary>Событие аудита: запрос к устройству и его результат</summary>
    public struct AUDIT_EVENT
    {
        public int SectionID;
        public int PageID;
        public uint ObjectAddress;
        public uint DeviceAddress;
        public string DeviceIdentifier;
        public DateTime DT;
        public byte EventType;
        public byte UserType;
        public string UserName;
        public string ActionDesc;
        public string ResultDesc;
    }

    /// <summary>Аудит: события дописываются строкой в файл SETTING\audit.log</summary>
    public class cAudit
    {
        public void SaveEvents(AUDIT_EVENT Event)
        {
            try
            {
                // CreateDirectory does nothing if the folder exists, so calling it every time is
                // harmless.
                Directory.CreateDirectory(cMain.SETTING_FOLDER);
                // The path is joined without a separator, so SETTING_FOLDER must end with one.
                // Each event becomes one line of eleven tab-separated fields, written as UTF-16.
                File.AppendAllText(cMain.SETTING_FOLDER + "audit.log", string.Join("\t", Event.DT.ToString("dd.MM.yyyy HH:mm:ss"),
                    Event.EventType, Event.SectionID, Event.PageID, Event.ObjectAddress, Event.DeviceAddress, Event.DeviceIdentifier,
                    Event.UserType, Event.UserName, Event.ActionDesc, Event.ResultDesc) + Environment.NewLine, Encoding.Unicode);
            }
            catch (IOException) { }
        }
    }
}
