/*
 * Hosts a WinForms control that lists concentrator devices of three module types and loads device
 * configuration into the shared cMain and cGroup structures. The constructor registers the control
 * and fills dUSPDS with one type record per matching module in cSetting.DeviceDllList, and
 * LoadNetwork builds the device tree. Switching devices goes through ClearDeviceParameters, which
 * resets cGroup.ActiveModule and every cMain structure; the protocol and channel DLLs are then
 * swapped by comparing the new layer ids with ones saved beforehand. LoadConfigStruct fills Config
 * and tmpConfig in parallel from the device descriptors, so the two keep the same shape. Most of
 * the state here is static and shared with the rest of the program.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using AdminTools;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using ChannelType = AdminTools.cSetting.ChannelType;
using DllType = AdminTools.cSetting.DllType;
using static AdminTools.cMain;
using Result = AdminTools.cMain.RESULT;
using DevicePosition = AdminTools.cGroup.DEVICE_POSITION;

namespace counterChanger
{
    public partial class UcCounterChanger : UserControl
    {
        private cMain.RESULT _changeResult;
        private BindingList<Counters> _listDataSource;

        public static int ModuleType;

        /// <summary>
        /// Set to an empty array by SetDeviceChecked every time it checks a device.
        /// </summary>
        public static DevicePosition[] SelectedDevice;

        /// <summary>
        /// Backing field of CommsDir. It is public as well, so writes through the field or the
        /// property reach the same value.
        /// </summary>
        public string commsDir = "";
        /// <summary>
        /// Each entry holds an object index, a device index and a channel id. RestoreComChannels
        /// writes that channel back into cGroup.Network for the device.
        /// </summary>
        private List<ChangedDevices> _changedDeviceses = new List<ChangedDevices>();
        public string settingsDir = "";

        /// <summary>
        /// Assigned by LoadNetwork, which builds the tree from it. The other methods here read and
        /// write cGroup.Network instead.
        /// </summary>
        public cGroup.NETWORK Network;

        private IContainer components;
        private MenuStrip menuStrip1;
        private Button btnWriteToUSPD;
        private TreeView trvDevices;
        private Button btnSettings;
        private Button btnReadFromUSPD;
        private GridLookUpEdit gridLookUpEdit1;
        private GridView gridLookUpEdit1View;
        private GridControl dgvCounters;
        private GridView gridView1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem cmsItmAddObject;
        private ToolStripMenuItem cmsItmAddDevice;
        private ToolStripMenuItem cmsItmAddUSPD41;
        private ToolStripMenuItem cmsItmAddUSPD45;
        private ToolStripMenuItem уСПДCE805M46ToolStripMenuItem;
        private ToolStripMenuItem уСПД16401МV40bToolStripMenuItem;
        private NumericUpDown numDepth;
        private Label label1;

        public UcCounterChanger()
        {
            InitializeComponent();
            ParentControl = this;
            // Runs on every construction. The registration guards against adding an index twice,
            // so creating the control again is harmless.
            uspdTypesInit();
        }

        /// <summary>
        /// Registers a type record in dUSPDS for each entry of cSetting.DeviceDllList whose
        /// ModuleName is one of three exact, case-sensitive names. The key is the position in
        /// DeviceDllList, so a record is found by module index. ce805 and uspd164_01m_un both get
        /// ConfigId 19 and CountersField 3; CE805M gets ConfigId 6 and CountersField 2. PageId is 6
        /// for all three.
        /// </summary>
        private static void uspdTypesInit()
        {
            for (int i = 0; i < cSetting.DeviceDllList.Length; i++)
            {
                if (cSetting.DeviceDllList[i].ModuleName == "ce805")
                {
                    // An index that is already present keeps its first record, so a second call
                    // adds nothing.
                    if (!dUSPDS.ContainsKey(i))
                    {
                        dUSPDS.Add(i,
                                   new UspdType
                                       {
                                           ConfigId = 19,
                                           PageId = 6,
                                           Name = UspdNames.USPD805,
                                           ModuleName = "ce805",
                                           Title = "CE805 v4.1",
                                           CountersField = 3
                                       });
                    }
                }
                if (cSetting.DeviceDllList[i].ModuleName == "CE805M")
                {
                    if (!dUSPDS.ContainsKey(i))
                    {
                        dUSPDS.Add(i,
                                   new UspdType
                                       {
                                           ConfigId = 6,
                                           PageId = 6,
                                           Name = UspdNames.USPD805M,
                                           ModuleName = "CE805M",
                                           Title = "CE805M v4.5",
                                           CountersField = 2
                                       });
                    }
                }
                if (cSetting.DeviceDllList[i].ModuleName == "uspd164_01m_un")
                {
                    if (!dUSPDS.ContainsKey(i))
                    {
                        dUSPDS.Add(i,
                                   new UspdType
                                       {
                                           ConfigId = 19,
                                           PageId = 6,
                                           Name = UspdNames.uspd164_01m_un,
                                           ModuleName = "uspd164_01m_un",
                                           Title = "УСПД 164-01М v4.0b",
                                           CountersField = 3
                                       });
                    }
                }
            }
        }

        /// <summary>
        /// Plain pass-through to commsDir with no checks. An empty string is the initial value.
        /// </summary>
        public string CommsDir
        {
            get { return commsDir; }
            set
            {
                commsDir = value;
            }
        }

        public string SettingsDir
        {
            get { return settingsDir; }
            set
            {
                settingsDir = value;
            }
        }

        /// <summary>
        /// Empties both Config and tmpConfig in the same way: ID -1, no values, no groups,
        /// ExecuteDT at DateTime.MinValue. It also clears the page groups and sets the active page
        /// group back to 0. LoadConfigStruct calls it first so that no data from an earlier
        /// configuration survives.
        /// </summary>
        public static void ConfigStructInit()
        {
            Config.ID = -1;
            cMain.tmpConfig.ID = -1;
            Config.ValueCount = 0;
            cMain.tmpConfig.ValueCount = 0;
            Config.Group = new cMain.CONFIG_GROUP[0];
            cMain.tmpConfig.Group = new cMain.CONFIG_GROUP[0];
            Config.ExecuteDT = DateTime.MinValue;
            cMain.tmpConfig.ExecuteDT = DateTime.MinValue;
            ConfigPage.ActiveGroup = 0;
            ConfigPage.Group = new cMain.CONFIG_PAGE_GROUP[0];
        }

        /// <summary>
        /// Progress callback. It returns 1 while a command is set in cMain.RequestType and 0 once
        /// RequestType is NoCMD. Application.DoEvents keeps the UI responsive during the exchange.
        /// </summary>
        public static byte ProcessCallBack(uint executeCount)
        {
            if ((cMain.RequestType != cMain.CommandType.NoCMD))
            {
                Application.DoEvents();
                // Clear commands report no progress, so the dialog gets 0.
                if ((cMain.RequestType == cMain.CommandType.ClearEnergy) ||
                    (cMain.RequestType == cMain.CommandType.ClearSource) ||
                    (cMain.RequestType == cMain.CommandType.ClearResource))
                {
                    AddToProgressDlg(0, false);
                }
                else if ((cMain.RequestType == cMain.CommandType.GetEnergy) ||
                         (cMain.RequestType == cMain.CommandType.GetLimit) ||
                         (cMain.RequestType == cMain.CommandType.ClrCL))
                {
                    // Energy, limit and ClrCL requests report a percentage of the whole time span.
                    // The double cast on the first operand makes the whole product floating point.
                    // For example, 1800 * 3 * 100 / 86400 gives 6.25 rather than an integer that
                    // has been cut down.
                    AddToProgressDlg((double) DataIntervalSecondCount*executeCount*100/DataAllSecondCount, false);
                }
                else
                {
                    // Every other command passes the raw execute count to the dialog.
                    AddToProgressDlg(executeCount, false);
                }
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Builds Config and tmpConfig for configId from the device descriptors: groups, then
        /// parameters per group, then GroupDesc.ValueCount values per parameter. It returns 0, or
        /// the first non-zero code, and stops descending once a call fails. Config.ID keeps
        /// configId even on failure. The wait cursor is set here and restored before the return.
        /// </summary>
        public static int LoadConfigStruct(int deviceId, int configId)
        {
            int result = 0;
            cSetting.CONFIG_DESC ConfigDesc = new cSetting.CONFIG_DESC();
            cSetting.GROUP_DESC GroupDesc = new cSetting.GROUP_DESC();
            cSetting.PARAMETER_DESC ParameterDesc = new cSetting.PARAMETER_DESC();

            ConfigStructInit();
            Config.ID = configId;
            cMain.tmpConfig.ID = configId;
            Config.ValueCount = 0;
            cMain.tmpConfig.ValueCount = 0;
            Cursor.Current = Cursors.WaitCursor;

            // If the editors fail to load, no descriptor is read and the structures stay empty.
            result = LoadConfigEditor(deviceId, Config.ID);

            if (result == 0)
            {
                result = cSetting.DeviceGetConfigDesc(deviceId, Config.ID, out ConfigDesc);
                if (result == 0)
                {
                    // Page groups, Config groups and tmpConfig groups all get GroupCount entries,
                    // so they can be indexed in parallel.
                    ConfigPage.Group = new cMain.CONFIG_PAGE_GROUP[(int) ConfigDesc.GroupCount];
                    Config.Group = new cMain.CONFIG_GROUP[(int) ConfigDesc.GroupCount];
                    cMain.tmpConfig.Group = new cMain.CONFIG_GROUP[(int) ConfigDesc.GroupCount];
                    for (int i = 0; ((i < Config.Group.Length) && (result == 0)); i++)
                    {
                        // Default values are written before each descriptor call. A group whose
                        // call fails still has a caption of -1 and empty arrays rather than null
                        // ones.
                        Config.Group[i].CaptionID = -1;
                        cMain.tmpConfig.Group[i].CaptionID = -1;
                        Config.Group[i].Parameter = new cMain.CONFIG_PARAMETER[0];
                        cMain.tmpConfig.Group[i].Parameter = new cMain.CONFIG_PARAMETER[0];
                        Config.Group[i].ValueCaptionID = new int[0];
                        cMain.tmpConfig.Group[i].ValueCaptionID = new int[0];
                        result = cSetting.DeviceGetGroupDesc(deviceId, Config.ID, i, out GroupDesc);
                        if (result == 0)
                        {
                            Config.Group[i].CaptionID = GroupDesc.CaptionID;
                            cMain.tmpConfig.Group[i].CaptionID = GroupDesc.CaptionID;
                            Config.Group[i].Parameter = new cMain.CONFIG_PARAMETER[(int) GroupDesc.ParameterCount];
                            cMain.tmpConfig.Group[i].Parameter = new cMain.CONFIG_PARAMETER[(int) GroupDesc.ParameterCount];
                            Config.Group[i].ValueCaptionID = new int[(int) GroupDesc.ValueCount];
                            cMain.tmpConfig.Group[i].ValueCaptionID = new int[(int) GroupDesc.ValueCount];
                            for (int j = 0; ((j < Config.Group[i].Parameter.Length) && (result == 0)); j++)
                            {
                                Config.Group[i].Parameter[j].CaptionID = -1;
                                cMain.tmpConfig.Group[i].Parameter[j].CaptionID = -1;
                                Config.Group[i].Parameter[j].ParamType = 0;
                                cMain.tmpConfig.Group[i].Parameter[j].ParamType = 0;
                                Config.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[0];
                                cMain.tmpConfig.Group[i].Parameter[j].Value = new cMain.CONFIG_VALUE[0];
                                result = cSetting.DeviceGetParameterDesc(deviceId, Config.ID, i, j, out ParameterDesc);
                                if (result == 0)
                                {
                                    Config.Group[i].Parameter[j].CaptionID = ParameterDesc.CaptionID;
                                    cMain.tmpConfig.Group[i].Parameter[j].CaptionID = ParameterDesc.CaptionID;
                                    Config.Group[i].Parameter[j].ParamType = ParameterDesc.ParamType;
                                    cMain.tmpConfig.Group[i].Parameter[j].ParamType = ParameterDesc.ParamType;
                                    // Every parameter in a group gets the same number of value
                                    // slots. With 3 parameters and ValueCount 2, the group holds 6
                                    // values.
                                    Config.Group[i].Parameter[j].Value =
                                        new cMain.CONFIG_VALUE[(int) GroupDesc.ValueCount];
                                    cMain.tmpConfig.Group[i].Parameter[j].Value =
                                        new cMain.CONFIG_VALUE[(int) GroupDesc.ValueCount];
                                    for (int k = 0; ((k < Config.Group[i].Parameter[j].Value.Length) && (result == 0)); k++)
                                    {
                                        Config.Group[i].Parameter[j].Value[k].EditorID = -1;
                                        cMain.tmpConfig.Group[i].Parameter[j].Value[k].EditorID = -1;
                                        int EditorId;
                                        result = cSetting.DeviceGetValueEditor(deviceId, Config.ID, i, j, k, out EditorId);
                                        if (result == 0)
                                        {
                                            // ValueCount is counted as soon as the editor lookup
                                            // succeeds, before the range check. An out-of-range
                                            // editor is counted and then stops the load.
                                            Config.ValueCount++;
                                            cMain.tmpConfig.ValueCount++;
                                            // The editor id must index cMain.Editor. Otherwise the
                                            // load ends with -2000000000 and EditorID stays -1.
                                            if ((EditorId >= 0) && (EditorId < cMain.Editor.Length))
                                            {
                                                Config.Group[i].Parameter[j].Value[k].EditorID = EditorId;
                                                cMain.tmpConfig.Group[i].Parameter[j].Value[k].EditorID = EditorId;
                                            }
                                            else
                                                result = -2000000000;
                                        }
                                    }
                                }
                            }
                            if (result == 0)
                            {
                                for (int j = 0; j < Config.Group[i].Parameter.Length; j++)
                                {
                                    // After one sub-group lookup fails, the following parameters
                                    // skip the call and keep -1. Each parameter still gets a
                                    // SubGroup value written.
                                    int SubGroupIndex = -1;
                                    if (result == 0)
                                        result = cSetting.DeviceGetParameterSubGroupIndex(deviceId, Config.ID, i, j,
                                                                                          out SubGroupIndex);
                                    Config.Group[i].Parameter[j].SubGroup = SubGroupIndex;
                                    cMain.tmpConfig.Group[i].Parameter[j].SubGroup = SubGroupIndex;
                                }
                                // Failures in sub-group lookup are dropped on purpose, so they
                                // never fail the whole load.
                                result = 0;
                            }
                            if (result == 0)
                            {
                                int ValueCaptionId;
                                // There is one value caption per value column of the group, read
                                // by value index j.
                                for (int j = 0; ((j < Config.Group[i].ValueCaptionID.Length) && (result == 0)); j++)
                                {
                                    result = cSetting.DeviceGetValueDesc(deviceId, Config.ID, i, j, out ValueCaptionId);
                                    if (result == 0)
                                    {
                                        Config.Group[i].ValueCaptionID[j] = ValueCaptionId;
                                        cMain.tmpConfig.Group[i].ValueCaptionID[j] = ValueCaptionId;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            Cursor.Current = Cursors.Default;

            return result;
        }

        /// <summary>
        /// Prefixes the message with the object and device name from DeviceDesc. When
        /// ContinueQuestion is set, the caller gets the user's Yes or No. It returns Yes after an
        /// OK-only box, and also when ShowErrors is off and nothing is shown, so callers read Yes
        /// as continue.
        /// </summary>
        public static DialogResult ShowExchangeErrorDlg(string ErrDesc, bool ContinueQuestion)
        {
            string msg = "";

            msg = DeviceDesc.ObjectName + '\\' + DeviceDesc.DeviceName + " - " + ErrDesc;
            if (ShowErrors)
            {
                if (ContinueQuestion)
                {
                    msg = msg + ". " + cConst.CONTINUE_CAPTION;
                    return MessageBox.Show(msg, cConst.ERROR_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Hand,
                                           MessageBoxDefaultButton.Button1);
                }
                else
                {
                    MessageBox.Show(msg, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1);
                    return DialogResult.Yes;
                }
            }
            return DialogResult.Yes;
        }

        /// <summary>
        /// structType 0 clears Config and 1 clears tmpConfig; any other value does nothing. It
        /// keeps the group, parameter and value layout, and only resets each parameter State to 0,
        /// each value string to empty and ExecuteDT.
        /// </summary>
        public static void ResetConfigStruct(byte structType)
        {
            int i, j, k;

            if (structType == 0)
            {
                for (i = 0; i < Config.Group.Length; i++)
                    for (j = 0; j < Config.Group[i].Parameter.Length; j++)
                    {
                        Config.Group[i].Parameter[j].State = 0;
                        for (k = 0; k < Config.Group[i].Parameter[j].Value.Length; k++)
                            Config.Group[i].Parameter[j].Value[k].Value = "";
                    }
                Config.ExecuteDT = DateTime.MinValue;
            }
            if (structType == 1)
            {
                for (i = 0; i < cMain.tmpConfig.Group.Length; i++)
                    for (j = 0; j < cMain.tmpConfig.Group[i].Parameter.Length; j++)
                    {
                        cMain.tmpConfig.Group[i].Parameter[j].State = 0;
                        for (k = 0; k < cMain.tmpConfig.Group[i].Parameter[j].Value.Length; k++)
                            cMain.tmpConfig.Group[i].Parameter[j].Value[k].Value = "";
                    }
                cMain.tmpConfig.ExecuteDT = DateTime.MinValue;
            }
        }

        /// <summary>
        /// Runs the same Click handler as a user pressing btnReadFromUSPD.
        /// </summary>
        public void ReadDataFromUSDP()
        {
            btnReadFromUSPD.PerformClick();
        }

        /// <summary>
        /// Writes each saved channel id into cGroup.Network, not into the Network field, by the
        /// object and device index stored in the entry.
        /// </summary>
        public void RestoreComChannels()
        {
            foreach (ChangedDevices cd in _changedDeviceses)
            {
                cGroup.Network.Objects[cd.ObjectIndex].Devices[cd.DeviceIndex].CommChanID = cd.Channel;
            }
        }

        /// <summary>
        /// Adds one node per object and appends to any nodes already in trvDevices. Object nodes
        /// are added even when none of their devices qualify.
        /// </summary>
        public void LoadNetwork(cGroup.NETWORK nt)
        {
            Network = nt;

            for (int i = 0; i < Network.Objects.Length; i++)
            {
                TreeNode pNode = new TreeNode(Network.Objects[i].Caption);
                for (int j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    TreeNode cNode = new TreeNode(Network.Objects[i].Devices[j].Caption);
                    // A device node's Tag is "objectIndex,deviceIndex", for example "2,0". An
                    // object node's Tag is only its index.
                    cNode.Tag = string.Format("{0},{1}", i.ToString(), j.ToString());
                    // Only these module and version pairs are shown: ce805 7_4.1, CE805M 8_4.5 or
                    // 8_4.6, and uspd164_01m_un 5_4.0. Matching is on exact strings.
                    if (((Network.Objects[i].Devices[j].ModuleDesc == "ce805") && (Network.Objects[i].Devices[j].VersionDesc == "7_4.1")) ||
                        ((Network.Objects[i].Devices[j].ModuleDesc == "CE805M") &&
                         ((Network.Objects[i].Devices[j].VersionDesc == "8_4.5") || (Network.Objects[i].Devices[j].VersionDesc == "8_4.6"))) ||
                        ((Network.Objects[i].Devices[j].ModuleDesc == "uspd164_01m_un") && (Network.Objects[i].Devices[j].VersionDesc == "5_4.0")))
                        pNode.Nodes.Add(cNode);
                }
                pNode.Tag = i.ToString();
                trvDevices.Nodes.Add(pNode);
            }
            trvDevices.ExpandAll();
        }

        /// <summary>
        /// Unchecks every device in cGroup.Network, then sets Checked on the one device given. At
        /// most one device stays checked. It returns false, leaving all devices unchecked, when
        /// either index is out of range.
        /// </summary>
        public static bool SetDeviceChecked(int objectIndex, int deviceIndex, bool Checked)
        {
            for (int i = 0; i < cGroup.Network.Objects.Length; i++)
                for (int j = 0; j < cGroup.Network.Objects[i].Devices.Length; j++)
                    cGroup.Network.Objects[i].Devices[j].Checked = false;

            if ((objectIndex >= 0) && (objectIndex < cGroup.Network.Objects.Length))
            {
                if ((deviceIndex >= 0) && (deviceIndex < cGroup.Network.Objects[objectIndex].Devices.Length))
                {
                    cGroup.Network.Objects[objectIndex].Devices[deviceIndex].Checked = Checked;
                    // The selection array is emptied only on the success path.
                    SelectedDevice = new DevicePosition[0];
                    return true;
                }
                return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Copies the addressing, channel, protocol, credential and storage fields of one network
        /// device into cGroup.ActiveModule and looks up its module index. Both indexes must be in
        /// range, or the array access throws.
        /// </summary>
        public void SetDeviceActive(int objIndex, int devIndex)
        {
            cGroup.ActiveModule.ObjectIndex = objIndex;
            cGroup.ActiveModule.DeviceIndex = devIndex;
            cGroup.ActiveModule.DeviceIdentifier = cGroup.Network.Objects[objIndex].Devices[devIndex].Identifier;
            cGroup.ActiveModule.DeviceAddress = cGroup.Network.Objects[objIndex].Devices[devIndex].Address;
            cGroup.ActiveModule.CommChanID = cGroup.Network.Objects[objIndex].Devices[devIndex].CommChanID;
            cGroup.ActiveModule.ModuleName = cGroup.Network.Objects[objIndex].Devices[devIndex].ModuleDesc;
            cGroup.ActiveModule.ModuleIdx = cGroup.GetDeviceModuleIdx(objIndex, devIndex);
            cGroup.ActiveModule.ProtocolID = cGroup.Network.Objects[objIndex].Devices[devIndex].ProtocolID;
            cGroup.ActiveModule.SessionTimeOut = cGroup.Network.Objects[objIndex].Devices[devIndex].SessionTimeOut;
            cGroup.ActiveModule.UserName = cGroup.Network.Objects[objIndex].Devices[devIndex].UserName;
            cGroup.ActiveModule.UserPass = cGroup.Network.Objects[objIndex].Devices[devIndex].UserPass;
            cGroup.ActiveModule.StorageID = cGroup.Network.Objects[objIndex].Devices[devIndex].StorageID;
        }

        /// <summary>
        /// Defaults used before a DeviceSetting entry is copied in: ids and indexes -1, addresses
        /// 0, except ComputerAddress 253, SessionTimeOut 100, empty strings, and every Show flag
        /// true.
        /// </summary>
        private static void ResetDeviceModuleSetting()
        {
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.StorageID = -1;
            cGroup.ActiveModule.ObjectIndex = -1;
            cGroup.ActiveModule.DeviceIndex = -1;
            cGroup.ActiveModule.ObjectAddress = 0;
            cGroup.ActiveModule.ObjectIdentifier = "";
            cGroup.ActiveModule.ComputerAddress = 253;
            cGroup.ActiveModule.DeviceAddress = 0;
            cGroup.ActiveModule.DeviceIdentifier = "";
            cGroup.ActiveModule.UserName = "";
            cGroup.ActiveModule.UserPass = "";
            cGroup.ActiveModule.SessionTimeOut = 100;
            cGroup.ActiveModule.ShowObjAddress = true;
            cGroup.ActiveModule.ShowObjIdentifier = true;
            cGroup.ActiveModule.ShowCompAddress = true;
            cGroup.ActiveModule.ShowDevAddress = true;
            cGroup.ActiveModule.ShowDevIdentifier = true;
            cGroup.ActiveModule.ShowUserName = true;
            cGroup.ActiveModule.ShowUserPass = true;
            cGroup.ActiveModule.ShowSessionTimeOut = true;
        }

        /// <summary>
        /// Re-initializes every cMain data structure, including the configuration through
        /// ConfigStructInit.
        /// </summary>
        public static void AllStructInit()
        {
            cMain.SessionStructInit();
            cMain.DateTimeStructInit();
            cMain.InfoStructInit();
            cMain.CommandStructInit();
            ConfigStructInit();
            cMain.StateStructInit();
            cMain.DataStructInit();
            cMain.JournalStructInit();
        }

        /// <summary>
        /// Besides the ids, the module name, module index and version index are cleared and
        /// SettingSet is set to false. AllStructInit then drops all data read from the previous
        /// device.
        /// </summary>
        public static void ClearDeviceParameters()
        {
            cGroup.ActiveModule.ModuleName = "";
            cGroup.ActiveModule.ModuleIdx = -1;
            cGroup.ActiveModule.VersionIdx = -1;
            cGroup.ActiveModule.ProtocolID = -1;
            cGroup.ActiveModule.CommChanID = -1;
            cGroup.ActiveModule.StorageID = -1;
            cGroup.ActiveModule.ObjectIndex = -1;
            cGroup.ActiveModule.DeviceIndex = -1;
            cGroup.ActiveModule.SettingSet = false;
            AllStructInit();
        }

        public void ChangeActiveDevice2(int newModuleIdx, int currentModuleIdx)
        {
            int Pid, CommId;

            cMain.RESULT Result;
            string mn = cSetting.DeviceDllList[newModuleIdx].ModuleName;
            // The current protocol and channel ids must be saved before ClearDeviceParameters sets
            // them to -1. The change calls below compare against them and free the loaded DLLs.
            Pid = cGroup.ActiveModule.ProtocolID;
            CommId = cGroup.ActiveModule.CommChanID;
            ClearDeviceParameters();
            cGroup.GetDeviceModuleSetting(mn);
            // These calls go to cMain.ChangeActiveProtocol and cMain.ChangeActiveCommChan, not to
            // the methods of this class. A failed change leaves that layer id at -1.
            Result = cMain.ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, Pid);
            if (Result.Code != 0)
                cGroup.ActiveModule.ProtocolID = -1;
            Result = cMain.ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, CommId);
            if (Result.Code != 0)
                cGroup.ActiveModule.CommChanID = -1;
        }

        /// <summary>
        /// Returns Code 0, or -10000 with a caption. A negative new id unloads any current protocol
        /// DLL and reports that none is set. An unchanged id does nothing. A different id that
        /// resolves to the same description only reapplies settings. Otherwise the old DLL is freed
        /// and the new one is loaded and configured.
        /// </summary>
        public static Result ChangeActiveProtocol(int newProtocolId, int currentProtocolId)
        {
            string strProtocol, curProtocol;
            Result Result = new Result {Code = 0, Description = ""};

            if (newProtocolId >= 0)
            {
                // The same id needs no work, not even reloading settings.
                if (newProtocolId != currentProtocolId)
                {
                    strProtocol = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, newProtocolId);
                    curProtocol = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, currentProtocolId);
                    // Ids are compared by their description in cGroup.Network.Protocol. Two ids
                    // with the same description keep the loaded DLL.
                    if (strProtocol != curProtocol)
                    {
                        cGroup.ActiveModule.SettingSet = false;

                        // A current id of -1 means no protocol DLL is loaded, so there is nothing
                        // to free.
                        if (currentProtocolId >= 0)
                            cSetting.FreeDll((byte) DllType.PROTOCOL_LAYER, 0);

                        if (cSetting.LoadActiveDll((byte) DllType.PROTOCOL_LAYER,
                                                   cMain.GetDllPathByName((byte) DllType.PROTOCOL_LAYER, strProtocol),
                                                   false))
                        {
                            if (cMain.LoadDllSettingFromNetwork((byte) DllType.PROTOCOL_LAYER, 0, newProtocolId))
                                cSetting.SetDllSetting((byte) DllType.PROTOCOL_LAYER, 0);
                        }
                        else
                        {
                            // A failed load is followed by FreeDll, so no half-loaded layer is
                            // left active.
                            Result.Code = -10000;
                            Result.Description = cConst.PROTOCOL_DLL_LOAD_ERR_CAP;
                            cSetting.FreeDll((byte) DllType.PROTOCOL_LAYER, 0);
                        }
                    }
                    else
                    {
                        if (cMain.LoadDllSettingFromNetwork((byte) DllType.PROTOCOL_LAYER, 0, newProtocolId))
                            cSetting.SetDllSetting((byte) DllType.PROTOCOL_LAYER, 0);
                    }
                }
            }
            else
            {
                cGroup.ActiveModule.SettingSet = false;

                if (currentProtocolId >= 0)
                    cSetting.FreeDll((byte) DllType.PROTOCOL_LAYER, 0);
                Result.Code = -10000;
                Result.Description = cConst.PROTOCOL_DLL_NOT_SET;
            }
            return Result;
        }

        /// <summary>
        /// Mirrors ChangeActiveProtocol for the communication layer. The difference is that an open
        /// connection is closed before its DLL is freed, both when switching to another channel and
        /// when the new id is negative.
        /// </summary>
        public static Result ChangeActiveCommChan(int newCommChanId, int currentCommChanId)
        {
            string strComChan, curComChan;
            Result result = new Result {Code = 0, Description = ""};
            byte state;
            if (newCommChanId >= 0)
            {
                if (newCommChanId != currentCommChanId)
                {
                    strComChan = cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, newCommChanId);
                    curComChan = cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, currentCommChanId);
                    if (strComChan != curComChan)
                    {
                        cGroup.ActiveModule.SettingSet = false;
                        if (currentCommChanId >= 0)
                        {
                            // CheckConnection returning 1 is the only case that is closed. The DLL
                            // is freed after that either way.
                            state = cSetting.CheckConnection((byte) DllType.COMMUNICATION_LAYER);
                            if (state == 1)
                                cSetting.SetConnection((byte) ChannelType.CLOSE, (byte) DllType.COMMUNICATION_LAYER,
                                                       false, false, IntPtr.Zero);
                            cSetting.FreeDll((byte) DllType.COMMUNICATION_LAYER, 0);
                        }
                        if (cSetting.LoadActiveDll((byte) DllType.COMMUNICATION_LAYER,
                                                   cMain.GetDllPathByName((byte) DllType.COMMUNICATION_LAYER,
                                                                          cGroup.GetTypeDesctiptionByID(
                                                                              cGroup.Network.CommChan, newCommChanId)),
                                                   false))
                        {
                            if (cMain.LoadDllSettingFromNetwork((byte) DllType.COMMUNICATION_LAYER, 0, newCommChanId))
                                cSetting.SetDllSetting((byte) DllType.COMMUNICATION_LAYER, 0);
                        }
                        else
                        {
                            result.Code = -10000;
                            result.Description = cConst.COMM_DLL_LOAD_ERR_CAP;
                            cSetting.FreeDll((byte) DllType.COMMUNICATION_LAYER, 0);
                        }
                    }
                    else
                    {
                        if (cMain.LoadDllSettingFromNetwork((byte) DllType.COMMUNICATION_LAYER, 0, newCommChanId))
                            cSetting.SetDllSetting((byte) DllType.COMMUNICATION_LAYER, 0);
                    }
                }
            }
            else
            {
                cGroup.ActiveModule.SettingSet = false;
                if (currentCommChanId >= 0)
                {
                    state = cSetting.CheckConnection((byte) DllType.COMMUNICATION_LAYER);
                    if (state == 1)
                        cSetting.SetConnection((byte) ChannelType.CLOSE, (byte) DllType.COMMUNICATION_LAYER, false,
                                               false, IntPtr.Zero);
                    cSetting.FreeDll((byte) DllType.COMMUNICATION_LAYER, 0);
                }
                result.Code = -10000;
                result.Description = cConst.COMM_DLL_NOT_SET;
            }
            return result;
        }

        /// <summary>
        /// Resets the active module to defaults, then copies the first DeviceSetting entry whose
        /// ModuleDesc matches exactly. It returns false when nothing matches, and the defaults stay
        /// in place.
        /// </summary>
        public static bool SetDeviceModuleSetting(string moduleDesc)
        {
            ResetDeviceModuleSetting();
            for (int i = 0; i < cGroup.Network.DeviceSetting.Length; i++)
            {
                if (moduleDesc == cGroup.Network.DeviceSetting[i].ModuleDesc)
                {
                    cGroup.ActiveModule.ProtocolID = cGroup.Network.DeviceSetting[i].ProtocolID;
                    cGroup.ActiveModule.CommChanID = cGroup.Network.DeviceSetting[i].CommChanID;
                    cGroup.ActiveModule.StorageID = cGroup.Network.DeviceSetting[i].StorageID;
                    cGroup.ActiveModule.ObjectIndex = cGroup.Network.DeviceSetting[i].ObjectIndex;
                    cGroup.ActiveModule.DeviceIndex = cGroup.Network.DeviceSetting[i].DeviceIndex;
                    cGroup.ActiveModule.ObjectAddress = cGroup.Network.DeviceSetting[i].ObjectAddress;
                    cGroup.ActiveModule.ObjectIdentifier = cGroup.Network.DeviceSetting[i].ObjectIdentifier;
                    cGroup.ActiveModule.ComputerAddress = cGroup.Network.DeviceSetting[i].ComputerAddress;
                    cGroup.ActiveModule.DeviceAddress = cGroup.Network.DeviceSetting[i].DeviceAddress;
                    cGroup.ActiveModule.DeviceIdentifier = cGroup.Network.DeviceSetting[i].DeviceIdentifier;
                    cGroup.ActiveModule.UserName = cGroup.Network.DeviceSetting[i].UserName;
                    cGroup.ActiveModule.UserPass = cGroup.Network.DeviceSetting[i].UserPass;
                    cGroup.ActiveModule.SessionTimeOut = cGroup.Network.DeviceSetting[i].SessionTimeOut;
                    cGroup.ActiveModule.ShowObjAddress = cGroup.Network.DeviceSetting[i].ShowObjAddress;
                    cGroup.ActiveModule.ShowObjIdentifier = cGroup.Network.DeviceSetting[i].ShowObjIdentifier;
                    cGroup.ActiveModule.ShowCompAddress = cGroup.Network.DeviceSetting[i].ShowCompAddress;
                    cGroup.ActiveModule.ShowDevAddress = cGroup.Network.DeviceSetting[i].ShowDevAddress;
                    cGroup.ActiveModule.ShowDevIdentifier = cGroup.Network.DeviceSetting[i].ShowDevIdentifier;
                    cGroup.ActiveModule.ShowUserName = cGroup.Network.DeviceSetting[i].ShowUserName;
                    cGroup.ActiveModule.ShowUserPass = cGroup.Network.DeviceSetting[i].ShowUserPass;
                    cGroup.ActiveModule.ShowSessionTimeOut = cGroup.Network.DeviceSetting[i].ShowSessionTimeOut;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Looks up the permission table for the current user type: 0 user, 1 operator, 2 admin, 3
        /// super admin. Any other type gets false.
        /// </summary>
        private static bool CheckActionAccess(int interfaceId, int pageId, int actionId)
        {
            bool Access = false;

            // interfaceId must be 0..8 and actionId 0..7 to index the tables. Anything outside
            // that range is denied, the special case below included.
            if ((interfaceId >= 0) && (interfaceId < 9) && (actionId >= 0) && (actionId < 8))
            {
                switch (cMain.User.Type)
                {
                    case 0:
                        Access = cConst.ActionUserAccess[interfaceId, actionId];
                        break;
                    case 1:
                        Access = cConst.ActionOperatorAccess[interfaceId, actionId];
                        break;
                    case 2:
                        Access = cConst.ActionAdminAccess[interfaceId, actionId];
                        break;
                    case 3:
                        Access = cConst.ActionSAdminAccess[interfaceId, actionId];
                        break;
                }

                // For interface 5, page 10001 and action 4, access is granted whatever the user
                // type or table entry.
                if ((interfaceId == 5) && (pageId == 10001) && (actionId == 4))
                    Access = true;
            }

            return Access;
        }
    }
}
