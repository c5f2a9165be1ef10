using System;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница даты и времени: чтение, установка от ПК, коррекция</summary>
    public class ucDateTimePage : ucPage
    {
        // время прибора и компьютера (cMain.DT, как его заполняет GetDateTime)
        public ListView lvDT = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

        /// <summary>
        /// Page 1 with three actions, paired in order with cConst.ACTION_DESC[1, 0..2].
        /// </summary>
        public ucDateTimePage() : base(1, 4, 5, 6)
        {
            foreach (string Caption in new[] { "", cConst.DEVICE_CAP, cConst.COMPUTER_CAP, cConst.DIFFERENCE_CAP })
                lvDT.Columns.Add(Caption, 220);
            Controls.Add(lvDT);
        }

        /// <summary>Сохранённые время и дата прибора</summary>
        public override int LoadPage(int DeviceID, int ItemID)
        {
            cMain.LoadDateTimeFromFile(cMain.DeviceDesc.UniqueKey);
            // Always 0, so a failed file load is not reported as a page error.
            return 0;
        }

        public override void ShowModel()
        {
            cMain.TDT DT = cMain.DT;
            lvDT.Items.Clear();
            // A time zone or season code out of range shows an empty cell. A computer season below
            // 1 is empty, 2 is "+", and any other value is "–". ExecuteDT equal to
            // DateTime.MinValue shows empty.
            foreach (string[] Row in new[] {
                new[] { cConst.LOCAL_DT_CAP, DT.stDevDT, DT.stSysDT, DT.stDiff },
                new[] { cConst.WEEKDAY_CAP, DT.stDevWD, DT.stSysWD, "" },
                new[] { cConst.GMT_DT_CAP, DT.stDevGmt, DT.stSysGmt, DT.stGmtDiff },
                new[] { cConst.WEEKDAY_CAP, DT.stDevGmtWD, DT.stSysGmtWD, "" },
                new[] { cConst.TIME_ZONE_CAP, DT.DevTZ >= 0 && DT.DevTZ < cConst.TIME_ZONE_NEW_NAME.Length ? cConst.TIME_ZONE_NEW_NAME[DT.DevTZ] : "", DT.stSysTZ, "" },
                new[] { cConst.SEASON_CAP, DT.DevDlt >= 0 && DT.DevDlt < cConst.DLT_NAME.Length ? cConst.DLT_NAME[DT.DevDlt] : "", DT.SysDlt < 1 ? "" : DT.SysDlt == 2 ? "+" : "–", "" },
                new[] { cConst.FIX_DT_CAP, DT.ExecuteDT == DateTime.MinValue ? "" : DT.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"), "", "" } })
                lvDT.Items.Add(new ListViewItem(Row));
        }

        public override void SavePage()
        {
            cMain.SaveDateTimeToFile(cMain.DeviceDesc.UniqueKey);
        }
    }
}
