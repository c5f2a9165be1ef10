using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Задания активного типа устройства: список, создание, удаление, действия, сохранение, загрузка, выполнение</summary>
    public class frmTask : Form
    {
        private readonly frmMain Main;
        public ListBox lbTasks = new ListBox { Dock = DockStyle.Left, Width = 220 };
        public TextBox txtName = new TextBox { Width = 250 }, txtDesc = new TextBox { Width = 300 };
        public ListView lvActions = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        public ComboBox cbExecute = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 160 };
        public NumericUpDown nudWait = new NumericUpDown { Maximum = 86400, Width = 80 };
        /// <summary>Действия активного задания в порядке очереди (Reserved - номер в очереди)</summary>
        public List<cTask.QUEUE_ACTION_DESC> Queue = new List<cTask.QUEUE_ACTION_DESC>();
        /// <summary>
        /// Set while the form fills its own controls, so their change events don't write back into
        /// the active task or reload it.
        /// </summary>
        private bool Showing;

        /// <summary>Типы выполнения каждого типа действия (как их считает cTask.CheckActiveTask)</summary>
        private static readonly byte[][] ExecuteTypes = {
            new byte[0],
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_TEST, cConst.TASK_ACTION_EXECUTE_OPEN, cConst.TASK_ACTION_EXECUTE_CLOSE },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE, cConst.TASK_ACTION_EXECUTE_SYNCHRO },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE, cConst.TASK_ACTION_EXECUTE_WAIT, cConst.TASK_ACTION_EXECUTE_CONFIG },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE, cConst.TASK_ACTION_EXECUTE_CHECKOUT },
            new byte[] { 0, cConst.TASK_ACTION_EXECUTE_READ, cConst.TASK_ACTION_EXECUTE_WRITE } };

        /// <summary>
        /// Empty when no module is active; NewTask treats "" as no active device.
        /// </summary>
        private static string DevType { get { return cGroup.ActiveModule.ModuleName ?? ""; } }

        public frmTask(frmMain Main)
        {
            this.Main = Main;
            // The title takes the device type once, at construction.
            Text = cConst.TASK_LIST_CAPTION + " - " + DevType;
            Size = new Size(900, 500);
            StartPosition = FormStartPosition.CenterParent;

            ToolStrip tsTask = new ToolStrip();
            tsTask.Items.Add(cConst.TSB_NEWTASK_CAP, null, (s, e) => NewTask());
            tsTask.Items.Add(cConst.TSB_DELETETASK_CAP, null, (s, e) => DeleteTask());
            tsTask.Items.Add(cConst.TSB_SAVETASK_CAP, null, (s, e) =>
            {
                // Offers the active task's own file name as the default.
                using (SaveFileDialog Dialog = new SaveFileDialog { Filter = cConst.TASK_FILE_FILTER_CAP, FileName = cTask.ActiveTask.Desc.FileName })
                    if (Dialog.ShowDialog(this) == DialogResult.OK) SaveTask(Dialog.FileName);
            });
            tsTask.Items.Add(cConst.TSB_LOADTASK_CAP, null, (s, e) =>
            {
                using (OpenFileDialog Dialog = new OpenFileDialog { Filter = cConst.TASK_FILE_FILTER_CAP })
                    if (Dialog.ShowDialog(this) == DialogResult.OK) LoadTask(Dialog.FileName);
            });
            tsTask.Items.Add(cConst.TSB_EXECUTETASK_CAP, null, (s, e) =>
            {
                if (MessageBox.Show(cConst.TASK_EXECUTE_QUESTION, cConst.TASK_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) ExecuteTask();
            });

            FlowLayoutPanel Desc = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            Desc.Controls.AddRange(new Control[] {
                new Label { Text = cConst.TASK_NAME_CAP, AutoSize = true }, txtName,
                new Label { Text = cConst.TASK_DESC_CAP, AutoSize = true }, txtDesc });
            FlowLayoutPanel Edit = new FlowLayoutPanel { Dock = DockStyle.Bottom, AutoSize = true };
            Edit.Controls.AddRange(new Control[] {
                new Button { Text = cConst.TASK_ACTION_ADD_CAP, AutoSize = true }, new Button { Text = cConst.TASK_ACTION_DELETE_CAP, AutoSize = true },
                new Button { Text = cConst.TASK_ACTION_UP_CAP, AutoSize = true },
                new Label { Text = cConst.TYPE_CAP, AutoSize = true }, cbExecute,
                new Label { Text = cConst.TASK_ACTION_DELAY_CAP + ", " + cConst.SECOND_DESC, AutoSize = true }, nudWait });
            // Edit.Controls[0..2] are the add, delete and up buttons in AddRange order, so
            // reordering that list rewires these handlers.
            Edit.Controls[0].Click += (s, e) => AddAction();
            Edit.Controls[1].Click += (s, e) =>
            {
                if (lvActions.SelectedIndices.Count > 0 &&
                    MessageBox.Show(cConst.TASK_ACTION_DELETE_QUESTION, cConst.TASK_ACTION_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    DeleteAction(lvActions.SelectedIndices[0]);
            };
            Edit.Controls[2].Click += (s, e) => { if (lvActions.SelectedIndices.Count > 0) MoveUpAction(lvActions.SelectedIndices[0]); };

            foreach (string Caption in new[] { cConst.TASK_ACTION_NAME_CAP, cConst.TASK_ACTION_KIND_CAP, cConst.TYPE_CAP, cConst.TASK_ACTION_DELAY_CAP })
                lvActions.Columns.Add(Caption, 180);
            GroupBox Actions = new GroupBox { Text = cConst.TASK_ACTION_LIST_CAP, Dock = DockStyle.Fill };
            Actions.Controls.Add(lvActions);
            // Later controls in a collection are docked first, so Edit takes the bottom strip
            // before lvActions fills the rest. The same holds for Desc over Actions and for the
            // toolbar and task list over Task.
            Actions.Controls.Add(Edit);
            Panel Task = new Panel { Dock = DockStyle.Fill };
            Task.Controls.Add(Actions);
            Task.Controls.Add(Desc);

            Controls.Add(Task);
            Controls.Add(new Splitter { Dock = DockStyle.Left });
            Controls.Add(lbTasks);
            Controls.Add(tsTask);

            // FillTasks sets SelectedIndex itself, and without the Showing check that would reload
            // the task it just selected.
            lbTasks.SelectedIndexChanged += (s, e) => { if (!Showing && lbTasks.SelectedIndex >= 0) SelectTask(lbTasks.SelectedIndex); };
            // Name and description go straight into the active task; nothing reaches a file until
            // SaveTask.
            txtName.TextChanged += (s, e) => { if (!Showing) cTask.ActiveTask.Desc.Caption = txtName.Text; };
            txtDesc.TextChanged += (s, e) => { if (!Showing) cTask.ActiveTask.Desc.Description = txtDesc.Text; };
            lvActions.SelectedIndexChanged += (s, e) => ShowAction();
            // The combo index is a position in the action type's ExecuteTypes row, not an execute
            // type. The current wait value is kept.
            cbExecute.SelectedIndexChanged += (s, e) => { if (!Showing && lvActions.SelectedIndices.Count > 0) SetAction(ExecuteTypes[Selected.ActionType][cbExecute.SelectedIndex], (uint)nudWait.Value); };
            // Only the wait changes; the action keeps its stored execute type.
            nudWait.ValueChanged += (s, e) => { if (!Showing && lvActions.SelectedIndices.Count > 0) SetAction(cTask.GetTaskActionDesc(Selected.ActionType, Selected.ActionIndex).ExecuteType, (uint)nudWait.Value); };

            // Reset comes first, because FillTasks selects the list entry whose file name matches
            // the active task.
            cTask.ResetActiveTaskSetting();
            FillTasks();
            ShowTask();
        }

        /// <summary>
        /// Throws when nothing is selected, so every caller checks SelectedIndices first. List view
        /// rows and Queue share one order because ShowTask builds both.
        /// </summary>
        private cTask.QUEUE_ACTION_DESC Selected { get { return Queue[lvActions.SelectedIndices[0]]; } }

        /// <summary>Список заданий типа устройства из папки заданий</summary>
        public void FillTasks()
        {
            Showing = true;
            cTask.LoadTaskListFromFiles(DevType);
            lbTasks.Items.Clear();
            foreach (cTask.TASK_DESC Task in cTask.Tasks)
            {
                lbTasks.Items.Add(Task.Caption);
                // List positions mirror cTask.Tasks, which DeleteTask and SelectTask index
                // directly.
                if (Task.FileName == cTask.ActiveTask.Desc.FileName) lbTasks.SelectedIndex = lbTasks.Items.Count - 1;
            }
            Showing = false;
        }

        public void NewTask()
        {
            if (DevType == "")
            {
                MessageBox.Show(cConst.NO_ACTIVE_DEVICE, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            cTask.AddNewTask(DevType, cConst.TASK_CAPTION);
            FillTasks();
            ShowTask();
        }

        public void DeleteTask()
        {
            if (lbTasks.SelectedIndex < 0 ||
                MessageBox.Show(cConst.TASK_DELETE_QUESTION, cConst.TASK_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            // lbTasks.SelectedIndex is used as an index into cTask.Tasks, which FillTasks keeps in
            // the same order.
            cTask.DeleteTask(cTask.Tasks[lbTasks.SelectedIndex].FileName);
            cTask.ResetActiveTaskSetting();
            FillTasks();
            ShowTask();
        }

        public void SelectTask(int Index)
        {
            // A task from the list is loaded by its index. The form is redrawn even if loading
            // fails.
            if (!cTask.LoadTaskSettingFromFile(DevType, Index, false, ""))
                MessageBox.Show(cConst.TASK_LOAD_SETTING_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ShowTask();
        }

        public void SaveTask(string FilePath)
        {
            if (!cTask.SaveTaskSettingToFile(DevType, FilePath))
                MessageBox.Show(cConst.TASK_SAVE_SETTING_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            // The list is reread because saving may have added a file to the task folder.
            FillTasks();
        }

        public void LoadTask(string FilePath)
        {
            // A file chosen by path is loaded with index 0 and the flag set.
            if (!cTask.LoadTaskSettingFromFile(DevType, 0, true, FilePath))
                MessageBox.Show(cConst.TASK_LOAD_SETTING_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            FillTasks();
            ShowTask();
        }

        /// <summary>
        /// Returns the number of actions of one type. Slot 0 is empty because action types run
        /// 1..8. The slot order must match ExecuteTypes and PAGE_NAME[ActionType - 1]. A type above
        /// 8 throws.
        /// </summary>
        private static int ActionCount(byte ActionType)
        {
            cTask.TASK_ACTIONS Actions = cTask.ActiveTask.Actions;
            int[] Counts = { 0, Actions.Session.Length, Actions.DT.Length, Actions.Info.Length, Actions.Command.Length,
                Actions.Config.Length, Actions.State.Length, Actions.Data.Length, Actions.Journal.Length };
            return Counts[ActionType];
        }

        /// <summary>Задание: название, описание и действия в порядке очереди</summary>
        public void ShowTask()
        {
            Showing = true;
            txtName.Text = cTask.ActiveTask.Desc.Caption;
            txtDesc.Text = cTask.ActiveTask.Desc.Description;
            // Queue is rebuilt from all eight action arrays on every redraw.
            Queue.Clear();
            for (byte Type = 1; Type <= 8; Type++)
                for (int i = 0; i < ActionCount(Type); i++)
                    Queue.Add(new cTask.QUEUE_ACTION_DESC { ActionType = Type, ActionIndex = i, Reserved = cTask.GetTaskActionDesc(Type, i).Queue });
            // Orders by queue number. List.Sort is not stable, so actions with equal numbers have
            // no fixed order.
            Queue.Sort((a, b) => a.Reserved.CompareTo(b.Reserved));
            lvActions.Items.Clear();
            foreach (cTask.QUEUE_ACTION_DESC Action in Queue)
            {
                cTask.TASK_ACTION_DESC Desc = cTask.GetTaskActionDesc(Action.ActionType, Action.ActionIndex);
                // PAGE_NAME is zero-based, hence ActionType - 1, while TASK_ACTION_EXECUTE_CAP is
                // indexed by the type itself.
                lvActions.Items.Add(new ListViewItem(new[] { Desc.Caption, cConst.PAGE_NAME[Action.ActionType - 1],
                    cConst.TASK_ACTION_EXECUTE_CAP[Action.ActionType, Desc.ExecuteType], Desc.WaitTimer.ToString() + " " + cConst.SECOND_DESC }));
            }
            // Rebuilding the list drops the selection, so the execute choices are cleared until
            // ShowAction refills them.
            cbExecute.Items.Clear();
            Showing = false;
        }

        /// <summary>Выбранное действие: его типы выполнения и таймер ожидания</summary>
        private void ShowAction()
        {
            if (lvActions.SelectedIndices.Count == 0) return;
            Showing = true;
            cTask.TASK_ACTION_DESC Desc = cTask.GetTaskActionDesc(Selected.ActionType, Selected.ActionIndex);
            cbExecute.Items.Clear();
            foreach (byte Type in ExecuteTypes[Selected.ActionType]) cbExecute.Items.Add(cConst.TASK_ACTION_EXECUTE_CAP[Selected.ActionType, Type]);
            // A stored type missing from the row shows as the first choice (0). The model is not
            // changed until the user picks.
            cbExecute.SelectedIndex = Math.Max(0, Array.IndexOf(ExecuteTypes[Selected.ActionType], Desc.ExecuteType));
            // NumericUpDown rejects values above Maximum. A stored 100000 is shown as 86400 and
            // saved only if the user edits it.
            nudWait.Value = Math.Min(Desc.WaitTimer, nudWait.Maximum);
            Showing = false;
        }

        /// <summary>Тип выполнения и таймер ожидания (сек) выбранного действия</summary>
        public void SetAction(byte ExecuteType, uint WaitTimer)
        {
            // The index is taken before ShowTask clears the list. Queue numbers are unchanged, so
            // the same row holds the same action afterwards.
            int Index = lvActions.SelectedIndices[0];
            cTask.GetTaskActionDesc(Selected.ActionType, Selected.ActionIndex).ExecuteType = ExecuteType;
            cTask.GetTaskActionDesc(Selected.ActionType, Selected.ActionIndex).WaitTimer = WaitTimer;
            ShowTask();
            lvActions.Items[Index].Selected = true;
        }

        /// <summary>Новое действие из текущей страницы главного окна: её раздел, элемент и выбор пользователя</summary>
        public void AddAction()
        {
            ucPage Page = Main.Page;
            if (Page == null) return;
            // Main-window page indexes 0..7 map to action types 1..8.
            byte ActionType = (byte)(Page.PageIndex + 1);
            int DeviceID = -1, ItemID = -1;
            TreeNode Node = Main.tvDevice.SelectedNode;
            // Walks up to the device version node. DeviceID stays -1 when there is none.
            for (TreeNode Version = Node; Version != null; Version = Version.Parent)
                if (Version.Tag is cSetting.DeviceTreeMainNodeTag Tag)
                {
                    DeviceID = cSetting.DeviceDllList[Tag.ModuleIndex].Device[Tag.VersionIndex].ID;
                    break;
                }
            // Nodes with image index 26 or more carry a comma-separated tag whose second field is
            // the item ID. int.Parse throws if that field is not a number.
            if (Node != null && Node.ImageIndex >= 26) ItemID = int.Parse(Node.Tag.ToString().Split(',')[1]);

            // добавление перезагружает модель раздела: выбор пользователя переносится в неё снова
            if (!cTask.AddNewTaskAction(Node != null ? Node.Text : cConst.PAGE_NAME[Page.PageIndex], ActionType, DeviceID, ItemID, Node != null ? Node.FullPath : "")
                || !Page.ReadControls() || !cTask.FillTaskAction(DeviceID, ActionType, ActionCount(ActionType) - 1))
                MessageBox.Show(cConst.TASK_ACTION_ADD_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ShowTask();
        }

        public void DeleteAction(int QueueIndex)
        {
            if (!cTask.DeleteTaskAction(Queue[QueueIndex].ActionType, Queue[QueueIndex].ActionIndex))
                MessageBox.Show(cConst.TASK_ACTION_DELETE_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            ShowTask();
        }

        /// <summary>Переместить действие на место выше в очереди</summary>
        public void MoveUpAction(int QueueIndex)
        {
            if (QueueIndex <= 0) return;
            // Swaps the queue places of the selected action and the one above it. The top action
            // (index 0) stays put.
            cTask.ChangeActionQueue(Queue[QueueIndex], Queue[QueueIndex - 1]);
            ShowTask();
            // The moved action is reselected so repeated clicks keep lifting it.
            lvActions.Items[QueueIndex - 1].Selected = true;
        }

        /// <summary>Выполнить активное задание для активной версии устройства</summary>
        public int ExecuteTask()
        {
            int m = cGroup.ActiveModule.ModuleIdx, v = cGroup.ActiveModule.VersionIdx;
            // The module and version indexes are checked against DeviceDllList before they are
            // used. -1 means nothing was executed.
            if (m < 0 || v < 0 || m >= cSetting.DeviceDllList.Length || v >= cSetting.DeviceDllList[m].Device.Length)
            {
                MessageBox.Show(cConst.NO_ACTIVE_DEVICE, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return -1;
            }
            int Result = cTask.ExecuteActiveTask(cSetting.DeviceDllList[m].Device[v].ID);
            // Any negative result is reported as a task structure error and passed on to the
            // caller.
            if (Result < 0) MessageBox.Show(cConst.TASK_STRUCT_ERROR, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            return Result;
        }
    }
}
