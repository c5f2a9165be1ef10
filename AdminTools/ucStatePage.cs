using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница состояния: чтение, из хранилища, в хранилище</summary>
    public class ucStatePage : ucGroupPage
    {
        public ucStatePage() : base(5, 16, 17, 18)
        {
            AddGroupSelector(tsActions);
            // Commit on the dirty-state change so a checkbox click raises CellValueChanged at
            // once, not when the cell loses focus.
            dgValues.CurrentCellDirtyStateChanged += (s, e) => dgValues.CommitEdit(DataGridViewDataErrorContexts.Commit);
            dgValues.CellValueChanged += (s, e) =>
            {
                // Showing keeps rows added by ShowGroup from writing back into the model. RowIndex
                // >= 0 skips the header. true.Equals treats null or a non-bool cell value as
                // unchecked.
                if (!Showing && e.ColumnIndex == 0 && e.RowIndex >= 0)
                    cMain.State.Group[cMain.StatePage.ActiveGroup].Parameter[e.RowIndex].Checked = true.Equals(dgValues[0, e.RowIndex].Value);
            };
            Controls.Add(dgValues);
        }

        public override int LoadPage(int DeviceID, int ItemID)
        {
            int Result = Loaded(cMain.LoadStateStruct(DeviceID, ItemID), cMain.StateStructInit, cConst.STATE_PARAM_LOAD_ERROR);
            // The returned Result comes only from the structure load. The page and values are read
            // from file after it, and only device-level state 0 is loaded.
            cMain.LoadStatePageFromFile(ItemID);
            cMain.LoadStateFromFile(0, cMain.DeviceDesc.UniqueKey);
            return Result;
        }

        public override void SavePage()
        {
            // Controls are read first so that edits not yet saved go into the files.
            ReadControls();
            cMain.SaveStatePageToFile(cMain.State.ID);
            cMain.SaveStateToFile(0, cMain.DeviceDesc.UniqueKey);
        }

        protected override ref int ActiveGroup { get { return ref cMain.StatePage.ActiveGroup; } }

        protected override IEnumerable<int> GroupCaptionIDs { get { return cMain.State.Group.Select(g => g.CaptionID); } }

        /// <summary>Группа: отметка параметра для запроса, параметр, значения (только чтение)</summary>
        protected override void ShowGroup(int GroupIndex)
        {
            cMain.STATE_GROUP Group = cMain.State.Group[GroupIndex];
            AddColumns(new DataGridViewCheckBoxColumn(), Group.ValueCaptionID, true);
            foreach (cMain.STATE_PARAMETER p in Group.Parameter)
                dgValues.Rows.Add(new object[] { p.Checked, cSetting.GetCaption(2, 0, p.CaptionID) }.Concat(p.Value.Select(v => ValueText(v))).ToArray());
        }

        /// <summary>Значение для показа: у набора (ViewerType 4, "+" / "-" для каждого элемента) - заголовки отмеченных элементов</summary>
        private static string ValueText(cMain.STATE_VALUE Value)
        {
            cMain.VIEWER Viewer = cMain.Viewer[Value.ViewerID];
            // Values of viewers other than type 4, and null values, are shown unchanged.
            if (Viewer.ViewerType != 4 || Value.Value == null) return Value.Value;
            // Elements beyond the value's length count as unmarked. For example, "+-+" with three
            // captions A, B, C shows "A, C".
            return string.Join(", ", Viewer.CaptionID.Where((c, n) => n < Value.Value.Length && Value.Value[n] == '+').Select(c => cSetting.GetCaption(2, 0, c)));
        }
    }
}
