using System;

namespace AdminTools
{
    /// <summary>Ядро класса заданий: типы и статические поля, которые используют остальные части cTask</summary>
    public partial class cTask
    {
        /// <summary>
        /// Values run from 1 in a fixed order, and ACTION_TYPES below uses the same order. Zero is
        /// not a member, and an action type of 0 in ActionQueue marks an action that is not
        /// executed.
        /// </summary>
        public enum TASK_ACTION : byte { TA_SESSION = 1, TA_DT, TA_INFO, TA_COMMAND, TA_CONFIG, TA_STATE, TA_DATA, TA_JOURNAL }

        public enum ACTION_TYPES : byte { ConnectToDevice = 1, DeviceTime, DeviceInformation, SandingCommand, ReadDeviceConfiguration, ReadDevicesStates, ReadMonitoringData, ReadJournalData }

        /// <summary>Описание задания</summary>
        public struct TASK_DESC
        {
            public string FileName;
            public uint ID;
            public string Caption;
            public string Description;
            public byte RequestType;
            public uint Queue;
            public byte Priority;
            public byte StartPoint;
            public byte PeriodType;
            public ushort PeriodCount;
            /// <summary>
            /// One counter for each action kind, listed in the TASK_ACTION order.
            /// </summary>
            public int SessionActionCount;
            public int DTActionCount;
            public int InfoActionCount;
            public int CommandActionCount;
            public int ConfigActionCount;
            public int StateActionCount;
            public int DataActionCount;
            public int JournalActionCount;
        }

        /// <summary>Общее описание действия задания</summary>
        public struct TASK_ACTION_DESC
        {
            public string Caption;
            public uint Queue;
            public string Path;
            /// <summary>
            /// This value is combined with the action kind as kind * 10 + ExecuteType to choose the
            /// requests. It must stay below 10, or its key would fall into the next kind's range.
            /// </summary>
            public byte ExecuteType;
            public uint WaitTimer;
        }

        public struct TASK_SESSION_DESC { public byte UserType; public string UserName; public string UserPass; public uint TimeOut; }
        public struct TASK_SESSION_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_SESSION_DESC Desc; }

        public struct TASK_DT_ACTION { public TASK_ACTION_DESC ActionDesc; }

        public struct TASK_INFO_ITEM { public int CaptionID; public byte State; }
        public struct TASK_INFO_DESC { public bool NumberCheck; public string NumberStr; public TASK_INFO_ITEM[] Items; }
        public struct TASK_INFO_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_INFO_DESC Desc; }

        public struct TASK_COMMAND_VALUE { public int CaptionID; public int EditorID; public string Value; }
        public struct TASK_COMMAND_DESC { public int ID; public cMain.EDITOR[] Editor; public TASK_COMMAND_VALUE[] Value; }
        public struct TASK_COMMAND_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_COMMAND_DESC Desc; }

        public struct TASK_CONFIG_VALUE { public int EditorID; public string Value; }
        public struct TASK_CONFIG_PARAM { public int CaptionID; public int SubGroup; public byte ParamType; public byte State; public TASK_CONFIG_VALUE[] Value; }
        public struct TASK_CONFIG_GROUP { public int CaptionID; public bool ParamNumChecked; public string ParamNum; public TASK_CONFIG_PARAM[] Parameter; public int[] ValueCaptionID; }
        public struct TASK_CONFIG_DESC { public int ID; public cMain.EDITOR[] Editor; public int ActiveGroup; public ulong ValueCount; public TASK_CONFIG_GROUP[] Group; }
        public struct TASK_CONFIG_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_CONFIG_DESC Desc; }

        public struct TASK_STATE_PARAM { public int CaptionID; public int SubGroup; public bool Checked; }
        public struct TASK_STATE_GROUP { public int CaptionID; public bool ParamNumChecked; public string ParamNum; public TASK_STATE_PARAM[] Parameter; }
        public struct TASK_STATE_DESC { public int ID; public int ActiveGroup; public TASK_STATE_GROUP[] Group; }
        public struct TASK_STATE_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_STATE_DESC Desc; }

        public struct TASK_DATA_ITEM { public bool Checked; public int CaptionID; public int ID; }
        public struct TASK_DATA_DESC
        {
            public int ID;
            public bool FixedTypes;
            public byte ValType;
            public byte PeriodType;
            public ushort PeriodCount;
            public byte DeepPeriodType;
            public ushort DeepPeriodCount;
            public bool ExecuteSetting;
            public TASK_DATA_ITEM[] AP;
            public TASK_DATA_ITEM[] MC;
            public TASK_DATA_ITEM[] Tariff;
        }
        public struct TASK_DATA_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_DATA_DESC Desc; }

        public struct TASK_JOURNAL_SOURCE { public bool Checked; public int CaptionID; public int ID; }
        public struct TASK_JOURNAL_DESC { public int ID; public byte DeepPeriodType; public ushort DeepPeriodCount; public TASK_JOURNAL_SOURCE[] Source; }
        public struct TASK_JOURNAL_ACTION { public TASK_ACTION_DESC ActionDesc; public TASK_JOURNAL_DESC Desc; }

        /// <summary>Действия задания по типам</summary>
        public struct TASK_ACTIONS
        {
            /// <summary>
            /// Each array is indexed by QUEUE_ACTION_DESC.ActionIndex through GetTaskActionDesc. An
            /// index outside the array throws.
            /// </summary>
            public TASK_SESSION_ACTION[] Session;
            public TASK_DT_ACTION[] DT;
            public TASK_INFO_ACTION[] Info;
            public TASK_COMMAND_ACTION[] Command;
            public TASK_CONFIG_ACTION[] Config;
            public TASK_STATE_ACTION[] State;
            public TASK_DATA_ACTION[] Data;
            public TASK_JOURNAL_ACTION[] Journal;
        }

        /// <summary>Активное (редактируемое, выполняемое) задание</summary>
        public struct ACTIVE_TASK { public TASK_DESC Desc; public TASK_ACTIONS Actions; }

        /// <summary>Элемент очереди действий: тип действия, индекс, таймер ожидания (или номер в очереди)</summary>
        public struct QUEUE_ACTION_DESC { public byte ActionType; public int ActionIndex; public uint Reserved; }

        /// <summary>Список заданий типа устройства</summary>
        public static TASK_DESC[] Tasks = new TASK_DESC[0];
        /// <summary>
        /// This is a static struct, so GetTaskActionDesc can return refs into its arrays. A copy of
        /// ActiveTask still shares the same action arrays, because arrays are reference types.
        /// </summary>
        public static ACTIVE_TASK ActiveTask;
        /// <summary>
        /// Reserved is the delay in seconds that ExecuteActiveTask waits before the action runs. An
        /// ActionType of 0 is skipped and is not counted as done.
        /// </summary>
        public static QUEUE_ACTION_DESC[] ActionQueue = new QUEUE_ACTION_DESC[0];
    }
}
