using System;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Монитор обмена: пакеты и сообщения модулей протокола, канала связи и хранилища (cMain.MonitorPackage)</summary>
    public class frmMonitor : Form
    {
        public ToolStripButton tsbActive = new ToolStripButton { CheckOnClick = true };
        public ListView lvPackages = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
        /// <summary>
        /// Packages are polled every 500 ms rather than pushed to the list.
        /// </summary>
        public Timer tmrRefresh = new Timer { Interval = 500 };

        public frmMonitor()
        {
            Text = cConst.EXCHANGE_MONITOR_CAP;
            Size = new Size(800, 400);
            tsbActive.Text = cConst.ITM_ACTIVATE_CAP;
            // The button starts from the shared monitor state. Toggling it changes that state and
            // the callback of every loaded module.
            tsbActive.Checked = cMain.ExchangeMonitorActive;
            tsbActive.CheckedChanged += (s, e) => SetActive(tsbActive.Checked);
            ToolStrip Tools = new ToolStrip();
            Tools.Items.Add(tsbActive);
            Tools.Items.Add(new ToolStripButton(cConst.MONOTOR_CLEAR_CAP, null, (s, e) => Clear()));
            foreach (string Caption in new[] { cConst.MONOTOR_SHOW_DT_CAP, cConst.MONOTOR_SHOW_MODULE_NAME_CAP, cConst.TYPE_CAP, cConst.MONOTOR_SHOW_DIGIT_CAP })
                lvPackages.Columns.Add(Caption, Caption == cConst.MONOTOR_SHOW_DIGIT_CAP ? 400 : 170);
            Controls.Add(lvPackages);
            Controls.Add(Tools);
            tmrRefresh.Tick += (s, e) => RefreshPackages();
            tmrRefresh.Start();
            // The timer is disposed with the window, so Tick no longer touches the closed list.
            FormClosed += (s, e) => tmrRefresh.Dispose();
        }

        /// <summary>Включение монитора: обратный вызов загруженным модулям протокола, канала связи и хранилища (как в cSetting.LoadActiveDll)</summary>
        public void SetActive(bool Active)
        {
            cMain.ExchangeMonitorActive = Active;
            for (byte DllType = cConst.DLL_PROTOCOL; DllType <= cConst.DLL_STORAGE; DllType++)
                cSetting.SetExchangeMonitorCallBack(DllType, Active ? cMain.fMonitorCallBack : null);
        }

        /// <summary>Новые пакеты монитора - в конец списка</summary>
        public void RefreshPackages()
        {
            cMain.MONITOR_PACKAGE[] Packages;
            lock (cMain.ParentControl ?? (object)this) Packages = cMain.MonitorPackage;   // cMain.MonitorCallBack пишет под той же блокировкой
            // A package array shorter than the list means it was cleared elsewhere, so the list is
            // rebuilt from the start.
            if (Packages.Length < lvPackages.Items.Count) lvPackages.Items.Clear();
            string[] Actions = { cConst.MONOTOR_INFO_CAP, cConst.MONOTOR_WARNING_CAP, cConst.MONOTOR_ERROR_CAP, cConst.MONOTOR_S_PACKAGE_CAP, cConst.MONOTOR_R_PACKAGE_CAP };
            lvPackages.BeginUpdate();
            // Only packages past the rows already shown are added.
            for (int i = lvPackages.Items.Count; i < Packages.Length; i++)
            {
                cMain.MONITOR_PACKAGE Package = Packages[i];
                // An unknown Action code leaves the type empty. Bytes show as spaced hex, so
                // {0x01, 0xAB} gives "01 AB", and an empty value shows Description instead.
                lvPackages.Items.Add(new ListViewItem(new[] { Package.DT.ToString("dd.MM.yyyy HH:mm:ss.fff"), Package.ModuleName, Package.Action < Actions.Length ? Actions[Package.Action] : "",
                    Package.Value.Length > 0 ? BitConverter.ToString(Package.Value).Replace('-', ' ') : Package.Description }));
            }
            lvPackages.EndUpdate();
        }

        public void Clear()
        {
            lock (cMain.ParentControl ?? (object)this) cMain.MonitorPackage = new cMain.MONITOR_PACKAGE[0];
            lvPackages.Items.Clear();
        }
    }
}
