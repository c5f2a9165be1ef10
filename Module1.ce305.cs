/*
 * Static entry points that describe one device module to a host. The fixed replies are a data
 * descriptor per DataID, fixed caption numbers, and item counts and descriptions per section type.
 * Section types 0, 1, 2 and 4 are forwarded to shared section objects under v0.Sections. Section
 * type 3 is answered inline with six fixed items. Protocol and communication file names are handed
 * to ce205.Prot.dll. Most methods ignore their session and device arguments and return a constant
 * 0.
 */
using ce208;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO.Compression;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;

internal class Module1
{
    /// <summary>
    /// Fills *pDesc from a fixed table for DataID 0 to 5. Any other DataID leaves the caller's
    /// struct exactly as passed and still returns 0, so callers should start from an initialized
    /// descriptor.
    /// </summary>
    internal static unsafe int GetDataDesc(int DeviceID, int DataID, DATA_DESC* pDesc)
    {
        switch (DataID)
        {
            case 0:
            {
                pDesc->iNumbers = 1;
                pDesc->dwPower = 5;
                pDesc->iFormat = 0;
                pDesc->iQuality = 4;
                pDesc->iSize = 6;
                pDesc->dwValueType = 1;
                break;
            }
            case 1:
            {
                pDesc->iNumbers = 1;
                pDesc->dwPower = 1;
                pDesc->iFormat = 0;
                pDesc->iQuality = 4;
                pDesc->iSize = 6;
                pDesc->dwValueType = 1;
                break;
            }
            // DataIDs 2 and 3 share every field except iSize, which is 4 for DataID 2 and 3 for
            // DataID 3.
            case 2:
            case 3:
            {
                pDesc->iNumbers = 1;
                pDesc->dwPower = 5;
                pDesc->iFormat = 0;
                pDesc->iQuality = 4;
                pDesc->iSize = (sbyte)((DataID == 2) ? 4 : 3);
                pDesc->dwValueType = 1;
                break;
            }
            case 4:
            {
                // DataID 4 is the only entry with iNumbers above 1; it reports 10, and its
                // iQuality is 0 where the others use 4 or 7.
                pDesc->iNumbers = 10;
                pDesc->dwPower = 1;
                pDesc->iFormat = 0;
                pDesc->iQuality = 0;
                pDesc->iSize = 6;
                pDesc->dwValueType = 1;
                break;
            }
            case 5:
            {
                pDesc->iNumbers = 1;
                pDesc->dwPower = 1;
                pDesc->iFormat = 0;
                pDesc->iQuality = 7;
                pDesc->iSize = 4;
                pDesc->dwValueType = 1;
                break;
            }
        }
        return 0;
    }

    internal static unsafe int GetDeviceDescription(int* pCaptionID, int* SupportDeviceCount)
    {
        *pCaptionID = 6048;
        *SupportDeviceCount = 1;
        return 0;
    }

    internal static int Disconnect(SESSION Session, int DeviceID)
    {
        return 0;
    }

    /// <summary>
    /// Ignores every argument and returns 1, the only constant non-zero result among these methods.
    /// </summary>
    internal static unsafe int TimeCorrection(SESSION Session, int DeviceID, CORRECTION* Сorrection)
    {
        return 1;
    }

    /// <summary>
    /// Zeroing the count first means a SectionType outside 0 to 4 reports zero items; the section
    /// objects write their counts through the same pointer.
    /// </summary>
    internal static unsafe int GetItemsCount(int DeviceID, byte SectionType, int* ItemsCount)
    {
        *ItemsCount = 0;
        switch (SectionType)
        {
            case 0:
            {
                v0.Sections.CommandSectionV0.cSection.GetItemCount(ItemsCount);
                break;
            }
            case 1:
            {
                v0.Sections.ConfigSectionV0.Config_section.GetItemCount(ItemsCount);
                break;
            }
            case 2:
            {
                v0.Sections.StateSectionV0.sSection.GetItemCount(ItemsCount);
                break;
            }
            case 3:
            {
                *ItemsCount = 6;
                break;
            }
            case 4:
            {
                v0.Sections.JournalSectionV0.jsection.GetItemCount(ItemsCount);
                break;
            }
        }
        return 0;
    }

    /// <summary>
    /// ItemDesc is not cleared here, so an unknown SectionType leaves the caller's struct unchanged
    /// while still returning 0.
    /// </summary>
    internal static unsafe int GetItemDescription(int DeviceID, byte SectionType, int ItemID, ITEM_DESC* ItemDesc)
    {
        switch (SectionType)
        {
            case 0:
            {
                v0.Sections.CommandSectionV0.cSection.GetItemDescription(ItemID, ItemDesc);
                break;
            }
            case 1:
            {
                v0.Sections.ConfigSectionV0.Config_section.GetItemDescription(ItemID, ItemDesc);
                break;
            }
            case 2:
            {
                v0.Sections.StateSectionV0.sSection.GetItemDescription(ItemID, ItemDesc);
                break;
            }
            case 3:
            {
                // These three fields are set before the ItemID switch. An ItemID outside 0 to 5
                // therefore still gets them, but iDataID and iDataName keep whatever the caller
                // passed.
                ItemDesc->iAccess = 1;
                ItemDesc->iInterface = -1;
                ItemDesc->iType = 1;
                switch (ItemID)
                {
                    case 0:
                    {
                        ItemDesc->iDataID = 27;
                        // In every section 3 case, iDataName equals ItemID; only iDataID varies
                        // per item.
                        ItemDesc->iDataName = 0;
                        break;
                    }
                    case 1:
                    {
                        ItemDesc->iDataID = 34;
                        ItemDesc->iDataName = 1;
                        break;
                    }
                    case 2:
                    {
                        ItemDesc->iDataID = 38;
                        ItemDesc->iDataName = 2;
                        break;
                    }
                    case 3:
                    {
                        ItemDesc->iDataID = 39;
                        ItemDesc->iDataName = 3;
                        break;
                    }
                    case 4:
                    {
                        ItemDesc->iDataID = 16;
                        ItemDesc->iDataName = 4;
                        break;
                    }
                    case 5:
                    {
                        ItemDesc->iDataID = 36;
                        ItemDesc->iDataName = 5;
                        break;
                    }
                }
                break;
            }
            case 4:
            {
                v0.Sections.JournalSectionV0.jsection.GetItemDescription(ItemID, ItemDesc);
                break;
            }
        }
        return 0;
    }

    internal static unsafe int GetDllType(byte* DllType)
    {
        *DllType = 2;
        return 0;
    }

    internal static unsafe int GetDllDescription(int* CaptionID)
    {
        *CaptionID = 6046;
        return 0;
    }

    /// <summary>
    /// Accepts and ignores the user type, name and password pointers.
    /// </summary>
    internal static unsafe int SetUserType(byte Type, char* pName, char* pPass)
    {
        return 0;
    }

    internal static unsafe int SetProtocol(char* pFileName)
    {
        // The file-name pointer is passed through unchanged, and the loader's result becomes this
        // method's result.
        return ce205.Prot.dll.Load(pFileName);
    }

    internal static unsafe int SetCommunications(char* pFileName)
    {
        // Same pass-through as SetProtocol, but to the communication loader.
        return ce205.Prot.dll.SetCommDll(pFileName);
    }

    internal static unsafe int ShowSetting(void* pApp, HWND__* MainHWND)
    {
        // The host window and application pointers are ignored. The About window is built,
        // labelled and shown, and 0 is returned once ShowDialog returns.
        About about = new About();
        about.InitLabelText(1);
        about.ShowDialog();
        return 0;
    }
}
