using System;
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

        public ucPage(int PageIndex, params int[] RequestTypes)
        {
            this.PageIndex = PageIndex;
            this.RequestTypes = RequestTypes;
            Dock = DockStyle.Fill;
            tsActions.Items.Add(new ToolStripLabel(cConst.PAGE_NAME[PageIndex]) { Font = new System.Drawing.Font(Font, System.Drawing.FontStyle.Bold) });
            for (int i = 0; i < RequestTypes.Length; i++)
            {
                int Action = i;
                tsActions.Items.Add(new ToolStripButton(cConst.ACTION_DESC[PageIndex, i], null, (s, e) => RunAction(Action)));
            }
            Controls.Add(tsActions);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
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
            if (!ReadControls()) return cConst.ERROR_OTHER;
            int Result = cMain.ExecuteRequest(RequestTypes[Action], true);
            ShowModel();
            return Result;
        }
    }
}
