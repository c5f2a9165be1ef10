using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Главное окно: дерево типов устройств, дерево сети и страницы разделов</summary>
    public class frmMain : Form
    {
        /// <summary>
        /// Both trees share one image list. Node ImageIndex values double as node kinds, which
        /// tvDevice_AfterSelect and CurrentItemID read.
        /// </summary>
        public TreeView tvDevice = new TreeView();
        public TreeView tvNetwork = new TreeView();
        public Panel pnlPage = new Panel();
        public MenuStrip msMain = new MenuStrip();
        public ContextMenuStrip cmNetwork = new ContextMenuStrip();
        /// <summary>Показанная страница раздела</summary>
        public ucPage Page = null;
        private SplitContainer scMain;

        public frmMain()
        {
            Size = new Size(1024, 720);
            StartPosition = FormStartPosition.CenterScreen;

            // значки узлов деревьев: 0..9 - сеть, 10..30 - устройства и разделы
            ImageList Images = new ImageList();
            // Builds 31 images, indices 0 to 30, because the device-tree handlers treat image
            // indices 12, 14, 15 and 26 and up as page kinds.
            for (int i = 0; i <= 30; i++)
            {
                Bitmap Image = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(Image))
                {
                    // Each channel stays within 60..239 because the modulo is below 180. For
                    // example, i = 1 gives (97, 131, 173).
                    g.FillRectangle(new SolidBrush(Color.FromArgb(60 + (i * 37) % 180, 60 + (i * 71) % 180, 60 + (i * 113) % 180)), 2, 2, 12, 12);
                }
                Images.Images.Add(Image);
            }

            SplitContainer Trees = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            foreach (TreeView Tree in new[] { tvDevice, tvNetwork })
            {
                Tree.Dock = DockStyle.Fill;
                Tree.ImageList = Images;
                Tree.HideSelection = false;
                Tree.Nodes.Add(new TreeNode());
            }
            Trees.Panel1.Controls.Add(tvDevice);
            Trees.Panel2.Controls.Add(tvNetwork);
            tvDevice.AfterSelect += tvDevice_AfterSelect;
            tvNetwork.AfterSelect += tvNetwork_AfterSelect;
            tvNetwork.AfterCheck += tvNetwork_AfterCheck;
            tvNetwork.ContextMenuStrip = cmNetwork;

            // Panel1 keeps its width when the window resizes, so only the page area grows.
            scMain = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            scMain.Panel1.Controls.Add(Trees);
            pnlPage.Dock = DockStyle.Fill;
            scMain.Panel2.Controls.Add(pnlPage);
            Controls.Add(scMain);
            Controls.Add(msMain);
            MainMenuStrip = msMain;
            // Set once scMain is docked in the form, because the distance has to fit inside the
            // container's width.
            scMain.SplitterDistance = 300;

            Load += frmMain_Load;
            // Closing first saves and disposes the current page, then finishes the program.
            FormClosing += (s, e) => { ShowPage(null); Program.Finish(); };
        }

        private void frmMain_Load(object sender, EventArgs e)
        {
            // ParentControl is also the object that frmMonitor locks on while reading monitor
            // packages.
            cMain.ParentControl = this;
            cMain.ParentControlWidth = ClientSize.Width;
            cMain.ParentControlHeight = ClientSize.Height;

            // Menus and the device tree come first, because the network tree shows devices of the
            // active module and version.
            FillMenus();
            cSetting.FillDeviceTree(tvDevice, true);
            FillNetwork();
        }

        #region Меню
        private static ToolStripMenuItem Item(string Caption, EventHandler Click)
        {
            return new ToolStripMenuItem(Caption, null, Click);
        }

        /// <summary>Меню главного окна и дерева сети с заголовками текущего языка</summary>
        public void FillMenus()
        {
            Text = cConst.ABOUT_NAME;
            msMain.Items.Clear();

            ToolStripMenuItem Language = new ToolStripMenuItem(cConst.ITM_LANGUAGE_CAP);
            foreach (cLanguage.LANGUAGE_DESC Lang in cLanguage.LanguageList)
            {
                // Copied so that each menu handler calls ChangeLanguage with its own language ID.
                uint ID = Lang.ID;
                Language.DropDownItems.Add(new ToolStripMenuItem(Lang.Description, null, (s, e) => ChangeLanguage(ID)) { Checked = ID == cLanguage.LanguageID });
            }
            // The network tree is refilled after the report dialog closes, since the report can
            // change the network's devices.
            msMain.Items.Add(new ToolStripMenuItem(cConst.ITM_SERVICE_CAP, null, Language,
                Item(cConst.TASK_LIST_CAPTION, (s, e) => { using (frmTask Dialog = new frmTask(this)) Dialog.ShowDialog(this); }),
                Item(cConst.ITM_REPORT_CAP, (s, e) => { using (frmReport Dialog = new frmReport()) Dialog.ShowDialog(this); FillNetwork(); }),
                Item(cConst.EXCHANGE_MONITOR_CAP, (s, e) => new frmMonitor().Show(this)),
                Item(cConst.COUNTER_CHANGER_CAP, (s, e) => ShowCounterChanger()),
                Item(cConst.NETWORK_SCANNER_CAP, (s, e) => ShowNetworkScanner()),
                new ToolStripSeparator(), Item(cConst.ITM_EXIT_CAP, (s, e) => Close())));

            msMain.Items.Add(new ToolStripMenuItem(cConst.ITM_DIRECTORY_CAP, null,
                Item(cConst.ITM_PROTOCOL_CAP, (s, e) => ShowDirectory(cConst.DLL_PROTOCOL)),
                Item(cConst.ITM_COMMCHAN_CAP, (s, e) => ShowDirectory(cConst.DLL_COMM)),
                Item(cConst.ITM_STORAGE_CAP, (s, e) => ShowDirectory(cConst.DLL_STORAGE))));

            // Object and device items share handlers. EditProperties and DeleteSelected decide by
            // the depth of the selected node.
            cmNetwork.Items.Clear();
            cmNetwork.Items.AddRange(new ToolStripItem[] {
                Item(cConst.NETWORK_ADD_OBJECT_CAP, (s, e) => AddObject()),
                Item(cConst.NETWORK_ADD_DEVICE_CAP, (s, e) => AddDevice()),
                Item(cConst.NETWORK_OBJECT_PROPERTY_CAP, (s, e) => EditProperties()),
                Item(cConst.NETWORK_DEVICE_PROPERTY_CAP, (s, e) => EditProperties()),
                Item(cConst.ITM_UP_CAP, (s, e) => MoveSelected()),
                Item(cConst.NETWORK_DELETE_OBJECT_CAP, (s, e) => DeleteSelected()),
                Item(cConst.NETWORK_DELETE_DEVICE_CAP, (s, e) => DeleteSelected()),
                new ToolStripSeparator(),
                Item(cConst.ITM_SAVE_TO_FILE_CAP, (s, e) => SaveNetworkToFile()),
                Item(cConst.ITM_LOAD_FROM_FILE_CAP, (s, e) => LoadNetworkFromFile()) });
        }

        /// <summary>Выбор языка: заголовки перечитываются из языковых файлов</summary>
        public void ChangeLanguage(uint LangID)
        {
            // A failed language switch leaves the captions, the page and the active device
            // untouched.
            if (!cLanguage.SetLanguage(LangID)) return;
            cConst.LoadMainModuleLanguage();
            // The page is saved and removed before its module is unloaded below.
            ShowPage(null);
            // заголовки модулей берутся при заполнении их списков (модули загружаются по очереди):
            // активный тип прибора выгружается, списки заполняются заново, выбранная версия снова становится активной
            string ModuleName = cGroup.ActiveModule.ModuleName;
            int VersionIdx = cGroup.ActiveModule.VersionIdx;
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
            for (byte DllType = 2; DllType <= cConst.DLL_STORAGE; DllType++) cSetting.FillDllList(DllType);
            FillMenus();
            cSetting.FillDeviceTree(tvDevice, true);
            int ModuleIdx = Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == ModuleName);
            // If the module is no longer listed or no version was active, only the network tree is
            // refilled.
            if (ModuleIdx >= 0 && VersionIdx >= 0) SelectVersion(ModuleIdx, VersionIdx); else FillNetwork();
        }
        #endregion

        #region Дерево устройств и страницы
        /// <summary>Модуль и версия узла дерева устройств (узел версии или его потомок)</summary>
        private static cSetting.DeviceTreeMainNodeTag GetVersionTag(TreeNode Node)
        {
            while (Node != null && !(Node.Tag is cSetting.DeviceTreeMainNodeTag)) Node = Node.Parent;
            return Node == null ? null : (cSetting.DeviceTreeMainNodeTag)Node.Tag;
        }

        private void tvDevice_AfterSelect(object sender, TreeViewEventArgs e)
        {
            cSetting.DeviceTreeMainNodeTag Tag = GetVersionTag(e.Node);
            // Nodes outside any version node open no page.
            if (Tag == null) return;
            SelectVersion(Tag.ModuleIndex, Tag.VersionIndex);

            int DeviceID = cSetting.DeviceDllList[Tag.ModuleIndex].Device[Tag.VersionIndex].ID;
            int ItemID = -1;
            int PageIndex;
            switch (e.Node.ImageIndex)
            {
                case 12: PageIndex = 0; break;      // версия - сеанс связи
                case 14: PageIndex = 1; break;      // дата и время
                case 15: PageIndex = 2; break;      // информация
                default:
                    // The version is already made active above, even when a group node opens no
                    // page.
                    if (e.Node.ImageIndex < 26) return;   // группы разделов
                    // запросы разделов: команды, конфигурация, состояние, данные, журналы
                    PageIndex = e.Node.ImageIndex - 26 + 3;
                    // A section node tag holds comma-separated fields and the second one is the
                    // item ID. A tag without a comma throws here.
                    ItemID = int.Parse(e.Node.Tag.ToString().Split(',')[1]);
                    cMain.SectionID = e.Node.ImageIndex - 26;
                    break;
            }
            // PageID and SectionID are set before the page is created and loaded.
            cMain.PageID = PageIndex;
            ucPage NewPage = CreatePage(PageIndex);
            // The new page is loaded before ShowPage saves and disposes the previous one.
            // ShowModel runs only after the page is in the panel.
            NewPage.LoadPage(DeviceID, ItemID);
            ShowPage(NewPage);
            NewPage.ShowModel();
        }

        /// <summary>Сделать активными модуль и версию устройства; дерево сети показывает их приборы</summary>
        public void SelectVersion(int ModuleIdx, int VersionIdx)
        {
            // Selecting the already active version does not refill the network tree. If
            // ChangeActiveDevice refuses the switch, the version index and the tree keep their
            // previous state.
            if (cGroup.ActiveModule.ModuleIdx != ModuleIdx || cGroup.ActiveModule.VersionIdx != VersionIdx)
            {
                if (!cMain.ChangeActiveDevice(ModuleIdx, cGroup.ActiveModule.ModuleIdx)) return;
                cGroup.ActiveModule.VersionIdx = VersionIdx;
                FillNetwork();
            }
        }

        public static ucPage CreatePage(int PageIndex)
        {
            // Indices 0 to 6 map one to one. Every other index, including 7 from image 30, gives
            // the journal page.
            switch (PageIndex)
            {
                case 0: return new ucSessionPage();
                case 1: return new ucDateTimePage();
                case 2: return new ucInfoPage();
                case 3: return new ucCommandPage();
                case 4: return new ucConfigPage();
                case 5: return new ucStatePage();
                case 6: return new ucDataPage();
                default: return new ucJournalPage();
            }
        }

        /// <summary>Показать страницу (null - убрать); прежняя страница сохраняет свой вид</summary>
        public void ShowPage(ucPage NewPage)
        {
            if (Page != null)
            {
                // The outgoing page saves its values before it is removed and disposed.
                Page.SavePage();
                pnlPage.Controls.Remove(Page);
                Page.Dispose();
            }
            Page = NewPage;
            if (Page != null) pnlPage.Controls.Add(Page);
        }
        #endregion

        #region Дерево сети
        public void FillNetwork()
        {
            cGroup.FillNetworkTree(tvNetwork, cGroup.ActiveModule.ModuleIdx, cGroup.ActiveModule.VersionIdx);
        }

        /// <summary>Индексы объекта и прибора выбранного узла сети (-1 - нет)</summary>
        private void GetSelected(out int ObjIdx, out int DevIdx)
        {
            // Tree depth decides the result: the root gives (-1, -1), an object node gives
            // (object, -1) and a device node gives (object, device). Tags must parse as ints.
            ObjIdx = DevIdx = -1;
            TreeNode Node = tvNetwork.SelectedNode;
            if (Node == null || Node.Parent == null) return;
            if (Node.Parent.Parent == null) { ObjIdx = int.Parse(Node.Tag.ToString()); return; }
            ObjIdx = int.Parse(Node.Parent.Tag.ToString());
            DevIdx = int.Parse(Node.Tag.ToString());
        }

        private void tvNetwork_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // Only device nodes, two levels below the root, pass their checked state to cGroup.
            if (e.Node.Parent != null && e.Node.Parent.Parent != null)
                cGroup.SetDeviceChecked(int.Parse(e.Node.Parent.Tag.ToString()), int.Parse(e.Node.Tag.ToString()), e.Node.Checked);
        }

        /// <summary>Выбранный прибор сети - прибор страниц (cMain.DeviceDesc)</summary>
        private void tvNetwork_AfterSelect(object sender, TreeViewEventArgs e)
        {
            GetSelected(out int ObjIdx, out int DevIdx);
            if (DevIdx < 0) return;
            if (Page != null) Page.SavePage();  // значения прежнего прибора
            cGroup.OBJECT Obj = cGroup.Network.Objects[ObjIdx];
            cGroup.DEVICE Dev = Obj.Devices[DevIdx];
            cMain.DeviceDesc.UniqueKey = Dev.UniqueKey;
            cMain.DeviceDesc.ObjectName = Obj.Caption;
            cMain.DeviceDesc.DeviceName = Dev.Caption;
            // The source and destination object addresses both take the object's address. The
            // source address is the computer address.
            cMain.DeviceDesc.sObjAddress = cMain.DeviceDesc.dObjAddress = Obj.Address;
            cMain.DeviceDesc.sAddress = Obj.ComputerAddress;
            cMain.DeviceDesc.dAddress = Dev.Address;
            cMain.DeviceDesc.Identifier = Dev.Identifier;
            cMain.DeviceDesc.SerialNumber = Dev.SerialNumber;
            cMain.DeviceDesc.VersionDesc = Dev.VersionDesc;
            cMain.DeviceDesc.SessionState = Dev.SessionState;
            cMain.DeviceDesc.State = Dev.ExchangeState;
            cMain.DeviceDesc.ErrorDescription = Dev.ErrorDescription;
            // Object and device indices are stored only while a module version is active.
            if (cGroup.ActiveModule.ModuleIdx >= 0 && cGroup.ActiveModule.VersionIdx >= 0)
            {
                cGroup.ActiveModule.ObjectIndex = ObjIdx;
                cGroup.ActiveModule.DeviceIndex = DevIdx;
            }
            if (Page != null)
            {
                // The open page is reloaded for the new device, using the item ID of the selected
                // section node.
                Page.LoadPage(cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID, CurrentItemID());
                Page.ShowModel();
            }
        }

        private int CurrentItemID()
        {
            TreeNode Node = tvDevice.SelectedNode;
            // Uses the same tag format as section nodes, taking the second comma-separated field.
            // Returns -1 when no section node is selected.
            return (Node != null && Node.ImageIndex >= 26) ? int.Parse(Node.Tag.ToString().Split(',')[1]) : -1;
        }

        public void AddObject()
        {
            if (cGroup.AddNewObject(cConst.NETWORK_OBJECT_CAP)) FillNetwork();
        }

        /// <summary>Новый прибор выбранной в дереве устройств версии в выбранный объект</summary>
        public void AddDevice()
        {
            GetSelected(out int ObjIdx, out int DevIdx);
            int m = cGroup.ActiveModule.ModuleIdx, v = cGroup.ActiveModule.VersionIdx;
            // Needs an object, or one of its devices, to be selected and a module version to be
            // active. Otherwise nothing is added.
            if (ObjIdx < 0 || m < 0 || v < 0) return;
            if (cGroup.AddNewDevice(ObjIdx, cSetting.DeviceDllList[m].ModuleName, cSetting.DeviceDllList[m].Device[v].Desc, cSetting.DeviceDllList[m].Device[v].Caption))
                FillNetwork();
        }

        public void DeleteSelected()
        {
            GetSelected(out int ObjIdx, out int DevIdx);
            if (ObjIdx < 0) return;
            // With a device selected, only that device is deleted. With an object node selected,
            // the whole object is deleted.
            string Question = DevIdx < 0 ? cConst.NETWORK_OBLECT_DELETE_QUESTION : cConst.NETWORK_DEVICE_DELETE_QUESTION;
            if (MessageBox.Show(Question, cConst.WARNING_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            if (DevIdx < 0) cGroup.DeleteObject(ObjIdx); else cGroup.DeleteDevice(ObjIdx, DevIdx);
            FillNetwork();
        }

        /// <summary>Переместить выбранный объект или прибор на место выше</summary>
        public void MoveSelected()
        {
            GetSelected(out int ObjIdx, out int DevIdx);
            // Index 0 cannot move up, and in that case the tree is not refilled.
            if (DevIdx > 0) cGroup.MoveDevice(ObjIdx, DevIdx, DevIdx - 1);
            else if (DevIdx < 0 && ObjIdx > 0) cGroup.MoveObject(ObjIdx, ObjIdx - 1);
            else return;
            FillNetwork();
        }

        /// <summary>Свойства объекта (наименование, адреса, идентификатор) или прибора (и параметры сеанса)</summary>
        public void EditProperties()
        {
            GetSelected(out int ObjIdx, out int DevIdx);
            if (ObjIdx < 0) return;
            if (DevIdx < 0)
            {
                cGroup.OBJECT Obj = cGroup.Network.Objects[ObjIdx];
                // Value order matches the caption order: 0 name, 1 address, 2 identifier, 3
                // computer address.
                string[] Values = frmProperty.Edit(cConst.NETWORK_OBJECT_SETTING_CAP,
                    new[] { cConst.NETWORK_OBJECT_NAME_CAP, cConst.NETWORK_OBJECT_ADDRESS_CAP, cConst.NETWORK_OBJECT_IDENT_CAP, cConst.NETWORK_COMP_ADDRESS_CAP },
                    new[] { Obj.Caption, Obj.Address.ToString(), Obj.Identifier, Obj.ComputerAddress.ToString() });
                if (Values == null) return;
                // A value that is not a uint, such as "-1" or empty text, shows an error and
                // returns before the caption, identifier and tree are updated.
                if (!uint.TryParse(Values[1], out Obj.Address)) { MessageBox.Show(cConst.NETWORK_OBJECT_ADDRESS_ERR_CAP, cConst.ERROR_CAPTION); return; }
                if (!uint.TryParse(Values[3], out Obj.ComputerAddress)) { MessageBox.Show(cConst.NETWORK_COMPUTER_DEVICE_ADDRESS_ERR_CAP, cConst.ERROR_CAPTION); return; }
                Obj.Caption = Values[0];
                Obj.Identifier = Values[2];
                cGroup.Network.Objects[ObjIdx] = Obj;
            }
            else
            {
                cGroup.DEVICE Dev = cGroup.Network.Objects[ObjIdx].Devices[DevIdx];
                // Fields are 0 name, 1 address, 2 identifier, 3 session flag, 4 user, 5 password,
                // 6 timeout.
                string[] Values = frmProperty.Edit(cConst.NETWORK_DEVICE_SETTING_CAP,
                    new[] { cConst.NETWORK_DEVICE_NAME_CAP, cConst.NETWORK_DEVICE_ADDRESS_CAP, cConst.NETWORK_DEVICE_IDENT_CAP, cConst.NETWORK_SESSION_PARAM_CAP, cConst.NETWORK_DEVICE_USER_CAP, cConst.USER_PASS_CAP, cConst.NETWORK_DEVICE_TIMEOUT_CAP },
                    new[] { Dev.Caption, Dev.Address.ToString(), Dev.Identifier, Dev.UseSessionParam.ToString(), Dev.UserName, Dev.UserPass, Dev.SessionTimeOut.ToString() });
                if (Values == null) return;
                if (!uint.TryParse(Values[1], out Dev.Address)) { MessageBox.Show(cConst.NETWORK_DEVICE_ADDRESS_ERR_CAP, cConst.ERROR_CAPTION); return; }
                Dev.Caption = Values[0];
                Dev.Identifier = Values[2];
                // Only the exact text "True" turns the flag on. "true" or "1" turns it off.
                Dev.UseSessionParam = Values[3] == true.ToString();
                Dev.UserName = Values[4];
                Dev.UserPass = Values[5];
                // An unparsable timeout is stored as 0. For example, "abc" gives 0.
                uint.TryParse(Values[6], out Dev.SessionTimeOut);
                cGroup.Network.Objects[ObjIdx].Devices[DevIdx] = Dev;
            }
            FillNetwork();
        }

        /// <summary>Записать сеть в файл, как при закрытии - с настройками активного типа прибора. Запись сбрасывает
        /// активный тип (cGroup.DeleteTempObjectsForTypes), его модули остаются загруженными: выбор возвращается</summary>
        private static bool SaveNetwork(string FilePath)
        {
            cGroup.ACTIVE_DEVICE_SETTING Active = cGroup.ActiveModule;
            // The active type's parameters are written first, so the saved network includes them.
            cMain.SaveDeviceParameters();
            bool Result = cGroup.SaveNetwork(FilePath);
            // ActiveModule is put back because saving resets it.
            cGroup.ActiveModule = Active;
            return Result;
        }

        public void SaveNetworkToFile()
        {
            using (SaveFileDialog Dialog = new SaveFileDialog { Filter = cConst.NETWORK_FILE_FILTER_CAP })
                if (Dialog.ShowDialog(this) == DialogResult.OK && !SaveNetwork(Dialog.FileName))
                    MessageBox.Show(cConst.NETWORK_SAVE_SETTING_ERROR, cConst.ERROR_CAPTION);
        }

        public void LoadNetworkFromFile()
        {
            using (OpenFileDialog Dialog = new OpenFileDialog { Filter = cConst.NETWORK_FILE_FILTER_CAP })
                if (Dialog.ShowDialog(this) == DialogResult.OK)
                {
                    // файл с ошибкой cGroup.LoadNetwork заменяет сетью из TEMP\tmpNetwork.dnw - текущей сетью
                    System.IO.Directory.CreateDirectory(cMain.TMP_FOLDER);
                    SaveNetwork(cMain.TMP_FOLDER + "tmpNetwork.dnw");
                    if (!cGroup.LoadNetwork(Dialog.FileName)) MessageBox.Show(cConst.NETWORK_LOAD_SETTING_ERROR, cConst.ERROR_CAPTION);
                    // The tree is refilled whether or not the load succeeded.
                    FillNetwork();
                }
        }
        #endregion

        #region Замена счётчиков УСПД
        /// <summary>Замена счётчиков УСПД (counterChanger.UcCounterChanger): УСПД сети, каналы связи приборов восстанавливаются при закрытии</summary>
        public void ShowCounterChanger()
        {
            using (Form Dialog = new Form { Text = cConst.COUNTER_CHANGER_CAP, Size = new Size(780, 460), StartPosition = FormStartPosition.CenterParent })
            {
                counterChanger.UcCounterChanger Changer = new counterChanger.UcCounterChanger { Dock = DockStyle.Fill, CommsDir = cMain.PROG_FOLDER, SettingsDir = cMain.SETTING_FOLDER };
                Dialog.Controls.Add(Changer);
                Changer.LoadNetwork(cGroup.Network);
                int PrevModuleIdx = cGroup.ActiveModule.ModuleIdx, PrevVersionIdx = cGroup.ActiveModule.VersionIdx;
                // Check marks are copied per object and device before the dialog can change them.
                bool[][] Checked = Array.ConvertAll(cGroup.Network.Objects, o => Array.ConvertAll(o.Devices, d => d.Checked));
                Dialog.ShowDialog(this);
                // Communication channels are restored after the dialog closes and before the
                // active type is switched back.
                Changer.RestoreComChannels();
                // замена делает активным тип УСПД и отмечает для запроса только его - вернуть тип главного окна, как после отчёта, и отметки приборов
                if (PrevModuleIdx >= 0 && cMain.ChangeActiveDevice(PrevModuleIdx, -1)) cGroup.ActiveModule.VersionIdx = PrevVersionIdx;
                // Marks are restored by the snapshot's indices, so they apply to objects and
                // devices by position.
                for (int i = 0; i < Checked.Length; i++)
                    for (int j = 0; j < Checked[i].Length; j++) cGroup.SetDeviceChecked(i, j, Checked[i][j]);
            }
            // The main window becomes cMain.ParentControl again, which is the object frmMonitor
            // locks on.
            cMain.ParentControl = this;
            FillNetwork();
        }
        #endregion

        #region Справочники протоколов, каналов связи и хранилищ
        /// <summary>Справочник модулей типа DllType: элементы с настройками, выбор активного</summary>
        public void ShowDirectory(byte DllType)
        {
            using (frmDirectory Dialog = new frmDirectory(DllType)) Dialog.ShowDialog(this);
        }
        #endregion

        /// <summary>Сканер сети WM-RNet (ScanWRMUserControl): модуль модема - из папки каналов связи, настройки - в SETTING</summary>
        public void ShowNetworkScanner()
        {
            using (Form Dialog = new Form { Text = cConst.NETWORK_SCANNER_CAP, Size = new Size(640, 440), StartPosition = FormStartPosition.CenterParent })
            {
                ScanWRMNet.ScanWRMUserControl Scanner = new ScanWRMNet.ScanWRMUserControl { Dock = DockStyle.Fill };
                // The modem module is looked up in the COMM subfolder of the program folder.
                Scanner.CommsDir = cMain.PROG_FOLDER + "\\COMM";
                // Passed without a trailing backslash, unlike SettingsDir of the counter changer.
                Scanner.SettingsDir = cMain.SETTING_FOLDER.TrimEnd('\\');
                Scanner.LoadDLL();
                // пока элемент занят обменом, окно не закрывается
                Scanner.OnDlgUpdateButtomState += Value => Dialog.ControlBox = Value;
                // Scanner resources are released on close, before the using block disposes the
                // dialog.
                Dialog.FormClosed += (s, e) => Scanner.ReleaseResources();
                Dialog.Controls.Add(Scanner);
                Dialog.ShowDialog(this);
            }
        }
    }
}
