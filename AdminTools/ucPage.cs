using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Страница раздела главного окна: показывает модель cMain своего раздела и выполняет действия страницы
    /// (cConst.ACTION_DESC[PageIndex, i]) запросами cMain.ExecuteRequest
    /// </summary>
    public class ucPage : UserControl
    {
        /// <summary>Номер страницы в cConst.PAGE_NAME и cConst.ACTION_DESC</summary>
        public readonly int PageIndex;
        /// <summary>Запрос ExecuteRequest для каждого действия страницы</summary>
        public readonly int[] RequestTypes;
        public ToolStrip tsActions = new ToolStrip();

        /// <summary>
        /// RequestTypes[i] pairs with cConst.ACTION_DESC[PageIndex, i]. ACTION_DESC must have at
        /// least RequestTypes.Length entries for this page.
        /// </summary>
        public ucPage(int PageIndex, params int[] RequestTypes)
        {
            this.PageIndex = PageIndex;
            this.RequestTypes = RequestTypes;
            Dock = DockStyle.Fill;
            tsActions.Items.Add(new ToolStripLabel(cConst.PAGE_NAME[PageIndex]) { Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });
            for (int i = 0; i < RequestTypes.Length; i++)
            {
                // Each handler captures its own copy of the index. Capturing i would give every
                // button the final loop value.
                int Action = i;
                tsActions.Items.Add(new ToolStripButton(cConst.ACTION_DESC[PageIndex, i], null, (s, e) => RunAction(Action)));
            }
            Controls.Add(tsActions);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // Runs on every add, so controls added later by derived pages never dock above the
            // toolbar.
            tsActions.SendToBack(); // панель действий - сверху, над элементами страницы
        }

        /// <summary>Загрузка модели раздела для элемента ItemID модуля (версии) DeviceID</summary>
        public virtual int LoadPage(int DeviceID, int ItemID) { return 0; }

        /// <summary>Перенос выбора пользователя в модель перед запросом; false - запрос не выполняется</summary>
        public virtual bool ReadControls() { return true; }

        /// <summary>Показ модели после загрузки и после запроса</summary>
        public virtual void ShowModel() { }

        /// <summary>Сохранение вида страницы при уходе с неё</summary>
        public virtual void SavePage() { }

        /// <summary>Выполнить действие страницы с номером Action</summary>
        public int RunAction(int Action)
        {
            // A refused ReadControls returns cConst.ERROR_OTHER without a request and without
            // redisplay.
            if (!ReadControls()) return cConst.ERROR_OTHER;
            int Result = cMain.ExecuteRequest(RequestTypes[Action], true);
            // Runs whatever the result, so the page shows the model as the request left it.
            ShowModel();
            return Result;
        }
    }

    /// <summary>
    /// Страница групп параметров (конфигурация, состояние): выбор группы cbGroup и таблица dgValues активной группы -
    /// отметка параметра, параметр, значения
    /// </summary>
    public abstract class ucGroupPage : ucPage
    {
        public ToolStripComboBox cbGroup = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 250 };
        public DataGridView dgValues = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        protected bool Showing; // идёт вывод модели - изменения ячеек в модель не переносятся

        protected ucGroupPage(int PageIndex, params int[] RequestTypes) : base(PageIndex, RequestTypes) { }

        /// <summary>Активная группа в виде страницы раздела (cMain.ConfigPage, cMain.StatePage)</summary>
        protected abstract ref int ActiveGroup { get; }

        /// <summary>Заголовки групп модели раздела</summary>
        protected abstract IEnumerable<int> GroupCaptionIDs { get; }

        /// <summary>Столбцы и строки группы GroupIndex в очищенной таблице</summary>
        protected abstract void ShowGroup(int GroupIndex);

        /// <summary>Выбор группы на панели Strip: при смене группы выбор пользователя переносится в модель, показывается выбранная группа</summary>
        protected void AddGroupSelector(ToolStrip Strip)
        {
            Strip.Items.Add(new ToolStripSeparator());
            Strip.Items.Add(new ToolStripLabel(cConst.GROUP_CAP));
            Strip.Items.Add(cbGroup);
            // Showing blocks the event raised when ShowModel sets SelectedIndex, which would
            // otherwise call ShowModel again. ReadControls runs before ActiveGroup changes, so
            // edits go to the group they were made in.
            cbGroup.SelectedIndexChanged += (s, e) => { if (!Showing) { ReadControls(); ActiveGroup = cbGroup.SelectedIndex; ShowModel(); } };
        }

        public override bool ReadControls()
        {
            // Commits a cell still being edited. Otherwise that edit is lost when the grid is
            // cleared.
            dgValues.EndEdit();
            return true;
        }

        /// <summary>Показ групп в выборе и активной группы (вне списка - первой) в таблице</summary>
        public override void ShowModel()
        {
            Showing = true;
            cbGroup.Items.Clear();
            foreach (int CaptionID in GroupCaptionIDs) cbGroup.Items.Add(cSetting.GetCaption(2, 0, CaptionID));
            // Written back through the ref, so the page view also stores the corrected group.
            if (ActiveGroup < 0 || ActiveGroup >= cbGroup.Items.Count) ActiveGroup = 0;
            // With no groups the selection is -1 and the grid stays empty.
            cbGroup.SelectedIndex = cbGroup.Items.Count > 0 ? ActiveGroup : -1;
            dgValues.Rows.Clear();
            dgValues.Columns.Clear();
            if (cbGroup.SelectedIndex >= 0)
            {
                ShowGroup(cbGroup.SelectedIndex);
                dgValues.AutoResizeColumns();
            }
            Showing = false;
        }

        /// <summary>Столбцы группы: отметка Check, параметр (только чтение), значения с заголовками ValueCaptionID (ValuesReadOnly - только чтение)</summary>
        protected void AddColumns(DataGridViewCheckBoxColumn Check, int[] ValueCaptionID, bool ValuesReadOnly)
        {
            Check.Width = 30;
            dgValues.Columns.Add(Check);
            dgValues.Columns.Add("", cConst.PARAM_CAP);
            foreach (int CaptionID in ValueCaptionID) dgValues.Columns.Add("", cSetting.GetCaption(2, 0, CaptionID));
            // Starts at 1 so the check column stays editable. Column 1, the parameter name, is
            // always read-only.
            for (int k = 1; k < dgValues.Columns.Count; k++)
                if (k == 1 || ValuesReadOnly) dgValues.Columns[k].ReadOnly = true;
        }

        /// <summary>Модель раздела, загруженная с результатом Result: при ошибке загружена не полностью - сбрасывается Init и не показывается, сообщение LoadError</summary>
        protected static int Loaded(int Result, Action Init, string LoadError)
        {
            if (Result != 0)
            {
                // The partly loaded model is reset before the message is shown.
                Init();
                MessageBox.Show(LoadError + "\n" + cSetting.GetError(Result), cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return Result;
        }
    }
}
