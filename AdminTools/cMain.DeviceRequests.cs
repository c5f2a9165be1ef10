/*
 * Static members of cMain that connect shared application state to the native device API, reached
 * through cSetting under the alias cDevice. MonitorCallBack receives exchange events and appends
 * each one to the shared MonitorPackage array while holding a lock on ParentControl. The search,
 * connect, disconnect and clock methods each make one native request. They hand over unmanaged
 * BSTR buffers for the native side to fill, copy the results into the shared DeviceDesc or DT,
 * free the buffers and advance the progress dialog one step. GetDateTime, CheckInformation and
 * ExecuteInformation load per-device state from a file keyed by UniqueKey, change it and save it
 * back. WriteCommandValueToBuffer turns an edited command value into a typed unmanaged byte
 * buffer.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using cDevice = AdminTools.cSetting;

namespace AdminTools
{
    public partial class cMain
    {
        /* Monitor Exchange CallBack function */
        /// <summary>
        /// ³òåðâåéí³ ïàêåòó îá³ðó ³íôîðìàö³¿ òà äîäàâàííÿ ô³êñàö³¿ ñîáûòèÿ â ìàññèâ ñîáûòèé
        /// </summary>
        public static byte MonitorCallBack(byte DllType, IntPtr DllName, uint DllNameLength, byte Action, cSetting.DATETIME DT, IntPtr PackagePtr, uint PackageSize)
        {
            // Locking ParentControl when it exists serializes appends to MonitorPackage with any
            // other code holding the same lock. With no ParentControl the append runs unlocked.
            // Enter and Exit both test the same field, so it must not change between them.
            if (ParentControl != null) Monitor.Enter(ParentControl);
            
            int i, j;
            // Arrays of structs cannot grow in place, so MonitorPackage is rebuilt one element
            // longer. The old entries are deep-copied into TempMonitorPackage, then deep-copied
            // back into the new array, and the last slot is left for the new event. Every existing
            // entry's Value must be non-null. That holds for entries added here, because every
            // branch below assigns one.
            MONITOR_PACKAGE[] TempMonitorPackage = new MONITOR_PACKAGE[MonitorPackage.Length];
            // When the monitor is inactive the event is dropped, and the callback still returns 0.
            if (ExchangeMonitorActive)
            {
                for (i = 0; i < TempMonitorPackage.Length; i++)
                {
                    TempMonitorPackage[i].ModuleType = MonitorPackage[i].ModuleType;
                    TempMonitorPackage[i].ModuleName = MonitorPackage[i].ModuleName;
                    TempMonitorPackage[i].Action = MonitorPackage[i].Action;
                    TempMonitorPackage[i].DT = MonitorPackage[i].DT;
                    // Value arrays are copied element by element, so the temporary copy shares no
                    // byte arrays with the old entries.
                    TempMonitorPackage[i].Value = new byte[MonitorPackage[i].Value.Length];
                    for (j = 0; j < TempMonitorPackage[i].Value.Length; j++)
                        TempMonitorPackage[i].Value[j] = MonitorPackage[i].Value[j];
                    TempMonitorPackage[i].Description = MonitorPackage[i].Description;
                }

                // For example, with 3 recorded events the new array has 4 slots: indexes 0 to 2
                // receive the old events and index 3 the event being reported.
                MonitorPackage = new MONITOR_PACKAGE[TempMonitorPackage.Length + 1];
                for (i = 0; i < TempMonitorPackage.Length; i++)
                {
                    MonitorPackage[i].ModuleType = TempMonitorPackage[i].ModuleType;
                    MonitorPackage[i].ModuleName = TempMonitorPackage[i].ModuleName;
                    MonitorPackage[i].Action = TempMonitorPackage[i].Action;
                    MonitorPackage[i].DT = TempMonitorPackage[i].DT;
                    MonitorPackage[i].Value = new byte[TempMonitorPackage[i].Value.Length];
                    for (j = 0; j < TempMonitorPackage[i].Value.Length; j++)
                        MonitorPackage[i].Value[j] = TempMonitorPackage[i].Value[j];
                    MonitorPackage[i].Description = TempMonitorPackage[i].Description;
                }
                MonitorPackage[MonitorPackage.Length - 1].ModuleType = DllType;
                // The module name is read from DllName as a null-terminated UTF-16 string.
                MonitorPackage[MonitorPackage.Length - 1].ModuleName = Marshal.PtrToStringUni(DllName);
                MonitorPackage[MonitorPackage.Length - 1].Action = Action;
                try
                {
                    // Each field of the native DATETIME is cast to int. An impossible combination
                    // such as month 13 or 31 April makes the DateTime constructor throw, and the
                    // catch stamps the event with the local time of arrival instead.
                    MonitorPackage[MonitorPackage.Length - 1].DT = new DateTime((int)DT.Year, (int)DT.Month, (int)DT.Day, (int)DT.Hour, (int)DT.Min, (int)DT.Sec, (int)DT.MSec);
                }
                catch
                {
                    MonitorPackage[MonitorPackage.Length - 1].DT = DateTime.Now;
                }

                // The payload is decoded only when there is both a pointer and a non-zero size.
                // Otherwise the event keeps an empty Value and Description.
                if ((PackagePtr != IntPtr.Zero) && (PackageSize > 0))
                {
                    // After the copy loop, i equals the old length, which is the index of the new
                    // entry, so this reads the Action just stored. Actions 0, 1, 2, 5 and 6 carry
                    // text, actions 3 and 4 carry raw bytes, and any other action is stored empty.
                    switch (MonitorPackage[i].Action)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 5:
                        case 6:
                            MonitorPackage[MonitorPackage.Length - 1].Value = new byte[0];
                            // The text payload is read as a null-terminated UTF-16 string, and
                            // Value is left as an empty array.
                            MonitorPackage[MonitorPackage.Length - 1].Description = Marshal.PtrToStringUni(PackagePtr);
                            break;
                        case 3:
                        case 4:
                            // Binary payloads copy exactly PackageSize bytes. For example, a
                            // PackageSize of 6 yields a 6-byte Value read from offsets 0 to 5, and
                            // Description is empty.
                            MonitorPackage[MonitorPackage.Length - 1].Value = new byte[(int)PackageSize];
                            for (i = 0; i < MonitorPackage[MonitorPackage.Length - 1].Value.Length; i++)
                                MonitorPackage[MonitorPackage.Length - 1].Value[i] = Marshal.ReadByte(PackagePtr, i);
                            MonitorPackage[MonitorPackage.Length - 1].Description = "";
                            break;
                        default:
                            MonitorPackage[MonitorPackage.Length - 1].Value = new byte[0];
                            MonitorPackage[MonitorPackage.Length - 1].Description = "";
                            break;
                    }
                }
                else
                {
                    MonitorPackage[MonitorPackage.Length - 1].Value = new byte[0];
                    MonitorPackage[MonitorPackage.Length - 1].Description = "";
                }
            }

            if (ParentControl != null) Monitor.Exit(ParentControl);
            
            // The return value is always 0, whether or not the event was recorded.
            return 0;
        }

        /// <summary>
        /// Âîçâðàùàåò òåêñò îïèñàíèÿ ñðåäñòâ âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì
        /// </summary>
        public static int GetCaptionText(byte ModuleType, int CaptionID, IntPtr pTextDesc, uint TextLength, IntPtr pResDesc, uint ResLength)
        {
            // Returns 0 when cLanguage wrote the caption into pTextDesc and 1000 when it did not.
            // Only the text buffer and its length are passed on.
            int retval = 0;

            if (!cLanguage.GetCaptionText(ModuleType, CaptionID, pTextDesc, TextLength)) retval = 1000;

            return retval;
        }

        /// <summary>
        /// Îï㹿 íà íàëè糿 óñòðîéñòâà ç âêàçàíèì çàâîäñüêèì íîìåðîì
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññièÿ âçàèìîäåé ñ óñòðîéñòâîì</param>
        /// <param name="DeviceID">Çàâîäñüêèé íîìåð óñòðîéñòâà, ùî ïî³øóê³â</param>
        /// <returns>Êîä ïîìèëêè, 0 - ÿêùî óñòðîéñòâî º ó ìåðåæ³</returns>
        public static int Search(cDevice.SESSION Session, int DeviceID)
        {
            int retval;
            IntPtr pDesc;
            // MAX_STRING is only a template for the output buffer. StringToBSTR allocates a fresh
            // BSTR of that length for DeviceSearch to write into, and 255 is passed as the
            // capacity.
            String Desc = cConst.MAX_STRING;

            pDesc = Marshal.StringToBSTR(Desc);
            retval = cDevice.DeviceSearch(Session, DeviceID, pDesc, 255);
            // On success the serial number is read back as a null-terminated UTF-16 string. On any
            // non-zero code it is cleared, so data from an earlier device does not remain.
            if (retval == 0) DeviceDesc.SerialNumber = Marshal.PtrToStringUni(pDesc);
            else DeviceDesc.SerialNumber = "";
            // The BSTR is freed right after the read, so the string must be copied out before this
            // line.
            Marshal.FreeBSTR(pDesc);
            // The progress dialog advances one step after the call, whether the request succeeded
            // or not.
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Îï㹿 íà íàëè糿 óñòðîéñòâà ç âêàçàíèì çàâîäñüêèì íîìåðîì ç âèâåäåíèì ðîçøèðåíîãî îïèñàíèÿ óñòðîéñòâà
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè óñòðîéñòâî åñòü â ñåòè</returns>
        public static unsafe int SearchEx(cDevice.SESSION Session)
        {
            int retval;
            String Desc = cConst.MAX_STRING;
            String Ses = cConst.MAX_STRING;
            // DEVICE_INFORMATION holds two unmanaged string pointers for the native call to fill.
            // Each one gets its own BSTR allocated from a MAX_STRING-length template.
            cDevice.DEVICE_INFORMATION DI = new cDevice.DEVICE_INFORMATION();

            DI.Description = Marshal.StringToBSTR(Desc);
            DI.SerialNumber = Marshal.StringToBSTR(Ses);
                       
            // DI is a local struct on the stack, so its address can be passed without pinning.
            retval = cDevice.DeviceSearchEx(Session, &DI);
            if (retval == 0)
            {
                DeviceDesc.VersionDesc = Marshal.PtrToStringUni(DI.Description);
                DeviceDesc.SerialNumber = Marshal.PtrToStringUni(DI.SerialNumber);
                                
            }
            else
            {
                // On failure the serial number is cleared and the version text becomes a row of
                // underscores, rather than keeping a previous device's values.
                DeviceDesc.SerialNumber = "";
                DeviceDesc.VersionDesc = "__________";
            }
            
            // Both buffers are freed on every path, after the strings have been copied into
            // DeviceDesc.
            Marshal.FreeBSTR(DI.Description);
            Marshal.FreeBSTR(DI.SerialNumber);
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Îï㹿 íà íàëè糿 óñòðîéñòâà ç âêàçàíèì çàâîäñüêèì íîìåðîì è åñëè óñòðîéñòâî ñâîáîäíî óñòàíàâëèâàåò ñåññèþ âçàèìîäåéñòâèÿ ñ íèì
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <param name="DeviceID">Çàâîäñêîé íîìåð óñòðîéñòâà, ñ êîòîðûì íåîáõîäèìî óñòàíîâèòü ñåññèþ</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè óñòðîéñòâî áûëî â ñâîáîäíîì ñîñòîÿíèè è ñåññèÿ óñòàíîâëåíà</returns>
        public static int Connect(cDevice.SESSION Session, int DeviceID)
        {
            int retval;

            // The native return code is passed through unchanged, and progress advances regardless
            // of it.
            retval = cDevice.DeviceConnect(Session, DeviceID);
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Îï㹿 íà íàëè糿 óñòðîéñòâà ç âêàçàíèì çàâîäñüêèì íîìåðîì è åñëè óñòðîéñòâî ñâîáîäíî óñòàíàâëèâàåò ñåññèþ âçàèìîäåéñòâèÿ ñ íèì
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè óñòðîéñòâî áûëî â ñâîáîäíîì ñîñòîÿíèè è ñåññèÿ óñòàíîâëåíà</returns>
        public static unsafe int ConnectEx(cDevice.SESSION Session)
        {
            int retval;
            String Desc = cConst.MAX_STRING;
            cDevice.DEVICE_INFORMATION DI = new cDevice.DEVICE_INFORMATION();

            // Two distinct BSTRs come from the same template string, because StringToBSTR
            // allocates a new buffer on each call.
            DI.Description = Marshal.StringToBSTR(Desc);
            DI.SerialNumber = Marshal.StringToBSTR(Desc);

            retval = cDevice.DeviceConnectEx(Session, &DI);
            // Unlike SearchEx, a failed ConnectEx leaves DeviceDesc exactly as it was.
            if (retval == 0)
            {
                DeviceDesc.VersionDesc = Marshal.PtrToStringUni(DI.Description);
                DeviceDesc.SerialNumber = Marshal.PtrToStringUni(DI.SerialNumber);
            }
            Marshal.FreeBSTR(DI.Description);
            Marshal.FreeBSTR(DI.SerialNumber);
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Îï㹿 íà íàëè糿 óñòðîéñòâà ç âêàçàíèì çàâîäñüêèì íîìåðîì è åñëè óñòðîéñòâî íàõîäèòüñÿ â ñåññèè ïðèâîäèò åãî â ñâîáîäíîå ñîñòîÿíèå
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <param name="DeviceID">Çàâîäñêîé íîìåð óñòðîéñòâà, ñ êîòîðûì íåîáõîäèìî çàâåðøèòü ñåññèþ</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè óñòðîéñòâî áûëî â ñåññèè è ñååñèÿ ïðåêðàùåíà</returns>
        public static int Disconnect(cDevice.SESSION Session, int DeviceID)
        {
            int retval;

            // One native request whose code is returned as is; progress advances whether it
            // succeeds or fails.
            retval = cDevice.DeviceDisconnect(Session, DeviceID);
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Îï㹿 òåêóùåãî âðåìåíè è âûâîäèò òåêóùåå âðåìÿ â óïðàâëÿþùèå êîíòðîëû
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        public static unsafe int GetDateTime(cDevice.SESSION Session, int DeviceID)
        {
            int retval = 0;
            cDevice.DEV_DT BaseDT = new cDevice.DEV_DT();
            cDevice.DEV_DT GmtDT = new cDevice.DEV_DT();
            long TotalSec;
            byte DeviceTimeZone = 0;
            byte DeviceDayLight = 0;

            // DT is loaded from the file keyed by DeviceDesc.UniqueKey first. If the request
            // fails, the loaded values are written back unchanged at the end.
            LoadDateTimeFromFile(DeviceDesc.UniqueKey);
            // Zeroing the date parts lets the checks below detect a clock the device did not fill.
            // A zero year, month or day means no time is shown.
            BaseDT.Year = 0;
            BaseDT.Month = 0;
            BaseDT.Day = 0;
            GmtDT.Year = 0;
            GmtDT.Month = 0;
            GmtDT.Day = 0;
            retval = cDevice.DeviceGetDateTime(Session, DeviceID, &GmtDT, &BaseDT, &DeviceTimeZone, &DeviceDayLight);
            if (retval == 0)
            {
                DateTime dt;
                // The DateTime is built by adding offsets to DateTime.MinValue instead of calling
                // the constructor, so out-of-range days or hours roll over instead of throwing.
                // For example, Year 2020, Month 3, Day 15, Hour 10 gives 0001-01-01 plus 2019
                // years, 2 months, 14 days and 10 hours, which is 15.03.2020 10:00:00. Day 31 with
                // Month 2 in 2020 becomes 02.03.2020.
                if ((BaseDT.Year > 0) && (BaseDT.Month > 0) && (BaseDT.Day > 0))
                {
                    dt = DateTime.MinValue;
                    dt = dt.AddYears(BaseDT.Year - 1);
                    dt = dt.AddMonths(BaseDT.Month - 1);
                    dt = dt.AddDays(BaseDT.Day - 1);
                    dt = dt.AddHours(BaseDT.Hour);
                    dt = dt.AddMinutes(BaseDT.Min);
                    dt = dt.AddSeconds(BaseDT.Sec);
                    dt = dt.AddMilliseconds(BaseDT.MSec);

                    // The time zone and daylight bytes are reinterpreted as signed, so a raw 255
                    // is stored as -1.
                    DT.DevTZ = (sbyte)DeviceTimeZone;
                    DT.DevDlt = (sbyte)DeviceDayLight;
                    DT.stDevDT = dt.ToString("dd.MM.yyyy HH:mm:ss");
                    // Weekday values 0 to 6 pick a name from DEV_WEEK_DAY; any larger value leaves
                    // the text blank.
                    if (BaseDT.DayOfWeek < 7) DT.stDevWD = cConst.DEV_WEEK_DAY[BaseDT.DayOfWeek];
                    else DT.stDevWD = "";

                    DateTime SysDT = DateTime.Now;
                    // The difference is taken in OLE Automation days, scaled to seconds and
                    // truncated toward zero. The sign is then inverted so the text shows the
                    // device relative to the computer. A system 10 s later than the device gives
                    // TotalSec 10 and "-10". A device 5 s ahead gives -5 and "+5".
                    TotalSec = (long)((SysDT.ToOADate() - dt.ToOADate()) * 24 * 3600);
                    if (TotalSec > 0) DT.stDiff = (-TotalSec).ToString() + " " + cConst.SECOND_DESC;
                    if (TotalSec == 0) DT.stDiff = TotalSec.ToString() + " " + cConst.SECOND_DESC;
                    if (TotalSec < 0) DT.stDiff = "+" + (-TotalSec).ToString() + " " + cConst.SECOND_DESC;
                }
                else
                {
                    DT.DevTZ = 0;
                    DT.DevDlt = 0;
                    DT.stDevDT = cConst.NO_DT_STR;
                    DT.stDevWD = cConst.NO_DT_STR;
                    DT.stDiff = cConst.NO_DT_STR;
                }

                // The GMT clock is decoded the same way but compared with DateTime.UtcNow instead
                // of local time.
                if ((GmtDT.Year > 0) && (GmtDT.Month > 0) && (GmtDT.Day > 0))
                {
                    dt = DateTime.MinValue;
                    dt = dt.AddYears(GmtDT.Year - 1);
                    dt = dt.AddMonths(GmtDT.Month - 1);
                    dt = dt.AddDays(GmtDT.Day - 1);
                    dt = dt.AddHours(GmtDT.Hour);
                    dt = dt.AddMinutes(GmtDT.Min);
                    dt = dt.AddSeconds(GmtDT.Sec);
                    dt = dt.AddMilliseconds(GmtDT.MSec);

                    DT.stDevGmt = dt.ToString("dd.MM.yyyy HH:mm:ss");
                    if (GmtDT.DayOfWeek < 7) DT.stDevGmtWD = cConst.DEV_WEEK_DAY[GmtDT.DayOfWeek];
                    else DT.stDevGmtWD = "";

                    DateTime SysGmtDT = DateTime.UtcNow;
                    TotalSec = (long)((SysGmtDT.ToOADate() - dt.ToOADate()) * 24 * 3600);
                    if (TotalSec > 0) DT.stGmtDiff = (-TotalSec).ToString() + " " + cConst.SECOND_DESC;
                    if (TotalSec == 0) DT.stGmtDiff = TotalSec.ToString() + " " + cConst.SECOND_DESC;
                    if (TotalSec < 0) DT.stGmtDiff = "+" + (-TotalSec).ToString() + " " + cConst.SECOND_DESC;
                }
                else
                {
                    DT.stDevGmt = cConst.NO_DT_STR;
                    DT.stDevGmtWD = cConst.NO_DT_STR;
                    DT.stGmtDiff = cConst.NO_DT_STR;
                }

                // An offset with non-zero minutes or seconds, such as +05:30, marks the system
                // zone as unsupported. Whole-hour offsets are supported.
                TimeSpan span = TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now);
                if ((span.Minutes != 0) || (span.Seconds != 0)) DT.SysTZSupported = false;
                else DT.SysTZSupported = true;

                // SysDlt is 2 while local daylight saving time is in effect and 1 otherwise, each
                // paired with the matching zone name.
                if (DateTime.Now.IsDaylightSavingTime())
                {
                    DT.stSysTZ = TimeZone.CurrentTimeZone.DaylightName;
                    DT.SysDlt = 2;
                }
                else
                {
                    DT.stSysTZ = TimeZone.CurrentTimeZone.StandardName;
                    DT.SysDlt = 1;
                }
                DT.stSysDT = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                // DayOfWeek runs from Sunday = 0 to Saturday = 6, so SYS_WEEK_DAY is indexed in
                // that order and needs seven entries.
                DT.stSysWD = cConst.SYS_WEEK_DAY[(byte)DateTime.Now.DayOfWeek];
                DT.stSysGmt = DateTime.UtcNow.ToString("dd.MM.yyyy HH:mm:ss");
                DT.stSysGmtWD = cConst.SYS_WEEK_DAY[(byte)DateTime.UtcNow.DayOfWeek];

                // Save makes the following SaveDateTimeToFile store the fresh values, and
                // ExecuteDT records when the read succeeded.
                DT.Save = true;
                DT.ExecuteDT = DateTime.Now;
            }
            // Saving and progress reporting happen on both success and failure.
            SaveDateTimeToFile(DeviceDesc.UniqueKey);
            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Ñóí³çèðóâàííÿ äàòà-÷àñîì
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <param name="DeviceID">Çàâîäñêîé íîìåð óñòðîéñòâà</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè çàâåðøå ñóí³çàöi¿</returns>
        public static int SetDateTime(cDevice.SESSION Session, int DeviceID)
        {
            int retval;
            cDevice.DATETIME ClockDT = new cDevice.DATETIME();
            cDevice.DATETIME SysDT = new cDevice.DATETIME();

            // SysDT carries UTC and ClockDT local time. Both are sent together in one
            // DeviceSetDateTime request.
            SysDT.Year = (ushort)DateTime.UtcNow.Year;
            SysDT.Month = (ushort)DateTime.UtcNow.Month;
            SysDT.Day = (ushort)DateTime.UtcNow.Day;
            SysDT.Hour = (ushort)DateTime.UtcNow.Hour;
            SysDT.Min = (ushort)DateTime.UtcNow.Minute;
            SysDT.Sec = (ushort)DateTime.UtcNow.Second;
            SysDT.MSec = (ushort)DateTime.UtcNow.Millisecond;
            ClockDT.Year = (ushort)DateTime.Now.Year;
            ClockDT.Month = (ushort)DateTime.Now.Month;
            ClockDT.Day = (ushort)DateTime.Now.Day;
            ClockDT.Hour = (ushort)DateTime.Now.Hour;
            ClockDT.Min = (ushort)DateTime.Now.Minute;
            ClockDT.Sec = (ushort)DateTime.Now.Second;
            ClockDT.MSec = (ushort)DateTime.Now.Millisecond;

            retval = cDevice.DeviceSetDateTime(Session, DeviceID, SysDT, ClockDT);
            // Only a successful set updates ExecuteDT; the clock texts in DT are not refreshed
            // here.
            if (retval == 0)
            {
                DT.ExecuteDT = DateTime.Now;
            }

            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Êîððåêöèÿ çíà÷åíèÿ òåêóùåãî âðåìåíè èçäåëèÿ
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéîñòâèÿ ñ óñòðîéñòâîì</param>
        /// <param name="DeviceID">Çàâîäñêîé íîìåð óñòðîéñòâà</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè çàâåðøåíà êîððåêöèÿ òåêóùåãî âðåìåíè èçäåëèÿ</returns>
        public static unsafe int CorrectionTime(cDevice.SESSION Session, int DeviceID)
        {
            int retval;
            cDevice.CORRECTION Correction = new cDevice.CORRECTION();

            // Correction is a local struct, so its address is passed directly to the native call.
            retval = cDevice.DeviceTimeCorrection(Session, DeviceID, &Correction);
            if (retval == 0)
            {
                DT.ExecuteDT = DateTime.Now;
            }

            AddToProgressDlg(1, false);

            return retval;
        }

        /// <summary>
        /// Ïîâåðòàåò íåîáõîäèìóþ èíôîðìàöèþ ïî DeviceIndex â ìàññèâå îòìå÷åííûõ ÓÑÎÈÎ
        /// </summary>
        /// <param name="StartDeviceIndex">Èíäåêñ íà÷àëüíîãî óñòðîéñòâà, êîòîðûé ïîëó÷àåò èíôîðìàöèþ</param>
        /// <param name="DeviceCount">Êîëè÷åñòâî óñòðîéñòâ, äëÿ êîòîðûõ íåîáõîäèìî ïîëó÷èòü èíôîðìàöèþ</param>
        /// <returns>TRUE, åñëè èíôîðìàöèÿ ïîëó÷åíà, FALSE, åñëè Ïàðàìåòðû îøèáî÷íûå èëè èíôîðìàöèÿ íå çàãðóæåíà èç ôàéëà</returns>
        public static bool CheckInformation(int StartDeviceIndex, int DeviceCount)
        { 
            int i, n;
            // Temp takes a snapshot of which items in the currently loaded Info are marked (State
            // 1), so the same marks can be applied to each selected device. RequestCount grows by
            // one for each marked item on every call.
            byte[] Temp = new byte[cMain.Info.Items.Length];

            for (i = 0; i < cMain.Info.Items.Length; i++)
            {
                if (Info.Items[i].State == 1)
                {
                    Temp[i] = Info.Items[i].State;
                    RequestCount++;
                }
                else Temp[i] = 0;
            }
            // With CheckCount zero or less, nothing is changed and the method still returns true.
            if (cMain.CheckCount > 0)
            {
                // The range must lie inside the checked devices. For example, CheckCount 5 accepts
                // start 3 with count 2 (indexes 3 and 4) but rejects start 3 with count 3. A zero
                // or negative count passes and processes no device.
                if ((StartDeviceIndex < 0) || (StartDeviceIndex >= cMain.CheckCount) || ((StartDeviceIndex + DeviceCount) > cMain.CheckCount)) return false;

                for (i = StartDeviceIndex; i < StartDeviceIndex + DeviceCount; i++)
                {
                    // Each selected index maps to an object index and a device index in
                    // cGroup.Network. That device's UniqueKey names the file holding its Info.
                    cGroup.SELECTED_DEVICE SelDevice = cGroup.GetSelectedDevice(i);
                    LoadInfoFromFile(cGroup.Network.Objects[SelDevice.ObjIdx].Devices[SelDevice.DevIdx].UniqueKey);
                    // Marks from the snapshot are copied in, and items the device had marked but
                    // the snapshot does not are reset to 0. Items in other states, such as 2, keep
                    // their state.
                    for (n = 0; n < Info.Items.Length; n++)
                    {
                        if (Temp[n] == 1) cMain.Info.Items[n].State = Temp[n];
                        else
                            if (cMain.Info.Items[n].State == 1) cMain.Info.Items[n].State = 0;
                    }
                    // Save makes SaveInfoToFile write the merged states back under the same key.
                    Info.Save = true;
                    SaveInfoToFile(cGroup.Network.Objects[SelDevice.ObjIdx].Devices[SelDevice.DevIdx].UniqueKey);
                }
            }

            return true;
        }

        /// <summary>
        /// Îïðåäåëåíèå è âûâîä ó÷åòíîé èíôîðìàöèè, õàðàêòåðèçóþùåé óñòðîéñòâî
        /// </summary>
        /// <param name="Session">Ñòðóêòóðà ñåññèè âçàèìîäåéñòâèÿ ñ óñòðîéñòâîì</param>
        /// <param name="Action">òèï ðàáîòû ñ èíôîðìàöèåé: 0 - ÷òåíèå, 1 - çàïèñü èäåíòèôèêàöèîííûõ ñâåäåíèé</param>
        /// <param name="DeviceID">Çàâîäñêîé íîìåð óñòðîéñòâà, ó êîòîðîãî íåîáõîäèìî îïðåäåëèòü èðàêòåðèñòèêè</param>
        /// <returns>Êîä îøèáêè, 0 - åñëè ðàáîòà âûïîëíåíà óñïåøíî</returns>
        public static unsafe int ExecuteInformation(cDevice.SESSION Session, byte Action, int DeviceID, byte StorageType)
        {
            int i, j;
            int retval = 0;
            String Temp = cConst.MAX_STRING;
            uint MasterCount = 0;
            cDevice.INFO_DESC[] InfoItems = new cDevice.INFO_DESC[0];
            cDevice.STORAGE_DEVICE StorageDevice = new cDevice.STORAGE_DEVICE();
            cDevice.DEVICE_INFORMATION BaseInfo = new cDevice.DEVICE_INFORMATION();

            // StorageDevice addresses the same device as the session and is used when the request
            // goes to storage instead of the device.
            StorageDevice.dNetAddress = Session.dNetAddress;
            StorageDevice.dAddress = Session.dAddress;
            StorageDevice.pIdentifier = Session.Identifier;

            // The current device's Info is loaded first. Items with State 1 are the ones taking
            // part in this request.
            LoadInfoFromFile(DeviceDesc.UniqueKey);
            for (i = 0; i < Info.Items.Length; i++)
            {
                if (Info.Items[i].State == 1) MasterCount++;
            }
            j = 0;
            // For example, item states 0, 1, 2, 1 give MasterCount 2 and InfoItems with InfoID 1
            // and 3, so results can be mapped back to Info.Items by index.
            InfoItems = new cDevice.INFO_DESC[MasterCount];
            for (i = 0; (i < Info.Items.Length) && (j < InfoItems.Length); i++)
            {
                if (Info.Items[i].State == 1)
                {
                    InfoItems[j].InfoID = i;
                    InfoItems[j].State = 0;
                    // For a write (Action 1), each buffer carries the item's current description.
                    // Otherwise it is a blank MAX_STRING-sized BSTR for the result. State starts
                    // at 0, and the loop after the call treats 1 as success for that item.
                    if (Action == 1) InfoItems[j].Desc = Marshal.StringToBSTR(Info.Items[i].Description);
                    else InfoItems[j].Desc = Marshal.StringToBSTR(Temp);
                    j++;
                }
            }

            // StorageType 0 sends the request to the device and 1 to storage. Any other value
            // sends nothing, and retval stays 0.
            if (StorageType == 0)
            {
                // fixed pins InfoItems so its address stays valid for the whole native call.
                fixed (cDevice.INFO_DESC* pInfoItems = InfoItems)
                {
                    retval = cDevice.DeviceGetInformation(Session, DeviceID, pInfoItems, MasterCount, fProcessCallBack);
                }
                // ExecuteDT is updated after a device request, whatever its return code.
                Info.ExecuteDT = DateTime.Now;
            }
            if (StorageType == 1)
            {
                // When writing to storage, the description and serial number from DeviceDesc are
                // stored first, and the items are written only if that succeeds. For other actions
                // this step is skipped and retval is still 0.
                if (Action == 1)
                {
                    BaseInfo.Description = Marshal.StringToBSTR(DeviceDesc.VersionDesc);
                    BaseInfo.SerialNumber = Marshal.StringToBSTR(DeviceDesc.SerialNumber);
                    retval = cDevice.StorageExecuteDeviceInfo(Action, StorageDevice, &BaseInfo);
                    Marshal.FreeBSTR(BaseInfo.Description);
                    Marshal.FreeBSTR(BaseInfo.SerialNumber);
                }

                if (retval == 0)
                {
                    fixed (cDevice.INFO_DESC* pInfoItems = InfoItems)
                    {
                        retval = cDevice.StorageExecuteInformation(Action, StorageDevice, pInfoItems, MasterCount, fProcessCallBack);
                    }
                }
            }

            // Results are mapped back by InfoID, and out-of-range IDs are ignored. For a
            // successful item, Actions 0 and 2 copy the returned text, and every Action other than
            // 2 sets State 2. For an unsuccessful item, a read (Action 0) clears its description.
            // Every BSTR is freed here, whether or not its item was used.
            for (i = 0; i < InfoItems.Length; i++)
            {
                if ((InfoItems[i].InfoID >= 0) && (InfoItems[i].InfoID < Info.Items.Length))
                {
                    if (InfoItems[i].State == 1)
                    {
                        if ((Action == 0) || (Action == 2)) Info.Items[InfoItems[i].InfoID].Description = Marshal.PtrToStringUni(InfoItems[i].Desc);
                        if (Action != 2) Info.Items[InfoItems[i].InfoID].State = 2;
                    }
                    else
                    {
                        if (Action == 0) Info.Items[InfoItems[i].InfoID].Description = "";
                    }
                }
                Marshal.FreeBSTR(InfoItems[i].Desc);
            }
            // Info is saved on every path, so items moved to State 2 persist even if the overall
            // return code is non-zero.
            Info.Save = true;
            SaveInfoToFile(DeviceDesc.UniqueKey);

            return retval;
        }
        
        /// <summary>
        /// Êîíâåðòèðóåò çíà÷åíèå èíäåêñà êîìàíäû â çíà÷åíèå ïàðàìåòðà
        /// </summary>
        /// <param name="ValueID">Èíäåêñ çíà÷åíèÿ (ïàðàìåòðà), êîòîðûé íåîáõîäèìî çàïèñàòü â áóôåð</param>
        /// <returns>Çàïèñàííîå íà âûõîä êîìàíäû çíà÷åíèå â áàéòîâûé ôîðìàòå è äëèíà çíà÷åíèÿ</returns>
        private static unsafe EXT_VALUE WriteCommandValueToBuffer(int ValueID)
        {
            // Works in two passes. The first switch turns the text in Command.Value[ValueID] into
            // a typed value according to the editor's EditorType. The second serializes that value
            // into a new unmanaged buffer and records its type code and byte size in RetValue.
            int i, n;
            EXT_VALUE RetValue = new EXT_VALUE();
            String Buffer;
            int Idx = 0;
            byte Temp1 = 0;
            long Temp2 = 0;
            double Temp3 = 0;
            String Temp4 = "";
            // Date editors fall back to 2001-01-01 00:00:00 when the text cannot be parsed or the
            // index is out of range.
            DateTime Temp5 = new DateTime(2001, 1, 1);
            cDevice.DATETIME Temp6 = new cDevice.DATETIME();
            char[] Temp;
            byte[] Temp1Items = new byte[0];
            long[] Temp2Items = new long[0];
            double[] Temp3Items = new double[0];
            DateTime[] Temp5Items = new DateTime[0];

            // The editor is found through the value's EditorID, so CommandEditor and Command.Value
            // must already be populated for ValueID.
            switch (CommandEditor[Command.Value[ValueID].EditorID].EditorType)
            {
                case 0:
                    // Type 0 is a flag: exactly "+" gives 1, and anything else gives 0.
                    if (Command.Value[ValueID].Value == "+")
                        Temp2 = 1;
                    else
                        Temp2 = 0;
                    break;
                case 1:
                    // Types 1 to 4 store an index into the editor's Item list, and the value sent
                    // is that item's Value text. For example, a stored "2" with Item[2].Value "15"
                    // gives Temp2 = 15. int.Parse is outside any try, so a non-numeric index
                    // throws to the caller. A bad item text or an out-of-range index leaves the
                    // default.
                    Idx = int.Parse(Command.Value[ValueID].Value);
                    if ((Idx >= 0) && (Idx < CommandEditor[Command.Value[ValueID].EditorID].Item.Length))
                    {
                        try
                        {
                            Temp2 = long.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[Idx].Value);
                        }
                        catch
                        {}
                    }
                    break;
                case 2:
                    Idx = int.Parse(Command.Value[ValueID].Value);
                    if ((Idx >= 0) && (Idx < CommandEditor[Command.Value[ValueID].EditorID].Item.Length))
                    {
                        try
                        {
                            Temp3 = double.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[Idx].Value);
                        }
                        catch
                        {}
                    }
                    break;
                case 3:
                    Idx = int.Parse(Command.Value[ValueID].Value);
                    if ((Idx >= 0) && (Idx < CommandEditor[Command.Value[ValueID].EditorID].Item.Length))
                    {
                        Temp4 = CommandEditor[Command.Value[ValueID].EditorID].Item[Idx].Value;
                    }
                    break;
                case 4:
                    Idx = int.Parse(Command.Value[ValueID].Value);
                    if ((Idx >= 0) && (Idx < CommandEditor[Command.Value[ValueID].EditorID].Item.Length))
                    {
                        try
                        {
                            Temp5 = DateTime.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[Idx].Value);
                        }
                        catch
                        {}
                    }
                    // The DATETIME fields are filled even when parsing failed, in which case they
                    // hold the 2001-01-01 default.
                    Temp6.Year = (ushort)Temp5.Year;
                    Temp6.Month = (ushort)Temp5.Month;
                    Temp6.Day = (ushort)Temp5.Day;
                    Temp6.Hour = (ushort)Temp5.Hour;
                    Temp6.Min = (ushort)Temp5.Minute;
                    Temp6.Sec = (ushort)Temp5.Second;
                    Temp6.MSec = (ushort)Temp5.Millisecond;
                    break;
                case 5:
                    // Types 5 and 6 hold the number directly; text that fails to parse is sent as
                    // 0.
                    try
                    {
                        Temp2 = long.Parse(Command.Value[ValueID].Value);
                    }
                    catch
                    {}
                    break;
                case 6:
                    try
                    {
                        Temp3 = double.Parse(Command.Value[ValueID].Value);
                    }
                    catch
                    {}
                    break;
                case 7:
                case 8:
                    // Types 7 and 8 send the stored text unchanged.
                    Temp4 = Command.Value[ValueID].Value;
                    break;
                case 9:
                    try
                    {
                        Temp5 = DateTime.Parse(Command.Value[ValueID].Value);
                    }
                    catch
                    {}
                    Temp6.Year = (ushort)Temp5.Year;
                    Temp6.Month = (ushort)Temp5.Month;
                    Temp6.Day = (ushort)Temp5.Day;
                    Temp6.Hour = (ushort)Temp5.Hour;
                    Temp6.Min = (ushort)Temp5.Minute;
                    Temp6.Sec = (ushort)Temp5.Second;
                    Temp6.MSec = (ushort)Temp5.Millisecond;
                    break;
                case 10:
                    // Types 10 to 13 treat the stored text as a mask with one character per editor
                    // item. Position i with '+' takes Item[i].Value, and any other character takes
                    // MinLimit. A mask shorter than the item list leaves every element at
                    // MinLimit. For example, items "5", "6", "7", MinLimit "0" and mask "+-+" give
                    // 5, 0, 7. These parses have no try, so bad text throws.
                    Temp = Command.Value[ValueID].Value.ToCharArray();

                    Temp1Items = new byte[CommandEditor[Command.Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < Temp1Items.Length;i++)
                    {
                        Temp1Items[i] = byte.Parse(CommandEditor[Command.Value[ValueID].EditorID].MinLimit);
                    }
                    if (Temp.Length >= Temp1Items.Length)
                    {
                        for (i = 0; i < Temp1Items.Length; i++)
                        {
                            if (Temp[i] == '+')
                            {
                                Temp1Items[i] = byte.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[i].Value);
                            }
                        }
                    }
                    break;
                case 11:
                    Temp = Command.Value[ValueID].Value.ToCharArray();

                    Temp2Items = new long[CommandEditor[Command.Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < Temp2Items.Length; i++)
                    {
                        Temp2Items[i] = long.Parse(CommandEditor[Command.Value[ValueID].EditorID].MinLimit);
                    }
                    if (Temp.Length >= Temp2Items.Length)
                    {
                        for (i = 0; i < Temp2Items.Length; i++)
                        {
                            if (Temp[i] == '+')
                            {
                                Temp2Items[i] = long.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[i].Value);
                            }
                        }
                    }
                    break;
                case 12:
                    Temp = Command.Value[ValueID].Value.ToCharArray();

                    Temp3Items = new double[CommandEditor[Command.Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < Temp3Items.Length; i++)
                    {
                        Temp3Items[i] = double.Parse(CommandEditor[Command.Value[ValueID].EditorID].MinLimit);
                    }
                    if (Temp.Length >= Temp3Items.Length)
                    {
                        for (i = 0; i < Temp3Items.Length; i++)
                        {
                            if (Temp[i] == '+')
                            {
                                Temp3Items[i] = double.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[i].Value);
                            }
                        }
                    }
                    break;
                case 13:
                    Temp = Command.Value[ValueID].Value.ToCharArray();

                    Temp5Items = new DateTime[CommandEditor[Command.Value[ValueID].EditorID].Item.Length];
                    for (i = 0; i < Temp5Items.Length; i++)
                    {
                        Temp5Items[i] = DateTime.Parse(CommandEditor[Command.Value[ValueID].EditorID].MinLimit);
                    }
                    if (Temp.Length >= Temp5Items.Length)
                    {
                        for (i = 0; i < Temp5Items.Length; i++)
                        {
                            if (Temp[i] == '+')
                            {
                                Temp5Items[i] = DateTime.Parse(CommandEditor[Command.Value[ValueID].EditorID].Item[i].Value);
                            }
                        }
                    }
                    break;
            }
            switch (CommandEditor[Command.Value[ValueID].EditorID].EditorType)
            {
                case 0:
                case 1:
                case 5:
                    // Types 0, 1 and 5 are sent with type code 0 as an 8-byte long in the
                    // machine's byte order, copied byte by byte from the local variable's address.
                    RetValue.VType = 0;
                    RetValue.VSize = Marshal.SizeOf(Temp2);
                    // A string of VSize null characters becomes a BSTR only to obtain an unmanaged
                    // buffer. Each character takes two bytes, so the buffer holds twice VSize
                    // bytes, more than is written.
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Marshal.SizeOf(Temp2); i++)
                    {
                        Marshal.WriteByte(RetValue.VBuffer, i, ((byte*)(&Temp2))[i]);
                    }
                    break;
                case 2:
                case 6:
                    // Types 2 and 6 use type code 1 and carry the 8 bytes of a double.
                    RetValue.VType = 1;
                    RetValue.VSize = Marshal.SizeOf(Temp3);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Marshal.SizeOf(Temp3); i++)
                    {
                        Marshal.WriteByte(RetValue.VBuffer, i, ((byte*)(&Temp3))[i]);
                    }
                    break;
                case 3:
                case 7:
                case 8:
                    // String types use code 3, and the BSTR itself is the payload. VSize counts
                    // UTF-16 bytes, so "abc" gives 6.
                    RetValue.VType = 3;
                    RetValue.VSize = Temp4.Length * 2;
                    RetValue.VBuffer = Marshal.StringToBSTR(Temp4);
                    break;
                case 4:
                case 9:
                    // Date types use code 2 and carry the raw bytes of the DATETIME struct at its
                    // marshalled size.
                    RetValue.VType = 2;
                    RetValue.VSize = Marshal.SizeOf(Temp6);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Marshal.SizeOf(Temp6); i++)
                    {
                        Marshal.WriteByte(RetValue.VBuffer, i, ((byte*)(&Temp6))[i]);
                    }
                    break;
                case 10:
                    // All array types use code 4. VSize is the item count times the element size,
                    // so 3 items give 3 bytes here.
                    RetValue.VType = 4;
                    RetValue.VSize = CommandEditor[Command.Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(Temp1);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Temp1Items.Length; i++)
                    {
                        Marshal.WriteByte(RetValue.VBuffer, i, Temp1Items[i]);
                    }
                    break;
                case 11:
                    RetValue.VType = 4;
                    // For example, 3 long items give 3 × 8 = 24 bytes.
                    RetValue.VSize = CommandEditor[Command.Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(Temp2);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Temp2Items.Length; i++)
                    {
                        Temp2 = Temp2Items[i];
                        for (n = 0; n < Marshal.SizeOf(Temp2); n++)
                        {
                            // Element i starts at offset i × element size, so the elements are
                            // packed with no gaps.
                            Marshal.WriteByte(RetValue.VBuffer, i * Marshal.SizeOf(Temp2) + n, ((byte*)(&Temp2))[n]);
                        }
                    }
                    break;
                case 12:
                    RetValue.VType = 4;
                    RetValue.VSize = CommandEditor[Command.Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(Temp3);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Temp3Items.Length; i++)
                    {
                        Temp3 = Temp3Items[i];
                        for (n = 0; n < Marshal.SizeOf(Temp3); n++)
                        {
                            Marshal.WriteByte(RetValue.VBuffer, i * Marshal.SizeOf(Temp3) + n, ((byte*)(&Temp3))[n]);
                        }
                    }
                    break;
                case 13:
                    RetValue.VType = 4;
                    RetValue.VSize = CommandEditor[Command.Value[ValueID].EditorID].Item.Length * Marshal.SizeOf(Temp6);
                    Buffer = new String((char)0, RetValue.VSize);
                    RetValue.VBuffer = Marshal.StringToBSTR(Buffer);
                    for (i = 0; i < Temp5Items.Length; i++)
                    {
                        // Each DateTime element is converted field by field into Temp6, and its
                        // bytes are written into that element's slot.
                        Temp6.Year = (ushort)Temp5Items[i].Year;
                        Temp6.Month = (ushort)Temp5Items[i].Month;
                        Temp6.Day = (ushort)Temp5Items[i].Day;
                        Temp6.Hour = (ushort)Temp5Items[i].Hour;
                        Temp6.Min = (ushort)Temp5Items[i].Minute;
                        Temp6.Sec = (ushort)Temp5Items[i].Second;
                        Temp6.MSec = (ushort)Temp5Items[i].Millisecond;
                        for (n = 0; n < Marshal.SizeOf(Temp6); n++)
                        {
                            Marshal.WriteByte(RetValue.VBuffer, i * Marshal.SizeOf(Temp6) + n, ((byte*)(&Temp6))[n]);
                        }
                    }
                    break;
            }

            // The returned VBuffer is a BSTR allocated here, and this method does not free it. An
            // EditorType outside 0 to 13 leaves RetValue as constructed.
            return RetValue;
        }
    }
}
