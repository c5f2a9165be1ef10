/*
 * Copies the selections currently held in cMain (configuration, state, data and journal pages)
 * into the description of one action of the shared static ActiveTask, and validates a whole task
 * before it runs. The validation walks the action kinds in a fixed order: session, time,
 * information, command, configuration, state, data, journal. Each enabled action is checked
 * against the user's access table and prepared with FillMainStruct. Most kinds then run their
 * matching cMain check, count the requests the action would send, and store the action in
 * ActionQueue at its own Queue position. The outcome is left in ActionQueue and
 * cMain.RequestCount.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml.Serialization;
using audit;

namespace AdminTools
{
    public partial class cTask
    {
        // ------------------------------
        // Вспомогательные функции 
        // ------------------------------
        // ----------------------------------
        // Формирование параметров действия
        // ----------------------------------
        private static bool FillConfigTaskAction(int Index)
        {
            // Группа
            ActiveTask.Actions.Config[Index].Desc.ActiveGroup = cMain.ConfigPage.ActiveGroup;
            // Copies the current configuration selections into config action Index of ActiveTask.
            // Loop bounds come from the task's own arrays, so cMain.ConfigPage.Group and
            // cMain.Config.Group must have at least as many groups, parameters and values, or
            // indexing throws. Group counters are read from cMain.ConfigPage, while parameter
            // states and values are read from cMain.Config.
            for (int i = 0; i < ActiveTask.Actions.Config[Index].Desc.Group.Length; i++)
            {
                // # параметров в группе
                ActiveTask.Actions.Config[Index].Desc.Group[i].ParamNum = cMain.ConfigPage.Group[i].ParamNum;
                // ParamNum and ParamNumChecked are copied as they stand and are not recounted from
                // the parameters copied below.
                ActiveTask.Actions.Config[Index].Desc.Group[i].ParamNumChecked = cMain.ConfigPage.Group[i].ParamNumChecked;
                // Параметры
                for (int j = 0; j < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter.Length; j++)
                {
                    // Each parameter gets its State and then every element of its Value array. An
                    // empty Value array means only the State is copied.
                    ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].State = cMain.Config.Group[i].Parameter[j].State;
                    for (int k = 0; k < ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value.Length; k++)
                    {
                        ActiveTask.Actions.Config[Index].Desc.Group[i].Parameter[j].Value[k].Value = cMain.Config.Group[i].Parameter[j].Value[k].Value;
                    }
                }
            }

            // Always true; the only way this copy fails is an exception from an out-of-range
            // index.
            return true;
        }

        /// <summary>
        /// Same walk as the configuration copy, but for state action Index. ActiveGroup and the
        /// per-group counters come from cMain.StatePage, and only the Checked flag of each
        /// parameter comes from cMain.State. No value arrays are copied. The cMain arrays must be
        /// at least as long as the task's arrays, and the method always returns true.
        /// </summary>
        private static bool FillStateTaskAction(int Index)
        {
            // Группа
            ActiveTask.Actions.State[Index].Desc.ActiveGroup = cMain.StatePage.ActiveGroup;
            for (int i = 0; i < ActiveTask.Actions.State[Index].Desc.Group.Length; i++)
            {
                // # параметров в группе
                ActiveTask.Actions.State[Index].Desc.Group[i].ParamNum = cMain.StatePage.Group[i].ParamNum;
                ActiveTask.Actions.State[Index].Desc.Group[i].ParamNumChecked = cMain.StatePage.Group[i].ParamNumChecked;
                // Параметры
                for (int j = 0; j < ActiveTask.Actions.State[Index].Desc.Group[i].Parameter.Length; j++)
                {
                    // Only the selection flag is stored for state parameters. Their values are not
                    // part of the task description.
                    ActiveTask.Actions.State[Index].Desc.Group[i].Parameter[j].Checked = cMain.State.Group[i].Parameter[j].Checked;
                }
            }

            return true;
        }
        /// <summary>
        /// Copies data-page settings from cMain.Data into data action Index: type fields, depth
        /// criteria, the ExecuteSetting flag and the Checked flags of the AP, MC and Tariff lists.
        /// CheckActiveTask later reads ExecuteSetting to decide whether a settings check runs for
        /// this action. Always returns true.
        /// </summary>
        private static bool FillDataTaskAction(int Index)
        {
            // Типы
            ActiveTask.Actions.Data[Index].Desc.FixedTypes = cMain.Data.FixedTypes;
            // When FixedTypes is false, the three type fields are forced to the undefined
            // constants and a zero count instead of being copied. This keeps the descriptor from
            // holding an earlier fixed selection.
            if (cMain.Data.FixedTypes)
            {
                // только при фиксированных типах
                ActiveTask.Actions.Data[Index].Desc.ValType = cMain.Data.ValType;
                ActiveTask.Actions.Data[Index].Desc.PeriodType = cMain.Data.PeriodType;
                ActiveTask.Actions.Data[Index].Desc.PeriodCount = cMain.Data.PeriodCount;
            }
            else
            {
                ActiveTask.Actions.Data[Index].Desc.ValType = cConst.VAL_UNDEF_TYPE;
                ActiveTask.Actions.Data[Index].Desc.PeriodType = cConst.PERIOD_UNDEF_TYPE;
                ActiveTask.Actions.Data[Index].Desc.PeriodCount = 0;
            }
            // Критерии
            ActiveTask.Actions.Data[Index].Desc.DeepPeriodType = cMain.Data.DeepPeriodType;
            // The depth criteria are copied whether or not types are fixed.
            ActiveTask.Actions.Data[Index].Desc.DeepPeriodCount = cMain.Data.DeepPeriodCount;
            // Буфер таймеров архива
            ActiveTask.Actions.Data[Index].Desc.ExecuteSetting = cMain.Data.ExecuteSetting;
            // T-параметры
            for (int i = 0; i < ActiveTask.Actions.Data[Index].Desc.AP.Length; i++)
            {
                // The AP, MC and Tariff loops are each bounded by the task's array. The matching
                // cMain.Data list must be at least as long.
                ActiveTask.Actions.Data[Index].Desc.AP[i].Checked = cMain.Data.AP[i].Checked;
            }
            for (int i = 0; i < ActiveTask.Actions.Data[Index].Desc.MC.Length; i++)
            {
                ActiveTask.Actions.Data[Index].Desc.MC[i].Checked = cMain.Data.MC[i].Checked;
            }
            for (int i = 0; i < ActiveTask.Actions.Data[Index].Desc.Tariff.Length; i++)
            {
                ActiveTask.Actions.Data[Index].Desc.Tariff[i].Checked = cMain.Data.Tariff[i].Checked;
            }

            return true;
        }
        /// <summary>
        /// Copies journal depth criteria and source selection flags from cMain.Journal into journal
        /// action Index. Always returns true.
        /// </summary>
        private static bool FillJournalTaskAction(int Index)
        {
            // Критерии
            ActiveTask.Actions.Journal[Index].Desc.DeepPeriodType = cMain.Journal.DeepPeriodType;
            ActiveTask.Actions.Journal[Index].Desc.DeepPeriodCount = cMain.Journal.DeepPeriodCount;
            // Источники
            for (int i = 0; i < ActiveTask.Actions.Journal[Index].Desc.Source.Length; i++)
            {
                // One Checked flag per source; the bound is the task's Source array.
                ActiveTask.Actions.Journal[Index].Desc.Source[i].Checked = cMain.Journal.Source[i].Checked;
            }

            return true;
        }
        // -------------------------------------
        // Проверка доступа
        // -------------------------------------
        private static bool CheckTaskActionAccess(byte UserType, byte ActionType, byte ExecuteType)
        {
            // Looks up whether a user type may run a given execute type of a given action kind.
            // Each of the four known user types has its own two-dimensional table indexed
            // [ActionType, ExecuteType]. Both byte values must be valid indexes of that table, or
            // the lookup throws instead of returning false.
            switch (UserType)
            {
                case cConst.ACCESS_USER:
                    return cConst.TaskActionUserAccess[ActionType, ExecuteType];
                case cConst.ACCESS_OPERATOR:
                    return cConst.TaskActionOperatorAccess[ActionType, ExecuteType];
                case cConst.ACCESS_ADMIN:
                    return cConst.TaskActionAdminAccess[ActionType, ExecuteType];
                case cConst.ACCESS_SUPER_ADMIN:
                    return cConst.TaskActionSAdminAccess[ActionType, ExecuteType];
            }

            // Any user type other than the four handled ones is denied.
            return false;
        }
        // --------------------
        // Проверка задачи
        // --------------------
        private static bool CheckActiveTask(int DeviceID)
        {
            // Validates every action of ActiveTask for DeviceID, totals the requests they would
            // send and rebuilds ActionQueue. It returns true only when all enabled actions pass.
            // The first failure stops every remaining loop, because each loop condition tests
            // Result. The queue is sized to the total number of actions of all kinds, enabled or
            // not, so that every Queue position has a slot.
            ulong Requests = 0;
            // Result starts true, so a task whose actions are all disabled passes with an empty
            // total of zero requests.
            bool Result = true;

            // создать очередь количеством действий
            ActionQueue = new cTask.QUEUE_ACTION_DESC[ActiveTask.Actions.Session.Length + ActiveTask.Actions.DT.Length +
                ActiveTask.Actions.Info.Length + ActiveTask.Actions.Command.Length + ActiveTask.Actions.Config.Length +
                ActiveTask.Actions.State.Length + ActiveTask.Actions.Data.Length + ActiveTask.Actions.Journal.Length];
            // Действия комплекса
            for (int i = 0; i < ActiveTask.Actions.Session.Length && Result != false; i++)
            {
                // ExecuteType 0 marks a disabled action. It is skipped, never queued, and its slot
                // in ActionQueue keeps default values. The same rule holds in every loop below.
                if (ActiveTask.Actions.Session[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_SESSION, ActiveTask.Actions.Session[i].ActionDesc.ExecuteType);
                    // On denial the error box is shown and Result stays false. This ends this loop
                    // and keeps every later loop from starting, so at most one access message
                    // appears per check.
                    if (Result)
                    {
                        // заполнить структуру для проверки действия комплекса
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_SESSION, i);
                        // A false from FillMainStruct also stops the whole check, but no message
                        // box is shown at this level.
                        if (Result)
                        {
                            // Session actions call no cMain check. A test, open or close counts as
                            // one request, and other execute types are queued without adding
                            // requests.
                            switch (ActiveTask.Actions.Session[i].ActionDesc.ExecuteType)
                            {
                                case cConst.TASK_ACTION_EXECUTE_TEST:
                                case cConst.TASK_ACTION_EXECUTE_OPEN:
                                case cConst.TASK_ACTION_EXECUTE_CLOSE:
                                    Requests++;
                                    break;
                            }
                            // добавит в очередь действий
                            ActionQueue[ActiveTask.Actions.Session[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_SESSION;
                            // The slot is chosen by the action's Queue value, not by its position
                            // in its list. Queue must therefore be below the total action count.
                            // Two actions with the same Queue write one slot, and the later one
                            // wins. Reserved carries the action's WaitTimer.
                            ActionQueue[ActiveTask.Actions.Session[i].ActionDesc.Queue].ActionIndex = i;
                            ActionQueue[ActiveTask.Actions.Session[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Session[i].ActionDesc.WaitTimer;
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с временем
            for (int i = 0; i < ActiveTask.Actions.DT.Length && Result != false; i++)
            {
                // Time actions follow the same access and FillMainStruct steps as session actions
                // and likewise call no cMain check.
                if (ActiveTask.Actions.DT[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_DT, ActiveTask.Actions.DT[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с временем
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_DT, i);
                        if (Result)
                        {
                            // A read counts as one request, while a write or synchro counts as
                            // two. For example, one read plus one synchro adds 1 + 2 = 3 to the
                            // total.
                            switch (ActiveTask.Actions.DT[i].ActionDesc.ExecuteType)
                            {
                                case cConst.TASK_ACTION_EXECUTE_READ:
                                    Requests += 1;
                                    break;
                                case cConst.TASK_ACTION_EXECUTE_WRITE:
                                case cConst.TASK_ACTION_EXECUTE_SYNCHRO:
                                    Requests += 2;
                                    break;
                            }
                            // добавит в очередь действий
                            ActionQueue[ActiveTask.Actions.DT[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_DT;
                            ActionQueue[ActiveTask.Actions.DT[i].ActionDesc.Queue].ActionIndex = i;
                            ActionQueue[ActiveTask.Actions.DT[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.DT[i].ActionDesc.WaitTimer;
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с информацией
            for (int i = 0; i < ActiveTask.Actions.Info.Length && Result != false; i++)
            {
                // Information actions add a cMain check after FillMainStruct. The action is queued
                // only if that check also passes.
                if (ActiveTask.Actions.Info[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_INFO, ActiveTask.Actions.Info[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с информацией
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_INFO, i);
                        if (Result)
                        {
                            // пересчитать количество запросов
                            cMain.RequestCount = 0;
                            // RequestCount is zeroed before CheckInformation and read back after
                            // it as this action's count. Requests keeps the running total for the
                            // whole task separately.
                            Result = cMain.CheckInformation(cConst.REQUEST_VALIDATE, cConst.REQUEST_READY);
                            if (Result)
                            {
                                switch (ActiveTask.Actions.Info[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                        Requests += cMain.RequestCount;
                                        break;
                                    case cConst.TASK_ACTION_EXECUTE_WRITE:
                                        // A write counts the reported number twice. With
                                        // RequestCount 4, a read adds 4 and a write adds 8.
                                        Requests += (cMain.RequestCount * 2);
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.Info[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_INFO;
                                ActionQueue[ActiveTask.Actions.Info[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.Info[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Info[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с командой
            for (int i = 0; i < ActiveTask.Actions.Command.Length && Result != false; i++)
            {
                // Command actions follow the information pattern but are validated with
                // CheckCommand.
                if (ActiveTask.Actions.Command[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_COMMAND, ActiveTask.Actions.Command[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с командой
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_COMMAND, i);
                        if (Result)
                        {
                            // пересчитать количество запросов
                            cMain.RequestCount = 0;
                            Result = cMain.CheckCommand(cConst.REQUEST_VALIDATE, cConst.REQUEST_READY);
                            if (Result)
                            {
                                // Only a read adds the reported count. Other command execute types
                                // pass and are queued without adding requests.
                                switch (ActiveTask.Actions.Command[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                        Requests += cMain.RequestCount;
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.Command[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_COMMAND;
                                ActionQueue[ActiveTask.Actions.Command[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.Command[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Command[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с конфигурацией
            for (int i = 0; i < ActiveTask.Actions.Config.Length && Result != false; i++)
            {
                // Configuration actions choose their check mode by execute type before counting.
                if (ActiveTask.Actions.Config[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_CONFIG, ActiveTask.Actions.Config[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с конфигурацией
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_CONFIG, i);
                        if (Result)
                        {
                            // пересчитать количество запросов
                            cMain.RequestCount = 0;
                            // Reads, waits and config runs are validated with CONFIG_VALIDATE, and
                            // writes with CONFIG_PREPARE. For any other execute type no check
                            // runs, and Result keeps the true from FillMainStruct, so the action
                            // is still queued.
                            switch (ActiveTask.Actions.Config[i].ActionDesc.ExecuteType)
                            {
                                case cConst.TASK_ACTION_EXECUTE_READ:
                                case cConst.TASK_ACTION_EXECUTE_WAIT:
                                case cConst.TASK_ACTION_EXECUTE_CONFIG:
                                    Result = cMain.CheckConfiguration(cConst.CONFIG_VALIDATE, cConst.REQUEST_ALL_PAGES, cConst.REQUEST_ALL_GROUPS, cConst.REQUEST_READY);
                                    break;
                                case cConst.TASK_ACTION_EXECUTE_WRITE:
                                    Result = cMain.CheckConfiguration(cConst.CONFIG_PREPARE, cConst.REQUEST_ALL_PAGES, cConst.REQUEST_ALL_GROUPS, cConst.REQUEST_READY);
                                    break;
                            }
                            if (Result)
                            {
                                // Here read and write add the count once, while wait and config
                                // add it twice. With RequestCount 5, a write adds 5 and a wait
                                // adds 10.
                                switch (ActiveTask.Actions.Config[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                    case cConst.TASK_ACTION_EXECUTE_WRITE:
                                        Requests += cMain.RequestCount;
                                        break;
                                    case cConst.TASK_ACTION_EXECUTE_WAIT:
                                    case cConst.TASK_ACTION_EXECUTE_CONFIG:
                                        Requests += (cMain.RequestCount * 2);
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.Config[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_CONFIG;
                                ActionQueue[ActiveTask.Actions.Config[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.Config[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Config[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с состоянием
            for (int i = 0; i < ActiveTask.Actions.State.Length && Result != false; i++)
            {
                // State actions are checked over all pages and groups with STATE_VALIDATE after
                // FillMainStruct.
                if (ActiveTask.Actions.State[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_STATE, ActiveTask.Actions.State[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с состоянием
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_STATE, i);
                        if (Result)
                        {
                            // пересчитать количество запросов
                            cMain.RequestCount = 0;
                            Result = cMain.CheckState(cConst.STATE_VALIDATE, cConst.REQUEST_ALL_PAGES, cConst.REQUEST_ALL_GROUPS, cConst.REQUEST_READY);
                            if (Result)
                            {
                                // A read adds the reported count and a write adds twice that
                                // count. Other execute types are queued without adding requests.
                                switch (ActiveTask.Actions.State[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                        Requests += cMain.RequestCount;
                                        break;
                                    case cConst.TASK_ACTION_EXECUTE_WRITE:
                                        Requests += (cMain.RequestCount * 2);
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.State[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_STATE;
                                ActionQueue[ActiveTask.Actions.State[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.State[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.State[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с данными
            for (int i = 0; i < ActiveTask.Actions.Data.Length && Result != false; i++)
            {
                // Data actions may run two separate checks, one for settings and one for the data
                // itself, and add their counts one after the other.
                if (ActiveTask.Actions.Data[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_DATA, ActiveTask.Actions.Data[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с данными
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_DATA, i);
                        if (Result)
                        {
                            // Zeroed before the settings check so that its read-back covers only
                            // that check.
                            cMain.RequestCount = 0;
                            // сначала настройки
                            if (ActiveTask.Actions.Data[i].Desc.ExecuteSetting)
                            { // в задании должны быть установлены настройки - выполнить проверку
                                // The settings check runs only when the task's data descriptor has
                                // ExecuteSetting set. When the flag is clear, Result stays true
                                // and no settings requests are added.
                                Result = cMain.CheckDataSetting(1, cConst.REQUEST_READY, cConst.REQUEST_READY);
                                if (Result)
                                {
                                    // A settings read or checkout adds the count once, and a write
                                    // adds it twice.
                                    switch (ActiveTask.Actions.Data[i].ActionDesc.ExecuteType)
                                    {
                                        case cConst.TASK_ACTION_EXECUTE_READ:
                                        case cConst.TASK_ACTION_EXECUTE_CHECKOUT:
                                            Requests += cMain.RequestCount;
                                            break;
                                        case cConst.TASK_ACTION_EXECUTE_WRITE:
                                            Requests += (cMain.RequestCount * 2);
                                            break;
                                    }
                                }
                            }
                            // Zeroed again so the data check's read-back does not include the
                            // settings count. It is reset even when no settings check ran.
                            cMain.RequestCount = 0;
                            // A failed settings check skips the data check and queuing, and ends
                            // the whole validation.
                            if (Result)
                            {
                                // Read and write both run CheckData; a write doubles its count.
                                // Example with ExecuteSetting set and a write: a settings count of
                                // 3 and a data count of 7 give 3*2 + 7*2 = 20 requests.
                                switch (ActiveTask.Actions.Data[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                        Result = cMain.CheckData(2, cConst.REQUEST_ALL_NAMES, cConst.REQUEST_READY);
                                        if (Result)
                                        {
                                            Requests += cMain.RequestCount;
                                        }
                                        break;
                                    case cConst.TASK_ACTION_EXECUTE_WRITE:
                                        Result = cMain.CheckData(2, cConst.REQUEST_ALL_NAMES, cConst.REQUEST_READY);
                                        if (Result)
                                        {
                                            Requests += (cMain.RequestCount * 2);
                                        }
                                        break;                                    
                                    // A checkout runs no data check and adds nothing beyond any
                                    // settings count, but it is still queued.
                                    case cConst.TASK_ACTION_EXECUTE_CHECKOUT:
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.Data[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_DATA;
                                ActionQueue[ActiveTask.Actions.Data[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.Data[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Data[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Действия с журналом
            for (int i = 0; i < ActiveTask.Actions.Journal.Length && Result != false; i++)
            {
                // Journal actions are validated with CheckJournal over all names once
                // FillMainStruct succeeds.
                if (ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType > 0)
                {
                    // проверить доступ
                    Result = CheckTaskActionAccess(cMain.User.Type, cConst.TASK_ACTION_FOR_JOURNAL, ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType);
                    if (Result)
                    {
                        // заполнить структуру для проверки действия с журналом
                        Result = FillMainStruct(DeviceID, cConst.TASK_ACTION_FOR_JOURNAL, i);
                        if (Result)
                        {
                            // пересчитать количество запросов
                            cMain.RequestCount = 0;
                            Result = cMain.CheckJournal(2, cConst.REQUEST_ALL_NAMES, cConst.REQUEST_READY);
                            if (Result)
                            {
                                // A read adds the reported count and a write adds twice that
                                // count, as for state actions.
                                switch (ActiveTask.Actions.Journal[i].ActionDesc.ExecuteType)
                                {
                                    case cConst.TASK_ACTION_EXECUTE_READ:
                                        Requests += cMain.RequestCount;
                                        break;
                                    case cConst.TASK_ACTION_EXECUTE_WRITE:
                                        Requests += (cMain.RequestCount * 2);
                                        break;
                                }
                                // добавит в очередь действий
                                ActionQueue[ActiveTask.Actions.Journal[i].ActionDesc.Queue].ActionType = cConst.TASK_ACTION_FOR_JOURNAL;
                                ActionQueue[ActiveTask.Actions.Journal[i].ActionDesc.Queue].ActionIndex = i;
                                ActionQueue[ActiveTask.Actions.Journal[i].ActionDesc.Queue].Reserved = ActiveTask.Actions.Journal[i].ActionDesc.WaitTimer;
                            }
                        }
                    }
                    else
                    {
                        // показать окно ошибки
                        System.Windows.Forms.MessageBox.Show(
                            cConst.ACCESS_ERR_CAP,
                            cConst.ERROR_CAPTION,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error,
                            MessageBoxDefaultButton.Button1);
                    }
                }
            }
            // Results are published only after every loop has finished, so the outcome is either
            // the full set or nothing.
            if (Result)
            {
                // On success the task total replaces cMain.RequestCount, overwriting whatever
                // per-check value the last loop left there.
                cMain.RequestCount = Requests;
            }
            else
            {
                // On failure the queue is replaced by an empty array and the count is zeroed. No
                // partly filled queue or partial estimate from this check is left behind.
                ActionQueue = new cTask.QUEUE_ACTION_DESC[0];
                cMain.RequestCount = 0;
            }
            // Callers get true only if every enabled action passed access, FillMainStruct and its
            // kind's check.
            return Result;
        }
    }

}
