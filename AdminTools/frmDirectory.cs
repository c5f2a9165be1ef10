using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>
    /// Справочник сети протоколов, каналов связи или хранилищ: элементы (модуль, наименование, описание, настройки),
    /// добавление, копия, удаление, настройки модуля и выбор активного элемента для выбранного типа устройства
    /// </summary>
    public class frmDirectory : Form
    {
        /// <summary>
        /// Any value other than DLL_PROTOCOL or DLL_COMM is treated as storage throughout this
        /// form.
        /// </summary>
        public readonly byte DllType;
        public ListView lvItems = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HideSelection = false, MultiSelect = false };
        public ComboBox cbModule = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 200 };

        public frmDirectory(byte DllType)
        {
            this.DllType = DllType;
            Text = DllType == cConst.DLL_PROTOCOL ? cConst.ITM_PROTOCOL_CAP : DllType == cConst.DLL_COMM ? cConst.ITM_COMMCHAN_CAP : cConst.ITM_STORAGE_CAP;
            StartPosition = FormStartPosition.CenterParent;
            Size = new Size(640, 360);
            lvItems.Columns.Add(cConst.DEVICE_CAP, 60);
            lvItems.Columns.Add(cConst.MAIN_SETTING_CAP, 160);
            lvItems.Columns.Add(cConst.SETTING_CAP, 380);
            foreach (cSetting.DLL_DESC Dll in DllList())
                if (Dll.Visible) cbModule.Items.Add(cMain.GetDllNameFromPath(Dll.DllPath));
            // With an empty list nothing is selected, and AddItem does nothing.
            if (cbModule.Items.Count > 0) cbModule.SelectedIndex = 0;

            FlowLayoutPanel Buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36 };
            Buttons.Controls.Add(cbModule);
            foreach (var b in new[] { Tuple.Create(cConst.ADD_CAP, (Action)AddItem), Tuple.Create(cConst.ADD_COPY_CAP, (Action)CopyItem),
                Tuple.Create(cConst.DELETE_CAP, (Action)DeleteItem), Tuple.Create(cConst.SETTING_CAP, (Action)EditSetting), Tuple.Create(cConst.ITM_ACTIVATE_CAP, (Action)Activate) })
            {
                // Each button calls the action it was created with.
                Action Click = b.Item2;
                Buttons.Controls.Add(new Button { Text = b.Item1, AutoSize = true });
                // The last control in the panel is the button just added.
                Buttons.Controls[Buttons.Controls.Count - 1].Click += (s, e) => Click();
            }
            Controls.Add(lvItems);
            Controls.Add(Buttons);
            FillItems();
        }

        private cSetting.DLL_DESC[] DllList()
        {
            return DllType == cConst.DLL_PROTOCOL ? cSetting.ProtocolDllList : DllType == cConst.DLL_COMM ? cSetting.CommDllList : cSetting.StorageDllList;
        }

        /// <summary>Элементы справочника сети этого типа</summary>
        public cGroup.MODULE_SETTING[] Items
        {
            get { return DllType == cConst.DLL_PROTOCOL ? cGroup.Network.Protocol : DllType == cConst.DLL_COMM ? cGroup.Network.CommChan : cGroup.Network.Storage; }
        }

        /// <summary>Активный элемент выбранного типа устройства</summary>
        private int ActiveID
        {
            get { return DllType == cConst.DLL_PROTOCOL ? cGroup.ActiveModule.ProtocolID : DllType == cConst.DLL_COMM ? cGroup.ActiveModule.CommChanID : cGroup.ActiveModule.StorageID; }
        }

        public void FillItems()
        {
            // The selection is read before Clear, which would drop it.
            int Selected = SelectedID();  // выбор сохраняется после изменения списка
            lvItems.Items.Clear();
            foreach (cGroup.MODULE_SETTING Item in Items)
            {
                // Settings bytes are shown as UTF-8 text. A null value is shown as empty.
                ListViewItem lvi = new ListViewItem(new[] { Item.ID.ToString(), Item.Caption, Item.TypeDescription + ": " + Encoding.UTF8.GetString(Item.Setting ?? new byte[0]) });
                // SelectedID casts this Tag back to int, so it must stay an int ID.
                lvi.Tag = Item.ID;
                if (Item.ID == ActiveID) lvi.Font = new Font(lvItems.Font, FontStyle.Bold);
                lvItems.Items.Add(lvi).Selected = Item.ID == Selected;
            }
        }

        private int SelectedID()
        {
            // Returns -1 when nothing is selected. Callers treat a negative value as no selection.
            return lvItems.SelectedItems.Count > 0 ? (int)lvItems.SelectedItems[0].Tag : -1;
        }

        /// <summary>Новый элемент модуля, выбранного в списке модулей, с настройками модуля по умолчанию</summary>
        public void AddItem()
        {
            if (cbModule.SelectedItem == null) return;
            string Name = cbModule.SelectedItem.ToString();
            // The directory kind is the offset from DLL_PROTOCOL, so protocol maps to 0. The
            // module name serves as both the name and the caption.
            cGroup.AddNewDirectoryItem((byte)(DllType - cConst.DLL_PROTOCOL), Name, Name, cbModule.Text, DefaultSetting(Name));
            FillItems();
        }

        /// <summary>Настройки модуля по умолчанию: модуль загружается во второй слот и отдаёт свои настройки</summary>
        private byte[] DefaultSetting(string Name)
        {
            // The BSTR is freed right after LoadDll has used it.
            IntPtr pPath = System.Runtime.InteropServices.Marshal.StringToBSTR(cMain.GetDllPathByName(DllType, Name));
            // The ADD_DLL slot is used rather than MAIN_DLL, which serves the active element.
            int Result = cSetting.LoadDll(DllType, cSetting.ADD_DLL, pPath);
            System.Runtime.InteropServices.Marshal.FreeBSTR(pPath);
            byte[] Setting = new byte[0];
            // If loading or reading the settings fails, the item is still added with empty
            // settings.
            if (Result == 0 && cSetting.GetDllSetting(DllType, cSetting.ADD_DLL, out Result))
            {
                Setting = DllType == cConst.DLL_PROTOCOL ? cMain.AddProtocolSetting.SettingStruct : DllType == cConst.DLL_COMM ? cMain.AddCommSetting.SettingStruct : cMain.AddStorageSetting.SettingStruct;
            }
            // FreeDll is called after every load attempt, whatever the result.
            cSetting.FreeDll(DllType, cSetting.ADD_DLL);
            return Setting;
        }

        public void CopyItem()
        {
            if (SelectedID() < 0) return;
            cGroup.AddDirectoryItemCopy((byte)(DllType - cConst.DLL_PROTOCOL), SelectedID());
            FillItems();
        }

        public void DeleteItem()
        {
            if (SelectedID() < 0) return;
            string Question = DllType == cConst.DLL_PROTOCOL ? cConst.NETWORK_PROTOCOL_DELETE_QUESTION : DllType == cConst.DLL_COMM ? cConst.NETWORK_COMCHAN_DELETE_QUESTION : cConst.NETWORK_STORAGE_DELETE_QUESTION;
            if (MessageBox.Show(Question, cConst.WARNING_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes) return;
            cGroup.DeleteDirectoryItem((byte)(DllType - cConst.DLL_PROTOCOL), SelectedID());
            FillItems();
        }

        /// <summary>Наименование и настройки элемента (настройки модуля - текстом)</summary>
        public void EditSetting()
        {
            // A missing ID, including -1 for no selection, gives a negative index.
            int Idx = cGroup.GetModuleIndexByID(Items, SelectedID());
            if (Idx < 0) return;
            string[] Values = frmProperty.Edit(Text, new[] { cConst.MAIN_SETTING_CAP, cConst.SETTING_CAP },
                new[] { Items[Idx].Caption, Encoding.UTF8.GetString(Items[Idx].Setting ?? new byte[0]) });
            if (Values == null) return;
            // Items returns the array held in cGroup.Network. Assigning through Items[Idx]
            // therefore changes the stored element itself.
            Items[Idx].Caption = Values[0];
            Items[Idx].Setting = Encoding.UTF8.GetBytes(Values[1]);
            // Only the active element pushes its new settings into the loaded main module.
            if (Items[Idx].ID == ActiveID)
            {
                if (cMain.LoadDllSettingFromNetwork(DllType, cSetting.MAIN_DLL, Items[Idx].ID)) cSetting.SetDllSetting(DllType, cSetting.MAIN_DLL);
            }
            FillItems();
        }

        /// <summary>Сделать элемент активным для выбранного типа устройства (загрузка модуля и его настроек)</summary>
        public void Activate()
        {
            int ID = SelectedID();
            // Activation needs both a selected item and a device chosen in the group.
            if (ID < 0 || cGroup.ActiveModule.ModuleIdx < 0)
            {
                MessageBox.Show(cConst.NO_ACTIVE_DEVICE, cConst.ERROR_CAPTION);
                return;
            }
            cMain.RESULT Result;
            switch (DllType)
            {
                case cConst.DLL_PROTOCOL:
                    Result = cMain.ChangeActiveProtocol(ID, cGroup.ActiveModule.ProtocolID);
                    // The stored ID changes only when the switch succeeds. The previous ID is
                    // passed so the old element can be replaced.
                    if (Result.Code == 0) cGroup.ActiveModule.ProtocolID = ID;
                    break;
                case cConst.DLL_COMM:
                    Result = cMain.ChangeActiveCommChan(ID, cGroup.ActiveModule.CommChanID);
                    if (Result.Code == 0) cGroup.ActiveModule.CommChanID = ID;
                    break;
                default:
                    Result = cMain.ChangeActiveStorage(ID, cGroup.ActiveModule.StorageID);
                    if (Result.Code == 0) cGroup.ActiveModule.StorageID = ID;
                    break;
            }
            if (Result.Code != 0) MessageBox.Show(Result.Description, cConst.ERROR_CAPTION);
            // Device parameters are saved whether or not the switch succeeded.
            cMain.SaveDeviceParameters();
            FillItems();
        }
    }
}
