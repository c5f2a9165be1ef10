/*
 * Builds and queries in-memory catalogues of pluggable native modules (device, protocol,
 * communication and storage libraries) and shows them in WinForms tree views. FillDllList asks the
 * native layer how many libraries of a type exist and records each path. It then calls
 * FillDllDesc, which loads each library in turn, reads its captions and, for device libraries, the
 * supported devices with their sections and items, then unloads it and calls SortDllList. The four
 * static lists in the partial class are the shared state. FillDeviceTree, FillVersionTree and
 * FillSectionTree read those lists and refer back into them by array index. Other helpers select
 * protocol and channel libraries, read settings, manage connections and turn native status codes
 * into text.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AdminTools
{
    public partial class cSetting
    {
        //Описание типов данных внутренних запросов на выполнение и получение состояния устройства
        public struct ITEM_DESC
        {
            /// <summary>
            /// Filled by DeviceGetItemDescription in FillDllDesc through a pointer, so the field
            /// order is the layout the native side writes. Visible is a byte that counts as visible
            /// only when it equals 1, and ParentID is later matched against item tree tags.
            /// </summary>
            public byte Visible;
            public int ParentID;
            public int CaptionID;
            public byte ItemType;
            public int ID;
        }

        /// <summary>
        /// Tag placed on a version node by FillVersionTree. ModuleIndex indexes DeviceDllList and
        /// VersionIndex indexes that entry's Device array, so the tag stays meaningful only until
        /// the lists are refilled or re-sorted.
        /// </summary>
        public class DeviceTreeMainNodeTag
        {
            public int ModuleIndex;
            public int VersionIndex;

            public DeviceTreeMainNodeTag(int moduleIndex, int versionIndex)
            {
                this.ModuleIndex = moduleIndex;
                this.VersionIndex = versionIndex;
            }
        }

        /// <summary>
        /// Every member shown here is static, and the private constructor stops code outside the
        /// class from creating an instance.
        /// </summary>
        private cSetting()
        {
        }

        /// <summary>
        /// Resolves a caption ID to text through the native caption lookup, using a BSTR allocated
        /// here as the output buffer. If the lookup returns a nonzero status, a placeholder built
        /// from the ID is returned instead. The buffer is freed on both paths.
        /// </summary>
        public static string GetCaption(byte DllType, byte DllKind, int CaptionID)
        {
            int Result;
            // The initial content only sets the size of the BSTR that the native call writes into;
            // that text is discarded when the call succeeds.
            string strResult = cConst.MAX_STRING;
            IntPtr pResult = Marshal.StringToBSTR(strResult);

            // 255 is the capacity passed to the native side, which is expected to stay within the
            // buffer made from MAX_STRING.
            Result = cSetting.GetCaptionDescription(DllType, DllKind, CaptionID, pResult, 255);
            if (Result == 0)
            {
                // PtrToStringUni reads up to the first null character the native side wrote, so
                // any leftover buffer content after it is not included.
                strResult = Marshal.PtrToStringUni(pResult);
            }
            else
            {
                // Fallback for a failed lookup. For ID 42 the result is CAPTION_NO_NAME, a space,
                // CODE_CAP, a space, then "42)".
                strResult = cConst.CAPTION_NO_NAME + " " + cConst.CODE_CAP + " " +
                                CaptionID.ToString() + ")";
            }
            // The BSTR is released after its text has been copied into a managed string, so
            // strResult no longer depends on it.
            Marshal.FreeBSTR(pResult);
            return strResult;
        }

        /// <summary>
        /// Converts a status code to display text. The OK status maps straight to REQ_OK_CAP with
        /// no native call. Any other code is looked up natively, and if that lookup also fails, a
        /// placeholder holding the numeric code is returned.
        /// </summary>
        public static string GetError(int ErrCode)
        {
            int Result;
            string strResult;

            // Only non-OK codes allocate a buffer and call the native error lookup; the BSTR is
            // freed inside this branch.
            if (ErrCode != (int)cConst.RequestStatus.STATUS_Ok)
            {
                strResult = cConst.MAX_STRING;
                IntPtr pResult = Marshal.StringToBSTR(strResult);

                Result = cSetting.GetErrorDescription(ErrCode, pResult, 255);

                if (Result == 0)
                {
                    strResult = Marshal.PtrToStringUni(pResult);
                }
                else
                {
                    // Placeholder for an unknown error. For code -5 it is ERR_NO_NAME, a space,
                    // ERROR_CODE_CAP, a space, then "-5)".
                    strResult = cConst.ERR_NO_NAME + " " + cConst.ERROR_CODE_CAP + " " + ErrCode.ToString() + ")";
                }

                Marshal.FreeBSTR(pResult);
            }
            else
            {
                strResult = cConst.REQ_OK_CAP;
            }

            // Trim applies to all three outcomes, which removes padding left from the fixed-size
            // buffer as well as spaces around the fallback texts.
            strResult = strResult.Trim();

            return strResult;
        }

        /// <summary>
        /// Rebuilds the list for one library type from the native registry. It sizes the list from
        /// the count query, reads each library's caption ID and path, then calls FillDllDesc to
        /// load, describe and sort the entries. Any indices held elsewhere into the replaced list
        /// no longer match after this runs.
        /// </summary>
        public static unsafe void FillDllList(byte DllType)
        {
            int i;
            int iLibCount = 0;
            int iResult = GetDllCount(DllType, &iLibCount);

            // Only this count query decides the list size. On a nonzero status the count becomes
            // zero, so the list is allocated empty and FillDllDesc is not reached.
            iResult = GetDllCount34(DllType, &iLibCount, 0, IntPtr.Zero);
            if (iResult != 0)
            {
                iLibCount = 0;
            }

            //Инициализация
            switch (DllType)
            {
                // A new array replaces the previous list for this type, and every entry starts as
                // a default struct. Types other than the four listed allocate nothing, and the
                // later per-entry switch then ignores them.
                case 2://устройства
                    DeviceDllList = new DEV_DLL_DESC[iLibCount];
                    break;
                case cConst.DLL_PROTOCOL:
                    ProtocolDllList = new DLL_DESC[iLibCount];
                    break;
                case cConst.DLL_COMM:
                    CommDllList = new DLL_DESC[iLibCount];
                    break;
                case cConst.DLL_STORAGE:
                    StorageDllList = new DLL_DESC[iLibCount];
                    break;
            }

            if (iResult == 0)
            {
                string strLibraryPath;
                DESC tmpDesc = new DESC();
                for (i = 0; i < iLibCount; i++)
                {
                    //Иницилизация
                    strLibraryPath = cConst.MAX_STRING;
                    // CaptionID is reset so a failed call cannot leave the previous library's ID
                    // in tmpDesc.
                    tmpDesc.CaptionID = -1;
                    tmpDesc.pDllPath = Marshal.StringToBSTR(strLibraryPath);

                    // On a nonzero status this entry keeps its default field values (null strings
                    // and no Device array), and the loop moves on to the next index.
                    iResult = cSetting.GetDllDesc(DllType, i, &tmpDesc);

                    if (iResult == 0)
                    {
                        switch (DllType)
                        {
                            case 2://устройства
                                DeviceDllList[i].DllCaptionID = tmpDesc.CaptionID;
                                DeviceDllList[i].DevCaption = "";
                                DeviceDllList[i].DllCaption = "";
                                DeviceDllList[i].ModulePath = Marshal.PtrToStringUni(tmpDesc.pDllPath);
                                // ModuleName is derived from the path and is the name the language
                                // module loader later receives.
                                DeviceDllList[i].ModuleName = cMain.GetDllNameFromPath(DeviceDllList[i].ModulePath);
                                DeviceDllList[i].Visible = false;
                                // An empty device array is stored so code reading Device.Length
                                // works before FillDllDesc adds descriptions.
                                DeviceDllList[i].Device = new TREE_DEVICE_DESC[0];
                                break;
                            case cConst.DLL_PROTOCOL:
                                ProtocolDllList[i].DllCaptionID = tmpDesc.CaptionID;
                                ProtocolDllList[i].DllCaption = "";
                                ProtocolDllList[i].DllPath = Marshal.PtrToStringUni(tmpDesc.pDllPath);
                                ProtocolDllList[i].Visible = false;
                                break;
                            case cConst.DLL_COMM:
                                CommDllList[i].DllCaptionID = tmpDesc.CaptionID;
                                CommDllList[i].DllCaption = "";
                                CommDllList[i].DllPath = Marshal.PtrToStringUni(tmpDesc.pDllPath);
                                CommDllList[i].Visible = false;
                                break;
                            case cConst.DLL_STORAGE:
                                StorageDllList[i].DllCaptionID = tmpDesc.CaptionID;
                                StorageDllList[i].DllCaption = "";
                                StorageDllList[i].DllPath = Marshal.PtrToStringUni(tmpDesc.pDllPath);
                                StorageDllList[i].Visible = false;
                                break;
                            default:
                                break;
                        }
                    }
                    // Freed on every pass, whether or not GetDllDesc succeeded, so each iteration
                    // allocates and releases exactly one buffer.
                    Marshal.FreeBSTR(tmpDesc.pDllPath);
                }
                // Runs only when the count query succeeded, and it finishes by sorting the list.
                FillDllDesc(DllType);
            }
        }

        /// <summary>
        /// Loads each recorded library of the given type in turn to fill in captions and
        /// visibility. Device libraries are also queried for supported devices, five sections per
        /// device and the items of each section. The library is freed after it has been read, and
        /// the list is sorted at the end. An entry stays invisible if its language module or
        /// library fails to load.
        /// </summary>
        public static unsafe void FillDllDesc(byte DllType)
        {
            int i, j, iResult;
            string strLibraryPath;
            string strModuleName;
            IntPtr pszEntryPoint;
            SUPPORT_DEVICE_DESCRIPTION SupDev_Desc = new SUPPORT_DEVICE_DESCRIPTION();
            ITEM_DESC Item_Desc = new ITEM_DESC();
            int iCount = 0;
            int iDescCount = 0;
            // Sets the size of the BSTR buffer allocated for each supported device's description.
            string str = cConst.MAX_STRING;

            switch (DllType)
            {
                case 2://устройства
                    iDescCount = DeviceDllList.Length;
                    break;
                case cConst.DLL_PROTOCOL:
                    iDescCount = ProtocolDllList.Length;
                    break;
                case cConst.DLL_COMM:
                    iDescCount = CommDllList.Length;
                    break;
                case cConst.DLL_STORAGE:
                    iDescCount = StorageDllList.Length;
                    break;
                default:
                    iDescCount = 0;
                    break;
            }

            for (i = 0; i < iDescCount; i++)
            {
                switch (DllType)
                {
                    case 2://устройства
                        // Each entry is first marked invisible and becomes visible only after its
                        // library loads and answers the queries below. A refill therefore hides
                        // modules that have stopped loading.
                        DeviceDllList[i].Visible = false;
                        strLibraryPath = DeviceDllList[i].ModulePath;
                        break;
                    case cConst.DLL_PROTOCOL:
                        ProtocolDllList[i].Visible = false;
                        strLibraryPath = ProtocolDllList[i].DllPath;
                        break;
                    case cConst.DLL_COMM:
                        CommDllList[i].Visible = false;
                        strLibraryPath = CommDllList[i].DllPath;
                        break;
                    case cConst.DLL_STORAGE:
                        StorageDllList[i].Visible = false;
                        strLibraryPath = StorageDllList[i].DllPath;
                        break;
                    default:
                        strLibraryPath = "";
                        break;
                }
                strModuleName = cMain.GetDllNameFromPath(strLibraryPath);

                // The module's language file must load first, because the caption lookups below
                // depend on it. An empty module name makes LoadModuleLanguage return false, and
                // the entry is skipped.
                if (LoadModuleLanguage(DllType, strModuleName))
                {
                    pszEntryPoint = Marshal.StringToBSTR(strLibraryPath);
                    // DllKind 0 is the same value as MAIN_DLL. The path is passed as a BSTR that
                    // is freed right after the call returns.
                    iResult = LoadDll(DllType, 0, pszEntryPoint);
                    Marshal.FreeBSTR(pszEntryPoint);
                    if (iResult == 0)
                    {
                        switch (DllType)
                        {
                            case 2://устройства
                                int iDevCaptionID = -1;
                                int iDeviceCount = 0;
                                // Gives the caption ID of the module's device family and the
                                // number of supported devices. If it fails, the device entry stays
                                // invisible but FreeDll below still runs.
                                iResult = GetDeviceDescription(&iDevCaptionID, &iDeviceCount);
                                if (iResult == 0)
                                {
                                    DeviceDllList[i].Visible = true;
                                    DeviceDllList[i].DevCaption = GetCaption(DllType, 0, iDevCaptionID);
                                    DeviceDllList[i].DllCaption = GetCaption(DllType, 0, DeviceDllList[i].DllCaptionID);
                                    DeviceDllList[i].ModulePath = strLibraryPath;
                                    DeviceDllList[i].ModuleName = cMain.GetDllNameFromPath(strLibraryPath);
                                    // The device array is sized from the reported count, and each
                                    // element is given a safe default before it is queried, so a
                                    // failed query leaves a hidden device with an empty Section
                                    // array.
                                    DeviceDllList[i].Device = new TREE_DEVICE_DESC[iDeviceCount];
                                    for (j = 0; j < DeviceDllList[i].Device.Length; j++)
                                    {
                                        DeviceDllList[i].Device[j].Visible = false;
                                        DeviceDllList[i].Device[j].Caption = "";
                                        DeviceDllList[i].Device[j].ID = -1;
                                        DeviceDllList[i].Device[j].Desc = "";
                                        DeviceDllList[i].Device[j].Section = new TREE_SECTION_DESC[0];

                                        SupDev_Desc.CaptionID = -1;
                                        SupDev_Desc.DeviceID = -1;
                                        SupDev_Desc.Description = Marshal.StringToBSTR(str);

                                        // Queries supported device j. Only on success does the
                                        // device become visible and receive its caption, ID,
                                        // description and five sections.
                                        iResult = GetSupportDeviceDescription(j, &SupDev_Desc);
                                        if (iResult == 0)
                                        {
                                            DeviceDllList[i].Device[j].Visible = true;
                                            DeviceDllList[i].Device[j].Caption = GetCaption(DllType, 0, SupDev_Desc.CaptionID);
                                            DeviceDllList[i].Device[j].ID = SupDev_Desc.DeviceID;
                                            DeviceDllList[i].Device[j].Desc = Marshal.PtrToStringUni(SupDev_Desc.Description);

                                            // Five sections are queried by position, with k cast
                                            // to byte as the section index passed to the native
                                            // calls. FillSectionTree later indexes this array with
                                            // the ITEM_* section constants.
                                            DeviceDllList[i].Device[j].Section = new TREE_SECTION_DESC[5];
                                            for (int k = 0; k < DeviceDllList[i].Device[j].Section.Length; k++)
                                            {
                                                iCount = 0;
                                                // Gets the item count for one section of this device
                                                // ID. A failed count gives the section an empty item
                                                // array instead of leaving it null.
                                                iResult = cSetting.DeviceGetItemsCount(DeviceDllList[i].Device[j].ID, (byte)k, &iCount);
                                                if (iResult == 0)
                                                {
                                                    DeviceDllList[i].Device[j].Section[k].Item = new TREE_ITEM_DESC[iCount];
                                                    for (int m = 0; m < DeviceDllList[i].Device[j].Section[k].Item.Length; m++)
                                                    {
                                                        // Item_Desc is reused across calls. If a call fails,
                                                        // the item keeps its default values (invisible, null
                                                        // caption), and FillSectionTree skips invisible
                                                        // items.
                                                        iResult = cSetting.DeviceGetItemDescription(DeviceDllList[i].Device[j].ID, (byte)k, m, &Item_Desc);
                                                        if (iResult == 0)
                                                        {
                                                            DeviceDllList[i].Device[j].Section[k].Item[m].Visible = (Item_Desc.Visible == 1);
                                                            DeviceDllList[i].Device[j].Section[k].Item[m].ParentID = Item_Desc.ParentID;
                                                            DeviceDllList[i].Device[j].Section[k].Item[m].ID = Item_Desc.ID;
                                                            DeviceDllList[i].Device[j].Section[k].Item[m].ItemType = Item_Desc.ItemType;
                                                            DeviceDllList[i].Device[j].Section[k].Item[m].Caption = cSetting.GetCaption(DllType, 0, Item_Desc.CaptionID);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DeviceDllList[i].Device[j].Section[k].Item = new TREE_ITEM_DESC[0];
                                                }
                                            }
                                        }

                                        // The description buffer is freed for every device,
                                        // including those whose query failed.
                                        Marshal.FreeBSTR(SupDev_Desc.Description);
                                    }
                                }
                                break;
                            case cConst.DLL_PROTOCOL:
                                // For protocol, communication and storage types, a successful load
                                // is enough to make the entry visible, and only its caption is
                                // resolved.
                                ProtocolDllList[i].Visible = true;
                                ProtocolDllList[i].DllCaption = GetCaption(DllType, 0, ProtocolDllList[i].DllCaptionID);
                                break;
                            case cConst.DLL_COMM:
                                CommDllList[i].Visible = true;
                                CommDllList[i].DllCaption = GetCaption(DllType, 0, CommDllList[i].DllCaptionID);
                                break;
                            case cConst.DLL_STORAGE:
                                StorageDllList[i].Visible = true;
                                StorageDllList[i].DllCaption = GetCaption(DllType, 0, StorageDllList[i].DllCaptionID);
                                break;
                        }
                        // Each library is freed before the next is loaded, so the scan holds at
                        // most one library of this type at a time.
                        FreeDll(DllType, 0);
                    }
                }
            }
            // Sorting happens after captions are resolved, because the sort key is the caption
            // text.
            SortDllList(DllType);
        }

        /// <summary>
        /// Bubble sort of one list by caption using ordinal comparison: DevCaption for devices and
        /// DllCaption for the other types. Passes repeat until one makes no swap. For captions B,
        /// A, C, the first pass swaps the first two and the second pass changes nothing, giving A,
        /// B, C. An empty or one-entry list ends after a single pass.
        /// </summary>
        public static void SortDllList(byte DllType)
        {
            int i, j;
            int iCount = 0;
            bool Sorted = true;

            DEV_DLL_DESC tmpDev_Desc = new DEV_DLL_DESC();
            DLL_DESC tmpDesc = new DLL_DESC();

            switch (DllType)
            {
                case 2://устройства
                    iCount = DeviceDllList.Length;
                    break;
                case cConst.DLL_PROTOCOL:
                    iCount = ProtocolDllList.Length;
                    break;
                case cConst.DLL_COMM:
                    iCount = CommDllList.Length;
                    break;
                case cConst.DLL_STORAGE:
                    iCount = StorageDllList.Length;
                    break;
                default:
                    iCount = 0;
                    break;
            }

            // Sorted is set again whenever a swap happens in a pass, so the loop ends after the
            // first pass with no swap.
            while (Sorted)
            {
                Sorted = false;
                for (i = 1; i < iCount; i++)
                {
                    switch (DllType)
                    {
                        case 2://устройства
                            // CompareOrdinal compares character codes, so uppercase Latin letters
                            // sort before lowercase ones and no culture rules apply. A null
                            // caption sorts before any string.
                            if (string.CompareOrdinal(DeviceDllList[i - 1].DevCaption, DeviceDllList[i].DevCaption) > 0)
                            {
                                // Entry i is copied field by field into tmpDev_Desc. The Device,
                                // Section and Item arrays are rebuilt rather than shared, so the
                                // two swapped entries never alias the same arrays.
                                tmpDev_Desc.Visible = DeviceDllList[i].Visible;
                                tmpDev_Desc.DevCaption = DeviceDllList[i].DevCaption;
                                tmpDev_Desc.DllCaption = DeviceDllList[i].DllCaption;
                                tmpDev_Desc.DllCaptionID = DeviceDllList[i].DllCaptionID;
                                tmpDev_Desc.ModulePath = DeviceDllList[i].ModulePath;
                                tmpDev_Desc.ModuleName = DeviceDllList[i].ModuleName;
                                tmpDev_Desc.Device = new TREE_DEVICE_DESC[DeviceDllList[i].Device.Length];
                                for (j = 0; j < DeviceDllList[i].Device.Length; j++)
                                {
                                    tmpDev_Desc.Device[j].Visible = DeviceDllList[i].Device[j].Visible;
                                    tmpDev_Desc.Device[j].Caption = DeviceDllList[i].Device[j].Caption;
                                    tmpDev_Desc.Device[j].ID = DeviceDllList[i].Device[j].ID;
                                    tmpDev_Desc.Device[j].Desc = DeviceDllList[i].Device[j].Desc;
                                    tmpDev_Desc.Device[j].Section = new TREE_SECTION_DESC[DeviceDllList[i].Device[j].Section.Length];
                                    for (int k = 0; k < DeviceDllList[i].Device[j].Section.Length; k++)
                                    {
                                        tmpDev_Desc.Device[j].Section[k].Item = new TREE_ITEM_DESC[DeviceDllList[i].Device[j].Section[k].Item.Length];
                                        for (int m = 0; m < DeviceDllList[i].Device[j].Section[k].Item.Length; m++)
                                        {
                                            tmpDev_Desc.Device[j].Section[k].Item[m].Visible = DeviceDllList[i].Device[j].Section[k].Item[m].Visible;
                                            tmpDev_Desc.Device[j].Section[k].Item[m].ParentID = DeviceDllList[i].Device[j].Section[k].Item[m].ParentID;
                                            tmpDev_Desc.Device[j].Section[k].Item[m].ID = DeviceDllList[i].Device[j].Section[k].Item[m].ID;
                                            tmpDev_Desc.Device[j].Section[k].Item[m].ItemType = DeviceDllList[i].Device[j].Section[k].Item[m].ItemType;
                                            tmpDev_Desc.Device[j].Section[k].Item[m].Caption = DeviceDllList[i].Device[j].Section[k].Item[m].Caption;
                                        }
                                    }
                                }
                                // Entry i - 1 is copied into slot i with freshly allocated nested
                                // arrays, which replaces i's old arrays; tmpDev_Desc still holds
                                // their values.
                                DeviceDllList[i].Visible = DeviceDllList[i - 1].Visible;
                                DeviceDllList[i].DevCaption = DeviceDllList[i - 1].DevCaption;
                                DeviceDllList[i].DllCaption = DeviceDllList[i - 1].DllCaption;
                                DeviceDllList[i].DllCaptionID = DeviceDllList[i - 1].DllCaptionID;
                                DeviceDllList[i].ModulePath = DeviceDllList[i - 1].ModulePath;
                                DeviceDllList[i].ModuleName = DeviceDllList[i - 1].ModuleName;
                                DeviceDllList[i].Device = new TREE_DEVICE_DESC[DeviceDllList[i - 1].Device.Length];
                                for (j = 0; j < DeviceDllList[i - 1].Device.Length; j++)
                                {
                                    DeviceDllList[i].Device[j].Visible = DeviceDllList[i - 1].Device[j].Visible;
                                    DeviceDllList[i].Device[j].Caption = DeviceDllList[i - 1].Device[j].Caption;
                                    DeviceDllList[i].Device[j].ID = DeviceDllList[i - 1].Device[j].ID;
                                    DeviceDllList[i].Device[j].Desc = DeviceDllList[i - 1].Device[j].Desc;
                                    DeviceDllList[i].Device[j].Section = new TREE_SECTION_DESC[DeviceDllList[i - 1].Device[j].Section.Length];
                                    for (int k = 0; k < DeviceDllList[i - 1].Device[j].Section.Length; k++)
                                    {
                                        DeviceDllList[i].Device[j].Section[k].Item = new TREE_ITEM_DESC[DeviceDllList[i - 1].Device[j].Section[k].Item.Length];
                                        for (int m = 0; m < DeviceDllList[i - 1].Device[j].Section[k].Item.Length; m++)
                                        {
                                            DeviceDllList[i].Device[j].Section[k].Item[m].Visible = DeviceDllList[i - 1].Device[j].Section[k].Item[m].Visible;
                                            DeviceDllList[i].Device[j].Section[k].Item[m].ParentID = DeviceDllList[i - 1].Device[j].Section[k].Item[m].ParentID;
                                            DeviceDllList[i].Device[j].Section[k].Item[m].ID = DeviceDllList[i - 1].Device[j].Section[k].Item[m].ID;
                                            DeviceDllList[i].Device[j].Section[k].Item[m].ItemType = DeviceDllList[i - 1].Device[j].Section[k].Item[m].ItemType;
                                            DeviceDllList[i].Device[j].Section[k].Item[m].Caption = DeviceDllList[i - 1].Device[j].Section[k].Item[m].Caption;
                                        }
                                    }
                                }
                                // The saved copy of the old entry i goes into slot i - 1, which
                                // completes the swap.
                                DeviceDllList[i - 1].Visible = tmpDev_Desc.Visible;
                                DeviceDllList[i - 1].DevCaption = tmpDev_Desc.DevCaption;
                                DeviceDllList[i - 1].DllCaption = tmpDev_Desc.DllCaption;
                                DeviceDllList[i - 1].DllCaptionID = tmpDev_Desc.DllCaptionID;
                                DeviceDllList[i - 1].ModulePath = tmpDev_Desc.ModulePath;
                                DeviceDllList[i - 1].ModuleName = tmpDev_Desc.ModuleName;
                                DeviceDllList[i - 1].Device = new TREE_DEVICE_DESC[tmpDev_Desc.Device.Length];
                                for (j = 0; j < tmpDev_Desc.Device.Length; j++)
                                {
                                    DeviceDllList[i - 1].Device[j].Visible = tmpDev_Desc.Device[j].Visible;
                                    DeviceDllList[i - 1].Device[j].Caption = tmpDev_Desc.Device[j].Caption;
                                    DeviceDllList[i - 1].Device[j].ID = tmpDev_Desc.Device[j].ID;
                                    DeviceDllList[i - 1].Device[j].Desc = tmpDev_Desc.Device[j].Desc;
                                    DeviceDllList[i - 1].Device[j].Section = new TREE_SECTION_DESC[tmpDev_Desc.Device[j].Section.Length];
                                    for (int k = 0; k < tmpDev_Desc.Device[j].Section.Length; k++)
                                    {
                                        DeviceDllList[i - 1].Device[j].Section[k].Item = new TREE_ITEM_DESC[tmpDev_Desc.Device[j].Section[k].Item.Length];
                                        for (int m = 0; m < tmpDev_Desc.Device[j].Section[k].Item.Length; m++)
                                        {
                                            DeviceDllList[i - 1].Device[j].Section[k].Item[m].Visible = tmpDev_Desc.Device[j].Section[k].Item[m].Visible;
                                            DeviceDllList[i - 1].Device[j].Section[k].Item[m].ParentID = tmpDev_Desc.Device[j].Section[k].Item[m].ParentID;
                                            DeviceDllList[i - 1].Device[j].Section[k].Item[m].ID = tmpDev_Desc.Device[j].Section[k].Item[m].ID;
                                            DeviceDllList[i - 1].Device[j].Section[k].Item[m].ItemType = tmpDev_Desc.Device[j].Section[k].Item[m].ItemType;
                                            DeviceDllList[i - 1].Device[j].Section[k].Item[m].Caption = tmpDev_Desc.Device[j].Section[k].Item[m].Caption;
                                        }
                                    }
                                }
                                // Marks that this pass changed the order, so another pass is
                                // needed.
                                Sorted = true;
                            }
                            break;
                        case cConst.DLL_PROTOCOL:
                            if (string.CompareOrdinal(ProtocolDllList[i - 1].DllCaption, ProtocolDllList[i].DllCaption) > 0)
                            {
                                // The flat DLL_DESC entries are swapped by copying their four
                                // fields through tmpDesc.
                                tmpDesc.Visible = ProtocolDllList[i].Visible;
                                tmpDesc.DllCaption = ProtocolDllList[i].DllCaption;
                                tmpDesc.DllCaptionID = ProtocolDllList[i].DllCaptionID;
                                tmpDesc.DllPath = ProtocolDllList[i].DllPath;
                                ProtocolDllList[i].Visible = ProtocolDllList[i - 1].Visible;
                                ProtocolDllList[i].DllCaption = ProtocolDllList[i - 1].DllCaption;
                                ProtocolDllList[i].DllCaptionID = ProtocolDllList[i - 1].DllCaptionID;
                                ProtocolDllList[i].DllPath = ProtocolDllList[i - 1].DllPath;
                                ProtocolDllList[i - 1].Visible = tmpDesc.Visible;
                                ProtocolDllList[i - 1].DllCaption = tmpDesc.DllCaption;
                                ProtocolDllList[i - 1].DllCaptionID = tmpDesc.DllCaptionID;
                                ProtocolDllList[i - 1].DllPath = tmpDesc.DllPath;
                                Sorted = true;
                            }
                            break;
                        case cConst.DLL_COMM:
                            if (string.CompareOrdinal(CommDllList[i - 1].DllCaption, CommDllList[i].DllCaption) > 0)
                            {
                                tmpDesc.Visible = CommDllList[i].Visible;
                                tmpDesc.DllCaption = CommDllList[i].DllCaption;
                                tmpDesc.DllCaptionID = CommDllList[i].DllCaptionID;
                                tmpDesc.DllPath = CommDllList[i].DllPath;
                                CommDllList[i].Visible = CommDllList[i - 1].Visible;
                                CommDllList[i].DllCaption = CommDllList[i - 1].DllCaption;
                                CommDllList[i].DllCaptionID = CommDllList[i - 1].DllCaptionID;
                                CommDllList[i].DllPath = CommDllList[i - 1].DllPath;
                                CommDllList[i - 1].Visible = tmpDesc.Visible;
                                CommDllList[i - 1].DllCaption = tmpDesc.DllCaption;
                                CommDllList[i - 1].DllCaptionID = tmpDesc.DllCaptionID;
                                CommDllList[i - 1].DllPath = tmpDesc.DllPath;
                                Sorted = true;
                            }
                            break;
                        case cConst.DLL_STORAGE:
                            if (string.CompareOrdinal(StorageDllList[i - 1].DllCaption, StorageDllList[i].DllCaption) > 0)
                            {
                                tmpDesc.Visible = StorageDllList[i].Visible;
                                tmpDesc.DllCaption = StorageDllList[i].DllCaption;
                                tmpDesc.DllCaptionID = StorageDllList[i].DllCaptionID;
                                tmpDesc.DllPath = StorageDllList[i].DllPath;
                                StorageDllList[i].Visible = StorageDllList[i - 1].Visible;
                                StorageDllList[i].DllCaption = StorageDllList[i - 1].DllCaption;
                                StorageDllList[i].DllCaptionID = StorageDllList[i - 1].DllCaptionID;
                                StorageDllList[i].DllPath = StorageDllList[i - 1].DllPath;
                                StorageDllList[i - 1].Visible = tmpDesc.Visible;
                                StorageDllList[i - 1].DllCaption = tmpDesc.DllCaption;
                                StorageDllList[i - 1].DllCaptionID = tmpDesc.DllCaptionID;
                                StorageDllList[i - 1].DllPath = tmpDesc.DllPath;
                                Sorted = true;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Linear search for an entry whose path equals DllPath exactly, using ordinal
        /// case-sensitive string equality. An empty list returns false.
        /// </summary>
        public static bool CheckDllPath(string DllPath, DLL_DESC[] DllList)
        {
            int i;
            bool IsFind = false;

            for (i = 0; i < DllList.Length; i++)
            {
                if (DllList[i].DllPath == DllPath)
                {
                    IsFind = true;
                    break;
                }
            }
            return IsFind;
        }

        /// <summary>
        /// Loads a library as the active main module of its type, after loading its language
        /// module. On success the exchange monitor callback is installed or cleared to match
        /// cMain.ExchangeMonitorActive, and the library stays loaded for the caller. Returns true
        /// only when LoadDll returns status 0.
        /// </summary>
        public static bool LoadActiveDll(byte DllType, string DllPath, bool ShowError)
        {
            bool Result = false;
            int iResult;
            IntPtr pszEntryPoint;
            string strModuleName;
            // An empty path gives an empty module name, so LoadModuleLanguage fails and the
            // language error path below is taken.
            if (DllPath != "")
            {
                strModuleName = cMain.GetDllNameFromPath(DllPath);
            }
            else
            {
                strModuleName = "";
            }
            if (LoadModuleLanguage(DllType, strModuleName))
            {
                pszEntryPoint = Marshal.StringToBSTR(DllPath);
                iResult = LoadDll(DllType, 0, pszEntryPoint);
                Marshal.FreeBSTR(pszEntryPoint);
                if (iResult == 0)
                {
                    Result = true;
                    // The callback is set on every successful load, because the library that was
                    // just loaded is the one that receives it.
                    if (cMain.ExchangeMonitorActive)
                    {
                        cSetting.SetExchangeMonitorCallBack(DllType, cMain.fMonitorCallBack);
                    }
                    else
                    {
                        cSetting.SetExchangeMonitorCallBack(DllType, null);
                    }
                }
                else
                {
                    if (ShowError)
                    {
                        // The failure text comes from GetError and is shown only when ShowError is
                        // set.
                        string strResult = GetError(iResult);
                        MessageBox.Show(strResult, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    }
                }
            }
            else
            {
                if (ShowError)
                {
                    MessageBox.Show(cConst.LANGUAGE_LOAD_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            return Result;
        }

        /// <summary>
        /// Passes the path to DeviceSetProtocol and returns true on status 0. On failure the error
        /// text is always shown in a message box before false is returned.
        /// </summary>
        public static bool CheckProtocolDll(string DllPath)
        {
            string strResult = "";
            int iResult = 0;

            IntPtr pDLLPath = Marshal.StringToBSTR(DllPath);
            iResult = DeviceSetProtocol(pDLLPath);
            Marshal.FreeBSTR(pDLLPath);

            if (iResult == 0)
            {
                return true;
            }
            else
            {
                strResult = GetError(iResult);
                MessageBox.Show(strResult, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }
        }

        /// <summary>
        /// Sets the protocol library first and then the communication library. Each path is found
        /// by turning an ID into a type description from cGroup.Network and then looking up the
        /// library by that name. Returns 0 on full success or the first failing status.
        /// </summary>
        public static int SetProtocolAndCommChan(int ProtocolID, int CommChanID, bool ShowMessage)
        {
            string strResult;
            int iResult = 0;
            string tmpPath = cMain.GetDllPathByName(cConst.DLL_PROTOCOL, cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, ProtocolID));
            IntPtr pDLLPath = Marshal.StringToBSTR(tmpPath);
            iResult = DeviceSetProtocol(pDLLPath);
            Marshal.FreeBSTR(pDLLPath);

            // The communication library is set only after the protocol step succeeds, so a
            // protocol failure code is returned unchanged.
            if (iResult == 0)
            {
                tmpPath = cMain.GetDllPathByName(cConst.DLL_COMM, cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, CommChanID));
                pDLLPath = Marshal.StringToBSTR(tmpPath);
                iResult = DeviceSetCommunications(pDLLPath);
                Marshal.FreeBSTR(pDLLPath);
            }

            // The error text is computed for any failure but shown only when ShowMessage is true.
            if (iResult != 0)
            {
                strResult = GetError(iResult);
                if (ShowMessage)
                {
                    MessageBox.Show(strResult, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            return iResult;
        }

        /// <summary>
        /// Reads the current settings blob of a protocol, communication or storage library (main or
        /// additional, chosen by DllKind) into the matching cMain setting holder. It returns true
        /// and sets Result to 0 on success. For any other DllType nothing is called, Result stays
        /// -10000 and false is returned.
        /// </summary>
        public static unsafe bool GetDllSetting(byte DllType, byte DllKind, out int Result)
        {
            uint i;
            bool IsDone = false;

            // -10000 marks that ExecuteSetting never ran, which happens only for unsupported
            // DllType values.
            Result = -10000;

            string strResult = cConst.MAX_STRING;
            uint iSizeOfSetting = 0;
            byte[] SettingStruct = new byte[0];

            if (DllType == cConst.DLL_PROTOCOL ||
                        DllType == cConst.DLL_COMM ||
                        DllType == cConst.DLL_STORAGE)
            {
                switch (DllType)
                {
                    case cConst.DLL_PROTOCOL:
                        switch (DllKind)
                        {
                            case cSetting.MAIN_DLL:
                                // The cached setting is emptied before the query, so a failed
                                // query leaves a zero-size blob instead of old data.
                                cMain.ProtocolSetting.SettingSize = 0;
                                cMain.ProtocolSetting.SettingStruct = new byte[cMain.ProtocolSetting.SettingSize];
                                break;
                            case cSetting.ADD_DLL:
                                cMain.AddProtocolSetting.SettingSize = 0;
                                cMain.AddProtocolSetting.SettingStruct = new byte[cMain.AddProtocolSetting.SettingSize];
                                break;
                        }
                        break;
                    case cConst.DLL_COMM:
                        switch (DllKind)
                        {
                            case cSetting.MAIN_DLL:
                                cMain.CommSetting.SettingSize = 0;
                                cMain.CommSetting.SettingStruct = new byte[cMain.CommSetting.SettingSize];
                                break;
                            case cSetting.ADD_DLL:
                                cMain.AddCommSetting.SettingSize = 0;
                                cMain.AddCommSetting.SettingStruct = new byte[cMain.AddCommSetting.SettingSize];
                                break;
                        }
                        break;
                    case cConst.DLL_STORAGE:
                        switch (DllKind)
                        {
                            case cSetting.MAIN_DLL:
                                cMain.StorageSetting.SettingSize = 0;
                                cMain.StorageSetting.SettingStruct = new byte[cMain.StorageSetting.SettingSize];
                                break;
                            case cSetting.ADD_DLL:
                                cMain.AddStorageSetting.SettingSize = 0;
                                cMain.AddStorageSetting.SettingStruct = new byte[cMain.AddStorageSetting.SettingSize];
                                break;
                        }
                        break;
                }

                // A fixed 1024-byte buffer is offered, and its size goes in by pointer so the
                // native side can write back how many bytes it used.
                iSizeOfSetting = 1024;
                SettingStruct = new byte[iSizeOfSetting];
                Result = cSetting.ExecuteSetting(DllType, DllKind, cConst.SETTING_ACTION_GET, SettingStruct, &iSizeOfSetting);

                if (Result == 0)
                {
                    switch (DllType)
                    {
                        case cConst.DLL_PROTOCOL:
                            switch (DllKind)
                            {
                                case cSetting.MAIN_DLL:
                                    // The size written back by the native side sets the size of
                                    // the cache. For example, a reported size of 37 gives a
                                    // 37-byte array holding SettingStruct[0..36].
                                    cMain.ProtocolSetting.SettingSize = iSizeOfSetting;
                                    cMain.ProtocolSetting.SettingStruct = new byte[cMain.ProtocolSetting.SettingSize];
                                    for (i = 0; i < cMain.ProtocolSetting.SettingSize; i++)
                                    {
                                        cMain.ProtocolSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                                case cSetting.ADD_DLL:
                                    cMain.AddProtocolSetting.SettingSize = iSizeOfSetting;
                                    cMain.AddProtocolSetting.SettingStruct = new byte[cMain.AddProtocolSetting.SettingSize];
                                    for (i = 0; i < cMain.AddProtocolSetting.SettingSize; i++)
                                    {
                                        cMain.AddProtocolSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                            }
                            break;
                        case cConst.DLL_COMM:
                            switch (DllKind)
                            {
                                case cSetting.MAIN_DLL:
                                    cMain.CommSetting.SettingSize = iSizeOfSetting;
                                    cMain.CommSetting.SettingStruct = new byte[cMain.CommSetting.SettingSize];
                                    for (i = 0; i < cMain.CommSetting.SettingSize; i++)
                                    {
                                        cMain.CommSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                                case cSetting.ADD_DLL:
                                    cMain.AddCommSetting.SettingSize = iSizeOfSetting;
                                    cMain.AddCommSetting.SettingStruct = new byte[cMain.AddCommSetting.SettingSize];
                                    for (i = 0; i < cMain.AddCommSetting.SettingSize; i++)
                                    {
                                        cMain.AddCommSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                            }
                            break;
                        case cConst.DLL_STORAGE:
                            switch (DllKind)
                            {
                                case cSetting.MAIN_DLL:
                                    cMain.StorageSetting.SettingSize = iSizeOfSetting;
                                    cMain.StorageSetting.SettingStruct = new byte[cMain.StorageSetting.SettingSize];
                                    for (i = 0; i < cMain.StorageSetting.SettingSize; i++)
                                    {
                                        cMain.StorageSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                                case cSetting.ADD_DLL:
                                    cMain.AddStorageSetting.SettingSize = iSizeOfSetting;
                                    cMain.AddStorageSetting.SettingStruct = new byte[cMain.AddStorageSetting.SettingSize];
                                    for (i = 0; i < cMain.AddStorageSetting.SettingSize; i++)
                                    {
                                        cMain.AddStorageSetting.SettingStruct[i] = SettingStruct[i];
                                    }
                                    break;
                            }
                            break;
                    }
                }
                // A DllKind other than MAIN_DLL or ADD_DLL still runs ExecuteSetting, but no cache
                // is updated; the result still decides IsDone.
                IsDone = (Result == 0);
            }
            return IsDone;
        }

        //Установка устройства
        public static bool SetStorageDeviceDll(byte ActionType)
        {
            // For DEVICE_SET_SETTING, passes the active module's path and device ID to the storage
            // layer. For DEVICE_FREE_SETTING, releases the storage device. Returns false for any
            // other action or when cGroup.ActiveModule indices are outside DeviceDllList.
            if (ActionType == cConst.DEVICE_SET_SETTING)
            {
                if (cGroup.ActiveModule.ModuleIdx >= 0 && cGroup.ActiveModule.ModuleIdx < DeviceDllList.Length)
                {
                    if (cGroup.ActiveModule.VersionIdx >= 0 && cGroup.ActiveModule.VersionIdx < DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
                    {
                        // The argument has the form path|deviceID, for example dev.dll|7. The
                        // native return value is not read, so true here only means the indices
                        // were in range.
                        IntPtr pStr = Marshal.StringToBSTR(DeviceDllList[cGroup.ActiveModule.ModuleIdx].ModulePath + "|" + DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].ID.ToString());
                        cSetting.StorageLoadDevice(pStr);
                        Marshal.FreeBSTR(pStr);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else if (ActionType == cConst.DEVICE_FREE_SETTING)
            {
                cSetting.StorageFreeDevice();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Queries the connection state of the active library of this type. On success the native
        /// State byte is returned. On failure the error is shown and 2 is returned.
        /// </summary>
        public static byte CheckConnection(byte DllType)
        {
            string strResult = "";
            int iResult = 0;

            byte State = 0;
            unsafe
            {
                iResult = cSetting.GetConnectionState(DllType, &State);
            }
            // The text is computed before the status is checked, but it is used only on the
            // failure path.
            strResult = GetError(iResult);
            if (iResult == 0)
            {
                return State;
            }
            else
            {
                MessageBox.Show(strResult, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return 2;
            }
        }

        /// <summary>
        /// Activates or deactivates the connection of the given library type, with ParentHWND
        /// passed on activation. An unrecognised ActionType returns 0 without any native call or
        /// message. Otherwise the status is returned, with an optional message for success or for
        /// failure.
        /// </summary>
        public static int SetConnection(byte ActionType, byte DllType, bool ShowOKMessage, bool ShowErrorMessage, IntPtr ParentHWND)
        {
            string strResult = "";
            int iResult = 0;

            if (ActionType == cConst.CONNECTION_ACTIVATE)
            {
                iResult = cSetting.ActivateConnection(DllType, ParentHWND);
            }
            else if (ActionType == cConst.CONNECTION_DEACTIVATE)
            {
                iResult = cSetting.DeActivateConnection(DllType);
            }
            else
            {
                return iResult;
            }

            strResult = GetError(iResult);
            if (iResult == 0)
            {
                // The success message uses GetError's text for the status, which is REQ_OK_CAP
                // when the code equals STATUS_Ok.
                if (ShowOKMessage)
                {
                    MessageBox.Show(strResult, cConst.INFO_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
                }
            }
            else
            {
                if (ShowErrorMessage)
                {
                    MessageBox.Show(strResult, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }
            }
            return iResult;
        }

        /// <summary>
        /// Loads the main, admin and user language modules in that order and stops at the first
        /// failure, so false means one or more later modules were not attempted.
        /// </summary>
        public static bool LoadAllStaticModuleLanguage()
        {
            bool Result = false;
            Result = cSetting.LoadModuleLanguage(cConst.LNG_MAIN, cConst.MAIN_LNG_MODULE);
            if (Result)
            {
                Result = cSetting.LoadModuleLanguage(cConst.LNG_ADMIN, cConst.ADMIN_LNG_MODULE);
            }
            if (Result)
            {
                Result = cSetting.LoadModuleLanguage(cConst.LNG_USER, cSetting.USER_DLL_FILE);
            }
            return Result;
        }

        /// <summary>
        /// Returns false without calling cLanguage for an empty name; otherwise returns the result
        /// of cLanguage.SetModuleName. A null name is not equal to "" and is passed on.
        /// </summary>
        public static bool LoadModuleLanguage(byte ModuleType, string ModuleName)
        {
            if (ModuleName != "")
            {
                return cLanguage.SetModuleName(ModuleType, ModuleName);
            }

            return false;
        }

        /// <summary>
        /// Depth-first, pre-order search below ParentNode for the first node whose Tag number
        /// before the first comma equals ID. A null ParentNode gives null. Every node visited must
        /// have a string Tag containing a comma, as FillSectionTree writes them.
        /// </summary>
        public static TreeNode FindTreeNodeByID(int ID, TreeNode ParentNode)
        {
            int i;
            TreeNode TNode = null;
            if (ParentNode != null)
            {
                for (i = 0; i < ParentNode.Nodes.Count; i++)
                {
                    // For the tag "3,105" the compared value is 3, which is the item's position i
                    // in its section array, not the ID after the comma.
                    if (ID == int.Parse(ParentNode.Nodes[i].Tag.ToString().Substring(0, ParentNode.Nodes[i].Tag.ToString().IndexOf(","))))
                    {
                        TNode = ParentNode.Nodes[i];
                        break;
                    }
                    else
                    {
                        // Searches the child's subtree before its later siblings and stops at the
                        // first match.
                        TNode = FindTreeNodeByID(ID, ParentNode.Nodes[i]);
                        if (TNode != null)
                        {
                            break;
                        }
                    }
                }
            }
            return TNode;
        }

        /// <summary>
        /// Same depth-first search, matching each node's native tree item handle converted with
        /// ToInt32 against Handle.
        /// </summary>
        public static TreeNode FindTreeNodeByHandle(int Handle, TreeNode ParentNode)
        {
            int i;
            TreeNode TNode = null;
            if (ParentNode != null)
            {
                for (i = 0; i < ParentNode.Nodes.Count; i++)
                {
                    if (Handle == ParentNode.Nodes[i].Handle.ToInt32())
                    {
                        TNode = ParentNode.Nodes[i];
                        break;
                    }
                    else
                    {
                        TNode = FindTreeNodeByHandle(Handle, ParentNode.Nodes[i]);
                        if (TNode != null)
                        {
                            break;
                        }
                    }
                }
            }
            return TNode;
        }

        /// <summary>
        /// Same depth-first search, matching TreeNode.FullPath exactly. FullPath joins the texts
        /// from the root with the TreeView's PathSeparator and is only available for nodes that
        /// belong to a TreeView.
        /// </summary>
        public static TreeNode FindTreeNodeByPath(string NodePath, TreeNode ParentNode)
        {
            int i;
            TreeNode TNode = null;
            if (ParentNode != null)
            {
                for (i = 0; i < ParentNode.Nodes.Count; i++)
                {
                    if (NodePath == ParentNode.Nodes[i].FullPath)
                    {
                        TNode = ParentNode.Nodes[i];
                        break;
                    }
                    else
                    {
                        TNode = FindTreeNodeByPath(NodePath, ParentNode.Nodes[i]);
                        if (TNode != null)
                        {
                            break;
                        }
                    }
                }
            }
            return TNode;
        }

        /// <summary>
        /// Rebuilds the children of the view's first root node from DeviceDllList, so the view must
        /// already have a node at index 0. Each visible module gets a node tagged with its list
        /// index. With FullFill, version nodes are built for visible devices, and modules with no
        /// visible device are left out.
        /// </summary>
        public static void FillDeviceTree(TreeView DeviceTree, bool FullFill)
        {
            TreeNode MyTreeNode;
            TreeNode DevDllNode;

            DeviceTree.CheckBoxes = false;
            // Only the children are cleared; the root node is reused and its text and image are
            // set again.
            DeviceTree.Nodes[0].Nodes.Clear();
            DeviceTree.Nodes[0].ImageIndex = 10;
            DeviceTree.Nodes[0].SelectedImageIndex = 10;
            DeviceTree.Nodes[0].Text = cConst.DEVICE_CAP;

            for (int i = 0; i < cSetting.DeviceDllList.Length; i++)
            {
                if (cSetting.DeviceDllList[i].Visible)
                {
                    DevDllNode = new TreeNode(cSetting.DeviceDllList[i].DevCaption);
                    DevDllNode.ImageIndex = 11;
                    DevDllNode.SelectedImageIndex = 11;
                    // The module node's Tag is the list index as a string, unlike version nodes,
                    // which carry a DeviceTreeMainNodeTag.
                    DevDllNode.Tag = i.ToString();
                    if (FullFill)
                    {
                        for (int j = 0; j < cSetting.DeviceDllList[i].Device.Length; j++)
                        {
                            if (cSetting.DeviceDllList[i].Device[j].Visible)
                            {
                                MyTreeNode = new TreeNode();
                                // FillVersionTree is called with SessionItem false, so version
                                // nodes in this view have no session section.
                                FillVersionTree(i, j, MyTreeNode, false);
                                DevDllNode.Nodes.Add(MyTreeNode);
                            }
                        }
                        // In full mode a module whose devices are all invisible is not added to
                        // the tree.
                        if (DevDllNode.Nodes.Count > 0)
                        {
                            DeviceTree.Nodes[0].Nodes.Add(DevDllNode);
                        }
                    }
                    else
                    {
                        // Without FullFill the module node is added with no children.
                        DeviceTree.Nodes[0].Nodes.Add(DevDllNode);
                    }
                }
            }
            DeviceTree.Nodes[0].Expand();
        }

        /// <summary>
        /// Resets VersionNode and fills it for device VersionIdx of module ModuleIdx. It adds an
        /// optional session node, then date/time and info nodes, then the command, configuration,
        /// state, data and journal sections, each added only if it has a visible item. Out-of-range
        /// indices leave the node empty with a null Tag.
        /// </summary>
        public static void FillVersionTree(int ModuleIdx, int VersionIdx, TreeNode VersionNode, bool SessionItem)
        {
            TreeNode SectNode;
            int Count;

            // A wait cursor is shown while the node is built and reset to the default at the end.
            // A null VersionNode only flips the cursor.
            Cursor.Current = Cursors.WaitCursor;
            if (VersionNode != null)
            {
                // Children, text and tag are cleared before the index check, so an invalid call
                // also wipes a node that was filled earlier.
                VersionNode.Nodes.Clear();
                VersionNode.Text = "";
                VersionNode.Tag = null;

                if (ModuleIdx >= 0 && ModuleIdx < cSetting.DeviceDllList.Length &&
                    VersionIdx >= 0 && VersionIdx < cSetting.DeviceDllList[ModuleIdx].Device.Length)
                {
                    // The tag lets later code find this node's DeviceDllList entry; it refers to
                    // positions after SortDllList.
                    VersionNode.Tag = new DeviceTreeMainNodeTag(ModuleIdx, VersionIdx);
                    VersionNode.ImageIndex = 12;
                    VersionNode.SelectedImageIndex = 12;
                    VersionNode.Text = cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Caption;

                    if (SessionItem)
                    {
                        SectNode = new TreeNode(cConst.ITEM_SESS_CAP);
                        SectNode.ImageIndex = 13;
                        SectNode.SelectedImageIndex = 13;
                        VersionNode.Nodes.Add(SectNode);
                    }

                    // The date/time and info nodes are added whenever the indices are valid,
                    // without checking any section data.
                    SectNode = new TreeNode(cConst.ITEM_DT_CAP);
                    SectNode.ImageIndex = 14;
                    SectNode.SelectedImageIndex = 14;
                    VersionNode.Nodes.Add(SectNode);

                    SectNode = new TreeNode(cConst.ITEM_INFO_CAP);
                    SectNode.ImageIndex = 15;
                    SectNode.SelectedImageIndex = 15;
                    VersionNode.Nodes.Add(SectNode);

                    SectNode = new TreeNode(cConst.ITEM_COMMAND_CAP);
                    SectNode.ImageIndex = 16;
                    SectNode.SelectedImageIndex = 16;
                    // FillSectionTree adds items to SectNode, which is attached only when at least
                    // one visible item was added, so empty sections do not appear.
                    Count = FillSectionTree(ModuleIdx, VersionIdx, cConst.ITEM_COMMAND, SectNode);
                    if (Count > 0)
                    {
                        VersionNode.Nodes.Add(SectNode);
                    }

                    SectNode = new TreeNode(cConst.ITEM_CONFIG_CAP);
                    SectNode.ImageIndex = 17;
                    SectNode.SelectedImageIndex = 17;
                    Count = FillSectionTree(ModuleIdx, VersionIdx, cConst.ITEM_CONFIG, SectNode);
                    if (Count > 0)
                    {
                        VersionNode.Nodes.Add(SectNode);
                    }

                    SectNode = new TreeNode(cConst.ITEM_STATE_CAP);
                    SectNode.ImageIndex = 18;
                    SectNode.SelectedImageIndex = 18;
                    Count = FillSectionTree(ModuleIdx, VersionIdx, cConst.ITEM_STATE, SectNode);
                    if (Count > 0)
                    {
                        VersionNode.Nodes.Add(SectNode);
                    }

                    SectNode = new TreeNode(cConst.ITEM_DATA_CAP);
                    SectNode.ImageIndex = 19;
                    SectNode.SelectedImageIndex = 19;
                    Count = FillSectionTree(ModuleIdx, VersionIdx, cConst.ITEM_DATA, SectNode);
                    if (Count > 0)
                    {
                        VersionNode.Nodes.Add(SectNode);
                    }

                    SectNode = new TreeNode(cConst.ITEM_JOURNAL_CAP);
                    SectNode.ImageIndex = 20;
                    SectNode.SelectedImageIndex = 20;
                    Count = FillSectionTree(ModuleIdx, VersionIdx, cConst.ITEM_JOURNAL, SectNode);
                    if (Count > 0)
                    {
                        VersionNode.Nodes.Add(SectNode);
                    }
                }
            }
            // Runs on every path, including invalid indices.
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Adds the visible items of one section under SectionNode and returns how many were added.
        /// Items are processed in array order. Each one goes under an existing node whose tag index
        /// equals the item's ParentID, or under SectionNode when no such node exists. An invalid
        /// node or index returns 0.
        /// </summary>
        public static int FillSectionTree(int ModuleIdx, int VersionIdx, byte SectionIdx, TreeNode SectionNode)
        {
            int i;
            int VisibleItem = 0;
            if (SectionNode != null && ModuleIdx >= 0 && ModuleIdx < cSetting.DeviceDllList.Length &&
                                       VersionIdx >= 0 && VersionIdx < cSetting.DeviceDllList[ModuleIdx].Device.Length)
            {
                // SectionIdx indexes the Section array filled by FillDllDesc, which has five
                // entries for a device whose description was read.
                for (i = 0; i < cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item.Length; i++)
                {
                    if (cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].Visible)
                    {
                        // Only nodes already added are searched, so a child listed before its
                        // parent is placed directly under SectionNode. A match uses the parent's
                        // array index, which is the number before the comma in the tags.
                        TreeNode tmpNode = cSetting.FindTreeNodeByID(cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].ParentID, SectionNode);
                        if (tmpNode == null)
                        {
                            tmpNode = SectionNode;
                        }

                        TreeNode MyTreeNode;
                        // ItemType 0 and any other value pick different image sets per section;
                        // otherwise the two branches build the node the same way.
                        if (cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].ItemType == 0)
                        {
                            MyTreeNode = new TreeNode(cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].Caption);
                            switch (SectionIdx)
                            {
                                case cConst.ITEM_COMMAND://комманды
                                    MyTreeNode.ImageIndex = 21;
                                    MyTreeNode.SelectedImageIndex = 21;
                                    break;
                                case cConst.ITEM_CONFIG://конфигурации
                                    MyTreeNode.ImageIndex = 22;
                                    MyTreeNode.SelectedImageIndex = 22;
                                    break;
                                case cConst.ITEM_STATE://состояния
                                    MyTreeNode.ImageIndex = 23;
                                    MyTreeNode.SelectedImageIndex = 23;
                                    break;
                                case cConst.ITEM_DATA://данные
                                    MyTreeNode.ImageIndex = 24;
                                    MyTreeNode.SelectedImageIndex = 24;
                                    break;
                                case cConst.ITEM_JOURNAL://события
                                    MyTreeNode.ImageIndex = 25;
                                    MyTreeNode.SelectedImageIndex = 25;
                                    break;
                            }
                            // The tag has the form index,ID; for example, item 3 with ID 105 gets
                            // "3,105". FindTreeNodeByID reads only the part before the comma.
                            MyTreeNode.Tag = i.ToString() + "," + cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].ID.ToString();
                            tmpNode.Nodes.Add(MyTreeNode);
                        }
                        else
                        {
                            MyTreeNode = new TreeNode(cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].Caption);
                            switch (SectionIdx)
                            {
                                case cConst.ITEM_COMMAND://комманды
                                    MyTreeNode.ImageIndex = 26;
                                    MyTreeNode.SelectedImageIndex = 26;
                                    break;
                                case cConst.ITEM_CONFIG://конфигурации
                                    MyTreeNode.ImageIndex = 27;
                                    MyTreeNode.SelectedImageIndex = 27;
                                    break;
                                case cConst.ITEM_STATE://состояния
                                    MyTreeNode.ImageIndex = 28;
                                    MyTreeNode.SelectedImageIndex = 28;
                                    break;
                                case cConst.ITEM_DATA://данные
                                    MyTreeNode.ImageIndex = 29;
                                    MyTreeNode.SelectedImageIndex = 29;
                                    break;
                                case cConst.ITEM_JOURNAL://события
                                    MyTreeNode.ImageIndex = 30;
                                    MyTreeNode.SelectedImageIndex = 30;
                                    break;
                            }
                            MyTreeNode.Tag = i.ToString() + "," + cSetting.DeviceDllList[ModuleIdx].Device[VersionIdx].Section[SectionIdx].Item[i].ID.ToString();
                            tmpNode.Nodes.Add(MyTreeNode);
                        }
                        // Counts visible items whether or not a real parent was found, so the
                        // count equals the number of nodes added.
                        VisibleItem += 1;
                    }
                }
            }
            return VisibleItem;
        }
    }
}
