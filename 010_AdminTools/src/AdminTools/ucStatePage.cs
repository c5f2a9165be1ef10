using System.Linq;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница состояния: чтение, из хранилища, в хранилище</summary>
    public class ucStatePage : ucPage
    {
        public ToolStripComboBox cbGroup = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, AutoSize = false, Width = 250 };
        public DataGridView dgValues = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
        private bool Showing; // идёт вывод модели - изменения ячеек в модель не переносятся

        public ucStatePage() : base(5, 16, 17, 18)
        {
            tsActions.Items.Add(new ToolStripSeparator());
            tsActions.Items.Add(new ToolStripLabel(cConst.GROUP_CAP));
            tsActions.Items.Add(cbGroup);
            cbGroup.SelectedIndexChanged += (s, e) => { if (!Showing) { ReadControls(); cMain.StatePage.ActiveGroup = cbGroup.SelectedIndex; ShowModel(); } };
            dgValues.CurrentCellDirtyStateChanged += (s, e) => dgValues.CommitEdit(DataGridViewDataErrorContexts.Commit);
            dgValues.CellValueChanged += (s, e) =>
            {
                if (!Showing && e.ColumnIndex == 0 && e.RowIndex >= 0)
                    cMain.State.Group[cMain.StatePage.ActiveGroup].Parameter[e.RowIndex].Checked = true.Equals(dgValues[0, e.RowIndex].Value);
            };
            Controls.Add(dgValues);
        }

        public override int LoadPage(int DeviceID, int ItemID)
        {
            int Result = cMain.LoadStateStruct(DeviceID, ItemID);
            if (Result != 0)
            {
                cMain.StateStructInit(); // модель загружена не полностью - не показывается
                MessageBox.Show(cConst.STATE_PARAM_LOAD_ERROR + "\n" + cSetting.GetError(Result), cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            cMain.LoadStatePageFromFile(ItemID);
            cMain.LoadStateFromFile(0, cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        public override bool ReadControls()
        {
            dgValues.EndEdit();
            return true;
        }

        public override void SavePage()
        {
            ReadControls();
            cMain.SaveStatePageToFile(cMain.State.ID);
            cMain.SaveStateToFile(0, cMain.DeviceDesc.UniqueKey);
        }

        /// <summary>Показ активной группы: отметка параметра для запроса, параметр, значения</summary>
        public override void ShowModel()
        {
            Showing = true;
            cbGroup.Items.Clear();
            foreach (cMain.STATE_GROUP g in cMain.State.Group) cbGroup.Items.Add(cSetting.GetCaption(2, 0, g.CaptionID));
            if (cMain.StatePage.ActiveGroup < 0 || cMain.StatePage.ActiveGroup >= cbGroup.Items.Count) cMain.StatePage.ActiveGroup = 0;
            cbGroup.SelectedIndex = cbGroup.Items.Count > 0 ? cMain.StatePage.ActiveGroup : -1;
            dgValues.Rows.Clear();
            dgValues.Columns.Clear();
            if (cbGroup.SelectedIndex >= 0)
            {
                cMain.STATE_GROUP Group = cMain.State.Group[cbGroup.SelectedIndex];
                dgValues.Columns.Add(new DataGridViewCheckBoxColumn { Width = 30 });
                dgValues.Columns.Add("", cConst.PARAM_CAP);
                foreach (int CaptionID in Group.ValueCaptionID) dgValues.Columns.Add("", cSetting.GetCaption(2, 0, CaptionID));
                for (int k = 1; k < dgValues.Columns.Count; k++) dgValues.Columns[k].ReadOnly = true;
                foreach (cMain.STATE_PARAMETER p in Group.Parameter)
                    dgValues.Rows.Add(new object[] { p.Checked, cSetting.GetCaption(2, 0, p.CaptionID) }.Concat(p.Value.Select(v => ValueText(v))).ToArray());
                dgValues.AutoResizeColumns();
            }
            Showing = false;
        }

        /// <summary>Значение для показа: у набора (ViewerType 4, "+" / "-" для каждого элемента) - заголовки отмеченных элементов</summary>
        private static string ValueText(cMain.STATE_VALUE Value)
        {
            cMain.VIEWER Viewer = cMain.Viewer[Value.ViewerID];
            if (Viewer.ViewerType != 4 || Value.Value == null) return Value.Value;
            return string.Join(", ", Viewer.CaptionID.Where((c, n) => n < Value.Value.Length && Value.Value[n] == '+').Select(c => cSetting.GetCaption(2, 0, c)));
        }
    }
}
