using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using static AdminTools.cMain;

namespace counterChanger
{
    public partial class UcCounterChanger
    {
        #region Общие данные обмена
        private static bool ExchangeStatusNoError = true;   //последний запрос выполнен без ошибок
        public static bool ShowErrors = true;               //показывать ошибки обмена
        public static cSetting.SESSION Session;             //сессия последнего прибора
        //параметры сеанса, если у прибора нет своих
        public static string SesUserName = "";
        public static string SesUserPass = "";
        public static uint SesTimeout = 100;
        private static ucProgress _cProgress;
        private static ucProgress_m _cProgressM;
        private static byte Platform { get { return PLATFORM; } }
        private static cReport.dlgNetReportProgresAddValue FnNetReportProgresAddValue { get { return fnNetReportProgresAddValue; } }
        public static cSetting.ptrProcessCallBack FProcessCallBack = new cSetting.ptrProcessCallBack(ProcessCallBack);
        #endregion

        private UspdType _uspd;         //тип прочитанного УСПД
        private int _objIndex = -1, _devIndex = -1;

        private void InitializeComponent()
        {
            components = new Container();
            menuStrip1 = new MenuStrip();
            btnReadFromUSPD = new Button();
            btnWriteToUSPD = new Button();
            btnSettings = new Button();
            trvDevices = new TreeView();
            dgvCounters = new GridControl();
            gridView1 = new GridView();
            gridLookUpEdit1 = new GridLookUpEdit();
            gridLookUpEdit1View = new GridView();
            contextMenuStrip1 = new ContextMenuStrip(components);
            cmsItmAddObject = new ToolStripMenuItem();
            cmsItmAddDevice = new ToolStripMenuItem();
            cmsItmAddUSPD41 = new ToolStripMenuItem();
            cmsItmAddUSPD45 = new ToolStripMenuItem();
            уСПДCE805M46ToolStripMenuItem = new ToolStripMenuItem();
            уСПД16401МV40bToolStripMenuItem = new ToolStripMenuItem();
            numDepth = new NumericUpDown();
            label1 = new Label();
            Panel pnlTop = new Panel();
            //
            // contextMenuStrip1: объект и УСПД в сеть
            //
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { cmsItmAddObject, cmsItmAddDevice });
            cmsItmAddObject.Text = "Добавить объект";
            cmsItmAddObject.Click += cmsItmAddObject_Click;
            cmsItmAddDevice.Text = "Добавить устройство";
            cmsItmAddDevice.DropDownItems.AddRange(new ToolStripItem[] { cmsItmAddUSPD41, cmsItmAddUSPD45, уСПДCE805M46ToolStripMenuItem, уСПД16401МV40bToolStripMenuItem });
            cmsItmAddUSPD41.Text = "УСПД CE805 v4.1";
            cmsItmAddUSPD41.Tag = "ce805,7_4.1";
            cmsItmAddUSPD45.Text = "УСПД CE805M v4.5";
            cmsItmAddUSPD45.Tag = "CE805M,8_4.5";
            уСПДCE805M46ToolStripMenuItem.Text = "УСПД CE805M 4.6";
            уСПДCE805M46ToolStripMenuItem.Tag = "CE805M,8_4.6";
            уСПД16401МV40bToolStripMenuItem.Text = "УСПД 164-01М v4.0b";
            уСПД16401МV40bToolStripMenuItem.Tag = "uspd164_01m_un,5_4.0";
            foreach (ToolStripItem Item in cmsItmAddDevice.DropDownItems) Item.Click += cmsItmAddUSPD_Click;
            //
            // trvDevices: объекты сети и их УСПД
            //
            trvDevices.Name = "trvDevices";
            trvDevices.Dock = DockStyle.Left;
            trvDevices.Width = 240;
            trvDevices.HideSelection = false;
            trvDevices.ContextMenuStrip = contextMenuStrip1;
            //
            // pnlTop: кнопки и количество счётчиков
            //
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 36;
            btnReadFromUSPD.Name = "btnReadFromUSPD";
            btnReadFromUSPD.Text = "Прочитать из УСПД";
            btnReadFromUSPD.SetBounds(6, 6, 140, 25);
            btnReadFromUSPD.Click += btnReadFromUSPD_Click;
            btnWriteToUSPD.Name = "btnWriteToUSPD";
            btnWriteToUSPD.Text = "Записать в УСПД";
            btnWriteToUSPD.SetBounds(152, 6, 140, 25);
            btnWriteToUSPD.Click += btnWriteToUSPD_Click;
            btnSettings.Name = "btnSettings";
            btnSettings.Text = "Канал связи";
            btnSettings.SetBounds(298, 6, 110, 25);
            btnSettings.Click += btnSettings_Click;
            label1.Text = "Счётчиков";
            label1.SetBounds(418, 10, 80, 20);
            numDepth.Name = "numDepth";
            numDepth.SetBounds(500, 7, 60, 22);
            numDepth.Minimum = 1;
            numDepth.Maximum = 1;
            pnlTop.Controls.AddRange(new Control[] { btnReadFromUSPD, btnWriteToUSPD, btnSettings, label1, numDepth });
            //
            // dgvCounters: счётчики прочитанного УСПД, номер счётчика меняется
            //
            dgvCounters.Name = "dgvCounters";
            dgvCounters.Dock = DockStyle.Fill;
            dgvCounters.MainView = gridView1;
            dgvCounters.AutoGenerateColumns = false;
            dgvCounters.AllowUserToAddRows = false;
            dgvCounters.AllowUserToDeleteRows = false;
            dgvCounters.RowHeadersVisible = false;
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Number", HeaderText = "№", ReadOnly = true, Width = 40 });
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "", ReadOnly = true, Width = 160 });
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Counter", HeaderText = "", Width = 200 });
            gridLookUpEdit1.Visible = false;
            //
            // UcCounterChanger
            //
            Controls.Add(dgvCounters);
            Controls.Add(pnlTop);
            Controls.Add(trvDevices);
            Size = new Size(760, 420);
        }

        #region Выбранный УСПД
        //Объект и прибор выбранного в дереве УСПД (false - УСПД не выбран); прибор отмечается для запроса
        private bool SelectUspd()
        {
            string[] Idx = trvDevices.SelectedNode?.Tag?.ToString().Split(',');
            _objIndex = Idx != null && Idx.Length == 2 ? int.Parse(Idx[0]) : -1;
            _devIndex = Idx != null && Idx.Length == 2 ? int.Parse(Idx[1]) : -1;
            if (!SetDeviceChecked(_objIndex, _devIndex, true))
            {
                cGroup.ActiveModule.ObjectIndex = -1;
                cGroup.ActiveModule.DeviceIndex = -1;
                return false;
            }
            int ModuleIdx = cGroup.GetDeviceModuleIdx(_objIndex, _devIndex);
            uspdTypesInit();
            if (!dUSPDS.ContainsKey(ModuleIdx) || !ChangeActiveDevice(ModuleIdx, cGroup.ActiveModule.ModuleIdx)) return false;
            //протокол и канал связи прибора вместо загруженных прежде
            int ProtocolID = cGroup.ActiveModule.ProtocolID, CommChanID = cGroup.ActiveModule.CommChanID;
            SetDeviceActive(_objIndex, _devIndex);
            ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, ProtocolID);
            ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, CommChanID);
            cGroup.ActiveModule.VersionIdx = cGroup.GetDeviceVersionIdx(ModuleIdx, _objIndex, _devIndex);
            if (_uspd != dUSPDS[ModuleIdx] || Config.ID != dUSPDS[ModuleIdx].ConfigId)
            {
                _uspd = dUSPDS[ModuleIdx];
                if (LoadConfigStruct(cSetting.DeviceDllList[ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, _uspd.ConfigId) != 0) return false;
                numDepth.Maximum = Config.Group[0].Parameter.Length;
                numDepth.Value = numDepth.Maximum;
                dgvCounters.Columns[1].HeaderText = cSetting.GetCaption(cConst.IO_PARAM, 0, Config.Group[0].CaptionID);
                dgvCounters.Columns[2].HeaderText = cSetting.GetCaption(cConst.IO_PARAM, 0, Config.Group[0].ValueCaptionID[_uspd.CountersField]);
            }
            DeviceDesc.UniqueKey = cGroup.Network.Objects[_objIndex].Devices[_devIndex].UniqueKey;
            return true;
        }
        #endregion

        //Сеанс связи с выбранным УСПД, чтение (0) или запись (1) счётчиков, конец сеанса; без УСПД - сообщение запроса
        private bool Exchange(bool Selected, int ActionId)
        {
            if (!Selected) return ExecuteInterfaceAction(4, 0, ActionId) && false;
            ExecuteInterfaceAction(0, _uspd.PageId, 0);
            if (ExchangeStatusNoError) ExecuteInterfaceAction(4, _uspd.PageId, ActionId);
            bool Ok = ExchangeStatusNoError;
            ExecuteInterfaceAction(0, _uspd.PageId, 1);
            return Ok;
        }

        #region Кнопки
        //Чтение счётчиков выбранного УСПД в сетку
        private void btnReadFromUSPD_Click(object sender, EventArgs e)
        {
            bool Selected = SelectUspd();
            if (Selected) SetSelectedParamsCount();
            bool Ok = Exchange(Selected, 0);
            _listDataSource = new BindingList<Counters>();
            if (Ok)
            {
                LoadConfigFromFile(1, DeviceDesc.UniqueKey);
                for (int i = 0; i < Config.Group[0].Parameter.Length; i++)
                {
                    if (Config.Group[0].Parameter[i].State != 1) continue;
                    for (int k = 0; k < Config.Group[0].Parameter[i].Value.Length; k++)
                        Config.Group[0].Parameter[i].Value[k].Value = cMain.tmpConfig.Group[0].Parameter[i].Value[k].Value;
                    _listDataSource.Add(new Counters
                    {
                        Number = i + 1,
                        Name = cSetting.GetCaption(cConst.IO_PARAM, 0, Config.Group[0].Parameter[i].CaptionID),
                        Counter = Config.Group[0].Parameter[i].Value[_uspd.CountersField].Value
                    });
                }
            }
            dgvCounters.DataSource = _listDataSource;
        }

        //Запись изменённых номеров счётчиков в выбранный УСПД
        private void btnWriteToUSPD_Click(object sender, EventArgs e)
        {
            gridView1.PostEditor();
            bool Selected = SelectUspd();
            if (Selected && _listDataSource != null)
                foreach (Counters c in _listDataSource)
                    Config.Group[0].Parameter[c.Number - 1].Value[_uspd.CountersField].Value = c.Counter ?? "";
            if (Selected) SetSelectedParamsCount();
            Exchange(Selected, 1);
        }

        //Канал связи выбранного УСПД на время работы (прежний восстанавливает RestoreComChannels)
        private void btnSettings_Click(object sender, EventArgs e)
        {
            string[] Idx = trvDevices.SelectedNode?.Tag?.ToString().Split(',');
            if (Idx == null || Idx.Length != 2) return;
            int Obj = int.Parse(Idx[0]), Dev = int.Parse(Idx[1]);
            ContextMenuStrip Channels = new ContextMenuStrip();
            foreach (cGroup.MODULE_SETTING Channel in cGroup.Network.CommChan)
            {
                int ID = Channel.ID;
                Channels.Items.Add(new ToolStripMenuItem(Channel.Caption, null, (s, a) =>
                {
                    if (!_changedDeviceses.Any(c => c.ObjectIndex == Obj && c.DeviceIndex == Dev))
                        _changedDeviceses.Add(new ChangedDevices { ObjectIndex = Obj, DeviceIndex = Dev, Channel = cGroup.Network.Objects[Obj].Devices[Dev].CommChanID });
                    cGroup.Network.Objects[Obj].Devices[Dev].CommChanID = ID;
                }) { Checked = cGroup.Network.Objects[Obj].Devices[Dev].CommChanID == ID });
            }
            Channels.Show(btnSettings, new Point(0, btnSettings.Height));
        }
        #endregion

        #region Контекстное меню дерева
        private void cmsItmAddObject_Click(object sender, EventArgs e)
        {
            cGroup.AddNewObject(cConst.NETWORK_OBJECT_CAP);
            ReloadNetwork();
        }

        //УСПД модуля и версии пункта (Tag "модуль,версия") в объект выбранного узла
        private void cmsItmAddUSPD_Click(object sender, EventArgs e)
        {
            string[] Desc = ((ToolStripItem)sender).Tag.ToString().Split(',');
            string Obj = trvDevices.SelectedNode?.Tag?.ToString().Split(',')[0];
            if (Obj == null) return;
            cGroup.AddNewDevice(int.Parse(Obj), Desc[0], Desc[1], ((ToolStripItem)sender).Text);
            ReloadNetwork();
        }

        private void ReloadNetwork()
        {
            trvDevices.Nodes.Clear();
            LoadNetwork(cGroup.Network);
        }
        #endregion
    }
}
