using System.Text;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Справочники протоколов, каналов связи и хранилищ главного окна</summary>
    public class DirectoryTests
    {
        [Fact]
        public void ChosenCommChannelAndProtocolAreLoadedWithTheirSettingsForTheDeviceType()
        {
            Fresh.Start();
            // Channels and protocols are bound to the active type and version, so both are chosen
            // first.
            Assert.True(cMain.ChangeActiveDevice(System.Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308"), cGroup.ActiveModule.ModuleIdx));
            cGroup.ActiveModule.VersionIdx = 0;

            using (frmDirectory Comm = new frmDirectory(cConst.DLL_COMM))
            {
                Comm.Show();
                Comm.cbModule.SelectedItem = "TcpChannel";
                Comm.AddItem();
                Assert.Equal("TcpChannel", cGroup.Network.CommChan[0].TypeDescription);
                Comm.lvItems.Items[0].Selected = true;
                // The handler fills the property window that EditSetting opens and confirms it
                // with OK.
                Dialog.Answer(f => { ((frmProperty)f).Boxes[1].Text = "127.0.0.1:5999"; f.DialogResult = DialogResult.OK; });
                Comm.EditSetting();
                // Activation binds the selected item to the active type and loads its module with
                // that setting.
                Comm.Activate();
            }
            using (frmDirectory Protocol = new frmDirectory(cConst.DLL_PROTOCOL))
            {
                Protocol.Show();
                Protocol.cbModule.SelectedItem = "DLT645";
                Protocol.AddItem();
                Protocol.lvItems.Items[0].Selected = true;
                Protocol.Activate();
            }

            Assert.Equal((cGroup.Network.CommChan[0].ID, cGroup.Network.Protocol[0].ID), (cGroup.ActiveModule.CommChanID, cGroup.ActiveModule.ProtocolID));
            Assert.Equal("127.0.0.1:5999", Encoding.UTF8.GetString(cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL).Setting));
            Assert.Equal("DLT645", cSetting.GetLoadedDll(cConst.DLL_PROTOCOL, cSetting.MAIN_DLL).Module.Name);

            // настройки типа устройства сохраняются с сетью и возвращаются при следующем выборе
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
            // Deselecting the type unloads its channel module.
            Assert.Null(cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL));
            // Choosing the type again must reload the same channel and its saved setting from the
            // network.
            Assert.True(cMain.ChangeActiveDevice(System.Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308"), cGroup.ActiveModule.ModuleIdx));
            Assert.Equal(cGroup.Network.CommChan[0].ID, cGroup.ActiveModule.CommChanID);
            Assert.Equal("127.0.0.1:5999", Encoding.UTF8.GetString(cSetting.GetLoadedDll(cConst.DLL_COMM, cSetting.MAIN_DLL).Setting));
            // The type is deselected at the end so its modules are not left loaded.
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
        }
    }
}
