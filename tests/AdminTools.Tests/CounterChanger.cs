/*
 * Tests drive the counter replacement control against a stub of the ce805 module that listens on a
 * loopback TCP port. Each test calls Open to build a fresh network: one object with a ce308 meter
 * and a ce805 device, and a protocol and comm channel activated for the ce805 type. Open also
 * hosts the control on a shown form. Tests then select a tree node and press the control's buttons
 * through Click, which returns the text of the program's message box. They check the grid rows,
 * the ce805.txt file in the stub folder and the active module settings. Dispose undoes the static
 * state changed by Open so the next test starts clean.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using AdminTools;
using AdminTools.Stubs;
using counterChanger;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>
    /// Замена счётчиков УСПД (UcCounterChanger) против заглушки модуля УСПД ce805: чтение списка счётчиков в сетку,
    /// правка и запись кнопками самого элемента; канал связи - TcpChannel на слушающий порт этого компьютера
    /// </summary>
    public class CounterChangerTests : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port; Open reads the real port from LocalEndpoint
        /// after Start, which is why Start comes before the channel is added.
        /// </summary>
        private readonly TcpListener Uspd = new TcpListener(IPAddress.Loopback, 0);
        private readonly Form Host = new Form();
        private UcCounterChanger Changer;

        /// <summary>
        /// xUnit calls this after each test on its own instance; disposing the form also disposes
        /// the hosted control.
        /// </summary>
        public void Dispose()
        {
            Host.Dispose();
            MeterStandIn.Reset();
            cMain.ParentControl = null;
            Uspd.Stop();
        }

        /// <summary>Сеть: объект с прибором ce308 и УСПД ce805, протокол и канал связи активированы для типа ce805; элемент на форме с этой сетью</summary>
        private void Open(bool WithUspd = true)
        {
            Fresh.Start();
            cMain.RequestType = 0;                      //запрос другого теста мог остаться незавершённым
            // Removing the stub folder means a ce805.txt found later was written by the current
            // test, and the refused-write test can assert the file is absent.
            string Folder = Path.Combine(cMain.PROG_FOLDER, Stubs.Uspd.FOLDER);
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Uspd.Start();
            // Without the USPD the network has no objects, which the no-selection test relies on.
            if (WithUspd)
            {
                Assert.True(cGroup.AddNewObject("ТП-1"));
                Assert.True(cGroup.AddNewDevice(0, "ce308", cSetting.DeviceDllList.First(m => m.ModuleName == "ce308").Device[0].Desc, "Счётчик"));
                Assert.True(cGroup.AddNewDevice(0, "ce805", "7_4.1", "УСПД"));
                Assert.True(cGroup.AddNewDirectoryItem(0, "IEC61107", "Протокол", "IEC61107", new byte[0]));
                Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "УСПД", "TCP", Encoding.ASCII.GetBytes("127.0.0.1:" + ((IPEndPoint)Uspd.LocalEndpoint).Port)));
                // дерево устройств: УСПД CE805; справочники: протокол и канал связи активированы для этого типа
                Assert.True(cMain.ChangeActiveDevice(Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce805"), cGroup.ActiveModule.ModuleIdx));
                // Activate selects the last list item, which is the protocol or channel just added
                // above.
                Activate(cConst.DLL_PROTOCOL);
                Activate(cConst.DLL_COMM);
            }
            Changer = new UcCounterChanger { Dock = DockStyle.Fill };
            Host.Controls.Add(Changer);
            Host.Show();
            Changer.LoadNetwork(cGroup.Network);
        }

        /// <summary>Справочник DllType главного окна: последний элемент активирован для выбранного типа устройства</summary>
        private static void Activate(byte DllType)
        {
            using (frmDirectory DirectoryForm = new frmDirectory(DllType))
            {
                DirectoryForm.Show();
                DirectoryForm.lvItems.Items[DirectoryForm.lvItems.Items.Count - 1].Selected = true;
                DirectoryForm.Activate();
            }
        }

        /// <summary>
        /// Find searches all nested children; indexing [0] throws if the control has no such name.
        /// </summary>
        private TreeView Tree { get { return (TreeView)Changer.Controls.Find("trvDevices", true)[0]; } }
        /// <summary>
        /// The grid's data source is read as the bound list, so changing a row's Counter is what
        /// the write button sends.
        /// </summary>
        private BindingList<Counters> Grid { get { return (BindingList<Counters>)((DataGridView)Changer.Controls.Find("dgvCounters", true)[0]).DataSource; } }

        /// <summary>Кнопка элемента; окно сообщения программы закрывается, его текст - результат (null - сообщения не было)</summary>
        private string Click(string Button)
        {
            return Dialog.Message(() => ((Button)Changer.Controls.Find(Button, true)[0]).PerformClick());
        }

        [Fact]
        public void CountersOfTheUspdAreReadChangedWrittenAndReadBack()
        {
            Open();
            // Single fails unless the first tree node has exactly one child.
            TreeNode Uspd = Tree.Nodes[0].Nodes.Cast<TreeNode>().Single();   //только версии УСПД
            Assert.Equal(("УСПД", "0,1"), (Uspd.Text, Uspd.Tag));
            Tree.SelectedNode = Uspd;
            Assert.Null(Click("btnReadFromUSPD"));
            Assert.Equal(8, Grid.Count);
            // A fresh stub gives eight rows with empty numbers.
            Assert.All(Grid, c => Assert.Equal("", c.Counter));

            Grid[1].Counter = "009876543210";
            Assert.Null(Click("btnWriteToUSPD"));
            // The write reaches the stub, whose file then holds this entry for the second row.
            Assert.Contains("/19/1.3=009876543210", File.ReadAllText(Path.Combine(cMain.PROG_FOLDER, Stubs.Uspd.FOLDER, "ce805.txt")));

            // Clearing the row locally first proves the value shown after reading came from the
            // stub, not from the grid.
            Grid[1].Counter = "";
            Assert.Null(Click("btnReadFromUSPD"));
            Assert.Equal(new[] { "", "009876543210", "" }, Grid.Take(3).Select(c => c.Counter));
            Assert.Equal(((byte)cGroup.EXCH_STATE.esOk, cConst.REQ_OK_CAP), (cGroup.Network.Objects[0].Devices[1].ExchangeState, cGroup.Network.Objects[0].Devices[1].ErrorDescription));
            // у типа УСПД остаётся активированный для него протокол
            Assert.Equal(cGroup.Network.Protocol.Last().ID, cGroup.ActiveModule.ProtocolID);
            Assert.Equal("IEC61107", cSetting.GetLoadedDll(cConst.DLL_PROTOCOL, cSetting.MAIN_DLL).Module.Name);

            // смена типа (ChangeActiveDevice2): протокол и канал связи - из настроек нового типа, не -1
            int Ce805 = Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce805");
            Changer.ChangeActiveDevice2(Ce805, Ce805);
            Assert.Equal((cGroup.Network.Protocol.Last().ID, cGroup.Network.CommChan.Last().ID), (cGroup.ActiveModule.ProtocolID, cGroup.ActiveModule.CommChanID));
        }

        [Fact]
        public void UspdWithItsOwnCommChannelIsReadThroughItAndItsTypeKeepsTheActivatedOne()
        {
            Open();
            // Own is the channel with the stub address; the channel added next has no address and
            // becomes the one activated for the type.
            int Own = cGroup.Network.CommChan.Last().ID;
            Assert.True(cGroup.AddNewDirectoryItem(1, TcpChannel.NAME, "Без адреса", "TCP", new byte[0]));
            Activate(cConst.DLL_COMM);
            // Only the device's own channel can reach the stub, so eight rows after reading show
            // that channel was used.
            cGroup.Network.Objects[0].Devices[1].CommChanID = Own;
            Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
            Assert.Null(Click("btnReadFromUSPD"));
            Assert.Equal(8, Grid.Count);
            // After reading, the type still has the addressless channel, and the loaded main comm
            // module again has its empty setting.
            Assert.Equal(cGroup.Network.CommChan.Last().ID, cGroup.ActiveModule.CommChanID);
            Assert.Empty(cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL).Setting);
        }

        [Fact]
        public void TypeOfTheMainWindowIsActiveAgainWhenTheChangerCloses()
        {
            Open();
            frmMain Form = new frmMain();
            Form.Show();
            Form.tvDevice.SelectedNode = Form.tvDevice.Nodes[0].Nodes[0].Nodes[0];   //СЕ308 в дереве устройств
            int ModuleIdx = cGroup.ActiveModule.ModuleIdx, VersionIdx = cGroup.ActiveModule.VersionIdx;
            Assert.Equal("ce308", cGroup.ActiveModule.ModuleName);
            cGroup.SetDeviceChecked(0, 0, true);                        //счётчик отмечен для поиска
            int Read = 0;
            // The handler runs when ShowCounterChanger opens its window; it swaps Changer for the
            // window's control so Tree and Grid read that one, and stores the row count in Read
            // because the asserts run after the window closes.
            Dialog.Answer(f =>
            {
                Changer = f.Controls.OfType<UcCounterChanger>().Single();   //элемент открытого окна замены - его читают Tree и Grid
                Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
                ((Button)Changer.Controls.Find("btnReadFromUSPD", true)[0]).PerformClick();
                Read = Grid.Count;
                f.Close();
            });
            Form.ShowCounterChanger();
            Assert.Equal(8, Read);
            // Closing the changer restores the ce308 type, module and version chosen in the main
            // window.
            Assert.Equal(("ce308", ModuleIdx, VersionIdx), (cGroup.ActiveModule.ModuleName, cGroup.ActiveModule.ModuleIdx, cGroup.ActiveModule.VersionIdx));
            Assert.Contains(Form.tvNetwork.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text.Contains("Счётчик"));
            // The meter keeps its check mark while the USPD stays unchecked.
            Assert.Equal((true, false), (cGroup.Network.Objects[0].Devices[0].Checked, cGroup.Network.Objects[0].Devices[1].Checked));
            Form.Close();
        }

        [Fact]
        public void NumberLongerThanTheFieldAllowsIsRefusedBeforeWriting()
        {
            Open();
            Tree.SelectedNode = Tree.Nodes[0].Nodes[0];
            Click("btnReadFromUSPD");
            // Seventeen characters are longer than the field accepts.
            Grid[0].Counter = new string('1', 17);
            // The message is split on " - " and its last part must start with the length error
            // caption.
            Assert.StartsWith(cConst.VALUE_LENGTH_ERR_CAP, Click("btnWriteToUSPD").Split(new[] { " - " }, StringSplitOptions.None).Last());
            // No file in the stub folder shows that nothing was written.
            Assert.False(File.Exists(Path.Combine(cMain.PROG_FOLDER, Stubs.Uspd.FOLDER, "ce805.txt")));
        }

        [Fact]
        public void WritingWithNoUspdChosenGivesTheMessageOfTheControl()
        {
            Open(false);
            // With no objects in the network nothing can be selected, so the control reports that
            // no device is chosen.
            Assert.Equal(cConst.NO_CHECK_DEVICE, Click("btnWriteToUSPD"));
        }
    }
}
