/*
 * Render a journal's events as text. Each event's number and caption go to the first value buffer;
 * for selected codes, a second caption and a data string go to the second and third buffers.
 * Events are looked up by EventID in the source's JournalEventList. Some codes carry a hex count
 * of seconds, which SecToDT turns into hours:minutes:seconds. GetJournalEventCode builds the same
 * code-plus-SourceID value as the IEC journals.
 */
using System;
using System.Globalization;
using ce308;
using ZALTETRA;
using ZALTETRA.Journal;

namespace v2
{
    /// <summary>
    /// Класс журнала событий СМП 
    /// </summary>
    class Journal_SMP : ZALTETRA.Journal.JSource
    {
        protected UInt32 lastIndex;
        /// <summary>
        /// Initialised here, so the list exists whichever constructor runs.
        /// </summary>
        protected ZALTETRA.Journal.JournalEventList list = new JournalEventList();

        /// <summary>
        /// Splits a count of seconds into hours, minutes and seconds; hours are neither capped at
        /// 24 nor padded. For 3725, h = 1, (3725 - 3600) / 60 = 2 and 3725 - 62 * 60 = 5, giving
        /// "1:02:05".
        /// </summary>
        public static string SecToDT(UInt64 sec)
        {
            UInt64 h = sec / 3600;
            return String.Format("{0}:{1:D2}:{2:D2}", h, (sec - h * 3600) / 60, sec - (sec / 60) * 60);
        }

        public override unsafe void GetJournalEventDesc(int EventID, DATETIME* pEventDT, EVENT_VALUE* pValue, UInt32 Count)
        {
            var ev = list.GetEvent(EventID);
            Tools.SetDateToBuffer(pEventDT, ev.GetDT());

            var code = ev.Gethex8();
            // Codes below 126 take their caption from 8749 upward: code 5 reads caption 8754 and
            // shows "5. " followed by that text. Codes from 126 up show only the number.
            string codeStr = code < 126
                ? $"{code}. {Service.GetCaption((int)code + 8749)}"
                : $"{code}. ";
            Tools.StrToWchar(codeStr, pValue->VBuffer);

            // Local helper that writes a caption to pValue[1] and a data string to pValue[2], so
            // the caller must supply at least three EVENT_VALUE entries.
            void Set(int captionId, string resultData)
            {
                Tools.StrToWchar(Service.GetCaption(captionId), pValue[1].VBuffer);
                Tools.StrToWchar(resultData, pValue[2].VBuffer);
            }

            // Codes not listed, such as 47, 60 or any code from 126 up, leave pValue[1] and
            // pValue[2] unwritten.
            switch (code)
            {
                case 5:
                    Set(8901, ev.Gethex32());
                    break;
                case 6:
                    Set(8900, ev.Gethex32());
                    break;
                // This whole range shares one caption and shows the raw Gethex32 string unchanged.
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 23:
                case 24:
                case 25:
                case 26:
                case 27:
                case 29:
                case 30:
                case 31:
                case 32:
                case 33:
                case 34:
                case 35:
                case 36:
                case 37:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 49:
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                case 56:
                case 57:
                    Set(8902, ev.Gethex32());
                    break;
                case 46:
                case 58:
                case 59:
                case 92:
                    Set(8903, ev.Gethex32());
                    break;
                // These codes hold a duration: the hex string is parsed as seconds, so "E8D" is
                // 3725 and shows as "1:02:05". A non-hex string makes ulong.Parse throw a
                // FormatException.
                case 61:
                    Set(8909, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 63:
                    Set(8914, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 65:
                    Set(8911, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 67:
                    Set(8906, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 69:
                    Set(8912, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 77:
                    Set(8904, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 79:
                    Set(8905, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 81:
                    Set(8907, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 83:
                    Set(8913, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 89:
                    Set(8908, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 91:
                    Set(8910, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                case 122:
                    Set(8915, SecToDT(ulong.Parse(ev.Gethex32(), NumberStyles.HexNumber)));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same layout as Journal_IEC.GetJournalEventCode: code 7 with SourceID 2 gives 7 + 0x200 =
        /// 519.
        /// </summary>
        public override unsafe void GetJournalEventCode(int EventID, DATETIME* pEventDT, long* pCode)
        {
            var ev = list.GetEvent(EventID);

            Tools.SetDateToBuffer(pEventDT, ev.GetDT());
            *(ulong*)(pCode) = (uint)((int)ev.Gethex8() + SourceID * 0x100);
        }
    }
}
