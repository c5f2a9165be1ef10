using System;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Ответ на следующий модальный диалог (окно сообщения, свойства) из таймера</summary>
    public static class Dialog
    {
        public static void Answer(Action<Form> Act)
        {
            // A Windows Forms timer ticks on the UI message loop, and this includes the loop of a
            // modal dialog. That lets it answer a dialog that blocks the calling code.
            Timer t = new Timer { Interval = 100 };
            int Ticks = 0;
            t.Tick += (s, e) =>
            {
                // The last modal form open is the innermost dialog.
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
                if (++Ticks > 50) t.Stop();   // диалог не появился: таймер не достаётся следующему тесту
                if (f == null) return;
                // The timer stops before Act runs, so a nested Answer started inside Act gets the
                // next dialog and this timer does not act twice.
                t.Stop();
                Act(f);
            };
            t.Start();
        }

        /// <summary>Выполнить действие, закрывая окна сообщений, которые оно покажет; текст последнего (null - сообщения не было)</summary>
        public static string Message(Action Act)
        {
            string Shown = null;
            // Every modal form seen is closed, but only the text of the last one is kept.
            using (Timer Answer = new Timer { Interval = 100 })
            {
                Answer.Tick += (s, e) =>
                {
                    Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal);
                    if (f == null) return;
                    // Text gives null for forms without a message field, and the window caption is
                    // used instead.
                    Shown = Text(f) ?? f.Text;
                    f.Close();
                };
                Answer.Start();
                Act();
                // The timer only ticks while messages are pumped, so the loop is pumped here
                // before the using block disposes it.
                for (int i = 0; i < 20; i++) Application.DoEvents();
            }
            return Shown;
        }

        /// <summary>Запрос главного окна cMain.ExecuteRequest; окно сообщения программы закрывается, его текст - в Shown</summary>
        public static int Execute(int ReqType, out string Shown)
        {
            int Result = 0;
            Shown = Message(() => Result = cMain.ExecuteRequest(ReqType, true));
            return Result;
        }

        /// <summary>Выбрать файл Path в окне выбора файла Mono (поле имени файла и кнопка "Открыть"/"Сохранить")</summary>
        public static void File(Form FileForm, string Path)
        {
            // The lambda is declared as null first because a lambda cannot refer to itself in its
            // own initializer.
            Func<Control, System.Collections.Generic.IEnumerable<Control>> All = null;
            All = c => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
            // The file name field is the first drop-down ComboBox found in depth-first order.
            // AcceptButton triggers Open or Save.
            All(FileForm).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = Path;
            FileForm.AcceptButton.PerformClick();
        }

        /// <summary>Текст окна сообщения (в Mono - поле формы окна сообщения)</summary>
        public static string Text(Form MessageForm)
        {
            // The message is the first non-empty, non-public string instance field that differs
            // from the caption. The result is null if there is none.
            return MessageForm.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(MessageForm)).FirstOrDefault(t => t != MessageForm.Text && !string.IsNullOrEmpty(t));
        }
    }

    public class MainWindowTests
    {
        /// <summary>Главное окно с одной версией прибора (ce308, v1), выбранной как активная</summary>
        static frmMain Open()
        {
            // The module list and the active version are set before frmMain is created, so the
            // form is built from them.
            Fresh.Start();
            cSetting.DeviceDllList = new[] { new cSetting.DEV_DLL_DESC { ModuleName = "ce308", Device = new[] { new cSetting.TREE_DEVICE_DESC { Desc = "v1", Caption = "СЕ308" } } } };
            cGroup.ActiveModule.ModuleIdx = 0;
            cGroup.ActiveModule.VersionIdx = 0;
            frmMain Form = new frmMain();
            Form.Show();
            Application.DoEvents();
            return Form;
        }

        /// <summary>Главное окно после старта программы с версией ce308, выбранной в дереве устройств</summary>
        static frmMain OpenChosen(out TreeNode Version)
        {
            Fresh.Start();
            frmMain Form = new frmMain();
            Form.Show();
            Application.DoEvents();
            // This is the first version of the first module. Selecting it makes that version
            // active.
            Version = Form.tvDevice.Nodes[0].Nodes[0].Nodes[0];
            Form.tvDevice.SelectedNode = Version;
            return Form;
        }

        static TreeNode Obj(frmMain Form, int i) { return Form.tvNetwork.Nodes[0].Nodes[i]; }

        static string TempFile(string Name)
        {
            string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), Name);
            // File.Delete does not throw when the file is absent. The file therefore exists
            // afterwards only if the test wrote it.
            System.IO.File.Delete(Path);
            return Path;
        }

        [Fact]
        public void NetworkObjectsAndDevicesAreAddedEditedMovedTickedAndDeleted()
        {
            frmMain Form = Open();
            Form.AddObject();
            Form.AddObject();
            Assert.Equal(2, Form.tvNetwork.Nodes[0].Nodes.Count);

            Form.tvNetwork.SelectedNode = Obj(Form, 1);
            // Box 0 holds the caption and box 1 the address, as the assertion below reads them.
            Dialog.Answer(f => { ((frmProperty)f).Boxes[0].Text = "ТП-2"; ((frmProperty)f).Boxes[1].Text = "17"; f.DialogResult = DialogResult.OK; });
            Form.EditProperties();
            Assert.Equal(("ТП-2", 17u), (cGroup.Network.Objects[1].Caption, cGroup.Network.Objects[1].Address));

            Form.tvNetwork.SelectedNode = Obj(Form, 1);
            // Moving object 1 puts it at index 0.
            Form.MoveSelected();
            Assert.Equal("ТП-2", cGroup.Network.Objects[0].Caption);

            Form.tvNetwork.SelectedNode = Obj(Form, 0);
            Form.AddDevice();
            TreeNode Device = Obj(Form, 0).Nodes[0];
            Assert.Equal(("ce308", "v1"), (cGroup.Network.Objects[0].Devices[0].ModuleDesc, cGroup.Network.Objects[0].Devices[0].VersionDesc));
            Device.Checked = true;
            Assert.True(cGroup.Network.Objects[0].Devices[0].Checked);

            Form.tvNetwork.SelectedNode = Obj(Form, 0).Nodes[0];
            Dialog.Answer(f => { ((frmProperty)f).Boxes[1].Text = "5"; ((frmProperty)f).Boxes[2].Text = "ABC"; ((frmProperty)f).Boxes[3].Text = "True"; ((frmProperty)f).Boxes[5].Text = "111"; f.DialogResult = DialogResult.OK; });
            Form.EditProperties();
            cGroup.DEVICE Dev = cGroup.Network.Objects[0].Devices[0];
            Assert.Equal((5u, "ABC", true, "111"), (Dev.Address, Dev.Identifier, Dev.UseSessionParam, Dev.UserPass));
            // Editing a device makes it the current device in cMain.
            Assert.Equal(Dev.UniqueKey, cMain.DeviceDesc.UniqueKey);

            Form.tvNetwork.SelectedNode = Obj(Form, 0).Nodes[0];
            Dialog.Answer(f => f.DialogResult = DialogResult.Yes);
            Form.DeleteSelected();
            Assert.Empty(cGroup.Network.Objects[0].Devices);
            Form.Close();

            // The network is reloaded after the form closes. The edits, the move and the delete
            // must be in what was saved.
            Assert.True(cGroup.LoadNetwork(""));
            Assert.Equal(new[] { "ТП-2", cConst.NETWORK_OBJECT_CAP }, cGroup.Network.Objects.Select(o => o.Caption));
        }

        [Fact]
        public void WrongAddressIsRefusedWithTheProgramsMessage()
        {
            frmMain Form = Open();
            Form.AddObject();
            Form.tvNetwork.SelectedNode = Obj(Form, 0);
            uint Address = cGroup.Network.Objects[0].Address;
            string Message = null;
            // The second Answer is started from inside the first one, after DialogResult is set,
            // so it catches the program's message shown once the property dialog closes.
            Dialog.Answer(f => { ((frmProperty)f).Boxes[1].Text = "x1"; f.DialogResult = DialogResult.OK; Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); }); });
            Form.EditProperties();
            Assert.Equal(cConst.NETWORK_OBJECT_ADDRESS_ERR_CAP, Message);
            Assert.Equal(Address, cGroup.Network.Objects[0].Address);
            Form.Close();
        }

        [Fact]
        public void DeviceTreeChoosesTheVersionAndShowsTheChosenItemsPage()
        {
            frmMain Form = OpenChosen(out TreeNode Version);
            Assert.Equal(("ce308", 0), (cGroup.ActiveModule.ModuleName, cGroup.ActiveModule.VersionIdx));
            Assert.IsType<ucSessionPage>(Form.Page);

            TreeNode Config = Version.Nodes.Cast<TreeNode>().Single(n => n.ImageIndex == 17);
            Form.tvDevice.SelectedNode = Config.Nodes.Cast<TreeNode>().First(n => n.ImageIndex == 27);
            Assert.IsType<ucConfigPage>(Form.Page);
            Assert.Equal(cConst.ITEM_CONFIG, cMain.SectionID);
            Assert.NotEmpty(cMain.Config.Group);

            //элементы тарификации (10, 11, 12) - в узле "Тарификация" (тег "индекс,ID": родитель - по индексу), не в переходе лето/зима (2)
            TreeNode Tarif = Config.Nodes.Cast<TreeNode>().Single(n => n.Text == "Тарификация");
            Assert.Equal(new[] { "10", "11", "12" }, Tarif.Nodes.Cast<TreeNode>().Select(n => n.Tag.ToString().Split(',')[1]));
            Assert.Empty(Config.Nodes.Cast<TreeNode>().Single(n => n.Tag.ToString().EndsWith(",2")).Nodes);
            Form.tvDevice.SelectedNode = Tarif.Nodes[2];
            Assert.Equal(12, cMain.Config.ID);
            Form.Close();
        }

        [Fact]
        public void SavingTheNetworkToAFileKeepsTheChosenVersionAndItsProtocol()
        {
            frmMain Form = OpenChosen(out TreeNode Version);
            Form.AddObject();
            // The protocol item is added and selected before the directory closes. ProtocolID is
            // read only after this.
            Dialog.Answer(f => { frmDirectory d = (frmDirectory)f; d.cbModule.SelectedItem = "IEC61107"; d.AddItem(); d.lvItems.Items[0].Selected = true; d.Activate(); d.Close(); });
            Form.ShowDirectory(cConst.DLL_PROTOCOL);
            int ProtocolID = cGroup.Network.Protocol[0].ID;
            string Path = TempFile("MainWindowSaved.dnw");
            Dialog.Answer(f => Dialog.File(f, Path));
            Form.SaveNetworkToFile();
            Assert.Equal(("ce308", 0, ProtocolID), (cGroup.ActiveModule.ModuleName, cGroup.ActiveModule.VersionIdx, cGroup.ActiveModule.ProtocolID));

            Form.tvNetwork.SelectedNode = Obj(Form, 0);
            Form.AddDevice();
            Form.tvNetwork.SelectedNode = Obj(Form, 0).Nodes[0];
            Assert.Equal(cGroup.Network.Objects[0].Devices.Single().UniqueKey, cMain.DeviceDesc.UniqueKey);
            Form.Close();

            // в файле - сеть и протокол, выбранный для типа прибора
            Assert.True(cGroup.LoadNetwork(Path));
            Assert.Equal(ProtocolID, cGroup.Network.DeviceSetting.Single(d => d.ModuleDesc == "ce308").ProtocolID);
        }

        [Fact]
        public void FileThatIsNotANetworkIsRefusedAndTheNetworkStays()
        {
            frmMain Form = OpenChosen(out TreeNode Version);
            Form.AddObject();
            string Path = TempFile("MainWindowReport.dnw");
            // The file has a plausible first line but is not a network, and loading it must leave
            // the current network untouched.
            System.IO.File.WriteAllLines(Path, new[] { "3.3", "Отчёт", "x" });
            string Message = null;
            Dialog.Answer(f => { Dialog.File(f, Path); Dialog.Answer(m => { Message = Dialog.Text(m); m.Close(); }); });
            Form.LoadNetworkFromFile();
            Assert.Equal(cConst.NETWORK_LOAD_SETTING_ERROR, Message);
            Assert.Equal(cConst.NETWORK_OBJECT_CAP, cGroup.Network.Objects.Single().Caption);
            Assert.Equal(cConst.NETWORK_OBJECT_CAP, Obj(Form, 0).Text);
            Form.Close();
        }

        [Fact]
        public void ChosenLanguageReloadsTheCaptions()
        {
            frmMain Form = OpenChosen(out TreeNode Version);
            // 0x409 and 0x419 are the Windows locale IDs for English (US) and Russian.
            Form.ChangeLanguage(0x409);
            Assert.Equal(("Network", "Tools"), (Form.tvNetwork.Nodes[0].Text, Form.msMain.Items[0].Text));
            // заголовки модулей: типы приборов, версии и их запросы; выбранная версия остаётся активной
            TreeNode Module = Form.tvDevice.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "CE308");
            Assert.Contains(Form.tvDevice.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text == "USPD 164-01M");
            Assert.Contains(Module.Nodes[0].Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()), n => n.Text == "Tariff switching");
            Assert.Equal(("ce308", 0), (cGroup.ActiveModule.ModuleName, cGroup.ActiveModule.VersionIdx));
            Form.ChangeLanguage(0x419);
            Assert.Equal("Сеть", Form.tvNetwork.Nodes[0].Text);
            Assert.Equal("СЕ308", Form.tvDevice.Nodes[0].Nodes[0].Text);
            Form.Close();
        }
    }
}
