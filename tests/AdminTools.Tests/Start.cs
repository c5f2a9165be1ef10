using System.IO;
using System.Linq;
using System.Windows.Forms;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Запуск программы с чистыми папками настроек</summary>
    public static class Fresh
    {
        public static void Start()
        {
            cMain.GetPlatformID();
            // The settings, temp and task folders are deleted recursively, so Program.Start begins
            // as on a first run.
            foreach (string Folder in new[] { cMain.SETTING_FOLDER, cMain.TMP_FOLDER, cMain.TASK_FOLDER })
                if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Program.Start();
        }
    }

    public class StartTests
    {
        [Fact]
        public void MainWindowShowsBothTreesAndCloseSavesTheNetworkForTheNextStart()
        {
            Fresh.Start();
            cGroup.AddNewObject("Подстанция 1");
            Assert.True(cGroup.AddNewDevice(0, "ce308", "v1", "Счётчик"));
            // The password set next is expected back unchanged after the restart.
            cGroup.Network.Objects[0].Devices[0].UseSessionParam = true;
            cGroup.SetSessionUserPass(0, 0, "777777");
            cGroup.SetDeviceChecked(0, 0, true);

            frmMain Form = new frmMain();
            Form.Show();
            Application.DoEvents();
            // Showing the main form makes it cMain.ParentControl.
            Assert.Same(Form, cMain.ParentControl);
            Assert.Equal("Прибор", Form.tvDevice.Nodes[0].Text);
            Assert.Equal("Сеть", Form.tvNetwork.Nodes[0].Text);
            Assert.Contains(Form.tvNetwork.Nodes[0].Nodes.Cast<TreeNode>(), n => n.Text.Contains("Подстанция 1"));
            // Closing the form writes Network.dnw. Program.Start below reloads it because the
            // folders are not wiped this time.
            Form.Close();

            Assert.True(File.Exists(cMain.SETTING_FOLDER + "Network.dnw"));
            Program.Start();
            Assert.Equal("Подстанция 1", cGroup.Network.Objects.Single().Caption);
            cGroup.DEVICE Device = cGroup.Network.Objects[0].Devices.Single();
            Assert.Equal(("Счётчик", "ce308", "v1", "777777", true), (Device.Caption, Device.ModuleDesc, Device.VersionDesc, Device.UserPass, Device.Checked));
        }
    }
}
