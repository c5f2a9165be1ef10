using System.IO;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void CaptionsComeFromTheLanguageFilesAndFollowTheChosenLanguage()
        {
            Fresh.Start();
            Assert.Equal(new uint[] { 0x419, 0x409 }, System.Array.ConvertAll(cLanguage.LanguageList, l => l.ID));
            Assert.Equal("Сеть", cConst.NETWORK_CAP);
            Assert.Equal("Модуль не найден", cSetting.GetError(cSetting.ERR_DLL_NOT_FOUND));

            Assert.True(cLanguage.SetLanguage(0x409));
            cConst.LoadMainModuleLanguage();
            Assert.Equal("Network", cConst.NETWORK_CAP);
            Assert.Equal("Module not found", cSetting.GetError(cSetting.ERR_DLL_NOT_FOUND));

            Assert.False(cLanguage.SetLanguage(0x407));
            Assert.True(cLanguage.SetLanguage(0x419));
            cConst.LoadMainModuleLanguage();
        }
    }

    public class FileRoundTripTests
    {
        [Fact]
        public void NetworkWithObjectsAndDevicesIsReadBackAfterSave()
        {
            Fresh.Start();
            Assert.True(cGroup.AddNewObject("Подстанция"));
            Assert.True(cGroup.AddNewDevice(0, "ce308", "v1", "Счётчик"));
            cGroup.Network.Objects[0].Devices[0].UseSessionParam = true;
            cGroup.SetSessionUserPass(0, 0, "777777");
            cGroup.SetDeviceChecked(0, 0, true);
            cGroup.Network.Objects[0].Devices[0].Identifier = "0123";
            uint Address = cGroup.Network.Objects[0].Devices[0].Address;
            Assert.True(cGroup.SaveNetwork(""));

            cGroup.ResetNetwork();
            Assert.True(cGroup.LoadNetwork(""));
            cGroup.DEVICE Device = cGroup.Network.Objects[0].Devices[0];
            Assert.Equal("Подстанция", cGroup.Network.Objects[0].Caption);
            Assert.Equal(("Счётчик", "ce308", "v1", "777777", "0123", Address, true),
                (Device.Caption, Device.ModuleDesc, Device.VersionDesc, Device.UserPass, Device.Identifier, Device.Address, Device.Checked));
        }

        [Fact]
        public void TaskIsListedAndLoadedBackFromItsFile()
        {
            Fresh.Start();
            cTask.LoadTaskListFromFiles("ce308");
            Assert.True(cTask.AddNewTask("ce308", "Опрос"));
            cTask.ActiveTask.Desc.Description = "Ежедневный опрос";
            cTask.ActiveTask.Desc.PeriodCount = 15;
            Assert.True(cTask.SaveTaskSettingToFile("ce308", cTask.ActiveTask.Desc.FileName));

            cTask.LoadTaskListFromFiles("ce308");
            Assert.Single(cTask.Tasks);
            Assert.True(cTask.LoadTaskSettingFromFile("ce308", 0, false, ""));
            Assert.Equal(("Опрос", "Ежедневный опрос", (ushort)15), (cTask.ActiveTask.Desc.Caption, cTask.ActiveTask.Desc.Description, cTask.ActiveTask.Desc.PeriodCount));

            cTask.LoadTaskListFromFiles("ce208");
            Assert.Empty(cTask.Tasks);
        }

        [Fact]
        public void PageSettingsAreKeptPerDeviceVersion()
        {
            Fresh.Start();
            cSetting.DeviceDllList = new[] { new cSetting.DEV_DLL_DESC { ModuleName = "ce308", Device = new[] { new cSetting.TREE_DEVICE_DESC { Desc = "v1" } } } };
            cGroup.ActiveModule.ModuleIdx = 0;
            cGroup.ActiveModule.VersionIdx = 0;
            cMain.Info.Save = true;
            cMain.InfoPage.NumberCheck = true;
            cMain.InfoPage.NumberStr = "1-3,5";
            cMain.SaveInfoPageToFile();

            cMain.ResetInfoPage();
            cMain.LoadInfoPageFromFile();
            Assert.True(cMain.InfoPage.NumberCheck);
            Assert.Equal("1-3,5", cMain.InfoPage.NumberStr);

            cSetting.DeviceDllList[0].Device[0].Desc = "v2";
            cMain.LoadInfoPageFromFile();
            Assert.Equal("", cMain.InfoPage.NumberStr);
            cMain.ClearDeviceParameters();
        }
    }
}
