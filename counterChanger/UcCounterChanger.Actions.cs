using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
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

        #region Выбранный УСПД
        //Объект и прибор выбранного в дереве УСПД (false - УСПД не выбран); прибор отмечается для запроса
        private bool SelectUspd()
        {
            // Tag holds "object,device"; any other shape, such as a one-part tag, gives -1 for
            // both indices.
            string[] Idx = trvDevices.SelectedNode?.Tag?.ToString().Split(',');
            _objIndex = Idx != null && Idx.Length == 2 ? int.Parse(Idx[0]) : -1;
            _devIndex = Idx != null && Idx.Length == 2 ? int.Parse(Idx[1]) : -1;
            // On failure the active module indices are set to -1, so no earlier device stays
            // active.
            if (!SetDeviceChecked(_objIndex, _devIndex, true))
            {
                cGroup.ActiveModule.ObjectIndex = -1;
                cGroup.ActiveModule.DeviceIndex = -1;
                return false;
            }
            int ModuleIdx = cGroup.GetDeviceModuleIdx(_objIndex, _devIndex);
            uspdTypesInit();
            if (!dUSPDS.ContainsKey(ModuleIdx) || !ChangeActiveDevice(ModuleIdx, cGroup.ActiveModule.ModuleIdx)) return false;
            //протокол, канал связи и хранилище - активированные для типа УСПД; свои (не -1) у прибора берёт на время запроса ExecuteRequest
            int ProtocolID = cGroup.ActiveModule.ProtocolID, CommChanID = cGroup.ActiveModule.CommChanID, StorageID = cGroup.ActiveModule.StorageID;
            SetDeviceModuleSetting(cGroup.ActiveModule.ModuleName);
            cGroup.ACTIVE_DEVICE_SETTING TypeSetting = cGroup.ActiveModule;
            SetDeviceActive(_objIndex, _devIndex);
            cGroup.ActiveModule.ProtocolID = TypeSetting.ProtocolID;
            cGroup.ActiveModule.CommChanID = TypeSetting.CommChanID;
            cGroup.ActiveModule.StorageID = TypeSetting.StorageID;
            // Each switch gets the ID now set and the ID read before SetDeviceActive, in that
            // order.
            ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, ProtocolID);
            ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, CommChanID);
            ChangeActiveStorage(cGroup.ActiveModule.StorageID, StorageID);
            cGroup.ActiveModule.VersionIdx = cGroup.GetDeviceVersionIdx(ModuleIdx, _objIndex, _devIndex);
            // Config is reloaded only when the USPD type changed or Config holds another
            // configuration; otherwise depth and grid headers stay as they are.
            if (_uspd != dUSPDS[ModuleIdx] || Config.ID != dUSPDS[ModuleIdx].ConfigId)
            {
                _uspd = dUSPDS[ModuleIdx];
                if (LoadConfigStruct(cSetting.DeviceDllList[ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, _uspd.ConfigId) != 0) return false;
                numDepth.Maximum = Config.Group[0].Parameter.Length;
                // Depth defaults to every parameter of group 0.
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
            // With no USPD only the message request runs (page 0); "&& false" still evaluates it
            // and then forces the result to false.
            if (!Selected) return ExecuteInterfaceAction(4, 0, ActionId) && false;
            // Open (0, page, 0) and close (0, page, 1) bracket the request. Close always runs, and
            // the status is taken before it, so a close error does not change the result.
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
            // The grid is rebuilt even on failure, so a failed read leaves it empty.
            _listDataSource = new BindingList<Counters>();
            if (Ok)
            {
                // Only active parameters (State 1) are listed; their device values are copied from
                // tmpConfig into Config first.
                LoadConfigFromFile(1, DeviceDesc.UniqueKey);
                for (int i = 0; i < Config.Group[0].Parameter.Length; i++)
                {
                    if (Config.Group[0].Parameter[i].State != 1) continue;
                    for (int k = 0; k < Config.Group[0].Parameter[i].Value.Length; k++)
                        Config.Group[0].Parameter[i].Value[k].Value = cMain.tmpConfig.Group[0].Parameter[i].Value[k].Value;
                    // Number is one-based; the write handler maps it back with Number - 1.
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
            // Commits the cell being edited so its value is in the data source before it is
            // copied.
            gridView1.PostEditor();
            bool Selected = SelectUspd();
            // A null counter is written as an empty string.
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
                // Copied to a local so each menu handler keeps its own channel ID.
                int ID = Channel.ID;
                Channels.Items.Add(new ToolStripMenuItem(Channel.Caption, null, (s, a) =>
                {
                    // Only the first change per device records the channel, so repeated picks
                    // still restore the one from before the first.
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
            // Only the object part of the selected tag is used, so a device node adds to its own
            // object.
            string Obj = trvDevices.SelectedNode?.Tag?.ToString().Split(',')[0];
            if (Obj == null) return;
            cGroup.AddNewDevice(int.Parse(Obj), Desc[0], Desc[1], ((ToolStripItem)sender).Text);
            ReloadNetwork();
        }

        private void ReloadNetwork()
        {
            // Cleared first so the tree is not filled twice.
            trvDevices.Nodes.Clear();
            LoadNetwork(cGroup.Network);
        }
        #endregion
    }
}
