using System.IO;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    public class FileRoundTripTests
    {
        [Fact]
        public void TaskIsListedAndLoadedBackFromItsFile()
        {
            Fresh.Start();
            cTask.LoadTaskListFromFiles("ce308");
            Assert.True(cTask.AddNewTask("ce308", "Опрос"));
            cTask.ActiveTask.Desc.Description = "Ежедневный опрос";
            cTask.ActiveTask.Desc.PeriodCount = 15;
            Assert.True(cTask.SaveTaskSettingToFile("ce308", cTask.ActiveTask.Desc.FileName));

            // Exactly one task after reloading means the save wrote one file for ce308.
            cTask.LoadTaskListFromFiles("ce308");
            Assert.Single(cTask.Tasks);
            Assert.True(cTask.LoadTaskSettingFromFile("ce308", 0, false, ""));
            Assert.Equal(("Опрос", "Ежедневный опрос", (ushort)15), (cTask.ActiveTask.Desc.Caption, cTask.ActiveTask.Desc.Description, cTask.ActiveTask.Desc.PeriodCount));

            // Task lists are per device module; ce208 has none.
            cTask.LoadTaskListFromFiles("ce208");
            Assert.Empty(cTask.Tasks);
        }

        [Fact]
        public void PageSettingsAreKeptPerDeviceVersion()
        {
            Fresh.Start();
            // A single made-up module with version "v1" keeps the test independent of the
            // installed modules.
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

            // Page settings are stored per version Desc. Under "v2" nothing is found and NumberStr
            // stays empty.
            cSetting.DeviceDllList[0].Device[0].Desc = "v2";
            cMain.LoadInfoPageFromFile();
            Assert.Equal("", cMain.InfoPage.NumberStr);
            cMain.ClearDeviceParameters();
        }
    }
}
