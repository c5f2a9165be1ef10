using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Страница сеанса связи: поиск, открытие и закрытие сеанса</summary>
    public class ucSessionPage : ucPage
    {
        // параметры сеанса для подключения приборов без своих параметров (cMain.SessionParam)
        public TextBox tbUserName = new TextBox { Width = 200 };
        public TextBox tbUserPass = new TextBox { Width = 200, UseSystemPasswordChar = true };
        /// <summary>
        /// The maximum is uint.MaxValue and the minimum stays at 0, so the cast to uint in
        /// ReadControls always fits.
        /// </summary>
        public NumericUpDown nudTimeOut = new NumericUpDown { Width = 200, Maximum = uint.MaxValue };
        // приборы сети выбранной версии: результат поиска и состояние сеанса
        public ListView lvDevices = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false };

        public ucSessionPage() : base(0, 1, 2, 3)
        {
            TableLayoutPanel Param = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2 };
            Param.Controls.AddRange(new Control[] {
                new Label { Text = cConst.USER_NAME_CAP, AutoSize = true }, tbUserName,
                new Label { Text = cConst.USER_PASS_CAP, AutoSize = true }, tbUserPass,
                new Label { Text = cConst.SESS_TIMEOUT_CAP, AutoSize = true }, nudTimeOut });
            foreach (string Caption in new[] { cConst.NETWORK_OBJECT_CAP, cConst.DEVICE_CAP, cConst.NETWORK_DEVICE_ADDRESS_CAP, cConst.NETWORK_DEVICE_SERIAL_CAP, cConst.VERSION_CAP,
                cConst.NETWORK_DEVICE_SESSION_STATE_CAP, cConst.NETWORK_DEVICE_EXCHANGE_STATE_CAP, cConst.NETWORK_DEVICE_EXCHANGE_RESULT_CAP,
                cConst.NETWORK_DEVICE_SESSION_USE_CAP, cConst.NETWORK_DEVICE_USER_CAP, cConst.NETWORK_DEVICE_TIMEOUT_CAP })
                lvDevices.Columns.Add(Caption, 110);
            Controls.Add(lvDevices);
            Controls.Add(Param);
        }

        public override bool ReadControls()
        {
            cMain.SessionParam.UserName = tbUserName.Text;
            cMain.SessionParam.UserPass = tbUserPass.Text;
            cMain.SessionParam.TimeOut = (uint)nudTimeOut.Value;
            return true;
        }

        public override void ShowModel()
        {
            tbUserName.Text = cMain.SessionParam.UserName;
            tbUserPass.Text = cMain.SessionParam.UserPass;
            // Setting Value outside Minimum..Maximum throws. A uint TimeOut always falls inside
            // 0..uint.MaxValue.
            nudTimeOut.Value = cMain.SessionParam.TimeOut;

            // This array is indexed by Dev.ExchangeState. Index 0 is empty, 1 is the error
            // caption, 2 the exchange caption and 3 the in-progress caption. Any larger state
            // shows an empty cell.
            string[] ExchangeState = { "", cConst.NETWORK_DEV_EXCHANGE_ERR_CAP, cConst.NETWORK_DEV_EXCHANGE_CAP, cConst.EXCHANGE_PROCESS_CAP };
            int m = cGroup.ActiveModule.ModuleIdx, v = cGroup.ActiveModule.VersionIdx;
            lvDevices.BeginUpdate();
            lvDevices.Items.Clear();
            // A negative module or version index (none active) leaves the list empty. The check
            // sits in the loop condition, so DeviceDllList is indexed only with valid values.
            for (int i = 0; i < cGroup.Network.Objects.Length && m >= 0 && v >= 0; i++)
            {
                for (int j = 0; j < cGroup.Network.Objects[i].Devices.Length; j++)
                {
                    cGroup.DEVICE Dev = cGroup.Network.Objects[i].Devices[j];
                    // Only devices whose module name and version description both match the active
                    // module and version are listed.
                    if (Dev.ModuleDesc != cSetting.DeviceDllList[m].ModuleName || Dev.VersionDesc != cSetting.DeviceDllList[m].Device[v].Desc) continue;
                    // The device at the active object and device index starts selected.
                    // HideSelection = false keeps that row highlighted when the list has no focus.
                    lvDevices.Items.Add(new ListViewItem(new[] { cGroup.Network.Objects[i].Caption, Dev.Caption, Dev.Address.ToString(), Dev.SerialNumber, Dev.VersionDesc,
                        Dev.SessionState == 1 ? cConst.NETWORK_SESSION_OPEN_CAP : cConst.NETWORK_SESSION_CLOSE_CAP,
                        Dev.ExchangeState < ExchangeState.Length ? ExchangeState[Dev.ExchangeState] : "", Dev.ErrorDescription,
                        Dev.UseSessionParam ? "+" : "–", Dev.UserName, Dev.SessionTimeOut.ToString() })
                        { Selected = i == cGroup.ActiveModule.ObjectIndex && j == cGroup.ActiveModule.DeviceIndex });
                }
            }
            lvDevices.EndUpdate();
        }
    }
}
