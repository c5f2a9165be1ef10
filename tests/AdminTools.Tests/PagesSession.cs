using System;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Страницы сеанса, даты и времени, информации, команды и монитор обмена</summary>
    public class PagesSessionTests
    {
        /// <summary>Программа с версией прибора ce308 v1 и прибором сети "Счётчик" в объекте "ТП-1", выбранным для страниц</summary>
        static void Start()
        {
            // Fresh.Start deletes the settings, temp and task folders and restarts the program, so
            // no network or saved page from an earlier test is present.
            Fresh.Start();
            // One module with one version. ModuleIdx and VersionIdx 0 index into this list, so the
            // lines below must name the same module and version.
            cSetting.DeviceDllList = new[] { new cSetting.DEV_DLL_DESC { ModuleName = "ce308", Device = new[] { new cSetting.TREE_DEVICE_DESC { Desc = "v1" } } } };
            cGroup.ActiveModule.ModuleIdx = 0;
            cGroup.ActiveModule.VersionIdx = 0;
            cGroup.ActiveModule.ModuleName = "ce308";
            cGroup.AddNewObject("ТП-1");
            cGroup.AddNewDevice(0, "ce308", "v1", "Счётчик");
            // The pages save and load their data under DeviceDesc.UniqueKey. Copying the key of
            // device 0 of object 0 selects that device for SavePage and LoadPage.
            cMain.DeviceDesc.UniqueKey = cGroup.Network.Objects[0].Devices[0].UniqueKey;
        }

        static void Finish()
        {
            // cMain is static and shared by all tests, so the device description and parameters
            // changed here are reset.
            cMain.DeviceStructInit();
            cMain.ClearDeviceParameters();
        }

        /// <summary>
        /// Returns the texts of all subitems of row i, including the first column.
        /// </summary>
        static string[] Row(ListView List, int i) { return List.Items[i].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray(); }

        [Fact]
        public void SessionPageSetsTheSessionParametersAndShowsTheDevicesStateAfterARequest()
        {
            Start();
            ucSessionPage Page = new ucSessionPage();
            Page.ShowModel();
            // Before any edit the page shows an empty user name and a timeout of 100.
            Assert.Equal(("", 100m), (Page.tbUserName.Text, Page.nudTimeOut.Value));
            Page.tbUserName.Text = "admin";
            Page.tbUserPass.Text = "777777";
            Page.nudTimeOut.Value = 3000;
            // ReadControls copies the controls into cMain.SessionParam and returns true when it
            // accepts them. The timeout arrives as the uint 3000.
            Assert.True(Page.ReadControls());
            Assert.Equal(("admin", "777777", 3000u), (cMain.SessionParam.UserName, cMain.SessionParam.UserPass, cMain.SessionParam.TimeOut));

            // как ExecuteDeviceRequest после удачного подключения
            cGroup.SetSerialNumber(0, 0, "012345");
            // In the row below, session state 1 shows as NETWORK_SESSION_OPEN_CAP and esOk shows
            // as NETWORK_DEV_EXCHANGE_CAP.
            cGroup.SetSessionState(0, 0, 1);
            cGroup.SetExchangeState(0, 0, (byte)cGroup.EXCH_STATE.esOk);
            cGroup.SetErrorDescription(0, 0, cConst.REQ_OK_CAP);
            cGroup.SetSessionUserName(0, 0, cMain.SessionParam.UserName);
            cGroup.SetSessionTimeOut(0, 0, cMain.SessionParam.TimeOut);
            // A ce208 device is added to the same object. The asserts expect it to be left out, so
            // the list keeps a single row.
            cGroup.AddNewDevice(0, "ce208", "v1", "Другой");
            Page.ShowModel();
            // Columns in order: object, device, address, serial, version, session, exchange,
            // result text, "–", user name, timeout.
            Assert.Equal(new[] { "ТП-1", "Счётчик", cGroup.Network.Objects[0].Devices[0].Address.ToString(), "012345", "v1",
                cConst.NETWORK_SESSION_OPEN_CAP, cConst.NETWORK_DEV_EXCHANGE_CAP, cConst.REQ_OK_CAP, "–", "admin", "3000" }, Row(Page.lvDevices, 0));
            Assert.Single(Page.lvDevices.Items);
            Finish();
        }

        [Fact]
        public void DateTimePageShowsTheDeviceTimeSavedForTheDevice()
        {
            Start();
            cMain.DateTimeStructInit();
            cMain.DT.stDevDT = "10.12.2026 18:00:00";
            cMain.DT.stSysDT = "10.12.2026 18:00:05";
            cMain.DT.stDiff = "-5 " + cConst.SECOND_DESC;
            cMain.DT.DevTZ = 15;
            cMain.DT.DevDlt = 0;
            cMain.DT.stSysTZ = "MSK";
            cMain.DT.SysDlt = 1;
            cMain.DT.ExecuteDT = new DateTime(2026, 12, 10, 18, 0, 5);
            cMain.DT.Save = true;
            ucDateTimePage Page = new ucDateTimePage();
            // SavePage stores cMain.DT under the selected device key while Save is true.
            Page.SavePage();

            // cMain.DT is cleared, so everything shown below can only come from what SavePage
            // wrote.
            cMain.DateTimeStructInit();
            Page.LoadPage(1, -1);
            Page.ShowModel();
            Assert.Equal(new[] { cConst.LOCAL_DT_CAP, "10.12.2026 18:00:00", "10.12.2026 18:00:05", "-5 " + cConst.SECOND_DESC }, Row(Page.lvDT, 0));
            // Row 4 shows the device zone as TIME_ZONE_NEW_NAME[15] beside the system zone text.
            Assert.Equal(new[] { cConst.TIME_ZONE_CAP, cConst.TIME_ZONE_NEW_NAME[15], "MSK", "" }, Row(Page.lvDT, 4));
            // DevDlt 0 shows DLT_NAME[0]. The system column shows "–" although SysDlt is 1.
            Assert.Equal(new[] { cConst.SEASON_CAP, cConst.DLT_NAME[0], "–", "" }, Row(Page.lvDT, 5));
            // Row 6 shows ExecuteDT in dd.MM.yyyy HH:mm:ss.
            Assert.Equal("10.12.2026 18:00:05", Row(Page.lvDT, 6)[1]);

            // Nothing is saved under another key, so LoadPage leaves the device column empty.
            cMain.DeviceDesc.UniqueKey = "другой";
            Page.LoadPage(1, -1);
            Page.ShowModel();
            Assert.Equal("", Row(Page.lvDT, 0)[1]);
            Finish();
        }

        [Fact]
        public void InfoPageMarksParametersByChecksOrNumbersAndKeepsThemForTheDevice()
        {
            Start();
            cMain.InfoStructInit();
            // Five items with CaptionID 100..104. Rows are numbered from 1, so row 3 shows "4" and
            // caption 103.
            cMain.Info.Items = Enumerable.Range(0, 5).Select(i => new cMain.INFO_ITEM { CaptionID = 100 + i, Description = "" }).ToArray();
            // Item 3 keeps state 2 through every ReadControls below. In the other rows an
            // unchecked row becomes 0 and a checked row becomes 1.
            cMain.Info.Items[3].State = 2;
            cMain.Info.Items[3].Description = "CE308";
            ucInfoPage Page = new ucInfoPage();
            Page.ShowModel();
            Assert.Equal(new[] { "4", cSetting.GetCaption(2, 0, 103), "CE308", cConst.REQ_OK_CAP }, Row(Page.lvInfo, 3));
            Page.lvInfo.Items[1].Checked = true;
            Assert.True(Page.ReadControls());
            Assert.Equal(new byte[] { 0, 1, 0, 2, 0 }, cMain.Info.Items.Select(i => i.State));

            Page.cbNumbers.Checked = true;
            // Numbers are 1-based. "1-3,5" marks items 0, 1, 2 and 4, and item 3 keeps its 2.
            Page.tbNumbers.Text = "1-3,5";
            Assert.True(Page.ReadControls());
            Assert.Equal(new byte[] { 1, 1, 1, 2, 1 }, cMain.Info.Items.Select(i => i.State));

            string Message = null;
            // 9 is beyond the five items. ReadControls shows NUMBER_ERR_CAP, returns false and
            // leaves the states as they were.
            Page.tbNumbers.Text = "1,9";
            // Dialog.Answer handles the next message box: it records its text and closes it, so
            // the test does not wait for a user.
            Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); });
            Assert.False(Page.ReadControls());
            Assert.Equal(cConst.NUMBER_ERR_CAP, Message);

            // Only the text changes here. After reload the checks match the states left by
            // "1-3,5", and state 2 shows unchecked.
            Page.tbNumbers.Text = "2";
            Page.SavePage();
            // Both the info struct and the page settings are reset, then reloaded from file, so
            // what follows comes only from SavePage.
            cMain.ResetInfoStruct();
            cMain.ResetInfoPage();
            cMain.LoadInfoPageFromFile();
            cMain.LoadInfoFromFile(cMain.DeviceDesc.UniqueKey);
            Page.ShowModel();
            Assert.Equal((true, "2"), (Page.cbNumbers.Checked, Page.tbNumbers.Text));
            Assert.Equal(new[] { true, true, true, false, true }, Page.lvInfo.Items.Cast<ListViewItem>().Select(i => i.Checked));
            Assert.Equal("CE308", Row(Page.lvInfo, 3)[2]);
            Finish();
        }

        [Fact]
        public void CommandPageEditsEachValueWithItsEditorAndTheCheckRefusesAValueOverTheLimit()
        {
            Start();
            cMain.CommandStructInit();
            cMain.Command.ID = 7;
            // One item list is shared by the LIST_INT and LIST_CUSTOM_INT editors.
            cMain.EDITOR_ITEM_DESC[] Items = { new cMain.EDITOR_ITEM_DESC { CaptionID = 1, Value = "10" }, new cMain.EDITOR_ITEM_DESC { CaptionID = 2, Value = "20" }, new cMain.EDITOR_ITEM_DESC { CaptionID = 3, Value = "30" } };
            // Editor i serves value i through EditorID i below, so each value gets one editor
            // type.
            cMain.CommandEditor = new[] {
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.INT, Format = "", MinLimit = "0", MaxLimit = "100", Item = new cMain.EDITOR_ITEM_DESC[0] },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.YESNO, Format = "", MinLimit = "", MaxLimit = "", Item = new cMain.EDITOR_ITEM_DESC[0] },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.LIST_INT, Format = "", MinLimit = "", MaxLimit = "", Item = Items },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.LIST_CUSTOM_INT, Format = "", MinLimit = "0", MaxLimit = "", Item = Items },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.DATETIME, Format = "dd.MM.yyyy HH:mm", MinLimit = "01.01.2000 00:00", MaxLimit = "31.12.2099 00:00", Item = new cMain.EDITOR_ITEM_DESC[0] } };
            cMain.Command.Value = Enumerable.Range(0, 5).Select(i => new cMain.COMMAND_VALUE { CaptionID = 50 + i, EditorID = i, Value = "" }).ToArray();
            ucCommandPage Page = new ucCommandPage();
            Page.ShowModel();
            // Control per editor type: INT gives a TextBox, YESNO a CheckBox, LIST_INT a ComboBox,
            // LIST_CUSTOM_INT a CheckedListBox, DATETIME a DateTimePicker.
            Assert.Equal(new[] { typeof(TextBox), typeof(CheckBox), typeof(ComboBox), typeof(CheckedListBox), typeof(DateTimePicker) }, Page.Editors.Select(e => e.GetType()));
            // Combo items are the captions of the items' CaptionIDs taken from GetCaption(2, 0,
            // id).
            Assert.Equal(cSetting.GetCaption(2, 0, 1), ((ComboBox)Page.Editors[2]).Items[0]);

            Page.Editors[0].Text = "42";
            ((CheckBox)Page.Editors[1]).Checked = true;
            ((ComboBox)Page.Editors[2]).SelectedIndex = 2;
            ((CheckedListBox)Page.Editors[3]).SetItemChecked(1, true);
            ((DateTimePicker)Page.Editors[4]).Value = new DateTime(2026, 12, 10, 18, 30, 0);
            Page.SavePage();
            cMain.ResetCommandStruct();
            cMain.LoadCommandFromFile(cMain.DeviceDesc.UniqueKey);
            // Saved forms: typed text, "+" for yes, the selected index "2", one flag per list item
            // "-+-", and the date in the editor's Format.
            Assert.Equal(new[] { "42", "+", "2", "-+-", "10.12.2026 18:30" }, cMain.Command.Value.Select(v => v.Value));
            cMain.CheckCount = 0;
            // 42 lies within MinLimit 0 and MaxLimit 100 of editor 0, so the check passes.
            Assert.True(cMain.CheckCommand(0, 0));

            Page.ShowModel();
            Assert.Equal(("42", 2, true), (Page.Editors[0].Text, ((ComboBox)Page.Editors[2]).SelectedIndex, ((CheckedListBox)Page.Editors[3]).GetItemChecked(1)));
            // ReadControls accepts 500. Only CheckCommand refuses it, naming caption 50,
            // VALUE_MAX_ERR_CAP and the limit 100.
            Page.Editors[0].Text = "500";
            Assert.True(Page.ReadControls());
            string Message = null;
            Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); });
            Assert.False(cMain.CheckCommand(0, 0));
            Assert.Equal(cSetting.GetCaption(2, 0, 50) + " - " + cConst.VALUE_MAX_ERR_CAP + " 100", Message);

            // без загруженного модуля прибора команда не загружается: сообщение программы и пустая страница
            Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); });
            Page.LoadPage(1, 7);
            Page.ShowModel();
            Assert.StartsWith(cConst.COMMAND_PARAM_LOAD_ERROR, Message);
            Assert.Empty(Page.Editors);
            // CommandEditor is static, so it is emptied before the next test.
            cMain.CommandEditor = new cMain.EDITOR[0];
            Finish();
        }

        [Fact]
        public void ExchangeMonitorOpensFromTheServiceMenuAndShowsThePackagesOfTheModulesWhileSwitchedOn()
        {
            Fresh.Start();
            frmMain Main = new frmMain();
            Main.Show();
            Application.DoEvents();
            // Emptied before the monitor opens, so only packages sent in this test are counted.
            // The menu item is then found by its caption in the first top-level menu.
            cMain.MonitorPackage = new cMain.MONITOR_PACKAGE[0];
            ((ToolStripMenuItem)Main.msMain.Items[0]).DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == cConst.EXCHANGE_MONITOR_CAP).PerformClick();
            frmMonitor Monitor = Application.OpenForms.OfType<frmMonitor>().Single();
            Assert.Equal(cConst.EXCHANGE_MONITOR_CAP, Monitor.Text);

            // The monitor is not yet switched on, so this package is dropped and MonitorPackage
            // stays empty.
            cSetting.ExchangeMonitor(cConst.DLL_COMM, "TcpChannel", cSetting.MONITOR_SEND, new byte[] { 0x2F, 0x3F }, 2);
            Assert.Empty(cMain.MonitorPackage);
            // tsbActive toggles ExchangeMonitorActive.
            Monitor.tsbActive.PerformClick();
            Assert.True(cMain.ExchangeMonitorActive);
            cSetting.ExchangeMonitor(cConst.DLL_COMM, "TcpChannel", cSetting.MONITOR_SEND, new byte[] { 0x2F, 0x3F }, 2);
            cSetting.ExchangeMonitor(cConst.DLL_STORAGE, "FileStorage", cSetting.MONITOR_RECEIVE, new byte[] { 0x06 }, 1);
            // Recorded packages reach the list only through RefreshPackages.
            Monitor.RefreshPackages();
            // Column 0 is skipped. The rest are source name, direction caption, and the bytes as
            // hex separated by spaces.
            Assert.Equal(new[] { "TcpChannel", cConst.MONOTOR_S_PACKAGE_CAP, "2F 3F" }, Row(Monitor.lvPackages, 0).Skip(1));
            Assert.Equal(new[] { "FileStorage", cConst.MONOTOR_R_PACKAGE_CAP, "06" }, Row(Monitor.lvPackages, 1).Skip(1));

            // Clear empties the list. The second click switches the monitor off, so the next
            // package is not recorded.
            Monitor.Clear();
            Monitor.tsbActive.PerformClick();
            Assert.False(cMain.ExchangeMonitorActive);
            cSetting.ExchangeMonitor(cConst.DLL_COMM, "TcpChannel", cSetting.MONITOR_SEND, new byte[] { 0x2F }, 1);
            Monitor.RefreshPackages();
            Assert.Empty(Monitor.lvPackages.Items);
            Monitor.Close();
            Main.Close();
        }
    }
}
