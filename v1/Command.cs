/*
 * Sends one-shot commands to the meter. Each ExecuteCommand opens a session with
 * OpenSesWhithIdentif(Session, false), writes a single command string and closes the session
 * again, so no session stays open between commands. The string is CMDCT with relN in hex, the
 * stored param verbatim, or, for the correction command, param followed by a hex number built from
 * the leading bytes of the value buffer.
 */
using System;
using ZALTETRA.Command;

namespace v1
{
    class ELPLCommandValue : CommandValue
    {
        public int relN;
        ///// <summary>
        /////Выполняется команда
        ///// </summary>
        unsafe public override void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);
            // relN is printed in uppercase hex without padding, so relN 26 gives "CMDCT(1A)".
            String sendStr = String.Format("CMDCT({0:X})", relN);
            ce308.Prot.dll.Write(sendStr);
            ce308.Prot.dll.CloseSes();
        }
    }

    class SimpleCommandValue : CommandValue
    {
        private String param;
        ///// <summary>
        /////Выполняется команда
        ///// </summary>
        unsafe public override void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);
            ce308.Prot.dll.Write(param);
            ce308.Prot.dll.CloseSes();
        }

    }

    // Команда для коррекции NTC2 NTC5
    class CNTCommandValue : CommandValue
    {
        private String param;//команда
        private int EnaClrEnVal;//EnaClrEnVal для количества часов или энергии
        ///// <summary>
        ///// Выполняется команда
        ///// </summary>
        unsafe public override void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            ce308.Prot.dll.OpenSesWhithIdentif(Session, false);

            int i;
            byte[] cArr;
            byte* buffStop = (byte*)(pValue->VBuffer);

            //формирование массива
            cArr = new byte[8];
            // Byte 7 is set only in mode 2, and every byte the switch does not touch stays 0, so
            // any EnaClrEnVal other than 1 or 2 sends a zero value.
            cArr[7] = 0;
            for (i = 0; i < 7; i++)
            {
                cArr[i] = 0;
                switch (EnaClrEnVal)
                {
                    case (1):
                        {
                            //только энергия
                            if (i < 5)
                            {
                                cArr[i] = *(byte*)(i + buffStop);
                            }
                            break;
                        }
                    case (2)://время и энергия
                        {
                            // Mode 2 copies buffer bytes 0–5 into cArr[0..5] and buffer byte 6
                            // into cArr[7], which leaves cArr[6] at zero; mode 1 copies only bytes
                            // 0–4.
                            if (i < 6)
                            {
                                cArr[i] = *(byte*)(i + buffStop);
                            }
                            cArr[7] = *(byte*)(buffStop + 6);
                            break;
                        }
                    default: break; //только время
                }
            }
            ulong val = ZALTETRA.Tools.BitsToINT32(cArr);
            // With param "NTC2" and val 0x1F, the string sent is "NTC2(1F)".
            String sendStr = String.Format("{0}({1:X})", param, val);
            ce308.Prot.dll.Write(sendStr);  //команда коррекции
            ce308.Prot.dll.CloseSes();
        }
    }
}
