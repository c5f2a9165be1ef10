using System.Linq;
using AdminTools;
using Xunit;

namespace AdminTools.Tests
{
    /// <summary>Модуль устройств ce308 через функции Device* хоста, как их вызывает программа</summary>
    public class DeviceModuleTests
    {
        /// <summary>Запросы (ItemType = 1) раздела SectionType версии модуля ce308</summary>
        static int[] Requests(byte SectionType)
        {
            // Single fails if ce308 is listed twice; Device[0] is its only version.
            cSetting.TREE_DEVICE_DESC Device = cSetting.DeviceDllList.Single(m => m.ModuleName == "ce308").Device[0];
            return Device.Section[SectionType].Item.Where(i => i.ItemType == 1).Select(i => i.ID).ToArray();
        }

        /// <summary>Запуск программы и выбор версии ce308, как при выборе в дереве устройств</summary>
        static void Select()
        {
            Fresh.Start();
            // Load*Struct reads items of the active version, so the version index is set after the
            // type is chosen.
            Assert.True(cMain.ChangeActiveDevice(System.Array.FindIndex(cSetting.DeviceDllList, m => m.ModuleName == "ce308"), cGroup.ActiveModule.ModuleIdx));
            cGroup.ActiveModule.VersionIdx = 0;
        }

        [Fact]
        public void ModuleIsListedWithItsVersionAndEverySection()
        {
            Fresh.Start();
            cSetting.DEV_DLL_DESC Module = cSetting.DeviceDllList.Single(m => m.ModuleName == "ce308");
            Assert.True(Module.Visible);
            Assert.Equal("СЕ308", Module.Device.Single().Caption);
            // This relies on the section constants being consecutive, ITEM_COMMAND lowest and
            // ITEM_JOURNAL highest. With a byte counter, an ITEM_JOURNAL of 255 would wrap and
            // never end the loop.
            for (byte Section = cConst.ITEM_COMMAND; Section <= cConst.ITEM_JOURNAL; Section++)
                Assert.NotEmpty(Requests(Section));
        }

        [Fact]
        public void EveryConfigItemDescribesGroupsParametersAndEditors()
        {
            Select();
            foreach (int ID in Requests(cConst.ITEM_CONFIG))
            {
                // 0 is the success code.
                Assert.Equal(0, cMain.LoadConfigStruct(0, ID));
                Assert.NotEmpty(cMain.Config.Group);
                // Every editor ID must index cMain.Editor; with 5 editors, 0 to 4.
                Assert.All(cMain.Config.Group, g => Assert.All(g.Parameter, p => Assert.All(p.Value, v => Assert.InRange(v.EditorID, 0, cMain.Editor.Length - 1))));
            }
        }

        [Fact]
        public void StateDataJournalAndCommandItemsDescribeTheirModels()
        {
            Select();
            foreach (int ID in Requests(cConst.ITEM_STATE))
            {
                Assert.Equal(0, cMain.LoadStateStruct(0, ID));
                Assert.NotEmpty(cMain.State.Group);
            }
            foreach (int ID in Requests(cConst.ITEM_DATA))
            {
                Assert.Equal(0, cMain.LoadDataStruct(0, ID));
                Assert.True(cMain.Data.MCCount > 0 || cMain.Data.APCount > 0);
            }
            foreach (int ID in Requests(cConst.ITEM_JOURNAL))
            {
                Assert.Equal(0, cMain.LoadJournalStruct(0, ID));
                Assert.NotEmpty(cMain.Journal.Source);
            }
            foreach (int ID in Requests(cConst.ITEM_COMMAND))
            {
                Assert.Equal(0, cMain.LoadCommandStruct(0, ID));
                Assert.NotEmpty(cMain.Command.Value);
            }
        }

        [Fact]
        public void UnknownItemAndMissingModuleAreErrors()
        {
            Select();
            // 99999 is an ID outside the module's items, so the load must fail with a non-zero
            // code.
            Assert.NotEqual(0, cMain.LoadConfigStruct(0, 99999));
            Assert.Equal(0, cSetting.CheckFunction(2, 0, "GetMCInfo"));
            // A function the module lacks is reported with an error code; the call still returns.
            Assert.Equal(cSetting.ERR_FUNCTION_NOT_FOUND, cSetting.CheckFunction(2, 0, "GetMCDevice"));
            // Deselecting the type unloads its module, so device calls then report
            // ERR_DLL_NOT_LOADED.
            cMain.ChangeActiveDevice(cConst.NOTHING, cGroup.ActiveModule.ModuleIdx);
            unsafe
            {
                // A local on the stack needs no fixed block for &Count.
                int Count;
                Assert.Equal(cSetting.ERR_DLL_NOT_LOADED, cSetting.DeviceGetItemsCount(0, cConst.ITEM_CONFIG, &Count));
            }
        }
    }
}
