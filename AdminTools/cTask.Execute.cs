using System;
using System.Linq;
using System.Windows.Forms;

namespace AdminTools
{
    public partial class cTask
    {
        /// <summary>
        /// Запросы cMain.ExecuteRequest для типа выполнения действия [тип действия, тип выполнения]:
        /// запись (WRITE) страниц без записи в прибор - чтение и сохранение в хранилище
        /// </summary>
        private static int[] TaskActionRequests(byte ActionType, byte ExecuteType)
        {
            // This key is computed in int, so the byte operands cannot overflow. For example, kind
            // 3 with execution 1 gives key 31.
            switch (ActionType * 10 + ExecuteType)
            {
                case cConst.TASK_ACTION_FOR_SESSION * 10 + cConst.TASK_ACTION_EXECUTE_TEST: return new[] { 1 };
                case cConst.TASK_ACTION_FOR_SESSION * 10 + cConst.TASK_ACTION_EXECUTE_OPEN: return new[] { 2 };
                case cConst.TASK_ACTION_FOR_SESSION * 10 + cConst.TASK_ACTION_EXECUTE_CLOSE: return new[] { 3 };
                case cConst.TASK_ACTION_FOR_DT * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 4 };
                case cConst.TASK_ACTION_FOR_DT * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 5 };
                case cConst.TASK_ACTION_FOR_DT * 10 + cConst.TASK_ACTION_EXECUTE_SYNCHRO: return new[] { 6 };
                case cConst.TASK_ACTION_FOR_INFO * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 7 };
                // Two-step entries run in the order listed. Each request must finish before the
                // next one starts.
                case cConst.TASK_ACTION_FOR_INFO * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 7, 9 };
                case cConst.TASK_ACTION_FOR_COMMAND * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 10 };
                case cConst.TASK_ACTION_FOR_CONFIG * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 11 };
                case cConst.TASK_ACTION_FOR_CONFIG * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 12 };
                // For WAIT, the READ request (11) runs first and 14 runs after it.
                case cConst.TASK_ACTION_FOR_CONFIG * 10 + cConst.TASK_ACTION_EXECUTE_WAIT: return new[] { 11, 14 };
                // Here the request used for WRITE (12) runs before the one used for READ (11).
                case cConst.TASK_ACTION_FOR_CONFIG * 10 + cConst.TASK_ACTION_EXECUTE_CONFIG: return new[] { 12, 11 };
                case cConst.TASK_ACTION_FOR_STATE * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 16 };
                case cConst.TASK_ACTION_FOR_STATE * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 16, 18 };
                case cConst.TASK_ACTION_FOR_DATA * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 19 };
                case cConst.TASK_ACTION_FOR_DATA * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 19, 22 };
                case cConst.TASK_ACTION_FOR_JOURNAL * 10 + cConst.TASK_ACTION_EXECUTE_READ: return new[] { 23 };
                case cConst.TASK_ACTION_FOR_JOURNAL * 10 + cConst.TASK_ACTION_EXECUTE_WRITE: return new[] { 23, 25 };
            }
            // An unknown pair yields no requests. The action is then counted as done without any
            // exchange.
            return new int[0];
        }

        /// <summary>Общее описание действия задания по типу и индексу (ссылка - для изменения)</summary>
        public static ref TASK_ACTION_DESC GetTaskActionDesc(byte ActionType, int Index)
        {
            // Any type not listed, including 0, falls through to Journal.
            switch (ActionType)
            {
                case cConst.TASK_ACTION_FOR_SESSION: return ref ActiveTask.Actions.Session[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_DT: return ref ActiveTask.Actions.DT[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_INFO: return ref ActiveTask.Actions.Info[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_COMMAND: return ref ActiveTask.Actions.Command[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_CONFIG: return ref ActiveTask.Actions.Config[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_STATE: return ref ActiveTask.Actions.State[Index].ActionDesc;
                case cConst.TASK_ACTION_FOR_DATA: return ref ActiveTask.Actions.Data[Index].ActionDesc;
                default: return ref ActiveTask.Actions.Journal[Index].ActionDesc;
            }
        }

        /// <summary>
        /// Выполнение активного задания для версии устройства DeviceID: очередь действий (CheckActiveTask),
        /// по каждому действию - ожидание по таймеру (сек), заполнение модели cMain и его запросы.
        /// Возвращает число выполненных действий или -1, если задание не прошло проверку
        /// </summary>
        public static int ExecuteActiveTask(int DeviceID)
        {
            if (!CheckActiveTask(DeviceID)) return -1;

            int Done = 0;
            // The finally block clears the flag and the caption on every exit, including an early
            // return or an exception.
            cMain.TaskExecute = true;
            try
            {
                foreach (QUEUE_ACTION_DESC Action in ActionQueue)
                {
                    // A skipped action does not increase Done.
                    if (Action.ActionType == 0) continue; // не выполняемое действие
                    // задержка перед выполнением
                    DateTime WaitEnd = DateTime.Now.AddSeconds(Action.Reserved);
                    // Polling every 20 ms with DoEvents keeps the form responsive during the
                    // delay. A Reserved value of 0 means no wait.
                    while (DateTime.Now < WaitEnd)
                    {
                        Application.DoEvents();
                        System.Threading.Thread.Sleep(20);
                    }

                    // If one action cannot be prepared, the rest of the queue stops. The count of
                    // actions finished so far is returned.
                    if (!FillMainStruct(DeviceID, Action.ActionType, Action.ActionIndex)) break;
                    // This is a copy, which is enough because the description is only read here.
                    TASK_ACTION_DESC Desc = GetTaskActionDesc(Action.ActionType, Action.ActionIndex);
                    cMain.TaskActionCaption = Desc.Caption;
                    int[] Requests = TaskActionRequests(Action.ActionType, Desc.ExecuteType);
                    // в задании задана глубина запроса; настройки данных - первым запросом
                    if (Action.ActionType == cConst.TASK_ACTION_FOR_DATA)
                    {
                        cMain.Data.ExecuteType = cConst.EXE_DEEP;
                        // Request 20 goes first. For example, {19, 22} becomes {20, 19, 22}.
                        if (ActiveTask.Actions.Data[Action.ActionIndex].Desc.ExecuteSetting) Requests = new[] { 20 }.Concat(Requests).ToArray();
                    }
                    if (Action.ActionType == cConst.TASK_ACTION_FOR_JOURNAL) cMain.Journal.ExecuteType = 1;

                    foreach (int ReqType in Requests)
                    {
                        // остановка пользователем (или отказ продолжать после ошибки обмена) прерывает задание
                        cMain.ExecuteRequest(ReqType, true);
                        // When RequestType is reset to 0, the task stops. The current action is
                        // not counted.
                        if (cMain.RequestType == 0) return Done;
                    }
                    // Done counts only actions whose requests all completed.
                    Done++;
                }
            }
            finally
            {
                cMain.TaskExecute = false;
                cMain.TaskActionCaption = "";
            }
            return Done;
        }
    }
}
