using System;
using ZALTETRA.Command;

namespace v1
{
    //переключение тарифа (значение из редактора: 0/1)
    class CommandRelay : ZALTETRA.Command.CommandValue
    {
        public CommandRelay(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            throw new NotImplementedException(); //значение команды - задача выполнения команд
        }
    }

    //установка MAC-адреса (строка 12 символов)
    class CommandMAK : ZALTETRA.Command.CommandValue
    {
        public CommandMAK(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            throw new NotImplementedException(); //значение команды - задача выполнения команд
        }
    }

    //установка заводского номера (строка до 16 символов)
    class CommandSNUMB : ZALTETRA.Command.CommandValue
    {
        public CommandSNUMB(int captionID, int editorID)
        {
            Init(captionID, editorID);
        }

        public override unsafe void ExecuteCommand(SESSION Session, COMMAND_VALUE* pValue)
        {
            throw new NotImplementedException(); //значение команды - задача выполнения команд
        }
    }
}
