using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Страницы конфигурации и состояния: модели cMain в памяти, как их заполняют LoadConfigStruct и LoadStateStruct</summary>
    public class PagesConfigStateTests
    {
        /// <summary>
        /// This returns the caption text for a caption ID, the same way the pages resolve their
        /// captions.
        /// </summary>
        static string Cap(int CaptionID) { return cSetting.GetCaption(2, 0, CaptionID); }

        static cMain.CONFIG_PARAMETER Param(int CaptionID, byte ParamType, int SubGroup, int EditorID)
        {
            // Each parameter has one value, shown with editor EditorID, an index into
            // cMain.Editor, and its value starts empty.
            return new cMain.CONFIG_PARAMETER { CaptionID = CaptionID, ParamType = ParamType, SubGroup = SubGroup, Value = new[] { new cMain.CONFIG_VALUE { EditorID = EditorID, Value = "" } } };
        }

        /// <summary>Активная версия ce308 v1, прибор сети; конфигурация 3: группа 0 - число 0..100, список, да/нет (одна подгруппа), набор; группа 1 - число только для чтения</summary>
        static ucConfigPage OpenConfig(Form Host)
        {
            Fresh.Start();
            // The module list is replaced with one ce308 module and one version, v1. Changing that
            // Desc later makes saved files refuse to load.
            cSetting.DeviceDllList = new[] { new cSetting.DEV_DLL_DESC { ModuleName = "ce308", Device = new[] { new cSetting.TREE_DEVICE_DESC { Desc = "v1" } } } };
            cGroup.ActiveModule.ModuleName = "ce308";
            cGroup.ActiveModule.ModuleIdx = 0;
            cGroup.ActiveModule.VersionIdx = 0;
            cGroup.AddNewObject("ТП-1");
            cGroup.AddNewDevice(0, "ce308", "v1", "Счётчик");
            cGroup.SetDeviceChecked(0, 0, true);
            // UniqueKey keys the device's config files for the save and reload in the tests.
            cMain.DeviceDesc.UniqueKey = cGroup.Network.Objects[0].Devices[0].UniqueKey;

            // The editor order matters, because Param refers to editors by index: 0 is an int
            // 0..100, 1 a list, 2 yes/no and 3 a custom set of three items.
            cMain.Editor = new[]
            {
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.INT, Format = "", MinLimit = "0", MaxLimit = "100", Item = new cMain.EDITOR_ITEM_DESC[0] },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.LIST_INT, Format = "", MinLimit = "", MaxLimit = "", Item = new[] { new cMain.EDITOR_ITEM_DESC { CaptionID = 21, Value = "10" }, new cMain.EDITOR_ITEM_DESC { CaptionID = 22, Value = "20" } } },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.YESNO, Format = "", MinLimit = "", MaxLimit = "", Item = new cMain.EDITOR_ITEM_DESC[0] },
                new cMain.EDITOR { EditorType = (byte)cSetting.EDITORTYPE.CUSTOM, Format = "", MinLimit = "0", MaxLimit = "", Item = new[] { new cMain.EDITOR_ITEM_DESC { CaptionID = 31, Value = "1" }, new cMain.EDITOR_ITEM_DESC { CaptionID = 32, Value = "1" }, new cMain.EDITOR_ITEM_DESC { CaptionID = 33, Value = "1" } } },
            };
            cMain.Config.ID = 3;
            cMain.Config.ValueCount = 5;
            cMain.Config.Group = new[]
            {
                new cMain.CONFIG_GROUP { CaptionID = 1, ValueCaptionID = new[] { 9 }, Parameter = new[] { Param(11, 2, -1, 0), Param(12, 2, 7, 1), Param(13, 2, 7, 2), Param(14, 2, -1, 3) } },
                new cMain.CONFIG_GROUP { CaptionID = 2, ValueCaptionID = new[] { 9 }, Parameter = new[] { Param(15, 0, -1, 0) } },
            };
            // There is one page group per config group, and both arrays must have the same length.
            cMain.ConfigPage.Group = new cMain.CONFIG_PAGE_GROUP[2];
            cMain.ResetConfigPage();

            ucConfigPage Page = new ucConfigPage();
            Host.Controls.Add(Page);
            // The host is shown so the grid's controls exist before ShowModel fills them.
            Host.Show();
            Page.ShowModel();
            return Page;
        }

        [Fact]
        public void ConfigValuesChosenAndEditedOnThePageAreInTheModel()
        {
            Form Host = new Form();
            ucConfigPage Page = OpenConfig(Host);
            cMain.CONFIG_PARAMETER[] P = cMain.Config.Group[0].Parameter;
            Assert.Equal(new object[] { Cap(1), Cap(2) }, Page.cbGroup.Items.Cast<object>());
            Assert.Equal(new[] { "", cConst.PARAM_CAP, Cap(9) }, Page.dgValues.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            Assert.Equal(Cap(12), Page.dgValues[1, 1].Value);

            Page.CheckParameter(0);
            Page.CheckParameter(1);
            // Checking parameter 1 also checked parameter 2 through subgroup 7, and parameter 3
            // stays unchecked.
            Assert.Equal(new byte[] { 1, 1, 1, 0 }, P.Select(p => p.State));   // да/нет - в подгруппе списка
            // A second call on the same row unchecks it again.
            Page.CheckParameter(0);
            Assert.Equal(CheckState.Unchecked, Page.dgValues[0, 0].Value);

            Page.dgValues[2, 0].Value = "42";
            Assert.Equal(new object[] { Cap(21), Cap(22) }, ((DataGridViewComboBoxCell)Page.dgValues[2, 1]).Items.Cast<object>());
            // The list stores the index of the chosen item, not its Value: Cap(22) is item 1, so
            // the model holds "1" and not "20".
            Page.dgValues[2, 1].Value = Cap(22);
            // Yes/no is stored as "+".
            Page.dgValues[2, 2].Value = true;
            // The handler answers the next dialog. Checking item 1 of three gives "-+-", one sign
            // per item.
            Dialog.Answer(f => { f.Controls.OfType<CheckedListBox>().Single().SetItemChecked(1, true); f.DialogResult = DialogResult.OK; });
            Page.EditValue(3, 0);
            Assert.Equal(new[] { "42", "1", "+", "-+-" }, P.Select(p => p.Value[0].Value));
            Assert.Equal(Cap(32), Page.dgValues[2, 3].Value);

            Page.cbGroup.SelectedIndex = 1;
            Assert.Equal(1, cMain.ConfigPage.ActiveGroup);
            Assert.Equal(Cap(15), Page.dgValues[1, 0].Value);
            Assert.True(Page.dgValues[2, 0].ReadOnly);   // параметр только для чтения
            // SavePage writes both the values and the page state, including the active group, and
            // the reload below must give them back.
            Page.SavePage();
            cMain.ResetConfigPage();
            cMain.LoadConfigFromFile(0, cMain.DeviceDesc.UniqueKey);
            cMain.LoadConfigPageFromFile(3);
            Assert.Equal(1, cMain.ConfigPage.ActiveGroup);
            Assert.Equal(new[] { "42", "1", "+", "-+-" }, cMain.Config.Group[0].Parameter.Select(p => p.Value[0].Value));
            Host.Close();
            cMain.ClearDeviceParameters();
        }

        [Fact]
        public void ValueOutOfLimitsIsRefusedWithTheProgramsMessageAndNothingIsRequested()
        {
            Form Host = new Form();
            ucConfigPage Page = OpenConfig(Host);
            Page.CheckParameter(0);
            // 150 is above the int editor's MaxLimit of 100.
            Page.dgValues[2, 0].Value = "150";
            string Message = null;
            Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); });
            // The value is refused before any exchange, so the device's ExchangeState stays 0.
            Assert.Equal(cConst.ERROR_OTHER, Page.RunAction(1));   // запись в прибор
            // The message names the group, parameter and value captions, then the error text and
            // the limit.
            Assert.Equal(Cap(1) + "/" + Cap(11) + "/" + Cap(9) + " - " + cConst.VALUE_MAX_ERR_CAP + " 100", Message);
            Assert.Equal(0, cGroup.Network.Objects[0].Devices[0].ExchangeState);
            // The parameter stays checked after the refusal.
            Assert.Equal(1, cMain.Config.Group[0].Parameter[0].State);
            Host.Close();
            cMain.ClearDeviceParameters();
        }

        [Fact]
        public void ConfigSavedToAUserFileLoadsBackOnlyForTheSameVersion()
        {
            Form Host = new Form();
            ucConfigPage Page = OpenConfig(Host);
            string FileName = Path.Combine(cMain.TMP_FOLDER, "user.cfg");
            Directory.CreateDirectory(cMain.TMP_FOLDER);
            Page.CheckParameter(0);
            Page.dgValues[2, 0].Value = "7";
            Page.dgValues[2, 1].Value = Cap(21);
            Assert.True(Page.SaveToFile(FileName));

            // The row is unchecked and changed, so the load has to restore both the checkmark and
            // the value 7.
            Page.CheckParameter(0);
            Page.dgValues[2, 0].Value = "8";
            Assert.True(Page.LoadFromFile(FileName));
            // Parameter 1 holds "0", the index of Cap(21).
            Assert.Equal(((byte)1, "7", "0"), (cMain.Config.Group[0].Parameter[0].State, cMain.Config.Group[0].Parameter[0].Value[0].Value, cMain.Config.Group[0].Parameter[1].Value[0].Value));
            Assert.Equal("7", Page.dgValues[2, 0].Value);
            Assert.Equal(CheckState.Checked, Page.dgValues[0, 0].Value);

            // Changing the version description makes the saved file belong to another version, so
            // it is refused.
            cSetting.DeviceDllList[0].Device[0].Desc = "v2";
            string Message = null;
            Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); });
            Assert.False(Page.LoadFromFile(FileName));
            Assert.Equal(cConst.FILE_LOAD_CONFIG_ERR_CAP, Message);
            Host.Close();
            cMain.ClearDeviceParameters();
        }

        [Fact]
        public void StateValuesReadForTheDeviceAreShownAndTheParametersToReadAreChosen()
        {
            Fresh.Start();
            cGroup.ActiveModule.ModuleName = "ce308";
            cMain.DeviceDesc.UniqueKey = "ТП-1/Счётчик";
            cMain.Viewer = new[] { new cMain.VIEWER { ViewerType = 1, Format = "0.00", CaptionID = new int[0] }, new cMain.VIEWER { ViewerType = 4, Format = "", CaptionID = new[] { 41, 42, 43 } } };
            // Both models share ID and ValueCount. State is what the page shows; tmpState is
            // written to and read from the device file.
            cMain.State.ID = cMain.tmpState.ID = 2;
            cMain.State.ValueCount = cMain.tmpState.ValueCount = 4;
            foreach (int i in new[] { 0, 1 })
            {
                // The groups are built fresh on each pass, so State and tmpState never share
                // arrays.
                cMain.STATE_GROUP[] Groups = { new cMain.STATE_GROUP { CaptionID = 1, ValueCaptionID = new[] { 5, 6 }, Parameter = new cMain.STATE_PARAMETER[2] } };
                for (int k = 0; k < 2; k++)
                    Groups[0].Parameter[k] = new cMain.STATE_PARAMETER { CaptionID = 11 + k, SubGroup = -1, Value = new[] { new cMain.STATE_VALUE { ViewerID = 0, Value = "" }, new cMain.STATE_VALUE { ViewerID = 1, Value = "" } } };
                if (i == 0) cMain.State.Group = Groups; else cMain.tmpState.Group = Groups;
            }
            cMain.StatePage.Group = new cMain.STATE_PAGE_GROUP[1];
            // прочитанное ExecuteState - в файле прибора, ExecuteRequest загружает его в модель
            cMain.tmpState.Group[0].Parameter[1].Checked = true;
            cMain.tmpState.Group[0].Parameter[1].Value[0].Value = "230,15";
            cMain.tmpState.Group[0].Parameter[1].Value[1].Value = "+-+";
            // Index 1 selects tmpState and index 0 selects State, as the later asserts on each
            // model show.
            cMain.SaveStateToFile(1, cMain.DeviceDesc.UniqueKey);
            cMain.LoadStateFromFile(0, cMain.DeviceDesc.UniqueKey);

            Form Host = new Form();
            ucStatePage Page = new ucStatePage();
            Host.Controls.Add(Page);
            Host.Show();
            Page.ShowModel();
            Assert.Equal(new[] { "", cConst.PARAM_CAP, Cap(5), Cap(6) }, Page.dgValues.Columns.Cast<DataGridViewColumn>().Select(c => c.HeaderText));
            // The number is shown as it was stored, and "+-+" on the set viewer turns into
            // captions 41 and 43.
            Assert.Equal(new object[] { true, Cap(12), "230,15", Cap(41) + ", " + Cap(43) }, Page.dgValues.Rows[1].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            Assert.Equal(false, Page.dgValues[0, 0].Value);

            Page.dgValues[0, 0].Value = true;
            // Checking on the page goes straight into State.
            Assert.True(cMain.State.Group[0].Parameter[0].Checked);
            Page.SavePage();
            cMain.LoadStateFromFile(1, cMain.DeviceDesc.UniqueKey);
            // SavePage stored parameter 0's check, so the reload shows both parameters checked.
            Assert.Equal(new[] { true, true }, cMain.tmpState.Group[0].Parameter.Select(p => p.Checked));
            Host.Close();
            cMain.ClearDeviceParameters();
        }
    }
}
