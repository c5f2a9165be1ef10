/*
 * Holds a network of objects and their devices in memory, along with three directories of
 * protocol, communication-channel and storage settings and one saved setting per device module.
 * All of this lives in the static cGroup.Network. LoadNetwork fills that state from a
 * line-oriented text file, and SaveNetwork writes it back in the same field order. After loading
 * the default file, CheckNetworkUpdate merges pending entries from SP.dnw. The editing methods
 * grow, shrink or swap arrays by copying them field by field. SelectedDevice holds the positions
 * of checked devices for GetSelectedDevice to read. Negative marker IDs in CommChanID and
 * StorageID tag temporary template and report objects so they can be found and removed.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;

namespace AdminTools
{
    public partial class cGroup
    {
        /// <summary>
        /// One network object, a group of devices that share an object address and identifier.
        /// CommChanID and StorageID hold a MODULE_SETTING.ID from Network.CommChan and
        /// Network.Storage. They hold -1 when nothing is assigned, and one of the negative marker
        /// constants on temporary objects.
        /// </summary>
        public struct OBJECT
        {
            public string Caption;
            /// <summary>
            /// AddNewObject picks the smallest value no other object uses, so objects it creates
            /// start with distinct addresses. Later code may overwrite it, as the temp-object
            /// methods do.
            /// </summary>
            public uint Address;
            public string Identifier;
            /// <summary>
            /// AddNewObject sets this to 253 by default. FindAddressInDeviceList treats this value
            /// as taken when it chooses an address for a new device of this object.
            /// </summary>
            public uint ComputerAddress;
            public int CommChanID;
            public int StorageID;
            /// <summary>
            /// Every add or delete replaces this array with a new one. An index into it is
            /// therefore meaningful only for the array that exists at the time it is used.
            /// </summary>
            public DEVICE[] Devices;
        }
        /// <summary>
        /// One device under an object. CheckNetworkDeviceSupport, FillNetworkTree and the selection
        /// counters match ModuleDesc and VersionDesc against cSetting.DeviceDllList. ProtocolID,
        /// CommChanID and StorageID refer to IDs in the Network directories, with -1 meaning none.
        /// </summary>
        public struct DEVICE
        {
            /// <summary>
            /// AddNewDevice builds this key with cMain.CreateHashString from the object index, the
            /// device index and the current tick count. AddNewDeviceEx copies it from the caller.
            /// Swaps and array copies carry it along unchanged.
            /// </summary>
            public string UniqueKey;
            public string ModuleDesc;
            public string VersionDesc;
            public string Caption;
            //0 - неопрашивался
            //1 - неудачная попытка связи
            //2 - успешная связь
            //3 - прерван сеанс связи
            public byte ExchangeState;
            /// <summary>
            /// This is the selection flag. GetSelectedDeviceCount and GetObjectSelectedDeviceCount
            /// build SelectedDevice from it, and FillNetworkTree shows it as the node's check box.
            /// </summary>
            public bool Checked;
            /// <summary>
            /// AddNewDevice picks the first value that no sibling device uses and that differs from
            /// the object's ComputerAddress, when the object already has devices. AddNewDeviceEx
            /// uses Address together with Identifier to detect a device that already exists.
            /// </summary>
            public uint Address;
            public string Identifier;
            public string SerialNumber;
            //0 - сеанс закрыт
            //1 - сеанс открыт
            public byte SessionState;
            public string ErrorDescription;
            /// <summary>
            /// When this is false, SaveNetwork writes an empty user name, an empty password and a
            /// timeout of 100 instead of the stored values. The three session fields survive a save
            /// only while this flag is true.
            /// </summary>
            public bool UseSessionParam;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            /// <summary>
            /// These three fields hold IDs of entries in Network.Protocol, Network.CommChan and
            /// Network.Storage. DeleteDirectoryItem resets a field to -1 when the entry it names is
            /// removed.
            /// </summary>
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
        }
        /// <summary>
        /// One directory entry in Network.Protocol, Network.CommChan or Network.Storage. ID is the
        /// key that devices, objects and DEVICE_SETTING use to refer to it. AddNewDirectoryItem
        /// assigns the smallest non-negative ID not used in the same list, so the IDs it hands out
        /// never equal -1 or the marker constants.
        /// </summary>
        public struct MODULE_SETTING
        {
            public int ID;
            public string TypeDescription;
            public string Caption;
            public string Description;
            public byte[] Setting;
        }
        /// <summary>
        /// The whole network as held in the static Network field. It contains objects with their
        /// devices, per-module saved settings in DeviceSetting, and the three directories.
        /// ResetNetwork fills every array with an empty one, and the loops throughout this class
        /// expect the arrays to be non-null.
        /// </summary>
        public struct NETWORK
        {
            public string Caption;
            public OBJECT[] Objects;
            public cGroup.DEVICE_SETTING[] DeviceSetting;
            public cGroup.MODULE_SETTING[] Protocol;
            public cGroup.MODULE_SETTING[] CommChan;
            public cGroup.MODULE_SETTING[] Storage;
        }
        /// <summary>
        /// Saved settings for one device module, keyed by ModuleDesc. SetDeviceModuleSetting
        /// updates the first entry with the same ModuleDesc or appends a new one. ObjectIndex and
        /// DeviceIndex point at the template device that CreateTempObjectsForTypes builds, and
        /// DeleteTempObjectsForTypes sets them to -1.
        /// </summary>
        public struct DEVICE_SETTING
        {
            public string ModuleDesc;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            public int ObjectIndex;
            public int DeviceIndex;
            public uint ObjectAddress;
            public string ObjectIdentifier;
            public uint ComputerAddress;
            public uint DeviceAddress;
            public string DeviceIdentifier;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            /// <summary>
            /// This class stores, loads, saves and copies the Show flags without interpreting them.
            /// The only thing it does with them itself is set them all to true in
            /// ResetDeviceModuleSetting.
            /// </summary>
            public bool ShowObjAddress;
            public bool ShowObjIdentifier;
            public bool ShowCompAddress;
            public bool ShowDevAddress;
            public bool ShowDevIdentifier;
            public bool ShowUserName;
            public bool ShowUserPass;
            public bool ShowSessionTimeOut;
        }
        /// <summary>
        /// An (object index, device index) pair held in SelectedDevice. Deleting or swapping
        /// objects or devices changes positions, which is why DeleteObject, DeleteDevice and both
        /// Move methods empty SelectedDevice.
        /// </summary>
        public struct DEVICE_POSITION
        {
            public int ObjectIndex;
            public int DeviceIndex;
        }
        /// <summary>
        /// Returned by GetSelectedDevice. When the requested position is out of range, Result is
        /// false and both indices are -1.
        /// </summary>
        public struct SELECTED_DEVICE
        {
            public bool Result;
            public int ObjIdx;
            public int DevIdx;
        }
        /// <summary>
        /// Working copy of one module's setting, kept in the static ActiveModule.
        /// GetDeviceModuleSetting fills the fields it shares with DEVICE_SETTING. In this class,
        /// DeleteDirectoryItem compares ModuleName and clears SettingSet, and the temp-object
        /// methods clear ModuleName and SettingSet. ModuleIdx and VersionIdx are only ever reset to
        /// -1 here.
        /// </summary>
        public struct ACTIVE_DEVICE_SETTING
        {
            public string ModuleName;
            public int ModuleIdx;
            public int VersionIdx;
            public bool SettingSet;
            public int ProtocolID;
            public int CommChanID;
            public int StorageID;
            public int ObjectIndex;
            public int DeviceIndex;
            public uint ObjectAddress;
            public string ObjectIdentifier;
            public uint ComputerAddress;
            public uint DeviceAddress;
            public string DeviceIdentifier;
            public string UserName;
            public string UserPass;
            public uint SessionTimeOut;
            public bool ShowObjAddress;
            public bool ShowObjIdentifier;
            public bool ShowCompAddress;
            public bool ShowDevAddress;
            public bool ShowDevIdentifier;
            public bool ShowUserName;
            public bool ShowUserPass;
            public bool ShowSessionTimeOut;
        }

        /// <summary>
        /// Item-type codes for AddNewDirectoryItem, AddDirectoryItemCopy and DeleteDirectoryItem.
        /// Those methods switch on the literal values 0, 1 and 2, so these constants must keep
        /// exactly these values.
        /// </summary>
        public const byte PROTOCOL_TYPE = 0;
        public const byte COMMCHAN_TYPE = 1;
        public const byte STORAGE_TYPE = 2;

        /// <summary>
        /// The single shared network instance. Every method in this class reads and writes it
        /// directly, so a change made by one caller is visible to all others at once.
        /// </summary>
        public static NETWORK Network = new NETWORK();
        /// <summary>
        /// Holds DEVICE_MODE or NETWORK_MODE and starts as DEVICE_MODE.
        /// </summary>
        public static byte ExchangeMode = cGroup.DEVICE_MODE;
        /// <summary>
        /// Settings of the module currently being worked with. GetDeviceModuleSetting fills it and
        /// ResetDeviceModuleSetting restores its defaults. CreateTempObjectsForTypes and
        /// DeleteTempObjectsForTypes use it as scratch space and clear it before they return.
        /// </summary>
        public static ACTIVE_DEVICE_SETTING ActiveModule;
        /// <summary>
        /// Positions of the checked devices, rebuilt by the two selection-count methods and emptied
        /// by edits that move positions. It stays null until something first assigns it.
        /// GetSelectedDevice reads its Length, so it must be assigned before that call.
        /// </summary>
        public static DEVICE_POSITION[] SelectedDevice;

        public const byte DEVICE_MODE = 0;
        public const byte NETWORK_MODE = 1;
        /// <summary>
        /// Marker written into both CommChanID and StorageID of the template objects built by
        /// CreateTempObjectsForTypes. DeleteTempObjectsForTypes removes any object that has it in
        /// both fields. IDs from AddNewDirectoryItem are never negative, so an object linked
        /// through that method cannot match the marker.
        /// </summary>
        public const int DEV_OBJECT_MODULE_ID = -10000;
        /// <summary>
        /// Plays the same marker role for the report object that CreateTempObjectForReport builds
        /// and DeleteTempObjectsForReport removes. It has a different value from the template
        /// marker, so each cleanup removes only its own kind of object.
        /// </summary>
        public const int TMP_OBJECT_MODULE_ID = -100000;
        /// <summary>
        /// Placeholder VersionDesc for a device whose version is unknown. CheckNetworkDeviceSupport
        /// writes it when no loaded version matches, and the temp-object methods give it to the
        /// devices they create.
        /// </summary>
        public const string NO_VERSION_DESC = "__________";

        public delegate void fDeviceChangeState(int  ObjectIndex, int DeviceIndex);
        /// <summary>
        /// Optional handler that receives the device's position after SetExchangeState,
        /// SetErrorDescription or one of the session setters changes a field. When it is null, no
        /// notification is sent. SetSerialNumber, SetVersionDesc and SetDeviceChecked never call
        /// it.
        /// </summary>
        public static fDeviceChangeState DeviceChangeState = null;

        /// <summary>
        /// Looks for an exact, case-sensitive caption match among all objects and stops at the
        /// first one. AddNewObject calls it to make a new caption unique.
        /// </summary>
        private static bool FindCaptionInObjectList(string SearchCaption)
        {
            int i;
            bool Result = false;

            for (i = 0; i < Network.Objects.Length; i++)
            {
                if (Network.Objects[i].Caption == SearchCaption)
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Returns true when some object already uses SearchAddress. AddNewObject tries 0, 1, 2 and
        /// so on until this returns false.
        /// </summary>
        private static bool FindAddressInObjectList(uint SearchAddress)
        {
            int i;
            bool Result = false;

            for (i = 0; i < Network.Objects.Length; i++)
            {
                if (Network.Objects[i].Address == SearchAddress)
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Looks for an exact caption match within one object's devices. ObjectIndex is not checked
        /// here, so the caller must pass a valid index. Both device-add methods call it to keep
        /// captions unique within an object.
        /// </summary>
        private static bool FindCaptionInDeviceList(int ObjectIndex, string SearchCaption)
        {
            int i;
            bool Result = false;

            for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
            {
                if (Network.Objects[ObjectIndex].Devices[i].Caption == SearchCaption)
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        private static bool FindAddressInDeviceList(int ObjectIndex, uint SearchAddress)
        {
            int i;
            bool Result = false;

            for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
            {
                // An address counts as taken if a device already has it or if it equals the
                // object's ComputerAddress. The ComputerAddress test sits inside the loop, so it
                // applies only when the object has at least one device. Example: with devices at 0
                // and 1 and ComputerAddress 2, the next address is 3. With no devices, the result
                // is 0 whatever ComputerAddress is.
                if ((Network.Objects[ObjectIndex].Devices[i].Address == SearchAddress) ||
                    (Network.Objects[ObjectIndex].ComputerAddress == SearchAddress))
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Looks for an exact caption match within one directory list. AddNewDirectoryItem uses it
        /// to give each new entry a caption not already in its list.
        /// </summary>
        private static bool FindCaptionInModuleList(MODULE_SETTING[] ModuleList, string SearchCaption)
        {
            int i;
            bool Result = false;

            for (i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i].Caption == SearchCaption)
                {
                    Result = true;
                    break;
                }
            }

            return Result;
        }

        /// <summary>
        /// Linear search that returns the array position of the first entry with SearchID, or -1.
        /// AddNewDirectoryItem uses the -1 result to find a free ID, and DeleteDirectoryItem uses
        /// it to confirm the ID exists.
        /// </summary>
        public static int GetModuleIndexByID(MODULE_SETTING[] ModuleList, int SearchID)
        {
            int i;
            int Result = -1;

            for (i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i].ID == SearchID)
                {
                    Result = i;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Returns the TypeDescription of the first entry with SearchID, or an empty string when no
        /// entry matches. An empty result therefore looks the same whether the entry is missing or
        /// its description is empty.
        /// </summary>
        public static string GetTypeDesctiptionByID(MODULE_SETTING[] ModuleList, int SearchID)
        {
            int i;
            string Result = "";
            for (i = 0; i < ModuleList.Length; i++)
            {
                if (ModuleList[i].ID == SearchID)
                {
                    Result = ModuleList[i].TypeDescription;
                    break;
                }
            }
            return Result;
        }

        /// <summary>
        /// Replaces every array with an empty one and restores the default caption
        /// cConst.NETWORK_CAP. It leaves ActiveModule and SelectedDevice untouched.
        /// </summary>
        public static void ResetNetwork()
        {
            Network.Caption = cConst.NETWORK_CAP;
            Network.Objects = new OBJECT[0];
            Network.DeviceSetting = new cGroup.DEVICE_SETTING[0];
            Network.Protocol = new MODULE_SETTING[0];
            Network.CommChan = new MODULE_SETTING[0];
            Network.Storage = new MODULE_SETTING[0];            
        }

        /// <summary>
        /// Reads the network from a text file, in exactly the line order SaveNetwork writes. An
        /// empty FilePath means the default settings file. Any other path counts as a buffer copy,
        /// which changes error recovery and skips CheckNetworkUpdate. If the file is missing or
        /// cannot be opened, it returns false and leaves Network unchanged. Once reading begins,
        /// the current network is discarded first.
        /// </summary>
        public static bool LoadNetwork(string FilePath)
        {
            bool Result = false;
            bool FromBuffer = false;

            StreamReader SourceFile = null;

            if (FilePath == "")
            {
                FilePath = cMain.SETTING_FOLDER + "Network.dnw";
            }
            else
            {
                FromBuffer = true;
            }
            // A failure to open the file is handled the same way as a missing file: SourceFile
            // stays null and the method returns false below.
            if (File.Exists(FilePath))
            {
                try
                {
                    SourceFile = File.OpenText(FilePath);
                }
                catch
                {
                    SourceFile = null;
                }
            }

            if (SourceFile != null)
            {
                // The wait cursor stays on while the file is parsed. It is set back to the default
                // on both the success and failure paths before the method returns.
                Cursor.Current = Cursors.WaitCursor;

                // The network and the selection are emptied before parsing starts, so a parse
                // error never leaves old and new data mixed together.
                ResetNetwork();
                SelectedDevice = new DEVICE_POSITION[0];
                try
                {
                    int i, j;

                    int SettingLength;
                    string StrConf;

                    // The first line is the format version that SaveNetwork writes. It is read and
                    // ignored.
                    SourceFile.ReadLine();
                    Network.Caption = SourceFile.ReadLine();

                    // Each section starts with its element count on a line of its own. A missing
                    // or non-numeric line makes int.Parse throw, which sends control to the catch
                    // block below.
                    SettingLength = int.Parse(SourceFile.ReadLine());
                    Network.DeviceSetting = new DEVICE_SETTING[SettingLength];

                    for (i = 0; i < Network.DeviceSetting.Length; i++)
                    {
                        // Each entry takes 22 lines: module description, three directory IDs,
                        // template object and device indices, object address, object identifier,
                        // computer address, device address, device identifier, user name,
                        // password, timeout, and then the eight Show flags as "True"/"False".
                        Network.DeviceSetting[i].ModuleDesc = SourceFile.ReadLine();
                        Network.DeviceSetting[i].ProtocolID = int.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].CommChanID = int.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].StorageID = int.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ObjectIndex = int.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].DeviceIndex = int.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ObjectAddress = uint.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ObjectIdentifier = SourceFile.ReadLine();
                        Network.DeviceSetting[i].ComputerAddress = uint.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].DeviceAddress = uint.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].DeviceIdentifier = SourceFile.ReadLine();
                        Network.DeviceSetting[i].UserName = SourceFile.ReadLine();
                        Network.DeviceSetting[i].UserPass = SourceFile.ReadLine();
                        Network.DeviceSetting[i].SessionTimeOut = uint.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowObjAddress = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowObjIdentifier = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowCompAddress = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowDevAddress = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowDevIdentifier = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowUserName = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowUserPass = bool.Parse(SourceFile.ReadLine());
                        Network.DeviceSetting[i].ShowSessionTimeOut = bool.Parse(SourceFile.ReadLine());
                    }

                    SettingLength = int.Parse(SourceFile.ReadLine());
                    Network.Protocol = new MODULE_SETTING[SettingLength];
                    for (i = 0; i < Network.Protocol.Length; i++)
                    {
                        Network.Protocol[i].ID = int.Parse(SourceFile.ReadLine());
                        Network.Protocol[i].TypeDescription = SourceFile.ReadLine();
                        Network.Protocol[i].Caption = SourceFile.ReadLine();
                        Network.Protocol[i].Description = SourceFile.ReadLine();
                        // The line after the length holds the bytes as "value|value|...|". Each
                        // pass parses the text before the first '|' and keeps the rest. Example:
                        // length 3 with "12|0|255|" gives 12, 0 and 255. With length 0 the loop
                        // does not run, but the empty bytes line is still read.
                        Network.Protocol[i].Setting = new byte[int.Parse(SourceFile.ReadLine())];

                        StrConf = SourceFile.ReadLine();
                        for (j = 0; j < Network.Protocol[i].Setting.Length; j++)
                        {
                            // A value above 255 or a missing '|' throws, because IndexOf returns
                            // -1 and Substring rejects that length. Either case aborts the whole
                            // load through the catch block.
                            Network.Protocol[i].Setting[j] = byte.Parse(StrConf.Substring(0, StrConf.IndexOf("|")));
                            StrConf = StrConf.Substring(StrConf.IndexOf("|") + 1, StrConf.Length - StrConf.IndexOf("|") - 1);
                        }
                    }

                    // The channel section uses the same record layout and byte-line format as the
                    // protocol section.
                    SettingLength = int.Parse(SourceFile.ReadLine());
                    Network.CommChan = new MODULE_SETTING[SettingLength];
                    for (i = 0; i < Network.CommChan.Length; i++)
                    {
                        Network.CommChan[i].ID = int.Parse(SourceFile.ReadLine());
                        Network.CommChan[i].TypeDescription = SourceFile.ReadLine();
                        Network.CommChan[i].Caption = SourceFile.ReadLine();
                        Network.CommChan[i].Description = SourceFile.ReadLine();
                        Network.CommChan[i].Setting = new byte[int.Parse(SourceFile.ReadLine())];

                        StrConf = SourceFile.ReadLine();
                        for (j = 0; j < Network.CommChan[i].Setting.Length; j++)
                        {
                            Network.CommChan[i].Setting[j] = byte.Parse(StrConf.Substring(0, StrConf.IndexOf("|")));
                            StrConf = StrConf.Substring(StrConf.IndexOf("|") + 1, StrConf.Length - StrConf.IndexOf("|") - 1);
                        }
                    }

                    // The storage section uses the same layout again. After it come the objects,
                    // the last section in the file.
                    SettingLength = int.Parse(SourceFile.ReadLine());
                    Network.Storage = new MODULE_SETTING[SettingLength];
                    for (i = 0; i < Network.Storage.Length; i++)
                    {
                        Network.Storage[i].ID = int.Parse(SourceFile.ReadLine());
                        Network.Storage[i].TypeDescription = SourceFile.ReadLine();
                        Network.Storage[i].Caption = SourceFile.ReadLine();
                        Network.Storage[i].Description = SourceFile.ReadLine();
                        Network.Storage[i].Setting = new byte[int.Parse(SourceFile.ReadLine())];

                        StrConf = SourceFile.ReadLine();
                        for (j = 0; j < Network.Storage[i].Setting.Length; j++)
                        {
                            Network.Storage[i].Setting[j] = byte.Parse(StrConf.Substring(0, StrConf.IndexOf("|")));
                            StrConf = StrConf.Substring(StrConf.IndexOf("|") + 1, StrConf.Length - StrConf.IndexOf("|") - 1);
                        }
                    }

                    // Each object takes six header lines (caption, address, identifier, computer
                    // address, channel ID, storage ID) and a device count, followed by 18 lines
                    // per device as SaveNetwork writes them.
                    SettingLength = int.Parse(SourceFile.ReadLine());
                    Network.Objects = new OBJECT[SettingLength];
                    for (i = 0; i < Network.Objects.Length; i++)
                    {
                        Network.Objects[i].Caption = SourceFile.ReadLine();
                        Network.Objects[i].Address = uint.Parse(SourceFile.ReadLine());
                        Network.Objects[i].Identifier = SourceFile.ReadLine();
                        Network.Objects[i].ComputerAddress = uint.Parse(SourceFile.ReadLine());
                        Network.Objects[i].CommChanID = int.Parse(SourceFile.ReadLine());
                        Network.Objects[i].StorageID = int.Parse(SourceFile.ReadLine());
                        // SettingLength is reused here to hold the device count. The outer loop's
                        // bound reads Network.Objects.Length, so reusing the variable does not
                        // disturb it.
                        SettingLength = int.Parse(SourceFile.ReadLine());
                        Network.Objects[i].Devices = new DEVICE[SettingLength];
                        for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                        {
                            Network.Objects[i].Devices[j].UniqueKey = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].ModuleDesc = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].VersionDesc = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].Caption = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].ExchangeState = byte.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].Checked = bool.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].Address = uint.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].Identifier = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].SerialNumber = SourceFile.ReadLine();
                            // SessionState is read back as stored in the file, and SaveNetwork
                            // always stores 0 there.
                            Network.Objects[i].Devices[j].SessionState = byte.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].ErrorDescription = SourceFile.ReadLine();
                            // Reads lines until one parses as a bool and stores that value. Any
                            // lines before it that do not parse are dropped, for example extra
                            // lines written by an error description that contained line breaks, so
                            // the fields after it stay aligned. If the stream ends first,
                            // UseSessionParam keeps its default of false.
                            while (!SourceFile.EndOfStream)
                            {
                                try
                                {
                                    Network.Objects[i].Devices[j].UseSessionParam = bool.Parse(SourceFile.ReadLine());
                                    break;
                                }
                                catch
                                { }
                            }
                            Network.Objects[i].Devices[j].UserName = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].UserPass = SourceFile.ReadLine();
                            Network.Objects[i].Devices[j].SessionTimeOut = uint.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].ProtocolID = int.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].CommChanID = int.Parse(SourceFile.ReadLine());
                            Network.Objects[i].Devices[j].StorageID = int.Parse(SourceFile.ReadLine());
                        }
                    }
                    Result = true;
                    SourceFile.Close();
                }
                catch
                {
                    // Any read or parse error closes the file, empties the network and returns
                    // false. For a buffer path, it then loads tmpNetwork.dnw from
                    // cMain.TMP_FOLDER. That nested call is also a buffer load, and the path
                    // comparison stops it from retrying itself. Its result is not passed on, so
                    // this call returns false even if the fallback fills Network.
                    SourceFile.Close();
                    ResetNetwork();
                    Result = false;
                    string TmpNetworkPath = cMain.TMP_FOLDER + "tmpNetwork.dnw";
                    if (FromBuffer == true && FilePath != TmpNetworkPath)
                    {
                        LoadNetwork(TmpNetworkPath);
                    }
                }
                // Pending updates from SP.dnw are merged only after the default file has loaded
                // successfully.
                if (FromBuffer == false)
                {
                    if (Result == true)
                    {
                        CheckNetworkUpdate();
                    }
                }

                Cursor.Current = Cursors.Default;
                return Result;
            }
            // This return is reached only when the file did not exist or could not be opened, in
            // which case Result is still false.
            return Result;
        }

        /// <summary>
        /// Checks each device against the modules currently in cSetting.DeviceDllList. A device
        /// whose ModuleDesc matches no ModuleName is deleted. A device whose VersionDesc matches no
        /// Desc of its module gets NO_VERSION_DESC. When several modules share a name, only the
        /// first one is examined.
        /// </summary>
        public static void CheckNetworkDeviceSupport()
        {
            int i, j, k, h;
            bool ExistModuleDll = false;
            bool ExistModuleVersion = false;
            for (i = 0; i < Network.Objects.Length; i++)
            {
                for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    ExistModuleDll = false;
                    ExistModuleVersion = false;
                    for (k = 0; k < cSetting.DeviceDllList.Length; k++)
                    {
                        if(Network.Objects[i].Devices[j].ModuleDesc == cSetting.DeviceDllList[k].ModuleName) 
                        {
                            ExistModuleDll = true;
                            for (h = 0; h < cSetting.DeviceDllList[k].Device.Length; h++)
                            {
                                if(Network.Objects[i].Devices[j].VersionDesc == cSetting.DeviceDllList[k].Device[h].Desc)
                                {
                                    ExistModuleVersion = true;
                                    break;
                                }
                            }
                            break;
                        }
                    }
                    // This test is also true when the module itself is missing, but such a device
                    // is deleted right after, so the placeholder written here does not remain.
                    if(ExistModuleVersion == false)
                    {
                        Network.Objects[i].Devices[j].VersionDesc = cGroup.NO_VERSION_DESC;
                    }
                    if(ExistModuleDll == false)
                    {
                        // DeleteDevice moves every later device down one place, so j is stepped
                        // back to test the device that now sits at position j. DeleteDevice also
                        // empties SelectedDevice.
                        DeleteDevice(i, j);
                        j--;
                    }
                }
            }
        }

        /// <summary>
        /// Applies pending per-module settings from SP.dnw in the settings folder. Each entry uses
        /// the 22-line DEVICE_SETTING layout. A directory ID of -1 means a new directory entry
        /// follows inline. The file is deleted whenever it exists, even when it could not be opened
        /// or parsed.
        /// </summary>
        private static void CheckNetworkUpdate()
        {
            int i, j;
            StreamReader SourceFile = null;
            int SettingLength = 0;
            string tmpmodulename = "", tmpdllpath = "", tmptypedesc = "", strbuf = "";
            byte[] tmpsetting = new byte[0];
            // One struct is reused for every entry. Every field is overwritten on each pass, so no
            // value carries over from one entry to the next.
            cGroup.DEVICE_SETTING tmpdevicesetting = new cGroup.DEVICE_SETTING();
            string Filepath = cMain.SETTING_FOLDER + "SP.dnw";

            if (File.Exists(Filepath))
            {
                try
                {
                    SourceFile = File.OpenText(Filepath);
                }
                catch
                {
                    SourceFile = null;
                }

                if (SourceFile != null)
                {
                    try
                    {
                        // Any parse error silently ends processing. Entries already applied before
                        // the error stay applied.
                        SettingLength = int.Parse(SourceFile.ReadLine());

                        for (i = 0; i < SettingLength; i++)
                        {
                            tmpdevicesetting.ModuleDesc = SourceFile.ReadLine();
                            tmpdevicesetting.ProtocolID = int.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.CommChanID = int.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.StorageID = int.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ObjectIndex = int.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.DeviceIndex = int.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ObjectAddress = uint.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ObjectIdentifier = SourceFile.ReadLine();
                            tmpdevicesetting.ComputerAddress = uint.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.DeviceAddress = uint.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.DeviceIdentifier = SourceFile.ReadLine();
                            tmpdevicesetting.UserName = SourceFile.ReadLine();
                            tmpdevicesetting.UserPass = SourceFile.ReadLine();
                            tmpdevicesetting.SessionTimeOut = uint.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowObjAddress = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowObjIdentifier = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowCompAddress = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowDevAddress = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowDevIdentifier = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowUserName = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowUserPass = bool.Parse(SourceFile.ReadLine());
                            tmpdevicesetting.ShowSessionTimeOut = bool.Parse(SourceFile.ReadLine());
                           

                            // An inline protocol block takes five lines: three strings, the byte
                            // count, and the '|'-separated bytes. The three strings are passed to
                            // AddNewDirectoryItem in the order read, as its TypeDescription,
                            // Caption and Description parameters.
                            if (tmpdevicesetting.ProtocolID == -1)
                            {
                                tmpmodulename = SourceFile.ReadLine();
                                tmpdllpath = SourceFile.ReadLine();
                                tmptypedesc = SourceFile.ReadLine();
                                tmpsetting = new byte[int.Parse(SourceFile.ReadLine())];
                                
                                strbuf = SourceFile.ReadLine();
                                for (j = 0; j < tmpsetting.Length; j++)
                                {
                                    tmpsetting[j] = byte.Parse(strbuf.Substring(0, strbuf.IndexOf("|")));
                                    strbuf = strbuf.Substring(strbuf.IndexOf("|") + 1, strbuf.Length - strbuf.IndexOf("|") - 1);
                                }

                                // AddNewDirectoryItem appends on success, so the last array
                                // element is the entry just added, and its ID replaces the -1. If
                                // the add fails, for example because one of the strings is empty,
                                // the ID stays -1.
                                if (AddNewDirectoryItem(cGroup.PROTOCOL_TYPE, tmpmodulename, tmpdllpath, tmptypedesc, tmpsetting))
                                {
                                    tmpdevicesetting.ProtocolID = cGroup.Network.Protocol[cGroup.Network.Protocol.Length - 1].ID;
                                }
                            }

                            // The communication channel uses the same inline block and
                            // last-element lookup. The block is read only when CommChanID is -1,
                            // so file content must follow exactly the same rule.
                            if (tmpdevicesetting.CommChanID == -1)
                            {
                                tmpmodulename = SourceFile.ReadLine();
                                tmpdllpath = SourceFile.ReadLine();
                                tmptypedesc = SourceFile.ReadLine();
                                tmpsetting = new byte[int.Parse(SourceFile.ReadLine())];

                                strbuf = SourceFile.ReadLine();
                                for (j = 0; j < tmpsetting.Length; j++)
                                {
                                    tmpsetting[j] = byte.Parse(strbuf.Substring(0, strbuf.IndexOf("|")));
                                    strbuf = strbuf.Substring(strbuf.IndexOf("|") + 1, strbuf.Length - strbuf.IndexOf("|") - 1);
                                }

                                if (AddNewDirectoryItem(cGroup.COMMCHAN_TYPE, tmpmodulename, tmpdllpath, tmptypedesc, tmpsetting))
                                {
                                    tmpdevicesetting.CommChanID = cGroup.Network.CommChan[cGroup.Network.CommChan.Length - 1].ID;
                                }
                            }

                            // Storage is handled the same way and is read last. Any protocol and
                            // channel blocks for this entry come before it in the file.
                            if (tmpdevicesetting.StorageID == -1)
                            {
                                tmpmodulename = SourceFile.ReadLine();
                                tmpdllpath = SourceFile.ReadLine();
                                tmptypedesc = SourceFile.ReadLine();
                                tmpsetting = new byte[int.Parse(SourceFile.ReadLine())];

                                strbuf = SourceFile.ReadLine();
                                for (j = 0; j < tmpsetting.Length; j++)
                                {
                                    tmpsetting[j] = byte.Parse(strbuf.Substring(0, strbuf.IndexOf("|")));
                                    strbuf = strbuf.Substring(strbuf.IndexOf("|") + 1, strbuf.Length - strbuf.IndexOf("|") - 1);
                                }

                                if (AddNewDirectoryItem(cGroup.STORAGE_TYPE, tmpmodulename, tmpdllpath, tmptypedesc, tmpsetting))
                                {
                                    tmpdevicesetting.StorageID = cGroup.Network.Storage[cGroup.Network.Storage.Length - 1].ID;
                                }
                            }

                            // Updates the existing setting for this ModuleDesc, or appends a new
                            // one when none exists.
                            cGroup.SetDeviceModuleSetting(tmpdevicesetting);
                        }
                    }
                    catch
                    { }

                    SourceFile.Close();
                }
                // The delete runs after the reader has been closed, whenever one was opened, so
                // the file is not held open when it is deleted.
                File.Delete(Filepath);
            }
        }

        /// <summary>
        /// Writes the network in the line layout LoadNetwork reads, overwriting any existing file.
        /// It has no false return, so I/O errors surface as exceptions.
        /// </summary>
        public static bool SaveNetwork(string FilePath)
        {
            int i, j;
            StreamWriter DestFile;
            string StrConf;
            string VersionStr = "3.0";

            Cursor.Current = Cursors.WaitCursor;

            // Removes the template objects so they are never saved, and resets every module
            // setting's ObjectIndex and DeviceIndex to -1. It also clears ActiveModule, so a
            // caller that relies on ActiveModule must load it again after saving.
            cGroup.DeleteTempObjectsForTypes();

            if (FilePath == "")
            {
                // The folder is created only for the default path. For a path supplied by the
                // caller, the directory must already exist.
                Directory.CreateDirectory(cMain.SETTING_FOLDER);
                FilePath = cMain.SETTING_FOLDER + "Network.dnw";
            }

            // Writes UTF-16 text with a byte order mark. The reader that File.OpenText creates in
            // LoadNetwork detects that mark.
            DestFile = new StreamWriter(FilePath, false, Encoding.Unicode);

            // Version line. LoadNetwork reads it and discards it.
            DestFile.WriteLine(VersionStr);

            DestFile.WriteLine(Network.Caption);

            DestFile.WriteLine(Network.DeviceSetting.Length.ToString());

            for (i = 0; i < Network.DeviceSetting.Length; i++)
            {
                DestFile.WriteLine(Network.DeviceSetting[i].ModuleDesc);
                DestFile.WriteLine(Network.DeviceSetting[i].ProtocolID.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].CommChanID.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].StorageID.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ObjectIndex.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].DeviceIndex.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ObjectAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ObjectIdentifier);
                DestFile.WriteLine(Network.DeviceSetting[i].ComputerAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].DeviceAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].DeviceIdentifier);
                DestFile.WriteLine(Network.DeviceSetting[i].UserName);
                DestFile.WriteLine(Network.DeviceSetting[i].UserPass);
                DestFile.WriteLine(Network.DeviceSetting[i].SessionTimeOut.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowObjAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowObjIdentifier.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowCompAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowDevAddress.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowDevIdentifier.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowUserName.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowUserPass.ToString());
                DestFile.WriteLine(Network.DeviceSetting[i].ShowSessionTimeOut.ToString());
            }

            // WriteLine(int) produces the same decimal text as ToString, so these count lines
            // parse back with int.Parse.
            DestFile.WriteLine(Network.Protocol.Length);

            for (i = 0; i < Network.Protocol.Length; i++)
            {
                DestFile.WriteLine(Network.Protocol[i].ID.ToString());
                DestFile.WriteLine(Network.Protocol[i].TypeDescription);
                DestFile.WriteLine(Network.Protocol[i].Caption);
                DestFile.WriteLine(Network.Protocol[i].Description);
                DestFile.WriteLine(Network.Protocol[i].Setting.Length.ToString());
                // Builds "b0|b1|...|" with a '|' after every byte. An empty Setting gives an empty
                // line, which the loader still reads.
                StrConf = "";
                for (j = 0; j < Network.Protocol[i].Setting.Length; j++)
                {
                    StrConf = StrConf + Network.Protocol[i].Setting[j].ToString() + "|";
                }
                DestFile.WriteLine(StrConf);
            }

            DestFile.WriteLine(Network.CommChan.Length);

            for (i = 0; i < Network.CommChan.Length; i++)
            {
                DestFile.WriteLine(Network.CommChan[i].ID.ToString());
                DestFile.WriteLine(Network.CommChan[i].TypeDescription);
                DestFile.WriteLine(Network.CommChan[i].Caption);
                DestFile.WriteLine(Network.CommChan[i].Description);
                DestFile.WriteLine(Network.CommChan[i].Setting.Length.ToString());
                StrConf = "";
                for (j = 0; j < Network.CommChan[i].Setting.Length; j++)
                {
                    StrConf = StrConf + Network.CommChan[i].Setting[j].ToString() + "|";
                }
                DestFile.WriteLine(StrConf);
            }

            DestFile.WriteLine(Network.Storage.Length);

            for (i = 0; i < Network.Storage.Length; i++)
            {
                DestFile.WriteLine(Network.Storage[i].ID.ToString());
                DestFile.WriteLine(Network.Storage[i].TypeDescription);
                DestFile.WriteLine(Network.Storage[i].Caption);
                DestFile.WriteLine(Network.Storage[i].Description);
                DestFile.WriteLine(Network.Storage[i].Setting.Length.ToString());
                StrConf = "";
                for (j = 0; j < Network.Storage[i].Setting.Length; j++)
                {
                    StrConf = StrConf + Network.Storage[i].Setting[j].ToString() + "|";
                }
                DestFile.WriteLine(StrConf);
            }

            DestFile.WriteLine(Network.Objects.Length);

            for (i = 0; i < Network.Objects.Length; i++)
            {
                DestFile.WriteLine(Network.Objects[i].Caption);
                DestFile.WriteLine(Network.Objects[i].Address.ToString());
                DestFile.WriteLine(Network.Objects[i].Identifier);
                DestFile.WriteLine(Network.Objects[i].ComputerAddress.ToString());
                DestFile.WriteLine(Network.Objects[i].CommChanID.ToString());
                DestFile.WriteLine(Network.Objects[i].StorageID.ToString());
                DestFile.WriteLine(Network.Objects[i].Devices.Length.ToString());
                for(j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    DestFile.WriteLine(Network.Objects[i].Devices[j].UniqueKey);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].ModuleDesc);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].VersionDesc);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].Caption);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].ExchangeState.ToString());
                    DestFile.WriteLine(Network.Objects[i].Devices[j].Checked.ToString());
                    DestFile.WriteLine(Network.Objects[i].Devices[j].Address.ToString());
                    DestFile.WriteLine(Network.Objects[i].Devices[j].Identifier);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].SerialNumber);
                    // SessionState is not saved; 0, meaning closed, is written in its place.
                    DestFile.WriteLine("0");
                    DestFile.WriteLine(Network.Objects[i].Devices[j].ErrorDescription);
                    DestFile.WriteLine(Network.Objects[i].Devices[j].UseSessionParam.ToString());
                    // The credentials and timeout are written only when UseSessionParam is true.
                    // Otherwise blanks and the timeout 100 are written, the same values
                    // AddNewDevice uses as defaults.
                    if(Network.Objects[i].Devices[j].UseSessionParam == true)
                    {
                        DestFile.WriteLine(Network.Objects[i].Devices[j].UserName);
                        DestFile.WriteLine(Network.Objects[i].Devices[j].UserPass);
                        DestFile.WriteLine(Network.Objects[i].Devices[j].SessionTimeOut.ToString());
                    }
                    else
                    {
                        DestFile.WriteLine("");
                        DestFile.WriteLine("");
                        DestFile.WriteLine("100");
                    }
                    DestFile.WriteLine(Network.Objects[i].Devices[j].ProtocolID.ToString());
                    DestFile.WriteLine(Network.Objects[i].Devices[j].CommChanID.ToString());
                    DestFile.WriteLine(Network.Objects[i].Devices[j].StorageID.ToString());
                }
            }

            DestFile.Close();
            Cursor.Current = Cursors.Default;
            return true;
        }

        /// <summary>
        /// Rebuilds the object and device nodes under the tree's first root node, filtered by
        /// module and version. It keeps the previous selection and per-position expand state where
        /// it can. ModuleIdx -1 shows every device. ModuleIdx &gt;= 0 with VersionIdx -1 shows all
        /// versions of that module. Both &gt;= 0 shows one module and version pair. Returns false
        /// when either index is past the end of cSetting.DeviceDllList.
        /// </summary>
        public static bool FillNetworkTree(TreeView NetworkTree, int ModuleIdx, int VersionIdx)
        {
            int i, j, k, m;
            TreeNode ObjectNode;
            TreeNode DeviceNode;
            bool ExistDevice;
            string[] DeviceList = new string[0];
            string[] VersionList = new string[0];
            // The expand state is captured by position under the root before the nodes are
            // cleared. The tree must already have a root node at Nodes[0].
            bool[] ExpandObject = new bool[NetworkTree.Nodes[0].Nodes.Count];
            int ObjSaveIdx, DevSaveIdx;

            if (ModuleIdx >= 0)
            {
                if (ModuleIdx >= cSetting.DeviceDllList.Length)
                {
                    return false;
                }
                if (VersionIdx >= cSetting.DeviceDllList[ModuleIdx].Device.Length)
                {
                    return false;
                }
            }

            if (NetworkTree != null)
            {
                ObjSaveIdx = -1;
                DevSaveIdx = -1;


                // Image indices identify node kinds: 0 is the root, 1 an object and 2 to 9 a
                // device (see GetNetworkDeviceImageIndex). Tags hold array indices as strings, so
                // the selection is remembered as positions in Network rather than positions in the
                // tree.
                if (NetworkTree.SelectedNode != null)
                {
                    if (NetworkTree.SelectedNode.ImageIndex == 1)
                    {
                        ObjSaveIdx = int.Parse(NetworkTree.SelectedNode.Tag.ToString());
                    }
                    else if ((NetworkTree.SelectedNode.ImageIndex >= 2) && (NetworkTree.SelectedNode.ImageIndex <= 9))
                    {
                        ObjSaveIdx = int.Parse(NetworkTree.SelectedNode.Parent.Tag.ToString());
                        DevSaveIdx = int.Parse(NetworkTree.SelectedNode.Tag.ToString());
                    }
                }

                for (i = 0; i < ExpandObject.Length; i++)
                {
                    ExpandObject[i] = NetworkTree.Nodes[0].Nodes[i].IsExpanded;
                }

                // Check boxes are turned on so that each device node can show its Checked flag.
                NetworkTree.CheckBoxes = true;

                NetworkTree.Nodes[0].Nodes.Clear();

                NetworkTree.Nodes[0].Text = cConst.NETWORK_CAP;
                NetworkTree.Nodes[0].ImageIndex = 0;
                NetworkTree.Nodes[0].SelectedImageIndex = 0;

                // A ModuleIdx or VersionIdx below -1 leaves both lists empty. The filter below
                // then passes no device, so only the object nodes are shown.
                if (ModuleIdx == -1)
                {
                    j = 0;
                    for (i = 0; i < cSetting.DeviceDllList.Length; i++)
                    {
                        j += cSetting.DeviceDllList[i].Device.Length;
                    }

                    k = 0;
                    DeviceList = new string[j];
                    VersionList = new string[j];
                    for (i = 0; i < cSetting.DeviceDllList.Length; i++)
                    {
                        for (j = 0; j < cSetting.DeviceDllList[i].Device.Length; j++)
                        {
                            DeviceList[k] = cSetting.DeviceDllList[i].ModuleName;
                            VersionList[k] = cSetting.DeviceDllList[i].Device[j].Desc;
                            k++;
                        }
                    }
                }
                else if (ModuleIdx >= 0)
                {
                    // For one module, the lists get one pair per version of that module. When
                    // VersionIdx is also given, they get the single pair for that module and
                    // version.
                    if (VersionIdx == -1)
                    {
                        DeviceList = new string[cSetting.DeviceDllList[ModuleIdx].Device.Length];
                        VersionList = new string[cSetting.DeviceDllList[ModuleIdx].Device.Length];
                        for (i = 0; i < cSetting.DeviceDllList[ModuleIdx].Device.Length; i++)
                        {
                            DeviceList[i] = cSetting.DeviceDllList[ModuleIdx].ModuleName;
                            VersionList[i] = cSetting.DeviceDllList[ModuleIdx].Device[i].Desc;
                        }
                    }
                    else if (VersionIdx >= 0)
                    {
                        DeviceList = new string[1];
                        VersionList = new string[1];
                        DeviceList[0] = cSetting.DeviceDllList[ModuleIdx].ModuleName;
                        VersionList[0] = cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Desc;
                    }
                }

                for (i = 0; i < Network.Objects.Length; i++)
                {
                    ObjectNode = new TreeNode(Network.Objects[i].Caption);
                    ObjectNode.ImageIndex = 1;
                    ObjectNode.SelectedImageIndex = 1;
                    // The object node's Tag holds its index in Network.Objects. Device nodes
                    // likewise keep their original device index, so a filtered tree still maps
                    // back to the right array slot.
                    ObjectNode.Tag = i.ToString();
                    for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                    {
                        // With no module filter, every device is shown. Otherwise a device must
                        // match one listed pair on both ModuleDesc and VersionDesc exactly.
                        if (ModuleIdx == -1)
                        {
                            ExistDevice = true;
                        }
                        else
                        {
                            ExistDevice = false;
                            for (k = 0; k < DeviceList.Length; k++)
                            {
                                if ((Network.Objects[i].Devices[j].ModuleDesc == DeviceList[k]) &&
                                    (Network.Objects[i].Devices[j].VersionDesc == VersionList[k]))
                                {
                                    ExistDevice = true;
                                    break;
                                }
                            }
                        }

                        if (ExistDevice == true)
                        {
                            DeviceNode = new TreeNode(Network.Objects[i].Devices[j].Caption);
                            DeviceNode.ImageIndex = GetNetworkDeviceImageIndex(Network.Objects[i].Devices[j].ExchangeState,
                                Network.Objects[i].Devices[j].SessionState);
                            DeviceNode.SelectedImageIndex = DeviceNode.ImageIndex;
                            DeviceNode.Checked = Network.Objects[i].Devices[j].Checked;
                            DeviceNode.Tag = j.ToString();
                            ObjectNode.Nodes.Add(DeviceNode);
                            // An object is expanded as soon as it gets a visible device. The
                            // expand-state restore further down may collapse it again.
                            ObjectNode.Expand();
                        }
                    }
                    // Objects are added even when the filter leaves them with no devices, so
                    // positions under the root always equal Network.Objects indices.
                    NetworkTree.Nodes[0].Nodes.Add(ObjectNode);
                    NetworkTree.Nodes[0].Expand();
                }
                // The root is selected first, so a valid selection exists even if the old one
                // cannot be found again.
                NetworkTree.SelectedNode = NetworkTree.Nodes[0];

                // If the tree had object nodes before, only positions recorded as collapsed are
                // collapsed again. Objects beyond the old count keep the state set above. Example:
                // old states [expanded, collapsed] with three objects now collapses object 1 and
                // leaves objects 0 and 2 as built. On the first fill, every object is collapsed.
                if (ExpandObject.Length > 0)
                {
                    for (i = 0; i < ExpandObject.Length; i++)
                    {
                        if (NetworkTree.Nodes[0].Nodes.Count > i)
                        {
                            if (ExpandObject[i] == false)
                            {
                                NetworkTree.Nodes[0].Nodes[i].Collapse();
                            }
                        }
                    }
                }
                else
                {
                    for (i = 0; i < NetworkTree.Nodes[0].Nodes.Count; i++)
                    {
                        NetworkTree.Nodes[0].Nodes[i].Collapse();
                    }
                }

                // Restores the selection by matching Tags. The device node is selected when one
                // was selected before and is still shown; otherwise the object node is selected.
                // If the device has been filtered out, the root stays selected.
                if (ObjSaveIdx >= 0)
                {
                    for (i = 0; i < NetworkTree.Nodes[0].Nodes.Count; i++)
                    {
                        if (ObjSaveIdx == int.Parse(NetworkTree.Nodes[0].Nodes[i].Tag.ToString()))
                        {
                            if (DevSaveIdx >= 0)
                            {
                                for (j = 0; j < NetworkTree.Nodes[0].Nodes[i].Nodes.Count; j++)
                                {
                                    if (DevSaveIdx == int.Parse(NetworkTree.Nodes[0].Nodes[i].Nodes[j].Tag.ToString()))
                                    {
                                        NetworkTree.SelectedNode = NetworkTree.Nodes[0].Nodes[i].Nodes[j];
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                NetworkTree.SelectedNode = NetworkTree.Nodes[0].Nodes[i];
                            }
                            break;
                        }
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Maps exchange states 0 to 3 and the session flag to icons 2 to 9. The icon is 2 + 2 ×
        /// ExchangeState, plus 1 when SessionState is non-zero. Example: exchange state 2 with an
        /// open session gives 7. Any other ExchangeState returns 2.
        /// </summary>
        public static int GetNetworkDeviceImageIndex(byte ExchangeState, byte SessionState)
        {
            int Idx = 2;
            switch (ExchangeState)
            {
                case 0:
                    if (SessionState == 0)
                    {
                        Idx = 2;
                    }
                    else
                    {
                        Idx = 3;
                    }
                    break;
                case 1:
                    if (SessionState == 0)
                    {
                        Idx = 4;
                    }
                    else
                    {
                        Idx = 5;
                    }
                    break;
                case 2:
                    if (SessionState == 0)
                    {
                        Idx = 6;
                    }
                    else
                    {
                        Idx = 7;
                    }
                    break;
                case 3:
                    if (SessionState == 0)
                    {
                        Idx = 8;
                    }
                    else
                    {
                        Idx = 9;
                    }
                    break;
            }
            return Idx;
        }

        /// <summary>
        /// Appends an object with a unique caption and the smallest free address. It gets
        /// ComputerAddress 253, no directory links (-1) and no devices. Always returns true.
        /// </summary>
        public static bool AddNewObject(string Caption)
        {
            int i, j;
            string CaptionTmp = Caption;
            uint Address;
            uint NewAddress = 1;
            // Makes the caption unique. "Name" is kept if it is free; otherwise "Name (2)", "Name
            // (3)" and so on are tried until one is unused. NewAddress serves as that counter
            // before it is reused for the address search.
            while (true)
            {
                if (FindCaptionInObjectList(Caption) == false)
                {
                    break;
                }
                NewAddress++;
                Caption = CaptionTmp + " (" + NewAddress.ToString() + ")";
            }

            // Finds the smallest address, starting from 0, that no object uses. With objects at 0,
            // 1 and 3, the new object gets 2.
            NewAddress = 0;
            while (true)
            {
                if (FindAddressInObjectList(NewAddress) == false)
                {
                    break;
                }
                NewAddress++;
            }

            Address = NewAddress;

            // The existing objects are copied field by field into a temporary array, then into a
            // new array one slot longer. Each object also gets a freshly created Devices array in
            // the process.
            OBJECT[] ObjectTmp = new OBJECT[Network.Objects.Length];
            for (i = 0; i < Network.Objects.Length; i++)
            {
                ObjectTmp[i].Caption = Network.Objects[i].Caption;
                ObjectTmp[i].Address = Network.Objects[i].Address;
                ObjectTmp[i].Identifier = Network.Objects[i].Identifier;
                ObjectTmp[i].ComputerAddress = Network.Objects[i].ComputerAddress;
                ObjectTmp[i].CommChanID = Network.Objects[i].CommChanID;
                ObjectTmp[i].StorageID = Network.Objects[i].StorageID;
                ObjectTmp[i].Devices = new DEVICE[Network.Objects[i].Devices.Length];
                for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    ObjectTmp[i].Devices[j].UniqueKey = Network.Objects[i].Devices[j].UniqueKey;
                    ObjectTmp[i].Devices[j].ModuleDesc = Network.Objects[i].Devices[j].ModuleDesc;
                    ObjectTmp[i].Devices[j].VersionDesc = Network.Objects[i].Devices[j].VersionDesc;
                    ObjectTmp[i].Devices[j].Caption = Network.Objects[i].Devices[j].Caption;
                    ObjectTmp[i].Devices[j].ExchangeState = Network.Objects[i].Devices[j].ExchangeState;
                    ObjectTmp[i].Devices[j].Checked = Network.Objects[i].Devices[j].Checked;
                    ObjectTmp[i].Devices[j].Address = Network.Objects[i].Devices[j].Address;
                    ObjectTmp[i].Devices[j].Identifier = Network.Objects[i].Devices[j].Identifier;
                    ObjectTmp[i].Devices[j].SerialNumber = Network.Objects[i].Devices[j].SerialNumber;
                    ObjectTmp[i].Devices[j].SessionState = Network.Objects[i].Devices[j].SessionState;
                    ObjectTmp[i].Devices[j].ErrorDescription = Network.Objects[i].Devices[j].ErrorDescription;
                    ObjectTmp[i].Devices[j].UseSessionParam = Network.Objects[i].Devices[j].UseSessionParam;
                    ObjectTmp[i].Devices[j].UserName = Network.Objects[i].Devices[j].UserName;
                    ObjectTmp[i].Devices[j].UserPass = Network.Objects[i].Devices[j].UserPass;
                    ObjectTmp[i].Devices[j].SessionTimeOut = Network.Objects[i].Devices[j].SessionTimeOut;
                    ObjectTmp[i].Devices[j].ProtocolID = Network.Objects[i].Devices[j].ProtocolID;
                    ObjectTmp[i].Devices[j].CommChanID = Network.Objects[i].Devices[j].CommChanID;
                    ObjectTmp[i].Devices[j].StorageID = Network.Objects[i].Devices[j].StorageID;
                }
            }

            Network.Objects = new OBJECT[ObjectTmp.Length + 1];
            for (i = 0; i < ObjectTmp.Length; i++)
            {
                Network.Objects[i].Caption = ObjectTmp[i].Caption;
                Network.Objects[i].Address = ObjectTmp[i].Address;
                Network.Objects[i].Identifier = ObjectTmp[i].Identifier;
                Network.Objects[i].ComputerAddress = ObjectTmp[i].ComputerAddress;
                Network.Objects[i].CommChanID = ObjectTmp[i].CommChanID;
                Network.Objects[i].StorageID = ObjectTmp[i].StorageID;
                Network.Objects[i].Devices = new DEVICE[ObjectTmp[i].Devices.Length];
                for (j = 0; j < ObjectTmp[i].Devices.Length; j++)
                {
                    Network.Objects[i].Devices[j].UniqueKey = ObjectTmp[i].Devices[j].UniqueKey;
                    Network.Objects[i].Devices[j].ModuleDesc = ObjectTmp[i].Devices[j].ModuleDesc;
                    Network.Objects[i].Devices[j].VersionDesc = ObjectTmp[i].Devices[j].VersionDesc;
                    Network.Objects[i].Devices[j].Caption = ObjectTmp[i].Devices[j].Caption;
                    Network.Objects[i].Devices[j].ExchangeState = ObjectTmp[i].Devices[j].ExchangeState;
                    Network.Objects[i].Devices[j].Checked = ObjectTmp[i].Devices[j].Checked;
                    Network.Objects[i].Devices[j].Address = ObjectTmp[i].Devices[j].Address;
                    Network.Objects[i].Devices[j].Identifier = ObjectTmp[i].Devices[j].Identifier;
                    Network.Objects[i].Devices[j].SerialNumber = ObjectTmp[i].Devices[j].SerialNumber;
                    Network.Objects[i].Devices[j].SessionState = ObjectTmp[i].Devices[j].SessionState;
                    Network.Objects[i].Devices[j].ErrorDescription = ObjectTmp[i].Devices[j].ErrorDescription;
                    Network.Objects[i].Devices[j].UseSessionParam = ObjectTmp[i].Devices[j].UseSessionParam;
                    Network.Objects[i].Devices[j].UserName = ObjectTmp[i].Devices[j].UserName;
                    Network.Objects[i].Devices[j].UserPass = ObjectTmp[i].Devices[j].UserPass;
                    Network.Objects[i].Devices[j].SessionTimeOut = ObjectTmp[i].Devices[j].SessionTimeOut;
                    Network.Objects[i].Devices[j].ProtocolID = ObjectTmp[i].Devices[j].ProtocolID;
                    Network.Objects[i].Devices[j].CommChanID = ObjectTmp[i].Devices[j].CommChanID;
                    Network.Objects[i].Devices[j].StorageID = ObjectTmp[i].Devices[j].StorageID;
                }
            }

            // The new object always sits at the last index. CreateTempObjectsForTypes and
            // CreateTempObjectForReport rely on this to find it.
            Network.Objects[Network.Objects.Length - 1].Caption = Caption;
            Network.Objects[Network.Objects.Length - 1].Address = Address;
            Network.Objects[Network.Objects.Length - 1].Identifier = "";
            Network.Objects[Network.Objects.Length - 1].ComputerAddress = 253;
            Network.Objects[Network.Objects.Length - 1].CommChanID = -1;
            Network.Objects[Network.Objects.Length - 1].StorageID = -1;
            Network.Objects[Network.Objects.Length - 1].Devices = new DEVICE[0];

            return true;
        }

        /// <summary>
        /// Appends a device to a valid object, with a caption unique within that object and the
        /// first free address from FindAddressInDeviceList. Returns false for an out-of-range
        /// ObjectIndex. The new device starts unchecked, never polled, with its session closed,
        /// UseSessionParam off, timeout 100 and no directory links.
        /// </summary>
        public static bool AddNewDevice(int ObjectIndex, string ModuleDescription,
            string VersionDescription, string Caption)
        {
            int i, j;
            string CaptionTmp = Caption;
            uint Address;
            uint NewAddress = 1;
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                // Uses the same caption scheme as AddNewObject: "Name", then "Name (2)", "Name
                // (3)" and so on, checked only against this object's devices.
                while (true)
                {
                    if (FindCaptionInDeviceList(ObjectIndex, Caption) == false)
                    {
                        break;
                    }
                    NewAddress++;
                    Caption = CaptionTmp + " (" + NewAddress.ToString() + ")";
                }

                // The address search starts from 0 and takes the first value
                // FindAddressInDeviceList reports as free for this object.
                NewAddress = 0;
                while (true)
                {
                    if (FindAddressInDeviceList(ObjectIndex, NewAddress) == false)
                    {
                        break;
                    }
                    NewAddress++;
                }

                Address = NewAddress;

                // The devices are copied out and back into an array one slot longer. Existing
                // devices keep their positions, and the new one is last.
                DEVICE[] DevcieTmp = new DEVICE[Network.Objects[ObjectIndex].Devices.Length];
                for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                {
                    DevcieTmp[i].UniqueKey = Network.Objects[ObjectIndex].Devices[i].UniqueKey;
                    DevcieTmp[i].ModuleDesc = Network.Objects[ObjectIndex].Devices[i].ModuleDesc;
                    DevcieTmp[i].VersionDesc = Network.Objects[ObjectIndex].Devices[i].VersionDesc;
                    DevcieTmp[i].Caption = Network.Objects[ObjectIndex].Devices[i].Caption;
                    DevcieTmp[i].ExchangeState = Network.Objects[ObjectIndex].Devices[i].ExchangeState;
                    DevcieTmp[i].Checked = Network.Objects[ObjectIndex].Devices[i].Checked;
                    DevcieTmp[i].Address = Network.Objects[ObjectIndex].Devices[i].Address;
                    DevcieTmp[i].Identifier = Network.Objects[ObjectIndex].Devices[i].Identifier;
                    DevcieTmp[i].SerialNumber = Network.Objects[ObjectIndex].Devices[i].SerialNumber;
                    DevcieTmp[i].SessionState = Network.Objects[ObjectIndex].Devices[i].SessionState;
                    DevcieTmp[i].ErrorDescription = Network.Objects[ObjectIndex].Devices[i].ErrorDescription;
                    DevcieTmp[i].UseSessionParam = Network.Objects[ObjectIndex].Devices[i].UseSessionParam;
                    DevcieTmp[i].UserName = Network.Objects[ObjectIndex].Devices[i].UserName;
                    DevcieTmp[i].UserPass = Network.Objects[ObjectIndex].Devices[i].UserPass;
                    DevcieTmp[i].SessionTimeOut = Network.Objects[ObjectIndex].Devices[i].SessionTimeOut;
                    DevcieTmp[i].ProtocolID = Network.Objects[ObjectIndex].Devices[i].ProtocolID;
                    DevcieTmp[i].CommChanID = Network.Objects[ObjectIndex].Devices[i].CommChanID;
                    DevcieTmp[i].StorageID = Network.Objects[ObjectIndex].Devices[i].StorageID;
                }

                Network.Objects[ObjectIndex].Devices = new DEVICE[DevcieTmp.Length + 1];
                for (i = 0; i < DevcieTmp.Length; i++)
                {
                    Network.Objects[ObjectIndex].Devices[i].UniqueKey = DevcieTmp[i].UniqueKey;
                    Network.Objects[ObjectIndex].Devices[i].ModuleDesc = DevcieTmp[i].ModuleDesc;
                    Network.Objects[ObjectIndex].Devices[i].VersionDesc = DevcieTmp[i].VersionDesc;
                    Network.Objects[ObjectIndex].Devices[i].Caption = DevcieTmp[i].Caption;
                    Network.Objects[ObjectIndex].Devices[i].ExchangeState = DevcieTmp[i].ExchangeState;
                    Network.Objects[ObjectIndex].Devices[i].Checked = DevcieTmp[i].Checked;
                    Network.Objects[ObjectIndex].Devices[i].Address = DevcieTmp[i].Address;
                    Network.Objects[ObjectIndex].Devices[i].Identifier = DevcieTmp[i].Identifier;
                    Network.Objects[ObjectIndex].Devices[i].SerialNumber = DevcieTmp[i].SerialNumber;
                    Network.Objects[ObjectIndex].Devices[i].SessionState = DevcieTmp[i].SessionState;
                    Network.Objects[ObjectIndex].Devices[i].ErrorDescription = DevcieTmp[i].ErrorDescription;
                    Network.Objects[ObjectIndex].Devices[i].UseSessionParam = DevcieTmp[i].UseSessionParam;
                    Network.Objects[ObjectIndex].Devices[i].UserName = DevcieTmp[i].UserName;
                    Network.Objects[ObjectIndex].Devices[i].UserPass = DevcieTmp[i].UserPass;
                    Network.Objects[ObjectIndex].Devices[i].SessionTimeOut = DevcieTmp[i].SessionTimeOut;
                    Network.Objects[ObjectIndex].Devices[i].ProtocolID = DevcieTmp[i].ProtocolID;
                    Network.Objects[ObjectIndex].Devices[i].CommChanID = DevcieTmp[i].CommChanID;
                    Network.Objects[ObjectIndex].Devices[i].StorageID = DevcieTmp[i].StorageID;
                }

                // The key input joins the object index, the new device's index and
                // DateTime.Now.Ticks, and cMain.CreateHashString turns it into the key. Devices
                // added at the same position at different times therefore have different inputs.
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UniqueKey =
                    cMain.CreateHashString(ObjectIndex.ToString() + 
                    (Network.Objects[ObjectIndex].Devices.Length - 1).ToString() +
                    DateTime.Now.Ticks.ToString());
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ModuleDesc = ModuleDescription;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].VersionDesc = VersionDescription;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Caption = Caption;
                // State 0 maps to the "not polled" icons in GetNetworkDeviceImageIndex. Together
                // with SessionState 0, the new device shows icon 2.
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ExchangeState = 0;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Checked = false;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Address = Address;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Identifier = "";
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SerialNumber = "";
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SessionState = 0;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ErrorDescription = "";
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UseSessionParam = false;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UserName = "";
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UserPass = "";
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SessionTimeOut = 100;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ProtocolID = -1;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].CommChanID = -1;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].StorageID = -1;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Adds a fully specified device to a valid object after making its caption unique. If a
        /// device with the same Address and Identifier exists, the user is asked whether to
        /// overwrite it. Yes replaces every field of that device; No leaves the list unchanged.
        /// Both answers return true without appending. Returns false only for an out-of-range
        /// ObjectIndex.
        /// </summary>
        public static bool AddNewDeviceEx(int ObjectIndex, cGroup.DEVICE NewDevice)
        {
            int i, j;
            string CaptionTmp = NewDevice.Caption;
            uint NewCaptionIdx;
            DEVICE[] DevcieTmp;
            string msg;

            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                // NewDevice is a struct passed by value, so the caption change here does not
                // affect the caller's copy.
                NewCaptionIdx = 1;
                while (true)
                {
                    if (FindCaptionInDeviceList(ObjectIndex, NewDevice.Caption) == false)
                    {
                        break;
                    }
                    NewCaptionIdx++;
                    NewDevice.Caption = CaptionTmp + " (" + NewCaptionIdx.ToString() + ")";
                }

                // Only the first device that matches on both Address and Identifier is considered,
                // because the method returns inside this loop.
                for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                {
                    if ((Network.Objects[ObjectIndex].Devices[i].Address == NewDevice.Address) &&
                        (Network.Objects[ObjectIndex].Devices[i].Identifier == NewDevice.Identifier))
                    {
                        msg = cConst.DEVICE_CAP + " " + Network.Objects[ObjectIndex].Devices[i].Caption +
                            " " + cConst.NETWORK_DEVICES_EXIST_QUESTION1_CAP + " " +
                            Network.Objects[ObjectIndex].Devices[i].Address.ToString() + " " +
                            cConst.NETWORK_DEVICES_EXIST_QUESTION2_CAP + " " +
                            Network.Objects[ObjectIndex].Devices[i].Identifier + " " +
                            cConst.NETWORK_DEVICES_EXIST_QUESTION3_CAP;
                        // The prompt names the existing device's caption, address and identifier,
                        // joined with the cConst question texts. Yes is the default button.
                        if (MessageBox.Show(msg, cConst.WARNING_CAPTION, MessageBoxButtons.YesNo,
                            MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
                        {
                            NewCaptionIdx = 1;
                            // The device being overwritten may keep its own caption, because the
                            // loop also stops when the candidate equals that device's current
                            // caption.
                            while (true)
                            {
                                if ((Network.Objects[ObjectIndex].Devices[i].Caption == NewDevice.Caption) ||
                                    (FindCaptionInDeviceList(ObjectIndex, NewDevice.Caption) == false))
                                {
                                    break;
                                }
                                NewCaptionIdx++;
                                NewDevice.Caption = CaptionTmp + " (" + NewCaptionIdx.ToString() + ")";
                            }

                            // Overwriting replaces every field, including UniqueKey, the check
                            // state and the exchange and session states, with the values from
                            // NewDevice.
                            Network.Objects[ObjectIndex].Devices[i].UniqueKey = NewDevice.UniqueKey;
                            Network.Objects[ObjectIndex].Devices[i].ModuleDesc = NewDevice.ModuleDesc;
                            Network.Objects[ObjectIndex].Devices[i].VersionDesc = NewDevice.VersionDesc;
                            Network.Objects[ObjectIndex].Devices[i].Caption = NewDevice.Caption;
                            Network.Objects[ObjectIndex].Devices[i].ExchangeState = NewDevice.ExchangeState;
                            Network.Objects[ObjectIndex].Devices[i].Checked = NewDevice.Checked;
                            Network.Objects[ObjectIndex].Devices[i].Address = NewDevice.Address;
                            Network.Objects[ObjectIndex].Devices[i].Identifier = NewDevice.Identifier;
                            Network.Objects[ObjectIndex].Devices[i].SerialNumber = NewDevice.SerialNumber;
                            Network.Objects[ObjectIndex].Devices[i].SessionState = NewDevice.SessionState;
                            Network.Objects[ObjectIndex].Devices[i].ErrorDescription = NewDevice.ErrorDescription;
                            Network.Objects[ObjectIndex].Devices[i].UseSessionParam = NewDevice.UseSessionParam;
                            Network.Objects[ObjectIndex].Devices[i].UserName = NewDevice.UserName;
                            Network.Objects[ObjectIndex].Devices[i].UserPass = NewDevice.UserPass;
                            Network.Objects[ObjectIndex].Devices[i].SessionTimeOut = NewDevice.SessionTimeOut;
                            Network.Objects[ObjectIndex].Devices[i].ProtocolID = NewDevice.ProtocolID;
                            Network.Objects[ObjectIndex].Devices[i].CommChanID = NewDevice.CommChanID;
                            Network.Objects[ObjectIndex].Devices[i].StorageID = NewDevice.StorageID;
                        }
                        // Both answers end here with true. The caller cannot tell from the result
                        // whether a device was overwritten or left alone.
                        return true;
                    }
                }

                // When no device matches, the list is copied into an array one slot longer, as
                // AddNewDevice does. NewDevice's UniqueKey and all its other fields are used as
                // given.
                DevcieTmp = new DEVICE[Network.Objects[ObjectIndex].Devices.Length];
                for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                {
                    DevcieTmp[i].UniqueKey = Network.Objects[ObjectIndex].Devices[i].UniqueKey;
                    DevcieTmp[i].ModuleDesc = Network.Objects[ObjectIndex].Devices[i].ModuleDesc;
                    DevcieTmp[i].VersionDesc = Network.Objects[ObjectIndex].Devices[i].VersionDesc;
                    DevcieTmp[i].Caption = Network.Objects[ObjectIndex].Devices[i].Caption;
                    DevcieTmp[i].ExchangeState = Network.Objects[ObjectIndex].Devices[i].ExchangeState;
                    DevcieTmp[i].Checked = Network.Objects[ObjectIndex].Devices[i].Checked;
                    DevcieTmp[i].Address = Network.Objects[ObjectIndex].Devices[i].Address;
                    DevcieTmp[i].Identifier = Network.Objects[ObjectIndex].Devices[i].Identifier;
                    DevcieTmp[i].SerialNumber = Network.Objects[ObjectIndex].Devices[i].SerialNumber;
                    DevcieTmp[i].SessionState = Network.Objects[ObjectIndex].Devices[i].SessionState;
                    DevcieTmp[i].ErrorDescription = Network.Objects[ObjectIndex].Devices[i].ErrorDescription;
                    DevcieTmp[i].UseSessionParam = Network.Objects[ObjectIndex].Devices[i].UseSessionParam;
                    DevcieTmp[i].UserName = Network.Objects[ObjectIndex].Devices[i].UserName;
                    DevcieTmp[i].UserPass = Network.Objects[ObjectIndex].Devices[i].UserPass;
                    DevcieTmp[i].SessionTimeOut = Network.Objects[ObjectIndex].Devices[i].SessionTimeOut;
                    DevcieTmp[i].ProtocolID = Network.Objects[ObjectIndex].Devices[i].ProtocolID;
                    DevcieTmp[i].CommChanID = Network.Objects[ObjectIndex].Devices[i].CommChanID;
                    DevcieTmp[i].StorageID = Network.Objects[ObjectIndex].Devices[i].StorageID;
                }

                Network.Objects[ObjectIndex].Devices = new DEVICE[DevcieTmp.Length + 1];
                for (i = 0; i < DevcieTmp.Length; i++)
                {
                    Network.Objects[ObjectIndex].Devices[i].UniqueKey = DevcieTmp[i].UniqueKey;
                    Network.Objects[ObjectIndex].Devices[i].ModuleDesc = DevcieTmp[i].ModuleDesc;
                    Network.Objects[ObjectIndex].Devices[i].VersionDesc = DevcieTmp[i].VersionDesc;
                    Network.Objects[ObjectIndex].Devices[i].Caption = DevcieTmp[i].Caption;
                    Network.Objects[ObjectIndex].Devices[i].ExchangeState = DevcieTmp[i].ExchangeState;
                    Network.Objects[ObjectIndex].Devices[i].Checked = DevcieTmp[i].Checked;
                    Network.Objects[ObjectIndex].Devices[i].Address = DevcieTmp[i].Address;
                    Network.Objects[ObjectIndex].Devices[i].Identifier = DevcieTmp[i].Identifier;
                    Network.Objects[ObjectIndex].Devices[i].SerialNumber = DevcieTmp[i].SerialNumber;
                    Network.Objects[ObjectIndex].Devices[i].SessionState = DevcieTmp[i].SessionState;
                    Network.Objects[ObjectIndex].Devices[i].ErrorDescription = DevcieTmp[i].ErrorDescription;
                    Network.Objects[ObjectIndex].Devices[i].UseSessionParam = DevcieTmp[i].UseSessionParam;
                    Network.Objects[ObjectIndex].Devices[i].UserName = DevcieTmp[i].UserName;
                    Network.Objects[ObjectIndex].Devices[i].UserPass = DevcieTmp[i].UserPass;
                    Network.Objects[ObjectIndex].Devices[i].SessionTimeOut = DevcieTmp[i].SessionTimeOut;
                    Network.Objects[ObjectIndex].Devices[i].ProtocolID = DevcieTmp[i].ProtocolID;
                    Network.Objects[ObjectIndex].Devices[i].CommChanID = DevcieTmp[i].CommChanID;
                    Network.Objects[ObjectIndex].Devices[i].StorageID = DevcieTmp[i].StorageID;
                }
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UniqueKey = NewDevice.UniqueKey;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ModuleDesc = NewDevice.ModuleDesc;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].VersionDesc = NewDevice.VersionDesc;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Caption = NewDevice.Caption;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ExchangeState = NewDevice.ExchangeState;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Checked = NewDevice.Checked;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Address = NewDevice.Address;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].Identifier = NewDevice.Identifier;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SerialNumber = NewDevice.SerialNumber;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SessionState = NewDevice.SessionState;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ErrorDescription = NewDevice.ErrorDescription;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UseSessionParam = NewDevice.UseSessionParam;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UserName = NewDevice.UserName;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].UserPass = NewDevice.UserPass;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].SessionTimeOut = NewDevice.SessionTimeOut;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].ProtocolID = NewDevice.ProtocolID;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].CommChanID = NewDevice.CommChanID;
                Network.Objects[ObjectIndex].Devices[Network.Objects[ObjectIndex].Devices.Length - 1].StorageID = NewDevice.StorageID;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Appends an entry to the directory chosen by ItemType and returns true. The new entry is
        /// always last and gets a caption unique within its list, the smallest unused non-negative
        /// ID, and its own copy of SettingStruct.
        /// </summary>
        public static bool AddNewDirectoryItem(byte ItemType, string TypeDescription, string Caption, string Description, byte[] SettingStruct)
        {
            int i, j, k;
            string CaptionTmp = Caption;
            uint NewCaptionIdx;
            MODULE_SETTING[] ModuleTmp, ModuleList;

            // ModuleList points to the current array only for the lookups. The rebuilt array is
            // written back to the Network field itself in the second switch.
            switch (ItemType)
            {
                case 0:
                    ModuleList = Network.Protocol;
                    break;
                case 1:
                    ModuleList = Network.CommChan;
                    break;
                case 2:
                    ModuleList = Network.Storage;
                    break;
                default:
                    return false;
            }

            // Any empty string or a null SettingStruct makes the method return false without
            // changing anything. An empty SettingStruct is accepted.
            if ((TypeDescription != "") && (Caption != "") && (Description != "") && (SettingStruct != null))
            {
                NewCaptionIdx = 1;
                while (true)
                {
                    if (FindCaptionInModuleList(ModuleList, Caption) == false)
                    {
                        break;
                    }
                    NewCaptionIdx++;
                    Caption = CaptionTmp + " (" + NewCaptionIdx.ToString() + ")";
                }

                // Finds the smallest free ID from 0 upward: with IDs {0, 1, 3}, the new entry gets
                // 2. IDs freed by DeleteDirectoryItem are therefore reused by later additions.
                k = 0;
                while (true)
                {
                    if (GetModuleIndexByID(ModuleList, k) < 0)
                    {
                        break;
                    }
                    k++;
                }

                // Existing entries, including their Setting bytes, are copied into a temporary
                // array and then into a new array one slot longer.
                ModuleTmp = new MODULE_SETTING[ModuleList.Length];
                for (i = 0; i < ModuleList.Length; i++)
                {
                    ModuleTmp[i].ID = ModuleList[i].ID;
                    ModuleTmp[i].TypeDescription = ModuleList[i].TypeDescription;
                    ModuleTmp[i].Caption = ModuleList[i].Caption;
                    ModuleTmp[i].Description = ModuleList[i].Description;
                    ModuleTmp[i].Setting = new byte[ModuleList[i].Setting.Length];
                    for (j = 0; j < ModuleList[i].Setting.Length; j++)
                    {
                        ModuleTmp[i].Setting[j] = ModuleList[i].Setting[j];
                    }
                }
                // ItemType has already passed the first switch, so this default branch cannot be
                // reached with a value the first switch rejected.
                switch(ItemType)
                {
                    case 0:
                        Network.Protocol = new cGroup.MODULE_SETTING[ModuleTmp.Length + 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            Network.Protocol[i].ID = ModuleTmp[i].ID;
                            Network.Protocol[i].TypeDescription = ModuleTmp[i].TypeDescription;
                            Network.Protocol[i].Caption = ModuleTmp[i].Caption;
                            Network.Protocol[i].Description = ModuleTmp[i].Description;
                            Network.Protocol[i].Setting = new byte[ModuleTmp[i].Setting.Length];
                            for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                            {
                                Network.Protocol[i].Setting[j] = ModuleTmp[i].Setting[j];
                            }
                        }
                        // The new entry is placed last. CheckNetworkUpdate reads the last
                        // element's ID to learn the ID that was assigned.
                        Network.Protocol[Network.Protocol.Length - 1].ID = k;
                        Network.Protocol[Network.Protocol.Length - 1].TypeDescription = TypeDescription;
                        Network.Protocol[Network.Protocol.Length - 1].Caption = Caption;
                        Network.Protocol[Network.Protocol.Length - 1].Description = Description;
                        Network.Protocol[Network.Protocol.Length - 1].Setting = new byte[SettingStruct.Length];
                        for (i = 0; i < SettingStruct.Length; i++)
                        {
                            Network.Protocol[Network.Protocol.Length - 1].Setting[i] = SettingStruct[i];
                        }
                    break;
                    case 1:
                        Network.CommChan = new cGroup.MODULE_SETTING[ModuleTmp.Length + 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            Network.CommChan[i].ID = ModuleTmp[i].ID;
                            Network.CommChan[i].TypeDescription = ModuleTmp[i].TypeDescription;
                            Network.CommChan[i].Caption = ModuleTmp[i].Caption;
                            Network.CommChan[i].Description = ModuleTmp[i].Description;
                            Network.CommChan[i].Setting = new byte[ModuleTmp[i].Setting.Length];
                            for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                            {
                                Network.CommChan[i].Setting[j] = ModuleTmp[i].Setting[j];
                            }
                        }
                        Network.CommChan[Network.CommChan.Length - 1].ID = k;
                        Network.CommChan[Network.CommChan.Length - 1].TypeDescription = TypeDescription;
                        Network.CommChan[Network.CommChan.Length - 1].Caption = Caption;
                        Network.CommChan[Network.CommChan.Length - 1].Description = Description;
                        Network.CommChan[Network.CommChan.Length - 1].Setting = new byte[SettingStruct.Length];
                        for (i = 0; i < SettingStruct.Length; i++)
                        {
                            Network.CommChan[Network.CommChan.Length - 1].Setting[i] = SettingStruct[i];
                        }
                    break;
                    case 2:
                        Network.Storage = new cGroup.MODULE_SETTING[ModuleTmp.Length + 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            Network.Storage[i].ID = ModuleTmp[i].ID;
                            Network.Storage[i].TypeDescription = ModuleTmp[i].TypeDescription;
                            Network.Storage[i].Caption = ModuleTmp[i].Caption;
                            Network.Storage[i].Description = ModuleTmp[i].Description;
                            Network.Storage[i].Setting = new byte[ModuleTmp[i].Setting.Length];
                            for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                            {
                                Network.Storage[i].Setting[j] = ModuleTmp[i].Setting[j];
                            }
                        }
                        Network.Storage[Network.Storage.Length - 1].ID = k;
                        Network.Storage[Network.Storage.Length - 1].TypeDescription = TypeDescription;
                        Network.Storage[Network.Storage.Length - 1].Caption = Caption;
                        Network.Storage[Network.Storage.Length - 1].Description = Description;
                        Network.Storage[Network.Storage.Length - 1].Setting = new byte[SettingStruct.Length];
                        for (i = 0; i < SettingStruct.Length; i++)
                        {
                            Network.Storage[Network.Storage.Length - 1].Setting[i] = SettingStruct[i];
                        }
                        break;
                    default:
                        return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Duplicates the entry with CopyID through AddNewDirectoryItem, prefixing its caption with
        /// cConst.SUBCOPY_CAP and a space. The copy gets a new ID and its own Setting array.
        /// Returns false when ItemType is invalid, the ID is not found, or the add fails.
        /// </summary>
        public static bool AddDirectoryItemCopy(byte ItemType, int CopyID)
        {
            int i, TmpIdx = -1;
            MODULE_SETTING[] ModuleList;

            switch (ItemType)
            {
                case 0:
                    ModuleList = Network.Protocol;
                    break;
                case 1:
                    ModuleList = Network.CommChan;
                    break;
                case 2:
                    ModuleList = Network.Storage;
                    break;
                default:
                    return false;
            }

            for (i = 0; i < ModuleList.Length; i++)
            {
                if (CopyID == ModuleList[i].ID)
                {
                    TmpIdx = i;
                    break;
                }
            }
            if (TmpIdx >= 0)
            {
                // Caption de-duplication still applies. Copying the same entry twice gives the
                // prefixed caption the first time and that caption with " (2)" the second time.
                return AddNewDirectoryItem(ItemType, ModuleList[TmpIdx].TypeDescription, cConst.SUBCOPY_CAP + " " +
                    ModuleList[TmpIdx].Caption, ModuleList[TmpIdx].Description, ModuleList[TmpIdx].Setting);
            }
            return false;
        }

        /// <summary>
        /// Removes every object, with all its devices, by assigning an empty array. Always returns
        /// true.
        /// </summary>
        public static bool DeleteAllNetworkObjects()
        {
            Network.Objects = new cGroup.OBJECT[0];
            return true;
        }

        /// <summary>
        /// Empties every object's device list but keeps the objects themselves. Always returns
        /// true.
        /// </summary>
        public static bool DeleteAllNetworkDevices()
        {
            int i;
            for (i = 0; i < Network.Objects.Length; i++)
            {
                Network.Objects[i].Devices = new cGroup.DEVICE[0];
            }
            return true;
        }

        /// <summary>
        /// Empties one object's device list. Returns false for an out-of-range index.
        /// </summary>
        public static bool DeleteAllObjectDevices(int ObjectIndex)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                Network.Objects[ObjectIndex].Devices = new cGroup.DEVICE[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes one object by copying all objects into a temporary array, then into an array one
        /// shorter, skipping ObjectIndex. Later objects move down one place. Returns false for an
        /// out-of-range index.
        /// </summary>
        public static bool DeleteObject(int ObjectIndex)
        {
            int i, j, k;
            OBJECT[] ObjTmp = new OBJECT[Network.Objects.Length];
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                for (i = 0; i < Network.Objects.Length; i++)
                {
                    ObjTmp[i].Caption = Network.Objects[i].Caption;
                    ObjTmp[i].Address = Network.Objects[i].Address;
                    ObjTmp[i].Identifier = Network.Objects[i].Identifier;
                    ObjTmp[i].ComputerAddress = Network.Objects[i].ComputerAddress;
                    ObjTmp[i].CommChanID = Network.Objects[i].CommChanID;
                    ObjTmp[i].StorageID = Network.Objects[i].StorageID;
                    ObjTmp[i].Devices = new DEVICE[Network.Objects[i].Devices.Length];
                    for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                    {
                        ObjTmp[i].Devices[j].UniqueKey = Network.Objects[i].Devices[j].UniqueKey;
                        ObjTmp[i].Devices[j].ModuleDesc = Network.Objects[i].Devices[j].ModuleDesc;
                        ObjTmp[i].Devices[j].VersionDesc = Network.Objects[i].Devices[j].VersionDesc;
                        ObjTmp[i].Devices[j].Caption = Network.Objects[i].Devices[j].Caption;
                        ObjTmp[i].Devices[j].ExchangeState = Network.Objects[i].Devices[j].ExchangeState;
                        ObjTmp[i].Devices[j].Checked = Network.Objects[i].Devices[j].Checked;
                        ObjTmp[i].Devices[j].Address = Network.Objects[i].Devices[j].Address;
                        ObjTmp[i].Devices[j].Identifier = Network.Objects[i].Devices[j].Identifier;
                        ObjTmp[i].Devices[j].SerialNumber = Network.Objects[i].Devices[j].SerialNumber;
                        ObjTmp[i].Devices[j].SessionState = Network.Objects[i].Devices[j].SessionState;
                        ObjTmp[i].Devices[j].ErrorDescription = Network.Objects[i].Devices[j].ErrorDescription;
                        ObjTmp[i].Devices[j].UseSessionParam = Network.Objects[i].Devices[j].UseSessionParam;
                        ObjTmp[i].Devices[j].UserName = Network.Objects[i].Devices[j].UserName;
                        ObjTmp[i].Devices[j].UserPass = Network.Objects[i].Devices[j].UserPass;
                        ObjTmp[i].Devices[j].SessionTimeOut = Network.Objects[i].Devices[j].SessionTimeOut;
                        ObjTmp[i].Devices[j].ProtocolID = Network.Objects[i].Devices[j].ProtocolID;
                        ObjTmp[i].Devices[j].CommChanID = Network.Objects[i].Devices[j].CommChanID;
                        ObjTmp[i].Devices[j].StorageID = Network.Objects[i].Devices[j].StorageID;
                    }
                }

                // j counts the slots written in the new array, so it trails i by one after the
                // skipped object. Deleting index 1 from [A, B, C] gives [A, C].
                j = 0;
                Network.Objects = new cGroup.OBJECT[ObjTmp.Length - 1];
                for (i = 0; i < ObjTmp.Length; i++)
                {
                    if (i != ObjectIndex)
                    {
                        Network.Objects[j].Caption = ObjTmp[i].Caption;
                        Network.Objects[j].Address = ObjTmp[i].Address;
                        Network.Objects[j].Identifier = ObjTmp[i].Identifier;
                        Network.Objects[j].ComputerAddress = ObjTmp[i].ComputerAddress;
                        Network.Objects[j].CommChanID = ObjTmp[i].CommChanID;
                        Network.Objects[j].StorageID = ObjTmp[i].StorageID;
                        Network.Objects[j].Devices = new DEVICE[ObjTmp[i].Devices.Length];
                        for (k = 0; k < ObjTmp[i].Devices.Length; k++)
                        {
                            Network.Objects[j].Devices[k].UniqueKey = ObjTmp[i].Devices[k].UniqueKey;
                            Network.Objects[j].Devices[k].ModuleDesc = ObjTmp[i].Devices[k].ModuleDesc;
                            Network.Objects[j].Devices[k].VersionDesc = ObjTmp[i].Devices[k].VersionDesc;
                            Network.Objects[j].Devices[k].Caption = ObjTmp[i].Devices[k].Caption;
                            Network.Objects[j].Devices[k].ExchangeState = ObjTmp[i].Devices[k].ExchangeState;
                            Network.Objects[j].Devices[k].Checked = ObjTmp[i].Devices[k].Checked;
                            Network.Objects[j].Devices[k].Address = ObjTmp[i].Devices[k].Address;
                            Network.Objects[j].Devices[k].Identifier = ObjTmp[i].Devices[k].Identifier;
                            Network.Objects[j].Devices[k].SerialNumber = ObjTmp[i].Devices[k].SerialNumber;
                            Network.Objects[j].Devices[k].SessionState = ObjTmp[i].Devices[k].SessionState;
                            Network.Objects[j].Devices[k].ErrorDescription = ObjTmp[i].Devices[k].ErrorDescription;
                            Network.Objects[j].Devices[k].UseSessionParam = ObjTmp[i].Devices[k].UseSessionParam;
                            Network.Objects[j].Devices[k].UserName = ObjTmp[i].Devices[k].UserName;
                            Network.Objects[j].Devices[k].UserPass = ObjTmp[i].Devices[k].UserPass;
                            Network.Objects[j].Devices[k].SessionTimeOut = ObjTmp[i].Devices[k].SessionTimeOut;
                            Network.Objects[j].Devices[k].ProtocolID = ObjTmp[i].Devices[k].ProtocolID;
                            Network.Objects[j].Devices[k].CommChanID = ObjTmp[i].Devices[k].CommChanID;
                            Network.Objects[j].Devices[k].StorageID = ObjTmp[i].Devices[k].StorageID;
                        }

                        j++;
                    }
                }
                // SelectedDevice is emptied because positions after the deleted object have
                // shifted. The next selection-count call rebuilds it.
                cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[0];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes one device from one object the same way, moving later devices down. Returns
        /// false when either index is out of range. CheckNetworkDeviceSupport relies on this shift
        /// when it steps its index back.
        /// </summary>
        public static bool DeleteDevice(int ObjectIndex, int DeviceIndex)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    int i, j;
                    DEVICE[] DevTmp = new DEVICE[Network.Objects[ObjectIndex].Devices.Length];
                    for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                    {
                        DevTmp[i].UniqueKey = Network.Objects[ObjectIndex].Devices[i].UniqueKey;
                        DevTmp[i].ModuleDesc = Network.Objects[ObjectIndex].Devices[i].ModuleDesc;
                        DevTmp[i].VersionDesc = Network.Objects[ObjectIndex].Devices[i].VersionDesc;
                        DevTmp[i].Caption = Network.Objects[ObjectIndex].Devices[i].Caption;
                        DevTmp[i].ExchangeState = Network.Objects[ObjectIndex].Devices[i].ExchangeState;
                        DevTmp[i].Checked = Network.Objects[ObjectIndex].Devices[i].Checked;
                        DevTmp[i].Address = Network.Objects[ObjectIndex].Devices[i].Address;
                        DevTmp[i].Identifier = Network.Objects[ObjectIndex].Devices[i].Identifier;
                        DevTmp[i].SerialNumber = Network.Objects[ObjectIndex].Devices[i].SerialNumber;
                        DevTmp[i].SessionState = Network.Objects[ObjectIndex].Devices[i].SessionState;
                        DevTmp[i].ErrorDescription = Network.Objects[ObjectIndex].Devices[i].ErrorDescription;
                        DevTmp[i].UseSessionParam = Network.Objects[ObjectIndex].Devices[i].UseSessionParam;
                        DevTmp[i].UserName = Network.Objects[ObjectIndex].Devices[i].UserName;
                        DevTmp[i].UserPass = Network.Objects[ObjectIndex].Devices[i].UserPass;
                        DevTmp[i].SessionTimeOut = Network.Objects[ObjectIndex].Devices[i].SessionTimeOut;
                        DevTmp[i].ProtocolID = Network.Objects[ObjectIndex].Devices[i].ProtocolID;
                        DevTmp[i].CommChanID = Network.Objects[ObjectIndex].Devices[i].CommChanID;
                        DevTmp[i].StorageID = Network.Objects[ObjectIndex].Devices[i].StorageID;
                    }

                    j = 0;
                    // The new array is one shorter, and i == DeviceIndex is the only slot skipped.
                    // Removing the last device leaves an empty array.
                    Network.Objects[ObjectIndex].Devices = new DEVICE[DevTmp.Length - 1];
                    for (i = 0; i < DevTmp.Length; i++)
                    {
                        if (i != DeviceIndex)
                        {
                            Network.Objects[ObjectIndex].Devices[j].UniqueKey = DevTmp[i].UniqueKey;
                            Network.Objects[ObjectIndex].Devices[j].ModuleDesc = DevTmp[i].ModuleDesc;
                            Network.Objects[ObjectIndex].Devices[j].VersionDesc = DevTmp[i].VersionDesc;
                            Network.Objects[ObjectIndex].Devices[j].Caption = DevTmp[i].Caption;
                            Network.Objects[ObjectIndex].Devices[j].ExchangeState = DevTmp[i].ExchangeState;
                            Network.Objects[ObjectIndex].Devices[j].Checked = DevTmp[i].Checked;
                            Network.Objects[ObjectIndex].Devices[j].Address = DevTmp[i].Address;
                            Network.Objects[ObjectIndex].Devices[j].Identifier = DevTmp[i].Identifier;
                            Network.Objects[ObjectIndex].Devices[j].SerialNumber = DevTmp[i].SerialNumber;
                            Network.Objects[ObjectIndex].Devices[j].SessionState = DevTmp[i].SessionState;
                            Network.Objects[ObjectIndex].Devices[j].ErrorDescription = DevTmp[i].ErrorDescription;
                            Network.Objects[ObjectIndex].Devices[j].UseSessionParam = DevTmp[i].UseSessionParam;
                            Network.Objects[ObjectIndex].Devices[j].UserName = DevTmp[i].UserName;
                            Network.Objects[ObjectIndex].Devices[j].UserPass = DevTmp[i].UserPass;
                            Network.Objects[ObjectIndex].Devices[j].SessionTimeOut = DevTmp[i].SessionTimeOut;
                            Network.Objects[ObjectIndex].Devices[j].ProtocolID = DevTmp[i].ProtocolID;
                            Network.Objects[ObjectIndex].Devices[j].CommChanID = DevTmp[i].CommChanID;
                            Network.Objects[ObjectIndex].Devices[j].StorageID = DevTmp[i].StorageID;
                            j++;
                        }
                    }
                    // SelectedDevice is emptied because device positions in this object have
                    // changed.
                    cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[0];
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Removes the entry with DeleteID from the directory chosen by ItemType. Every reference
        /// to that ID is then set to -1: in devices, in objects (channel and storage only, since
        /// objects have no protocol link) and in DeviceSetting. Returns false for an invalid
        /// ItemType or an unknown ID.
        /// </summary>
        public static bool DeleteDirectoryItem(byte ItemType, int DeleteID)
        {
            int i, j, k;
            MODULE_SETTING[] ModuleTmp, ModuleList;
            switch (ItemType)
            {
                case 0:
                    ModuleList = Network.Protocol;
                    break;
                case 1:
                    ModuleList = Network.CommChan;
                    break;
                case 2:
                    ModuleList = Network.Storage;
                    break;
                default:
                    return false;
            }

            // The ID must exist, because the rebuilt array is made exactly one element shorter
            // than the original.
            if (GetModuleIndexByID(ModuleList, DeleteID) >= 0)
            {
                ModuleTmp = new MODULE_SETTING[ModuleList.Length];
                for (i = 0; i < ModuleList.Length; i++)
                {
                    ModuleTmp[i].ID = ModuleList[i].ID;
                    ModuleTmp[i].TypeDescription = ModuleList[i].TypeDescription;
                    ModuleTmp[i].Caption = ModuleList[i].Caption;
                    ModuleTmp[i].Description = ModuleList[i].Description;
                    ModuleTmp[i].Setting = new byte[ModuleList[i].Setting.Length];
                    for (j = 0; j < ModuleList[i].Setting.Length; j++)
                    {
                        ModuleTmp[i].Setting[j] = ModuleList[i].Setting[j];
                    }
                }

                // k is the write position in the new array. Remaining entries keep their order and
                // their IDs, so references to them stay valid.
                k = 0;
                switch (ItemType)
                {
                    case 0:
                        Network.Protocol = new cGroup.MODULE_SETTING[ModuleTmp.Length - 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            if (ModuleTmp[i].ID != DeleteID)
                            {
                                Network.Protocol[k].ID = ModuleTmp[i].ID;
                                Network.Protocol[k].TypeDescription = ModuleTmp[i].TypeDescription;
                                Network.Protocol[k].Caption = ModuleTmp[i].Caption;
                                Network.Protocol[k].Description = ModuleTmp[i].Description;
                                Network.Protocol[k].Setting = new byte[ModuleTmp[i].Setting.Length];
                                for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                                {
                                    Network.Protocol[k].Setting[j] = ModuleTmp[i].Setting[j];
                                }
                                k++;
                            }
                        }
                        // Clears the protocol link of every device that used the deleted entry.
                        // Objects carry no protocol ID, so only devices are checked.
                        for (i = 0; i < Network.Objects.Length; i++)
                        {
                            for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                            {
                                if (Network.Objects[i].Devices[j].ProtocolID == DeleteID)
                                {
                                    Network.Objects[i].Devices[j].ProtocolID = -1;
                                }
                            }
                        }
                        for (i = 0; i < Network.DeviceSetting.Length; i++)
                        {
                            if (Network.DeviceSetting[i].ProtocolID == DeleteID)
                            {
                                Network.DeviceSetting[i].ProtocolID = -1;
                                // If the matching module setting belongs to the active module,
                                // ActiveModule's protocol ID is cleared too and SettingSet is set
                                // to false.
                                if (cGroup.ActiveModule.ModuleName == cGroup.Network.DeviceSetting[i].ModuleDesc)
                                {
                                    cGroup.ActiveModule.ProtocolID = -1;
                                    cGroup.ActiveModule.SettingSet = false;
                                }
                            }
                        }
                        return true;
                    case 1:
                        Network.CommChan = new cGroup.MODULE_SETTING[ModuleTmp.Length - 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            if (ModuleTmp[i].ID != DeleteID)
                            {
                                Network.CommChan[k].ID = ModuleTmp[i].ID;
                                Network.CommChan[k].TypeDescription = ModuleTmp[i].TypeDescription;
                                Network.CommChan[k].Caption = ModuleTmp[i].Caption;
                                Network.CommChan[k].Description = ModuleTmp[i].Description;
                                Network.CommChan[k].Setting = new byte[ModuleTmp[i].Setting.Length];
                                for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                                {
                                    Network.CommChan[k].Setting[j] = ModuleTmp[i].Setting[j];
                                }
                                k++;
                            }
                        }
                        // Both the object-level and device-level channel links are cleared.
                        for (i = 0; i < Network.Objects.Length; i++)
                        {
                            if (Network.Objects[i].CommChanID == DeleteID)
                            {
                                Network.Objects[i].CommChanID = -1;
                            }
                            for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                            {
                                if (Network.Objects[i].Devices[j].CommChanID == DeleteID)
                                {
                                    Network.Objects[i].Devices[j].CommChanID = -1;
                                }
                            }
                        }
                        for (i = 0; i < Network.DeviceSetting.Length; i++)
                        {
                            if (Network.DeviceSetting[i].CommChanID == DeleteID)
                            {
                                Network.DeviceSetting[i].CommChanID = -1;
                                if (cGroup.ActiveModule.ModuleName == cGroup.Network.DeviceSetting[i].ModuleDesc)
                                {
                                    cGroup.ActiveModule.CommChanID = -1;
                                    cGroup.ActiveModule.SettingSet = false;
                                }
                            }
                        }
                        return true;
                    case 2:
                        Network.Storage = new cGroup.MODULE_SETTING[ModuleTmp.Length - 1];
                        for (i = 0; i < ModuleTmp.Length; i++)
                        {
                            if (ModuleTmp[i].ID != DeleteID)
                            {
                                Network.Storage[k].ID = ModuleTmp[i].ID;
                                Network.Storage[k].TypeDescription = ModuleTmp[i].TypeDescription;
                                Network.Storage[k].Caption = ModuleTmp[i].Caption;
                                Network.Storage[k].Description = ModuleTmp[i].Description;
                                Network.Storage[k].Setting = new byte[ModuleTmp[i].Setting.Length];
                                for (j = 0; j < ModuleTmp[i].Setting.Length; j++)
                                {
                                    Network.Storage[k].Setting[j] = ModuleTmp[i].Setting[j];
                                }
                                k++;
                            }
                        }
                        for (i = 0; i < Network.Objects.Length; i++)
                        {
                            if (Network.Objects[i].StorageID == DeleteID)
                            {
                                Network.Objects[i].StorageID = -1;
                            }
                            for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                            {
                                if (Network.Objects[i].Devices[j].StorageID == DeleteID)
                                {
                                    Network.Objects[i].Devices[j].StorageID = -1;
                                }
                            }
                        }
                        for (i = 0; i < Network.DeviceSetting.Length; i++)
                        {
                            if (Network.DeviceSetting[i].StorageID == DeleteID)
                            {
                                Network.DeviceSetting[i].StorageID = -1;
                                // For storage, ActiveModule's StorageID is cleared to match, while
                                // its SettingSet flag is not changed.
                                if (cGroup.ActiveModule.ModuleName == cGroup.Network.DeviceSetting[i].ModuleDesc)
                                {
                                    cGroup.ActiveModule.StorageID = -1;
                                }
                            }
                        }
                        return true;
                    default:
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Swaps the objects at the two positions, copying them field by field through a temporary
        /// object. Any DeviceSetting.ObjectIndex that pointed at either object is swapped too, so
        /// module settings follow their objects. Empties SelectedDevice. Returns false if either
        /// index is out of range; equal indices leave the data unchanged.
        /// </summary>
        public static bool MoveObject(int SourceObjIdx, int DestObjIdx)
        {
            int i;
            cGroup.OBJECT TmpObject = new cGroup.OBJECT();
            if ((SourceObjIdx >= 0) && (SourceObjIdx < Network.Objects.Length) &&
                (DestObjIdx >= 0) && (DestObjIdx < Network.Objects.Length))
            {
                // The destination is saved first because the source is written over it before the
                // saved copy goes into the source slot.
                TmpObject.Caption = Network.Objects[DestObjIdx].Caption;
                TmpObject.Address = Network.Objects[DestObjIdx].Address;
                TmpObject.Identifier = Network.Objects[DestObjIdx].Identifier;
                TmpObject.ComputerAddress = Network.Objects[DestObjIdx].ComputerAddress;
                TmpObject.CommChanID = Network.Objects[DestObjIdx].CommChanID;
                TmpObject.StorageID = Network.Objects[DestObjIdx].StorageID;
                TmpObject.Devices = new DEVICE[Network.Objects[DestObjIdx].Devices.Length];
                for (i = 0; i < Network.Objects[DestObjIdx].Devices.Length; i++)
                {
                    TmpObject.Devices[i].UniqueKey = Network.Objects[DestObjIdx].Devices[i].UniqueKey;
                    TmpObject.Devices[i].ModuleDesc = Network.Objects[DestObjIdx].Devices[i].ModuleDesc;
                    TmpObject.Devices[i].VersionDesc = Network.Objects[DestObjIdx].Devices[i].VersionDesc;
                    TmpObject.Devices[i].Caption = Network.Objects[DestObjIdx].Devices[i].Caption;
                    TmpObject.Devices[i].ExchangeState = Network.Objects[DestObjIdx].Devices[i].ExchangeState;
                    TmpObject.Devices[i].Checked = Network.Objects[DestObjIdx].Devices[i].Checked;
                    TmpObject.Devices[i].Address = Network.Objects[DestObjIdx].Devices[i].Address;
                    TmpObject.Devices[i].Identifier = Network.Objects[DestObjIdx].Devices[i].Identifier;
                    TmpObject.Devices[i].SerialNumber = Network.Objects[DestObjIdx].Devices[i].SerialNumber;
                    TmpObject.Devices[i].SessionState = Network.Objects[DestObjIdx].Devices[i].SessionState;
                    TmpObject.Devices[i].ErrorDescription = Network.Objects[DestObjIdx].Devices[i].ErrorDescription;
                    TmpObject.Devices[i].UseSessionParam = Network.Objects[DestObjIdx].Devices[i].UseSessionParam;
                    TmpObject.Devices[i].UserName = Network.Objects[DestObjIdx].Devices[i].UserName;
                    TmpObject.Devices[i].UserPass = Network.Objects[DestObjIdx].Devices[i].UserPass;
                    TmpObject.Devices[i].SessionTimeOut = Network.Objects[DestObjIdx].Devices[i].SessionTimeOut;
                    TmpObject.Devices[i].ProtocolID = Network.Objects[DestObjIdx].Devices[i].ProtocolID;
                    TmpObject.Devices[i].CommChanID = Network.Objects[DestObjIdx].Devices[i].CommChanID;
                    TmpObject.Devices[i].StorageID = Network.Objects[DestObjIdx].Devices[i].StorageID;
                }

                Network.Objects[DestObjIdx].Caption = Network.Objects[SourceObjIdx].Caption;
                Network.Objects[DestObjIdx].Address = Network.Objects[SourceObjIdx].Address;
                Network.Objects[DestObjIdx].Identifier = Network.Objects[SourceObjIdx].Identifier;
                Network.Objects[DestObjIdx].ComputerAddress = Network.Objects[SourceObjIdx].ComputerAddress;
                Network.Objects[DestObjIdx].CommChanID = Network.Objects[SourceObjIdx].CommChanID;
                Network.Objects[DestObjIdx].StorageID = Network.Objects[SourceObjIdx].StorageID;
                Network.Objects[DestObjIdx].Devices = new DEVICE[Network.Objects[SourceObjIdx].Devices.Length];
                for (i = 0; i < Network.Objects[SourceObjIdx].Devices.Length; i++)
                {
                    Network.Objects[DestObjIdx].Devices[i].UniqueKey = Network.Objects[SourceObjIdx].Devices[i].UniqueKey;
                    Network.Objects[DestObjIdx].Devices[i].ModuleDesc = Network.Objects[SourceObjIdx].Devices[i].ModuleDesc;
                    Network.Objects[DestObjIdx].Devices[i].VersionDesc = Network.Objects[SourceObjIdx].Devices[i].VersionDesc;
                    Network.Objects[DestObjIdx].Devices[i].Caption = Network.Objects[SourceObjIdx].Devices[i].Caption;
                    Network.Objects[DestObjIdx].Devices[i].ExchangeState = Network.Objects[SourceObjIdx].Devices[i].ExchangeState;
                    Network.Objects[DestObjIdx].Devices[i].Checked = Network.Objects[SourceObjIdx].Devices[i].Checked;
                    Network.Objects[DestObjIdx].Devices[i].Address = Network.Objects[SourceObjIdx].Devices[i].Address;
                    Network.Objects[DestObjIdx].Devices[i].Identifier = Network.Objects[SourceObjIdx].Devices[i].Identifier;
                    Network.Objects[DestObjIdx].Devices[i].SerialNumber = Network.Objects[SourceObjIdx].Devices[i].SerialNumber;
                    Network.Objects[DestObjIdx].Devices[i].SessionState = Network.Objects[SourceObjIdx].Devices[i].SessionState;
                    Network.Objects[DestObjIdx].Devices[i].ErrorDescription = Network.Objects[SourceObjIdx].Devices[i].ErrorDescription;
                    Network.Objects[DestObjIdx].Devices[i].UseSessionParam = Network.Objects[SourceObjIdx].Devices[i].UseSessionParam;
                    Network.Objects[DestObjIdx].Devices[i].UserName = Network.Objects[SourceObjIdx].Devices[i].UserName;
                    Network.Objects[DestObjIdx].Devices[i].UserPass = Network.Objects[SourceObjIdx].Devices[i].UserPass;
                    Network.Objects[DestObjIdx].Devices[i].SessionTimeOut = Network.Objects[SourceObjIdx].Devices[i].SessionTimeOut;
                    Network.Objects[DestObjIdx].Devices[i].ProtocolID = Network.Objects[SourceObjIdx].Devices[i].ProtocolID;
                    Network.Objects[DestObjIdx].Devices[i].CommChanID = Network.Objects[SourceObjIdx].Devices[i].CommChanID;
                    Network.Objects[DestObjIdx].Devices[i].StorageID = Network.Objects[SourceObjIdx].Devices[i].StorageID;
                }

                Network.Objects[SourceObjIdx].Caption = TmpObject.Caption;
                Network.Objects[SourceObjIdx].Address = TmpObject.Address;
                Network.Objects[SourceObjIdx].Identifier = TmpObject.Identifier;
                Network.Objects[SourceObjIdx].ComputerAddress = TmpObject.ComputerAddress;
                Network.Objects[SourceObjIdx].CommChanID = TmpObject.CommChanID;
                Network.Objects[SourceObjIdx].StorageID = TmpObject.StorageID;
                Network.Objects[SourceObjIdx].Devices = new DEVICE[TmpObject.Devices.Length];
                for (i = 0; i < TmpObject.Devices.Length; i++)
                {
                    Network.Objects[SourceObjIdx].Devices[i].UniqueKey = TmpObject.Devices[i].UniqueKey;
                    Network.Objects[SourceObjIdx].Devices[i].ModuleDesc = TmpObject.Devices[i].ModuleDesc;
                    Network.Objects[SourceObjIdx].Devices[i].VersionDesc = TmpObject.Devices[i].VersionDesc;
                    Network.Objects[SourceObjIdx].Devices[i].Caption = TmpObject.Devices[i].Caption;
                    Network.Objects[SourceObjIdx].Devices[i].ExchangeState = TmpObject.Devices[i].ExchangeState;
                    Network.Objects[SourceObjIdx].Devices[i].Checked = TmpObject.Devices[i].Checked;
                    Network.Objects[SourceObjIdx].Devices[i].Address = TmpObject.Devices[i].Address;
                    Network.Objects[SourceObjIdx].Devices[i].Identifier = TmpObject.Devices[i].Identifier;
                    Network.Objects[SourceObjIdx].Devices[i].SerialNumber = TmpObject.Devices[i].SerialNumber;
                    Network.Objects[SourceObjIdx].Devices[i].SessionState = TmpObject.Devices[i].SessionState;
                    Network.Objects[SourceObjIdx].Devices[i].ErrorDescription = TmpObject.Devices[i].ErrorDescription;
                    Network.Objects[SourceObjIdx].Devices[i].UseSessionParam = TmpObject.Devices[i].UseSessionParam;
                    Network.Objects[SourceObjIdx].Devices[i].UserName = TmpObject.Devices[i].UserName;
                    Network.Objects[SourceObjIdx].Devices[i].UserPass = TmpObject.Devices[i].UserPass;
                    Network.Objects[SourceObjIdx].Devices[i].SessionTimeOut = TmpObject.Devices[i].SessionTimeOut;
                    Network.Objects[SourceObjIdx].Devices[i].ProtocolID = TmpObject.Devices[i].ProtocolID;
                    Network.Objects[SourceObjIdx].Devices[i].CommChanID = TmpObject.Devices[i].CommChanID;
                    Network.Objects[SourceObjIdx].Devices[i].StorageID = TmpObject.Devices[i].StorageID;
                }

                // Example: swapping 1 and 3 turns ObjectIndex 1 into 3 and 3 into 1. The else
                // branch keeps an entry that was just changed from being changed back.
                for (i = 0; i < Network.DeviceSetting.Length; i++)
                {
                    if (Network.DeviceSetting[i].ObjectIndex == SourceObjIdx)
                    {
                        Network.DeviceSetting[i].ObjectIndex = DestObjIdx;
                    }
                    else if (Network.DeviceSetting[i].ObjectIndex == DestObjIdx)
                    {
                        Network.DeviceSetting[i].ObjectIndex = SourceObjIdx;
                    }
                }

                cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[0];

                return true;
            }
            return false;
        }

        /// <summary>
        /// Swaps two devices within one object. DeviceSetting.DeviceIndex values that point at
        /// either device are swapped too, but only for entries with the same ObjectIndex. Empties
        /// SelectedDevice. Returns false when any index is out of range.
        /// </summary>
        public static bool MoveDevice(int ObjIdx, int SourceDevIdx, int DestDevIdx)
        {
            int i;
            DEVICE TmpDevice = new DEVICE();
            if ((ObjIdx >= 0) && (ObjIdx < Network.Objects.Length))
            {
                if ((SourceDevIdx >= 0) && (SourceDevIdx < Network.Objects[ObjIdx].Devices.Length) &&
                    (DestDevIdx >= 0) && (DestDevIdx < Network.Objects[ObjIdx].Devices.Length))
                {
                    TmpDevice.UniqueKey = Network.Objects[ObjIdx].Devices[DestDevIdx].UniqueKey;
                    TmpDevice.ModuleDesc = Network.Objects[ObjIdx].Devices[DestDevIdx].ModuleDesc;
                    TmpDevice.VersionDesc = Network.Objects[ObjIdx].Devices[DestDevIdx].VersionDesc;
                    TmpDevice.Caption = Network.Objects[ObjIdx].Devices[DestDevIdx].Caption;
                    TmpDevice.ExchangeState = Network.Objects[ObjIdx].Devices[DestDevIdx].ExchangeState;
                    TmpDevice.Checked = Network.Objects[ObjIdx].Devices[DestDevIdx].Checked;
                    TmpDevice.Address = Network.Objects[ObjIdx].Devices[DestDevIdx].Address;
                    TmpDevice.Identifier = Network.Objects[ObjIdx].Devices[DestDevIdx].Identifier;
                    TmpDevice.SerialNumber = Network.Objects[ObjIdx].Devices[DestDevIdx].SerialNumber;
                    TmpDevice.SessionState = Network.Objects[ObjIdx].Devices[DestDevIdx].SessionState;
                    TmpDevice.ErrorDescription = Network.Objects[ObjIdx].Devices[DestDevIdx].ErrorDescription;
                    TmpDevice.UseSessionParam = Network.Objects[ObjIdx].Devices[DestDevIdx].UseSessionParam;
                    TmpDevice.UserName = Network.Objects[ObjIdx].Devices[DestDevIdx].UserName;
                    TmpDevice.UserPass = Network.Objects[ObjIdx].Devices[DestDevIdx].UserPass;
                    TmpDevice.SessionTimeOut = Network.Objects[ObjIdx].Devices[DestDevIdx].SessionTimeOut;
                    TmpDevice.ProtocolID = Network.Objects[ObjIdx].Devices[DestDevIdx].ProtocolID;
                    TmpDevice.CommChanID = Network.Objects[ObjIdx].Devices[DestDevIdx].CommChanID;
                    TmpDevice.StorageID = Network.Objects[ObjIdx].Devices[DestDevIdx].StorageID;
                    
                    Network.Objects[ObjIdx].Devices[DestDevIdx].UniqueKey = Network.Objects[ObjIdx].Devices[SourceDevIdx].UniqueKey;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].ModuleDesc = Network.Objects[ObjIdx].Devices[SourceDevIdx].ModuleDesc;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].VersionDesc = Network.Objects[ObjIdx].Devices[SourceDevIdx].VersionDesc;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].Caption = Network.Objects[ObjIdx].Devices[SourceDevIdx].Caption;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].ExchangeState = Network.Objects[ObjIdx].Devices[SourceDevIdx].ExchangeState;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].Checked = Network.Objects[ObjIdx].Devices[SourceDevIdx].Checked;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].Address = Network.Objects[ObjIdx].Devices[SourceDevIdx].Address;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].Identifier = Network.Objects[ObjIdx].Devices[SourceDevIdx].Identifier;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].SerialNumber = Network.Objects[ObjIdx].Devices[SourceDevIdx].SerialNumber;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].SessionState = Network.Objects[ObjIdx].Devices[SourceDevIdx].SessionState;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].ErrorDescription = Network.Objects[ObjIdx].Devices[SourceDevIdx].ErrorDescription;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].UseSessionParam = Network.Objects[ObjIdx].Devices[SourceDevIdx].UseSessionParam;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].UserName = Network.Objects[ObjIdx].Devices[SourceDevIdx].UserName;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].UserPass = Network.Objects[ObjIdx].Devices[SourceDevIdx].UserPass;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].SessionTimeOut = Network.Objects[ObjIdx].Devices[SourceDevIdx].SessionTimeOut;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].ProtocolID = Network.Objects[ObjIdx].Devices[SourceDevIdx].ProtocolID;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].CommChanID = Network.Objects[ObjIdx].Devices[SourceDevIdx].CommChanID;
                    Network.Objects[ObjIdx].Devices[DestDevIdx].StorageID = Network.Objects[ObjIdx].Devices[SourceDevIdx].StorageID;
                    
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].UniqueKey = TmpDevice.UniqueKey;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].ModuleDesc = TmpDevice.ModuleDesc;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].VersionDesc = TmpDevice.VersionDesc;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].Caption = TmpDevice.Caption;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].ExchangeState = TmpDevice.ExchangeState;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].Checked = TmpDevice.Checked;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].Address = TmpDevice.Address;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].Identifier = TmpDevice.Identifier;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].SerialNumber = TmpDevice.SerialNumber;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].SessionState = TmpDevice.SessionState;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].ErrorDescription = TmpDevice.ErrorDescription;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].UseSessionParam = TmpDevice.UseSessionParam;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].UserName = TmpDevice.UserName;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].UserPass = TmpDevice.UserPass;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].SessionTimeOut = TmpDevice.SessionTimeOut;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].ProtocolID = TmpDevice.ProtocolID;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].CommChanID = TmpDevice.CommChanID;
                    Network.Objects[ObjIdx].Devices[SourceDevIdx].StorageID = TmpDevice.StorageID;

                    // A setting that names another object is left alone even if its DeviceIndex
                    // equals one of the swapped positions.
                    for (i = 0; i < Network.DeviceSetting.Length; i++)
                    {
                        if (Network.DeviceSetting[i].ObjectIndex == ObjIdx)
                        {
                            if (Network.DeviceSetting[i].DeviceIndex == SourceDevIdx)
                            {
                                Network.DeviceSetting[i].DeviceIndex = DestDevIdx;
                            }
                            else if (Network.DeviceSetting[i].DeviceIndex == DestDevIdx)
                            {
                                Network.DeviceSetting[i].DeviceIndex = SourceDevIdx;
                            }
                        }
                    }

                    cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[0];
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Sets a device's selection flag and empties SelectedDevice. A selection-count method must
        /// rebuild it before GetSelectedDevice is used. DeviceChangeState is not raised.
        /// </summary>
        public static bool SetDeviceChecked(int ObjectIndex, int DeviceIndex, bool Checked)
        {
            if ((ObjectIndex < 0) || (ObjectIndex >= Network.Objects.Length))
            {
                return false;
            }
            if ((DeviceIndex < 0) || (DeviceIndex >= Network.Objects[ObjectIndex].Devices.Length))
            {
                return false;
            }

            Network.Objects[ObjectIndex].Devices[DeviceIndex].Checked = Checked;
            cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[0];
            return true;
        }

        /// <summary>
        /// Stores the serial number for a valid position without raising DeviceChangeState. Returns
        /// false for an invalid position.
        /// </summary>
        public static bool SetSerialNumber(int ObjectIndex, int DeviceIndex, string SerialNumber)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].SerialNumber = SerialNumber;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the version description for a valid position without raising DeviceChangeState.
        /// Returns false for an invalid position.
        /// </summary>
        public static bool SetVersionDesc(int ObjectIndex, int DeviceIndex, string VersionDesc)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].VersionDesc = VersionDesc;
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// This and the setters below share one pattern: check both indices, store the value, then
        /// call DeviceChangeState with the position if a handler is set. For an invalid position
        /// they return false without calling it.
        /// </summary>
        public static bool SetExchangeState(int ObjectIndex, int DeviceIndex, byte State)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].ExchangeState = State;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the error text, then notifies DeviceChangeState.
        /// </summary>
        public static bool SetErrorDescription(int ObjectIndex, int DeviceIndex, string ErrorDescription)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].ErrorDescription = ErrorDescription;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// 0 means closed; GetNetworkDeviceImageIndex treats any other value as open.
        /// </summary>
        public static bool SetSessionState(int ObjectIndex, int DeviceIndex, byte SessionState)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].SessionState = SessionState;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the session user name, then notifies DeviceChangeState. SaveNetwork keeps this
        /// value only while UseSessionParam is true.
        /// </summary>
        public static bool SetSessionUserName(int ObjectIndex, int DeviceIndex, string UserName)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].UserName = UserName;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the session password, then notifies DeviceChangeState. It is saved under the same
        /// UseSessionParam rule.
        /// </summary>
        public static bool SetSessionUserPass(int ObjectIndex, int DeviceIndex, string UserPass)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].UserPass = UserPass;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Stores the session timeout, then notifies DeviceChangeState. When UseSessionParam is
        /// false, a save replaces it with 100.
        /// </summary>
        public static bool SetSessionTimeOut(int ObjectIndex, int DeviceIndex, uint TimeOut)
        {
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {
                if ((DeviceIndex >= 0) && (DeviceIndex < Network.Objects[ObjectIndex].Devices.Length))
                {
                    Network.Objects[ObjectIndex].Devices[DeviceIndex].SessionTimeOut = TimeOut;
                    if (DeviceChangeState != null)
                    {
                        DeviceChangeState(ObjectIndex, DeviceIndex);
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Counts checked devices across all objects and rebuilds SelectedDevice with their
        /// positions, in object-then-device order. The return value equals the new array length.
        /// With both filters empty, every checked device counts. ModuleDesc alone requires the
        /// module to match; both require module and version to match. A VersionDesc without a
        /// ModuleDesc matches nothing.
        /// </summary>
        public static int GetSelectedDeviceCount(string ModuleDesc = "", string VersionDesc = "")
        {
            int i, j;
            int Count = 0;
            for (i = 0; i < Network.Objects.Length; i++)
            {
                for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    if (Network.Objects[i].Devices[j].Checked)
                    {
                        // String comparisons are exact and case-sensitive, the same rule
                        // FillNetworkTree uses for its filter.
                        if ((ModuleDesc == "") && (VersionDesc == ""))
                        {
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc == "") &&
                            (Network.Objects[i].Devices[j].ModuleDesc == ModuleDesc))
                        {
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc != "") &&
                            (Network.Objects[i].Devices[j].ModuleDesc == ModuleDesc) &&
                            (Network.Objects[i].Devices[j].VersionDesc == VersionDesc))
                        {
                            Count++;
                        }
                    }
                }
            }

            // The first pass only sizes the array, and this second pass fills it using the same
            // conditions, so the two passes must stay identical. Example: checked devices at (0,1)
            // and (2,0) with no filter give 2 and SelectedDevice [(0,1), (2,0)].
            cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[Count];
            Count = 0;
            for (i = 0; i < Network.Objects.Length; i++)
            {
                for (j = 0; j < Network.Objects[i].Devices.Length; j++)
                {
                    if (Network.Objects[i].Devices[j].Checked)
                    {
                        if ((ModuleDesc == "") && (VersionDesc == ""))
                        {
                            cGroup.SelectedDevice[Count].ObjectIndex = i;
                            cGroup.SelectedDevice[Count].DeviceIndex = j;
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc == "") &&
                            (Network.Objects[i].Devices[j].ModuleDesc == ModuleDesc))
                        {
                            cGroup.SelectedDevice[Count].ObjectIndex = i;
                            cGroup.SelectedDevice[Count].DeviceIndex = j;
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc != "") &&
                            (Network.Objects[i].Devices[j].ModuleDesc == ModuleDesc) &&
                            (Network.Objects[i].Devices[j].VersionDesc == VersionDesc))
                        {
                            cGroup.SelectedDevice[Count].ObjectIndex = i;
                            cGroup.SelectedDevice[Count].DeviceIndex = j;
                            Count++;
                        }
                    }
                }
            }
            return Count;
        }

        /// <summary>
        /// Counts and fills in the same way, but for one object only. The stored positions all
        /// carry that ObjectIndex.
        /// </summary>
        public static int GetObjectSelectedDeviceCount(int ObjectIndex, string ModuleDesc = "", string VersionDesc = "")
        {
            int i;
            int Count = 0;
            if ((ObjectIndex >= 0) && (ObjectIndex < Network.Objects.Length))
            {

                for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                {
                    if (Network.Objects[ObjectIndex].Devices[i].Checked)
                    {
                        if ((ModuleDesc == "") && (VersionDesc == ""))
                        {
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc == "") &&
                            (Network.Objects[ObjectIndex].Devices[i].ModuleDesc == ModuleDesc))
                        {
                            Count++;
                        }
                        else if ((ModuleDesc != "") && (VersionDesc != "") &&
                            (Network.Objects[ObjectIndex].Devices[i].ModuleDesc == ModuleDesc) &&
                            (Network.Objects[ObjectIndex].Devices[i].VersionDesc == VersionDesc))
                        {
                            Count++;
                        }
                    }
                }

                cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[Count];
                Count = 0;
                for (i = 0; i < Network.Objects[ObjectIndex].Devices.Length; i++)
                {
                    if (Network.Objects[ObjectIndex].Devices[i].Checked)
                    {
                        if (Network.Objects[ObjectIndex].Devices[i].Checked)
                        {
                            if ((ModuleDesc == "") && (VersionDesc == ""))
                            {
                                cGroup.SelectedDevice[Count].ObjectIndex = ObjectIndex;
                                cGroup.SelectedDevice[Count].DeviceIndex = i;
                                Count++;
                            }
                            else if ((ModuleDesc != "") && (VersionDesc == "") && 
                                (Network.Objects[ObjectIndex].Devices[i].ModuleDesc == ModuleDesc))
                            {
                                cGroup.SelectedDevice[Count].ObjectIndex = ObjectIndex;
                                cGroup.SelectedDevice[Count].DeviceIndex = i;
                                Count++;
                            }
                            else if ((ModuleDesc != "") && (VersionDesc != "") &&
                                (Network.Objects[ObjectIndex].Devices[i].ModuleDesc == ModuleDesc) &&
                                (Network.Objects[ObjectIndex].Devices[i].VersionDesc == VersionDesc))
                            {
                                cGroup.SelectedDevice[Count].ObjectIndex = ObjectIndex;
                                cGroup.SelectedDevice[Count].DeviceIndex = i;
                                Count++;
                            }
                        }
                    }
                }
            }
            else
            {
                // For an out-of-range ObjectIndex, SelectedDevice becomes an empty array and the
                // method returns 0.
                cGroup.SelectedDevice = new cGroup.DEVICE_POSITION[Count];
            }
            return Count;
        }

        /// <summary>
        /// Reads position Index of SelectedDevice as built by the last selection-count call.
        /// SelectedDevice must already be assigned, because its Length is read. An out-of-range
        /// Index gives Result false and indices -1.
        /// </summary>
        public static cGroup.SELECTED_DEVICE GetSelectedDevice(int Index)
        {
            cGroup.SELECTED_DEVICE Result = new cGroup.SELECTED_DEVICE();
            if ((Index >= 0) && (Index < SelectedDevice.Length))
            {
                Result.Result = true;
                Result.ObjIdx = SelectedDevice[Index].ObjectIndex;
                Result.DevIdx = SelectedDevice[Index].DeviceIndex;
            }
            else
            {
                Result.Result = false;
                Result.ObjIdx = -1;
                Result.DevIdx = -1;
            }
            return Result;
        }

        /// <summary>
        /// Returns the position of the first DeviceSetting entry with this ModuleDesc, or -1.
        /// </summary>
        public static int GetDeviceModuleSettingIdx(string ModuleDesc)
        {
            int i;
            for (i = 0; i < Network.DeviceSetting.Length; i++)
            {
                if (ModuleDesc == Network.DeviceSetting[i].ModuleDesc)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Resets ActiveModule's shared fields to defaults: no directory links or template position
        /// (-1), object and device address 0, ComputerAddress 253, timeout 100, empty strings, and
        /// all Show flags true. ModuleName, ModuleIdx, VersionIdx and SettingSet are left
        /// untouched.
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
            cGroup.ActiveModule.ShowUserName= true;
            cGroup.ActiveModule.ShowUserPass = true;
            cGroup.ActiveModule.ShowSessionTimeOut = true;
            
        }

        /// <summary>
        /// Loads the first DeviceSetting entry for ModuleDesc into ActiveModule and returns true.
        /// When none exists, it returns false and leaves ActiveModule at the defaults, which
        /// CreateTempObjectsForTypes and DeleteTempObjectsForTypes then use as they are.
        /// </summary>
        public static bool GetDeviceModuleSetting(string ModuleDesc)
        {
            int i;

            ResetDeviceModuleSetting();
            
            for (i = 0; i < Network.DeviceSetting.Length; i++)
            {
                if (ModuleDesc == Network.DeviceSetting[i].ModuleDesc)
                {
                    cGroup.ActiveModule.ProtocolID = Network.DeviceSetting[i].ProtocolID;
                    cGroup.ActiveModule.CommChanID = Network.DeviceSetting[i].CommChanID;
                    cGroup.ActiveModule.StorageID = Network.DeviceSetting[i].StorageID;
                    cGroup.ActiveModule.ObjectIndex = Network.DeviceSetting[i].ObjectIndex;
                    cGroup.ActiveModule.DeviceIndex = Network.DeviceSetting[i].DeviceIndex;
                    cGroup.ActiveModule.ObjectAddress = Network.DeviceSetting[i].ObjectAddress;
                    cGroup.ActiveModule.ObjectIdentifier = Network.DeviceSetting[i].ObjectIdentifier;
                    cGroup.ActiveModule.ComputerAddress = Network.DeviceSetting[i].ComputerAddress;
                    cGroup.ActiveModule.DeviceAddress = Network.DeviceSetting[i].DeviceAddress;
                    cGroup.ActiveModule.DeviceIdentifier = Network.DeviceSetting[i].DeviceIdentifier;
                    cGroup.ActiveModule.UserName = Network.DeviceSetting[i].UserName;
                    cGroup.ActiveModule.UserPass = Network.DeviceSetting[i].UserPass;
                    cGroup.ActiveModule.SessionTimeOut = Network.DeviceSetting[i].SessionTimeOut;
                    cGroup.ActiveModule.ShowObjAddress = Network.DeviceSetting[i].ShowObjAddress;
                    cGroup.ActiveModule.ShowObjIdentifier = Network.DeviceSetting[i].ShowObjIdentifier;
                    cGroup.ActiveModule.ShowCompAddress = Network.DeviceSetting[i].ShowCompAddress;
                    cGroup.ActiveModule.ShowDevAddress = Network.DeviceSetting[i].ShowDevAddress;
                    cGroup.ActiveModule.ShowDevIdentifier = Network.DeviceSetting[i].ShowDevIdentifier;
                    cGroup.ActiveModule.ShowUserName = Network.DeviceSetting[i].ShowUserName;
                    cGroup.ActiveModule.ShowUserPass = Network.DeviceSetting[i].ShowUserPass;
                    cGroup.ActiveModule.ShowSessionTimeOut = Network.DeviceSetting[i].ShowSessionTimeOut;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Overwrites every field of the first entry with the same ModuleDesc, or appends a copy of
        /// DeviceSetting when none exists. Always returns true.
        /// </summary>
        public static bool SetDeviceModuleSetting(cGroup.DEVICE_SETTING DeviceSetting)
        {
            int i;
            bool AddNewSetting = true;
            DEVICE_SETTING[] DeviceSettingTmp;

            for (i = 0; i < Network.DeviceSetting.Length; i++)
            {
                if (DeviceSetting.ModuleDesc == Network.DeviceSetting[i].ModuleDesc)
                {
                    Network.DeviceSetting[i].ProtocolID = DeviceSetting.ProtocolID;
                    Network.DeviceSetting[i].CommChanID = DeviceSetting.CommChanID;
                    Network.DeviceSetting[i].StorageID = DeviceSetting.StorageID;
                    Network.DeviceSetting[i].ObjectIndex = DeviceSetting.ObjectIndex;
                    Network.DeviceSetting[i].DeviceIndex = DeviceSetting.DeviceIndex;
                    Network.DeviceSetting[i].ObjectAddress = DeviceSetting.ObjectAddress;
                    Network.DeviceSetting[i].ObjectIdentifier = DeviceSetting.ObjectIdentifier;
                    Network.DeviceSetting[i].ComputerAddress = DeviceSetting.ComputerAddress;
                    Network.DeviceSetting[i].DeviceAddress = DeviceSetting.DeviceAddress;
                    Network.DeviceSetting[i].DeviceIdentifier = DeviceSetting.DeviceIdentifier;
                    Network.DeviceSetting[i].UserName = DeviceSetting.UserName;
                    Network.DeviceSetting[i].UserPass = DeviceSetting.UserPass;
                    Network.DeviceSetting[i].SessionTimeOut = DeviceSetting.SessionTimeOut;
                    Network.DeviceSetting[i].ShowObjAddress = DeviceSetting.ShowObjAddress;
                    Network.DeviceSetting[i].ShowObjIdentifier = DeviceSetting.ShowObjIdentifier;
                    Network.DeviceSetting[i].ShowCompAddress = DeviceSetting.ShowCompAddress;
                    Network.DeviceSetting[i].ShowDevAddress = DeviceSetting.ShowDevAddress;
                    Network.DeviceSetting[i].ShowDevIdentifier = DeviceSetting.ShowDevIdentifier;
                    Network.DeviceSetting[i].ShowUserName = DeviceSetting.ShowUserName;
                    Network.DeviceSetting[i].ShowUserPass = DeviceSetting.ShowUserPass;
                    Network.DeviceSetting[i].ShowSessionTimeOut = DeviceSetting.ShowSessionTimeOut;
                    AddNewSetting = false;
                    break;
                }
            }

            // The append path copies the entries out, recreates the array one slot longer, copies
            // them back and fills the last slot.
            if (AddNewSetting)
            {
                DeviceSettingTmp = new cGroup.DEVICE_SETTING[Network.DeviceSetting.Length];
                for (i = 0; i < Network.DeviceSetting.Length; i++)
                {
                    DeviceSettingTmp[i].ModuleDesc = Network.DeviceSetting[i].ModuleDesc;
                    DeviceSettingTmp[i].ProtocolID = Network.DeviceSetting[i].ProtocolID;
                    DeviceSettingTmp[i].CommChanID = Network.DeviceSetting[i].CommChanID;
                    DeviceSettingTmp[i].StorageID = Network.DeviceSetting[i].StorageID;
                    DeviceSettingTmp[i].ObjectIndex = Network.DeviceSetting[i].ObjectIndex;
                    DeviceSettingTmp[i].DeviceIndex = Network.DeviceSetting[i].DeviceIndex;
                    DeviceSettingTmp[i].ObjectAddress = Network.DeviceSetting[i].ObjectAddress;
                    DeviceSettingTmp[i].ObjectIdentifier = Network.DeviceSetting[i].ObjectIdentifier;
                    DeviceSettingTmp[i].ComputerAddress = Network.DeviceSetting[i].ComputerAddress;
                    DeviceSettingTmp[i].DeviceAddress = Network.DeviceSetting[i].DeviceAddress;
                    DeviceSettingTmp[i].DeviceIdentifier = Network.DeviceSetting[i].DeviceIdentifier;
                    DeviceSettingTmp[i].UserName = Network.DeviceSetting[i].UserName;
                    DeviceSettingTmp[i].UserPass = Network.DeviceSetting[i].UserPass;
                    DeviceSettingTmp[i].SessionTimeOut = Network.DeviceSetting[i].SessionTimeOut;
                    DeviceSettingTmp[i].ShowObjAddress = Network.DeviceSetting[i].ShowObjAddress;
                    DeviceSettingTmp[i].ShowObjIdentifier = Network.DeviceSetting[i].ShowObjIdentifier;
                    DeviceSettingTmp[i].ShowCompAddress = Network.DeviceSetting[i].ShowCompAddress;
                    DeviceSettingTmp[i].ShowDevAddress = Network.DeviceSetting[i].ShowDevAddress;
                    DeviceSettingTmp[i].ShowDevIdentifier = Network.DeviceSetting[i].ShowDevIdentifier;
                    DeviceSettingTmp[i].ShowUserName = Network.DeviceSetting[i].ShowUserName;
                    DeviceSettingTmp[i].ShowUserPass = Network.DeviceSetting[i].ShowUserPass;
                    DeviceSettingTmp[i].ShowSessionTimeOut = Network.DeviceSetting[i].ShowSessionTimeOut;
                }
                Network.DeviceSetting = new DEVICE_SETTING[DeviceSettingTmp.Length + 1];
                for (i = 0; i < DeviceSettingTmp.Length; i++)
                {
                    Network.DeviceSetting[i].ModuleDesc = DeviceSettingTmp[i].ModuleDesc;
                    Network.DeviceSetting[i].ProtocolID = DeviceSettingTmp[i].ProtocolID;
                    Network.DeviceSetting[i].CommChanID = DeviceSettingTmp[i].CommChanID;
                    Network.DeviceSetting[i].StorageID = DeviceSettingTmp[i].StorageID;
                    Network.DeviceSetting[i].ObjectIndex = DeviceSettingTmp[i].ObjectIndex;
                    Network.DeviceSetting[i].DeviceIndex = DeviceSettingTmp[i].DeviceIndex;
                    Network.DeviceSetting[i].ObjectAddress = DeviceSettingTmp[i].ObjectAddress;
                    Network.DeviceSetting[i].ObjectIdentifier = DeviceSettingTmp[i].ObjectIdentifier;
                    Network.DeviceSetting[i].ComputerAddress = DeviceSettingTmp[i].ComputerAddress;
                    Network.DeviceSetting[i].DeviceAddress = DeviceSettingTmp[i].DeviceAddress;
                    Network.DeviceSetting[i].DeviceIdentifier = DeviceSettingTmp[i].DeviceIdentifier;
                    Network.DeviceSetting[i].UserName = DeviceSettingTmp[i].UserName;
                    Network.DeviceSetting[i].UserPass = DeviceSettingTmp[i].UserPass;
                    Network.DeviceSetting[i].SessionTimeOut = DeviceSettingTmp[i].SessionTimeOut;
                    Network.DeviceSetting[i].ShowObjAddress = DeviceSettingTmp[i].ShowObjAddress;
                    Network.DeviceSetting[i].ShowObjIdentifier = DeviceSettingTmp[i].ShowObjIdentifier;
                    Network.DeviceSetting[i].ShowCompAddress = DeviceSettingTmp[i].ShowCompAddress;
                    Network.DeviceSetting[i].ShowDevAddress = DeviceSettingTmp[i].ShowDevAddress;
                    Network.DeviceSetting[i].ShowDevIdentifier = DeviceSettingTmp[i].ShowDevIdentifier;
                    Network.DeviceSetting[i].ShowUserName = DeviceSettingTmp[i].ShowUserName;
                    Network.DeviceSetting[i].ShowUserPass = DeviceSettingTmp[i].ShowUserPass;
                    Network.DeviceSetting[i].ShowSessionTimeOut = DeviceSettingTmp[i].ShowSessionTimeOut;
                }

                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ModuleDesc = DeviceSetting.ModuleDesc;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ProtocolID = DeviceSetting.ProtocolID;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].CommChanID = DeviceSetting.CommChanID;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].StorageID = DeviceSetting.StorageID;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ObjectIndex = DeviceSetting.ObjectIndex;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].DeviceIndex = DeviceSetting.DeviceIndex;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ObjectAddress = DeviceSetting.ObjectAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ObjectIdentifier = DeviceSetting.ObjectIdentifier;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ComputerAddress = DeviceSetting.ComputerAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].DeviceAddress = DeviceSetting.DeviceAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].DeviceIdentifier = DeviceSetting.DeviceIdentifier;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].UserName = DeviceSetting.UserName;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].UserPass = DeviceSetting.UserPass;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].SessionTimeOut = DeviceSetting.SessionTimeOut;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowObjAddress = DeviceSetting.ShowObjAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowObjIdentifier = DeviceSetting.ShowObjIdentifier;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowCompAddress = DeviceSetting.ShowCompAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowDevAddress = DeviceSetting.ShowDevAddress;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowDevIdentifier = DeviceSetting.ShowDevIdentifier;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowUserName = DeviceSetting.ShowUserName;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowUserPass = DeviceSetting.ShowUserPass;
                Network.DeviceSetting[Network.DeviceSetting.Length - 1].ShowSessionTimeOut = DeviceSetting.ShowSessionTimeOut;
            }

            return true;
        }

        /// <summary>
        /// Returns the index in cSetting.DeviceDllList of the first visible module whose ModuleName
        /// equals the device's ModuleDesc, or -1. Hidden modules are skipped. ObjectIndex and
        /// DeviceIndex are not checked, so they must be valid.
        /// </summary>
        public static int GetDeviceModuleIdx(int ObjectIndex, int DeviceIndex)
        {
            int j;
            int ModuleIdx = -1;

            for (j = 0; j < cSetting.DeviceDllList.Length; j++)
            {
                if ((cSetting.DeviceDllList[j].Visible) && 
                    (Network.Objects[ObjectIndex].Devices[DeviceIndex].ModuleDesc == cSetting.DeviceDllList[j].ModuleName))
                {
                    ModuleIdx = j;
                    break;
                }
            }
            return ModuleIdx;
        }

        /// <summary>
        /// Returns the index of the first visible version of that module whose Desc equals the
        /// device's VersionDesc, or -1. An out-of-range ModuleIdx, including -1 from
        /// GetDeviceModuleIdx, gives -1 without a search.
        /// </summary>
        public static int GetDeviceVersionIdx(int ModuleIdx, int ObjectIndex, int DeviceIndex)
        {
            int j;
            int VersionIdx = -1;

            if (ModuleIdx >= 0 && ModuleIdx < cSetting.DeviceDllList.Length)
            {
                for (j = 0; j < cSetting.DeviceDllList[ModuleIdx].Device.Length; j++)
                {
                    if ((cSetting.DeviceDllList[ModuleIdx].Device[j].Visible) &&
                        (Network.Objects[ObjectIndex].Devices[DeviceIndex].VersionDesc == cSetting.DeviceDllList[ModuleIdx].Device[j].Desc))
                    {
                        VersionIdx = j;
                        break;
                    }
                }
            }
            return VersionIdx;
        }

        /// <summary>
        /// Builds, for each module in cSetting.DeviceDllList, a template object with one checked
        /// device, using the module's saved setting or defaults for addresses, identifiers and
        /// session values. Each object is tagged with DEV_OBJECT_MODULE_ID, and the module's
        /// setting is updated to point at the new template. After any failure every template is
        /// removed.
        /// </summary>
        public static bool CreateTempObjectsForTypes()
        {
            int i;
            bool NoErrors = true;
            cGroup.DEVICE_SETTING TmpSetting = new cGroup.DEVICE_SETTING();

            // The loop condition also tests NoErrors, so processing stops after the first failing
            // step.
            for (i = 0; (NoErrors == true) && (i < cSetting.DeviceDllList.Length); i++)
            {
                NoErrors = cGroup.AddNewObject(cConst.NETWORK_OBJECT_CAP);
                if (NoErrors == true)
                {
                    // The return value is not checked. Without a saved setting, ActiveModule keeps
                    // the defaults from ResetDeviceModuleSetting.
                    cGroup.GetDeviceModuleSetting(cSetting.DeviceDllList[i].ModuleName);
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Address = cGroup.ActiveModule.ObjectAddress;
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Identifier = cGroup.ActiveModule.ObjectIdentifier;
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].ComputerAddress = cGroup.ActiveModule.ComputerAddress;
                    // The caption AddNewObject made unique is replaced by cConst.DEVICE_CAP, so
                    // template objects can share one caption.
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Caption = cConst.DEVICE_CAP;
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].CommChanID = cGroup.DEV_OBJECT_MODULE_ID;
                    cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].StorageID = cGroup.DEV_OBJECT_MODULE_ID;
                    // The device's ModuleDesc receives the module's ModulePath, while the setting
                    // written below is keyed by ModuleName. The object is new and empty, so the
                    // device lands at index 0.
                    NoErrors = cGroup.AddNewDevice(cGroup.Network.Objects.Length - 1, cSetting.DeviceDllList[i].ModulePath, cGroup.NO_VERSION_DESC,
                        cSetting.DeviceDllList[i].DevCaption);
                    if (NoErrors == true)
                    {
                        // Fields that AddNewDevice set are overwritten with the module's saved
                        // values. The check flag makes the template count as a selected device.
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Checked = true;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Caption = cSetting.DeviceDllList[i].DevCaption;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Address = cGroup.ActiveModule.DeviceAddress;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Identifier = cGroup.ActiveModule.DeviceIdentifier;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].UserName = cGroup.ActiveModule.UserName;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].UserPass = cGroup.ActiveModule.UserPass;
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].SessionTimeOut = cGroup.ActiveModule.SessionTimeOut;
                        // The key input here is the module name with the object and device
                        // addresses and identifiers, instead of the tick-based input that
                        // AddNewDevice used.
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].UniqueKey = cMain.CreateHashString(
                            cSetting.DeviceDllList[i].ModuleName +
                            cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Address.ToString() +
                            cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Identifier +
                            cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Address.ToString() +
                            cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].Identifier);
                        // Marked true so that SaveNetwork would keep these session values.
                        // Templates are removed before any save anyway.
                        cGroup.Network.Objects[cGroup.Network.Objects.Length - 1].Devices[0].UseSessionParam = true;
                        TmpSetting.ModuleDesc = cSetting.DeviceDllList[i].ModuleName;
                        TmpSetting.ProtocolID = ActiveModule.ProtocolID;
                        TmpSetting.CommChanID = ActiveModule.CommChanID;
                        TmpSetting.StorageID = ActiveModule.StorageID;
                        // ObjectIndex and DeviceIndex record where the template lives: the last
                        // object, device 0. DeleteTempObjectsForTypes sets them back to -1.
                        TmpSetting.ObjectIndex = cGroup.Network.Objects.Length - 1;
                        TmpSetting.DeviceIndex = 0;
                        TmpSetting.ObjectAddress = ActiveModule.ObjectAddress;
                        TmpSetting.ObjectIdentifier = ActiveModule.ObjectIdentifier;
                        TmpSetting.ComputerAddress = ActiveModule.ComputerAddress;
                        TmpSetting.DeviceAddress = ActiveModule.DeviceAddress;
                        TmpSetting.DeviceIdentifier = ActiveModule.DeviceIdentifier;
                        TmpSetting.UserName = ActiveModule.UserName;
                        TmpSetting.UserPass = ActiveModule.UserPass;
                        TmpSetting.SessionTimeOut = ActiveModule.SessionTimeOut;
                        TmpSetting.ShowObjAddress = ActiveModule.ShowObjAddress;
                        TmpSetting.ShowObjIdentifier = ActiveModule.ShowObjIdentifier;
                        TmpSetting.ShowCompAddress = ActiveModule.ShowCompAddress;
                        TmpSetting.ShowDevAddress = ActiveModule.ShowDevAddress;
                        TmpSetting.ShowDevIdentifier = ActiveModule.ShowDevIdentifier;
                        TmpSetting.ShowUserName = ActiveModule.ShowUserName;
                        TmpSetting.ShowUserPass = ActiveModule.ShowUserPass;
                        TmpSetting.ShowSessionTimeOut = ActiveModule.ShowSessionTimeOut;
                        NoErrors = cGroup.SetDeviceModuleSetting(TmpSetting);
                    }
                }
            }
            // On failure, all template objects are removed, including those built before the
            // failing module.
            if (NoErrors == false)
            {
                cGroup.DeleteTempObjectsForTypes();
            }
            // ActiveModule is cleared whether the build succeeded or not, so no module counts as
            // active afterwards.
            ActiveModule.ModuleName = "";
            ActiveModule.ModuleIdx = -1;
            ActiveModule.VersionIdx = -1;
            ActiveModule.SettingSet = false;
            ResetDeviceModuleSetting();

            return NoErrors;
        }

        /// <summary>
        /// Removes every object tagged with DEV_OBJECT_MODULE_ID in both CommChanID and StorageID.
        /// Then, for each module, it rewrites the saved setting with ObjectIndex and DeviceIndex -1
        /// and all other values unchanged. A module with no saved setting gets a new entry with
        /// default values. Always returns true.
        /// </summary>
        public static bool DeleteTempObjectsForTypes()
        {
            int i = 0;
            cGroup.DEVICE_SETTING TmpSetting = new cGroup.DEVICE_SETTING();

            // i advances only when nothing was deleted, because DeleteObject moves the next object
            // into position i.
            while(i < cGroup.Network.Objects.Length)
            {
                if ((cGroup.Network.Objects[i].CommChanID == cGroup.DEV_OBJECT_MODULE_ID) && 
                    (cGroup.Network.Objects[i].StorageID == cGroup.DEV_OBJECT_MODULE_ID))
                {
                    cGroup.DeleteObject(i);
                }
                else
                {
                    i++;
                }
            }

            // Every module in cSetting.DeviceDllList ends up with a DeviceSetting entry, since
            // SetDeviceModuleSetting appends when none exists.
            for (i = 0; i < cSetting.DeviceDllList.Length; i++)
            {
                cGroup.GetDeviceModuleSetting(cSetting.DeviceDllList[i].ModuleName);
                TmpSetting.ModuleDesc = cSetting.DeviceDllList[i].ModuleName;
                TmpSetting.ProtocolID = ActiveModule.ProtocolID;
                TmpSetting.CommChanID = ActiveModule.CommChanID;
                TmpSetting.StorageID = ActiveModule.StorageID;
                TmpSetting.ObjectIndex = -1;
                TmpSetting.DeviceIndex = -1;
                TmpSetting.ObjectAddress = ActiveModule.ObjectAddress;
                TmpSetting.ObjectIdentifier = ActiveModule.ObjectIdentifier;
                TmpSetting.ComputerAddress = ActiveModule.ComputerAddress;
                TmpSetting.DeviceAddress = ActiveModule.DeviceAddress;
                TmpSetting.DeviceIdentifier = ActiveModule.DeviceIdentifier;
                TmpSetting.UserName = ActiveModule.UserName;
                TmpSetting.UserPass = ActiveModule.UserPass;
                TmpSetting.SessionTimeOut = ActiveModule.SessionTimeOut;
                TmpSetting.ShowObjAddress = ActiveModule.ShowObjAddress;
                TmpSetting.ShowObjIdentifier = ActiveModule.ShowObjIdentifier;
                TmpSetting.ShowCompAddress = ActiveModule.ShowCompAddress;
                TmpSetting.ShowDevAddress = ActiveModule.ShowDevAddress;
                TmpSetting.ShowDevIdentifier = ActiveModule.ShowDevIdentifier;
                TmpSetting.ShowUserName = ActiveModule.ShowUserName;
                TmpSetting.ShowUserPass = ActiveModule.ShowUserPass;
                TmpSetting.ShowSessionTimeOut = ActiveModule.ShowSessionTimeOut;
                cGroup.SetDeviceModuleSetting(TmpSetting);
            }
            // Clears the active module's identity and resets its fields, leaving no module
            // selected.
            ActiveModule.ModuleName = "";
            ActiveModule.ModuleIdx = -1;
            ActiveModule.VersionIdx = -1;
            ActiveModule.SettingSet = false;
            ResetDeviceModuleSetting();

            return true;
        }

        /// <summary>
        /// Replaces any earlier report object with a new one that has one checked device for each
        /// address from StartDeviceAddress to EndDeviceAddress inclusive, all with the same session
        /// values. Returns the new object's index. Returns -1 when Start is greater than End or an
        /// add fails, and on failure removes the partly built object.
        /// </summary>
        public static int CreateTempObjectForReport(string ObjectName, uint ObjectAddress, string ObjectIdentifier,
            uint ComputerAddress, string UserName, string UserPass, uint SessionTimeOut, 
            uint StartDeviceAddress, uint EndDeviceAddress)
        {
            uint i;
            int TmpObjectIdx = -1;
            int DevIdx = -1;
            bool NoErrors = false;

            // When Start is greater than End, nothing is changed, NoErrors stays false and -1 is
            // returned.
            if (StartDeviceAddress <= EndDeviceAddress)
            {
                // Any report object left from an earlier call is removed first, so at most one
                // exists after this call.
                cGroup.DeleteTempObjectsForReport();

                NoErrors = cGroup.AddNewObject(cConst.NETWORK_OBJECT_CAP);
                if (NoErrors == true)
                {
                    TmpObjectIdx = cGroup.Network.Objects.Length - 1;
                    cGroup.Network.Objects[TmpObjectIdx].Caption = ObjectName;
                    cGroup.Network.Objects[TmpObjectIdx].Address = ObjectAddress;
                    cGroup.Network.Objects[TmpObjectIdx].Identifier = ObjectIdentifier;
                    cGroup.Network.Objects[TmpObjectIdx].ComputerAddress = ComputerAddress;
                    // Tags the object with the report marker so DeleteTempObjectsForReport can
                    // find it.
                    cGroup.Network.Objects[TmpObjectIdx].CommChanID = cGroup.TMP_OBJECT_MODULE_ID;
                    cGroup.Network.Objects[TmpObjectIdx].StorageID = cGroup.TMP_OBJECT_MODULE_ID;

                    // Example: addresses 5 to 7 give devices 0, 1 and 2. Their captions are
                    // cConst.DEVICE_CAP plus " (#5)", " (#6)" and " (#7)". Each has Address equal
                    // to the loop value and Identifier equal to its decimal text.
                    for (i = StartDeviceAddress; (i <= EndDeviceAddress) && (NoErrors != false); i++)
                    {
                        NoErrors = cGroup.AddNewDevice(TmpObjectIdx, cGroup.NO_VERSION_DESC, cGroup.NO_VERSION_DESC,
                            cConst.DEVICE_CAP + " (#" + i.ToString() + ")");
                        if (NoErrors == true)
                        {
                            // DevIdx tracks the new device's position. The object starts empty and
                            // each successful add appends one device, so DevIdx runs 0, 1, 2 and
                            // so on.
                            DevIdx++;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].Checked = true;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].Address = i;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].Identifier = i.ToString();
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].UserName = UserName;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].UserPass = UserPass;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].SessionTimeOut = SessionTimeOut;
                            cGroup.Network.Objects[TmpObjectIdx].Devices[DevIdx].UseSessionParam = true;
                        }
                    }
                }
            }
            // Any failure after the object was created deletes it, so the network does not keep a
            // partly filled report object.
            if (NoErrors != true)
            {
                if (TmpObjectIdx >= 0)
                {
                    cGroup.DeleteObject(TmpObjectIdx);
                }
                TmpObjectIdx = -1;
            }

            return TmpObjectIdx;
        }

        /// <summary>
        /// Removes every object tagged with TMP_OBJECT_MODULE_ID in both CommChanID and StorageID.
        /// </summary>
        public static void DeleteTempObjectsForReport()
        {
            int i = 0;

            // i advances only when nothing was deleted, because DeleteObject moves the next object
            // into position i.
            while (i < cGroup.Network.Objects.Length)
            {
                if ((cGroup.Network.Objects[i].CommChanID == cGroup.TMP_OBJECT_MODULE_ID) &&
                    (cGroup.Network.Objects[i].StorageID == cGroup.TMP_OBJECT_MODULE_ID))
                {
                    cGroup.DeleteObject(i);
                }
                else
                {
                    i++;
                }
            }
        }

        /// <summary>
        /// The private constructor stops code outside the class from creating instances; the
        /// members shown here are all static.
        /// </summary>
        private cGroup()
        {
        }
    }
}
