using System;
using ZALTETRA.Command;

namespace v1
{
    //переключение тарифа (значение из редактора: 0/1) - запись текущего тарифа TRCUR
    class CommandRelay : ZALTETRA.Command.CommandValue
    {
        public CommandRelay(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);
            // The try/finally closes the session even when Write throws.
            try
            {
                // The first 8 bytes of VBuffer are read as a long and written in decimal, so 1
                // gives "TRCUR(1)".
                ce308.Prot.dll.Write(String.Format("TRCUR({0})", *(long*)pValue->VBuffer));
            }
            finally
            {
                ce308.Prot.dll.CloseSes();
            }
        }
    }

    //установка MAC-адреса (строка 12 шестнадцатеричных цифр) - запись MAC__
    class CommandMAK : ZALTETRA.Command.CommandValue
    {
        public CommandMAK(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            String mac = CommandString(pValue);
            long v;
            // The value is checked before any session is opened, so bad input never reaches the
            // meter. Exactly 12 hex digits make 48 bits, which always fit in a long. Signs, spaces
            // and a "0x" prefix fail the parse.
            if (mac.Length != 12 || !long.TryParse(mac, System.Globalization.NumberStyles.AllowHexSpecifier, null, out v))
                throw new ArgumentException(AdminTools.cConst.EDITOR_FILL_ERR_CAP + ": " + mac);
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);
            try
            {
                // Upper-cased so "a1b2c3d4e5f6" is sent as "A1B2C3D4E5F6".
                ce308.Prot.dll.Write(String.Format("MAC__({0})", mac.ToUpperInvariant()));
            }
            finally
            {
                ce308.Prot.dll.CloseSes();
            }
        }

        //строка значения команды (редактор строки: VBuffer - строка широких символов, VSize - её длина в байтах)
        internal static unsafe String CommandString(COMMAND_VALUE* pValue)
        {
            // VSize is in bytes and each UTF-16 char takes 2, so VSize 24 gives 12 chars. Trailing
            // NULs are dropped. A null buffer gives "", which both callers then reject.
            return pValue->VBuffer == IntPtr.Zero ? "" : System.Runtime.InteropServices.Marshal.PtrToStringUni(pValue->VBuffer, (int)pValue->VSize / 2).TrimEnd('\0');
        }
    }

    //установка заводского номера (строка до 16 символов) - запись SNUMB
    class CommandSNUMB : ZALTETRA.Command.CommandValue
    {
        public CommandSNUMB(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            String sn = CommandMAK.CommandString(pValue).Trim();
            // Bracket, comma and semicolon are rejected because the value is sent inside
            // "SNUMB(...)". Surrounding spaces are trimmed first.
            if (sn.Length == 0 || sn.Length > 16 || sn.IndexOfAny(new char[] { '(', ')', ',', ';' }) >= 0)
                throw new ArgumentException(AdminTools.cConst.EDITOR_FILL_ERR_CAP + ": " + sn);
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);
            try
            {
                ce308.Prot.dll.Write(String.Format("SNUMB({0})", sn));
            }
            finally
            {
                ce308.Prot.dll.CloseSes();
            }
        }
    }
}
