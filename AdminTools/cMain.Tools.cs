/*
 * Static cMain helpers that set the platform and program folders, build a Windows CE hardware
 * identifier, and hash it into a registration file or a serial-number check. They also parse
 * selection strings such as "1,3,5-8,10:3" into the shared SelValue and SelItem arrays, and count,
 * round and label time periods. Further helpers drive a progress control that disables the
 * parent's other controls and write audit records. Others switch the active device module with its
 * protocol and channel driver DLLs held in numbered cSetting slots. State is shared through static
 * fields such as PLATFORM, ParentControl, cGroup.ActiveModule, SelValue and SelItem, so
 * GetPlatformID must run before anything that branches on PLATFORM. ChangeActiveDevice saves the
 * current module's settings, clears it and loads the new DLL, then passes the old and new driver
 * IDs to the Change* methods so unchanged drivers stay loaded.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.IO;
using System.Reflection;

namespace AdminTools
{    
    public partial class cMain
    {
        /// <summary>
        /// Windows CE kernel entry point that GetDeviceID uses to fill a byte buffer with the
        /// identifier structure; coredll.dll exists only on Windows CE, so each call to it here
        /// sits behind a PLATFORM == WINCE check.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "KernelIoControl", SetLastError = true)]
        public static extern bool KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, byte[] lpOutBuf, int nOutBufSize, ref int lpBytesReturned);

        /// <summary>
        /// Windows CE power call, used only by AddToProgressDlg and only on Windows CE, always with
        /// the same fixed argument values.
        /// </summary>
        [DllImport("coredll.dll", EntryPoint = "SetSystemPowerState", SetLastError = true)]
        public static extern uint SetSystemPowerState(IntPtr psState, uint StateFlags, uint Options);

        /// <summary>
        /// Sets the static PLATFORM code and the program folder paths; GetDeviceID, CheckSN, the
        /// progress dialog and AddToProgressDlg all branch on PLATFORM, so this must have run
        /// before them.
        /// </summary>
        public static void GetPlatformID()
        {
            OperatingSystem OSInfo = System.Environment.OSVersion;
            PlatformID platID = OSInfo.Platform;
            
            // Any platform other than WinCE, including every desktop Windows variant, is treated
            // as WINDOWS.
            if (platID == PlatformID.WinCE)
            {
                PLATFORM = cConst.WINCE;
            }
            else
            {
                PLATFORM = cConst.WINDOWS;
            }

            // CodeBase is a URI string and GetDirectoryName keeps its scheme text, so on desktop
            // Windows the result carries a file:\ prefix that is stripped below; on Windows CE the
            // value is left as returned.
            PROG_FOLDER = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);

            if (PLATFORM == cConst.WINDOWS)
            {
                // Everything up to and including the six-character "file:\" marker is removed,
                // e.g. "file:\C:\App" becomes "C:\App".
                PROG_FOLDER = PROG_FOLDER.Remove(0, PROG_FOLDER.IndexOf("file:\\") + 6);
            }

            // PROG_FOLDER has no trailing separator, so each subfolder path adds one before and
            // after its name and is ready for a file name to be appended.
            TMP_FOLDER = PROG_FOLDER + "\\TEMP\\";
            SETTING_FOLDER = PROG_FOLDER + "\\SETTING\\";
            TASK_FOLDER = PROG_FOLDER + "\\TASKS\\";
            LANGUAGE_FOLDER = PROG_FOLDER + "\\LANGUAGE\\";
        }

        /// <summary>
        /// Returns an uppercase hex string built from the structure KernelIoControl writes on
        /// Windows CE; on any other platform it returns an empty string, which CreateSNFile and
        /// CheckSN then hash as zero bytes.
        /// </summary>
        public static string GetDeviceID()
        {
            string DeviceHash = "";

            if (PLATFORM == cConst.WINCE)
            {
                // The kernel call may fill at most 256 bytes, and every offset read below indexes
                // into this buffer.
                int DEVICEIDBUFFERSIZE = 256;

                Byte[] m_outbuff = new byte[DEVICEIDBUFFERSIZE];
                StringBuilder zvBuilder = new StringBuilder();
                int n = 0;

                m_outbuff[0] = 0;
                m_outbuff[1] = 1;
                KernelIoControl(IOCTL_HAL_GET_DEVICEID, IntPtr.Zero, 0, m_outbuff, DEVICEIDBUFFERSIZE, ref n);

                // Header values are read as 32-bit integers in machine byte order: the one at byte
                // 4 is the offset of the first block, the one at byte 12 is used as the start
                // index and the one at byte 16 as the length of the byte loop below.
                int dwPresetIDOffset = BitConverter.ToInt32(m_outbuff, 4);
                int dwPresetIDSize = BitConverter.ToInt32(m_outbuff, 12);
                int dwPlatformIDSize = BitConverter.ToInt32(m_outbuff, 16);

                // The first block prints one 32-bit value as 8 hex digits and three 16-bit values
                // as 4 digits each, 20 characters in all; negative values print as their
                // two's-complement bits, e.g. -1 as FFFF.
                zvBuilder.Append(string.Format("{0:X8}{1:X4}{2:X4}{3:X4}", BitConverter.ToInt32(m_outbuff, dwPresetIDOffset), BitConverter.ToInt16(m_outbuff, dwPresetIDOffset + 4), BitConverter.ToInt16(m_outbuff, dwPresetIDOffset + 6), BitConverter.ToInt16(m_outbuff, dwPresetIDOffset + 8)));

                // Each byte of the second block then adds two hex digits, so a 16-byte block adds
                // 32 characters.
                for (int j = dwPresetIDSize; j < dwPresetIDSize + dwPlatformIDSize; j++)
                {
                    zvBuilder.Append(string.Format("{0:X2}", m_outbuff[j]));
                }
                DeviceHash = zvBuilder.ToString();
            }

            return DeviceHash;
        }

        /// <summary>
        /// Writes Registration.bin: 256 random bytes with the 16 MD5 bytes of the device identifier
        /// placed at the indices listed in cConst.RegByte. The file goes to the current working
        /// directory rather than PROG_FOLDER, and the method returns true whenever no exception
        /// escapes.
        /// </summary>
        public static bool CreateSNFile()
        {
            string InternalHash = "";

            FileStream SNFile = null;
            MD5 CalcMD5 = MD5.Create();

            Byte[] RandomArray = new byte[256];
            RandomNumberGenerator RandomGenerator = RandomNumberGenerator.Create();                                   

            InternalHash = GetDeviceID();
        
            unsafe
            {
                int i;

                // Characters are copied as raw UTF-16 memory, two bytes per char in machine byte
                // order, e.g. "A1" becomes 41 00 31 00 on a little-endian device; CreateHashString
                // and CheckSN copy the same way, so the same string gives the same first hash.
                char[] TempCharArray = InternalHash.ToCharArray();
                byte[] HashArray = new byte[TempCharArray.Length * 2];

                for (i = 0; i < HashArray.Length; i++)
                {
                    // For an empty string the loop body never runs, so element zero is never
                    // addressed and MD5 receives an empty input.
                    fixed (char* p = &TempCharArray[0])
                    {
                        byte* b = (byte*)p;
                        HashArray[i] = b[i];
                    }
                }

                Byte[] ComputedHash = CalcMD5.ComputeHash(HashArray);

                // Random filler comes first and the hash bytes are written over it afterwards, so
                // the hash survives at the RegByte positions while every other byte stays random;
                // RegByte needs at least 16 entries, each below 256.
                RandomGenerator.GetBytes(RandomArray);
                
                for (i = 0; i < ComputedHash.Length; i++)
                {
                    RandomArray[cConst.RegByte[i]] = ComputedHash[i];
                }

                // FileMode.Create truncates an existing file, so the new 256 bytes fully replace
                // the old contents.
                SNFile = new FileStream("Registration.bin", FileMode.Create);
                SNFile.Write(RandomArray, 0, RandomArray.Length);
                SNFile.Close();

                return true;
            }
        }

        /// <summary>
        /// Returns the MD5 of the string's UTF-16 memory bytes as uppercase hex; MD5 gives 16
        /// bytes, so the result has 32 characters, and an empty string hashes zero bytes.
        /// </summary>
        public static string CreateHashString(string InputStr)
        {
            string OutHash = "";

            MD5 CalcMD5 = MD5.Create();

            unsafe
            {
                int i;

                char[] TempCharArray = InputStr.ToCharArray();
                byte[] HashArray = new byte[TempCharArray.Length * 2];

                for (i = 0; i < HashArray.Length; i++)
                {
                    fixed (char* p = &TempCharArray[0])
                    {
                        byte* b = (byte*)p;
                        HashArray[i] = b[i];
                    }
                }

                Byte[] ComputedHash = CalcMD5.ComputeHash(HashArray);

                for (i = 0; i < ComputedHash.Length; i++)
                {
                    OutHash += string.Format("{0:X2}", ComputedHash[i]);
                }

                return OutHash;
            }
        }

        /// <summary>
        /// Checks a serial number against this device's identifier; on desktop Windows every value,
        /// null included, is accepted without hashing.
        /// </summary>
        public static bool CheckSN(string SN)
        {
            string InternalHash = "";
            string ComputedString = "";

            MD5 CalcMD5 = MD5.Create();

            if (PLATFORM == cConst.WINDOWS)
            {                
                return true;
            }
                            
            // This is the same identifier CreateSNFile hashes, so the first digest here matches
            // the one it stores; Registration.bin itself is not read.
            InternalHash = GetDeviceID();

            unsafe
            {
                int i, j, ComputingCount;

                char[] TempCharArray = InternalHash.ToCharArray();
                byte[] HashArray = new byte[TempCharArray.Length * 2];

                for (i = 0; i < HashArray.Length; i++)
                {
                    fixed (char* p = &TempCharArray[0])
                    {
                        byte* b = (byte*)p;
                        HashArray[i] = b[i];
                    }
                }

                Byte[] ComputedHash = CalcMD5.ComputeHash(HashArray);
                
                // The last byte of the first digest sets how many further MD5 rounds follow, from
                // 1 to 255, with 0 replaced by 120; e.g. a last byte of 0x05 gives five more
                // rounds.
                ComputingCount = ComputedHash[ComputedHash.Length - 1];
                if (ComputingCount == 0)
                {
                    ComputingCount = 120;
                }

                for (i = 0; i < ComputingCount; i++)
                {
                    // Each round hashes the previous 16-byte digest and copies the result back
                    // into ComputedHash, so the next round and the final string use the newest
                    // digest.
                    Byte[] TempHash = CalcMD5.ComputeHash(ComputedHash);
                    for (j = 0; j < TempHash.Length; j++)
                    {
                        ComputedHash[j] = TempHash[j];
                    }
                }

                for (i = 0; i < ComputedHash.Length; i++)
                {
                    ComputedString += string.Format("{0:X2}", ComputedHash[i]);
                }
                
                // Of the 32 hex digits, characters 12 to 23 are dropped, leaving the first 12 and
                // the last 8: a 20-character serial.
                ComputedString = ComputedString.Remove(12, 12);

                CalcMD5.Clear();

                // The comparison is ordinal and case-sensitive, so SN must use uppercase hex
                // letters to match.
                if (ComputedString == SN)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reports an exchange error for the current device as "ObjectName\DeviceName - ErrDesc".
        /// In master work with error display off it shows nothing and answers Yes, so callers carry
        /// on as if the user chose to continue.
        /// </summary>
        public static DialogResult ShowExchangeErrorDlg(string ErrDesc, bool ContinueQuestion)
        {
            if (MasterWork && (MasterWorkShowErrors == false))
            {                
                return DialogResult.Yes;
            }

            string messageStr = "";

            messageStr = DeviceDesc.ObjectName + "\\" + DeviceDesc.DeviceName + " - " + ErrDesc;
            // With ContinueQuestion the user's Yes or No is returned; without it the dialog offers
            // only OK and the method still returns Yes, so callers can test for No in both cases.
            if (ContinueQuestion)
            {
                messageStr = messageStr + ". " + cConst.CONTINUE_CAPTION;
                return MessageBox.Show(messageStr, cConst.ERROR_CAPTION, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            else
            {
                MessageBox.Show(messageStr, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return DialogResult.Yes;
            }
        }

        /// <summary>
        /// Parses a selection string into the static SelValue array and returns how many values it
        /// stored, or 0 for empty or invalid input. ',' separates single numbers, '-' gives an
        /// inclusive range in either direction and ':' gives a start and a count; e.g.
        /// "1,3,5-8,10:3" yields 1,3,5,6,7,8,10,11,12. Output stops once MaxItemCount values are
        /// stored.
        /// </summary>
        public static int CheckSelValues(string ItemStr, int MaxItemCount, long MinValue, long MaxValue)
        {
            bool IncorrectValue = false;
            string TempStr = "";

            int Index = 0;

            // Token buffer where numbers alternate with markers, -1 for '-', -2 for ',' and -3 for
            // ':'. Every number takes at least one character and every separator exactly one, so n
            // characters never give more than n tokens.
            long[] TempValue = new long[ItemStr.Length];
            for (var i = 0; i < TempValue.Length; i++)
            {
                TempValue[i] = 0;
            }
                                        
            // SelValue is shared with callers such as CheckSelItems; it is reallocated only when
            // its size differs and is zeroed on every call, so no earlier result survives a new
            // parse.
            if (SelValue.Length != MaxItemCount)
            {
                SelValue = new long[MaxItemCount];
            }
            for (var i = 0; i < SelValue.Length; i++)
            {
                SelValue[i] = 0;
            }
                                                            
            if (ItemStr != "")
            {
                for (var i = 0; i < ItemStr.Length; i++)
                {
                    try
                    {
                        // Digits are collected until a separator or the last character; the last
                        // character closes the final number even though no separator follows it.
                        if ((ItemStr[i] != ',') && (ItemStr[i] != '-') && (ItemStr[i] != ':') && (i != ItemStr.Length - 1))
                        {
                            TempStr += ItemStr[i];
                        }
                        else
                        {
                            if ((ItemStr[i] != ',') && (ItemStr[i] != '-') && (ItemStr[i] != ':'))
                            {
                                TempStr += ItemStr[i];
                                TempValue[Index] = long.Parse(TempStr);
                                Index++;
                            }
                            else
                            {
                                // At a separator the collected number is stored, then its marker,
                                // so Index advances by two. An empty token, as in "1,,2" or ",5",
                                // or any non-digit makes long.Parse throw.
                                TempValue[Index] = long.Parse(TempStr);

                                if (ItemStr[i] == ':')
                                {
                                    TempValue[Index + 1] = -3;
                                }
                                if (ItemStr[i] == ',')
                                {
                                    TempValue[Index + 1] = -2;
                                }
                                if (ItemStr[i] == '-')
                                {
                                    TempValue[Index + 1] = -1;
                                }

                                Index += 2;
                            }

                            TempStr = "";
                        }
                    }
                    catch
                    {
                        // Any exception, from parsing or from indexing, ends the scan and the
                        // method returns 0.
                        IncorrectValue = true;
                        break;
                    }
                }

                if (IncorrectValue == false)
                {
                    for (var i = 0; i < Index; i++)
                    {
                        // A marker in the last token slot means the string ended with a separator,
                        // e.g. "1,3,", and the whole string is rejected.
                        if (((TempValue[i] == -1) || (TempValue[i] == -2) || (TempValue[i] == -3)) && (i == Index - 1))
                        {
                            IncorrectValue = true;
                            break;
                        }
                        // Every typed number must lie from 1 to MaxValue, so a 0 anywhere rejects
                        // the string. Only typed numbers are checked here, not what a range or
                        // count expands to: "9:5" passes with MaxValue 10 yet produces 9 to 13.
                        if ((TempValue[i] == 0) || (TempValue[i] > MaxValue))
                        {
                            IncorrectValue = true;
                            break;
                        }
                    }
                }

                if (IncorrectValue == false)
                {
                    int ItemCount = 0;
                    long j = 0;
                    // Tokens are walked in order. A plain number is written only through the
                    // marker after it or, for the final token, at the bottom of the loop, and the
                    // loop stops once SelValue is full.
                    for (var i = 0; (i < Index) && (ItemCount < SelValue.Length); i++)
                    {
                        switch (TempValue[i])
                        {
                            // Интервал
                            case -3:
                                // ':' case: the number before is the start and the one after is
                                // the count, so 10:3 gives 10, 11 and 12. i then moves past the
                                // count and the separator after it.
                                j = TempValue[i - 1];
                                while ((j < TempValue[i - 1] + TempValue[i + 1]) && (ItemCount < SelValue.Length))
                                {
                                    SelValue[ItemCount] = j;
                                    ItemCount++;
                                    j++;
                                }
                                i += 2;
                                continue;

                            // Параметр
                            case -2:
                                // ',' case: the number before the marker is stored. Unless only a
                                // final number follows, i skips the next number and lands on the
                                // marker after it, which stores that number. In "1,3,5" the
                                // markers store 1 and 3 and the last-element check stores 5.
                                SelValue[ItemCount] = TempValue[i - 1];
                                ItemCount++;
                                if (i < Index - 2)
                                {
                                    i++;
                                }
                                continue;

                            // Интервал суточных данных
                            case -1:
                                // '-' case: values run inclusively from the number before to the
                                // one after, upward or downward; 5-8 gives 5,6,7,8, 8-5 gives
                                // 8,7,6,5 and 5-5 gives just 5.
                                if (TempValue[i - 1] < TempValue[i + 1])
                                {
                                    j = TempValue[i - 1];
                                    while ((j <= TempValue[i + 1]) && (ItemCount < SelValue.Length))
                                    {
                                        SelValue[ItemCount] = j;
                                        ItemCount++;
                                        j++;
                                    }
                                }
                                else
                                {
                                    j = TempValue[i - 1];
                                    while ((j >= TempValue[i + 1]) && (ItemCount < SelValue.Length))
                                    {
                                        SelValue[ItemCount] = j;
                                        ItemCount++;
                                        j--;
                                    }
                                }

                                // As with ':', i moves past the end number and the separator that
                                // follows it.
                                i += 2;
                                continue;
                        }

                        // Последний элемент
                        if ((TempValue[i] > -1) && (i == Index - 1))
                        {
                            // Reached only when the final token is a plain number not already
                            // consumed by a range or count, e.g. the 5 in "1-3,5".
                            SelValue[ItemCount] = TempValue[i];
                            ItemCount++;
                        }
                    }

                    // The count can be below MaxItemCount; entries past it stay 0.
                    return ItemCount;
                }
                else
                {
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Turns a selection string into the static SelItem flags, one per item numbered from 1,
        /// and reports any error with a message box. Returns true only when every expanded value
        /// lies within 1..MaxItemCount.
        /// </summary>
        public static bool CheckSelItems(string ItemStr, int MaxItemCount)
        {
            bool Result = true;

            // A null string is reported at once; an empty one reaches CheckSelValues, gets 0 back
            // and is reported below.
            if (ItemStr == null)
            {
                MessageBox.Show(cConst.NUMBER_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);

                return false;
            }
                        
            int ItemCount = 0;
                                    
            // SelItem is shared and reset to all false on each call, so only the new selection
            // remains set.
            if (SelItem.Length != MaxItemCount)
            {
                SelItem = new bool[MaxItemCount];
            }
            for (var i = 0; i < SelItem.Length; i++)
            {
                SelItem[i] = false;
            }

            // MaxItemCount is also the upper bound for typed numbers, and a result of 0 means
            // empty or invalid input.
            if ((ItemCount = CheckSelValues(ItemStr, MaxItemCount, 0, MaxItemCount)) > 0)
            {                
                for (var i = 0; i < ItemCount; i++)
                {
                    // A range or count can expand past MaxItemCount even though its typed numbers
                    // passed; such a value stops the loop, and flags already set for earlier
                    // values stay set. Values start at 1, so value v sets SelItem[v - 1].
                    if (SelValue[i] <= MaxItemCount)
                    {
                        SelItem[SelValue[i] - 1] = true;
                    }
                    else
                    {
                        Result = false;
                        break;
                    }
                }
            }
            else
            {
                Result = false;
            }
                                                      
            if (Result == false)
            {
                MessageBox.Show(cConst.NUMBER_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }

            return Result;
        }

        /// <summary>
        /// Compares the two times field by field down to the millisecond, so ticks below a
        /// millisecond and DateTimeKind are ignored; two values 0.5 ms apart within the same
        /// millisecond compare equal.
        /// </summary>
        public static bool CheckEqualDT(DateTime DT1, DateTime DT2)
        {
            if ((DT1.Year == DT2.Year) && (DT1.Month == DT2.Month) &&
                (DT1.Day == DT2.Day) && (DT1.Hour == DT2.Hour) &&
                (DT1.Minute == DT2.Minute) && (DT1.Second == DT2.Second) &&
                (DT1.Millisecond == DT2.Millisecond))
            {
                return true;
            }
            else
            {
                return false;
            }          
        }

        /// <summary>
        /// Returns how many whole periods of PeriodCount units fit between Start and Finish after
        /// Start is moved back to the start of its unit. An empty or reversed interval or a
        /// PeriodCount of 0 gives 0, except for the current-period type, which always gives 1.
        /// </summary>
        public static int CountDataPeriods(DateTime Start, DateTime Finish, Byte PeriodType, UInt16 PeriodCount)
        {
            if ((PeriodType != cConst.INTERVAL_PERIOD_CURRENT) && ((DateTime.Compare(Start, Finish) >= 0) || (PeriodCount <= 0)))
            {
                return 0;
            }

            // Every type except seconds gets three seconds of slack on Finish, so a Finish just
            // before a period boundary still counts that period.
            if (PeriodType != cConst.INTERVAL_PERIOD_SEC)
            {
                Finish = Finish.AddSeconds(3);
            }

            int Seconds, Minutes;

            switch (PeriodType)
            {
                case cConst.INTERVAL_PERIOD_SEC:
                    {
                        // Округляем начала интервала до значения умешьшаемого на PeriodCount
                        Start = Start.AddMilliseconds(-Start.Millisecond);
                        // Seconds are floored to a multiple of PeriodCount: Start 10:00:07.500,
                        // Finish 10:01:00 and PeriodCount 5 move Start to 10:00:05, and the result
                        // is 55 / 5 = 11.
                        Seconds = Start.Second;
                        Start = Start.AddSeconds(-Seconds);
                        Seconds = (Seconds / PeriodCount) * PeriodCount;
                        Start = Start.AddSeconds(Seconds);

                        // OLE Automation dates are days as doubles, so the difference times 86400
                        // gives seconds, and the int cast drops any partial period.
                        return (int)(((Finish.ToOADate() - Start.ToOADate()) * 24 * 60 * 60) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_MIN:
                    {
                        // Округляем начала интервала до значения умешьшаемого на PeriodCount
                        Start = Start.AddMilliseconds(-Start.Millisecond);
                        Start = Start.AddSeconds(-Start.Second);
                        // Minutes are floored the same way: Start 10:07:30 with PeriodCount 15
                        // becomes 10:00, and with Finish 11:00:00 plus the slack the result is
                        // 60.05 / 15, truncated to 4.
                        Minutes = Start.Minute;
                        Start = Start.AddMinutes(-Minutes);
                        Minutes = (Minutes / PeriodCount) * PeriodCount;
                        Start = Start.AddMinutes(Minutes);

                        return (int)(((Finish.ToOADate() - Start.ToOADate()) * 24 * 60) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_HOURS:
                    {
                        // Округляем начала интервала до значения умешьшаемого на PeriodCount
                        Start = Start.AddMilliseconds(-Start.Millisecond);
                        // Start is cut to the whole hour only, not to a multiple of PeriodCount;
                        // Start 10:40, Finish 14:00 and PeriodCount 2 give 4.0008 / 2, truncated
                        // to 2.
                        Start = Start.AddSeconds(-Start.Second);
                        Start = Start.AddMinutes(-Start.Minute);

                        return (int)(((Finish.ToOADate() - Start.ToOADate()) * 24) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_DAYS:
                    {
                        // Округляем начала интервала до значения умешьшаемого на PeriodCount
                        Start = Start.AddMilliseconds(-Start.Millisecond);
                        // Start is cut to midnight, and the day difference, fraction included, is
                        // divided by PeriodCount and truncated.
                        Start = Start.AddSeconds(-Start.Second);
                        Start = Start.AddMinutes(-Start.Minute);
                        Start = Start.AddHours(-Start.Hour);

                        return (int)((Finish.ToOADate() - Start.ToOADate()) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_MONTH:
                    {
                        // Округляем начала интервала до значения умешьшаемого на PeriodCount
                        Start = Start.AddMilliseconds(-Start.Millisecond);
                        // Start is moved to the first day of its month before months are counted.
                        Start = Start.AddMinutes(-Start.Minute);
                        Start = Start.AddHours(-Start.Hour);
                        Start = Start.AddDays(-Start.Day + 1);

                        // Finish is shifted back by Start's year minus one and month minus one, so
                        // its year and month then count from Start's month. Start in month 3 of
                        // year Y and Finish in month 6 of year Y+1 leave Finish in month 4 of year
                        // 2, giving (1 * 12 + 3) / PeriodCount, 15 for PeriodCount 1.
                        Finish = Finish.AddYears(-Start.Year + 1);
                        Finish = Finish.AddMonths(-Start.Month + 1);

                        return ((((Finish.Year - 1) * 12) + Finish.Month - 1) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_YEAR:
                    {
                        // Only the year numbers are compared, so any Finish in the following year
                        // counts as one year whatever the months.
                        return ((Finish.Year - Start.Year) / PeriodCount);
                    }

                case cConst.INTERVAL_PERIOD_CURRENT:
                    {
                        // The current period always counts as one, whatever the dates.
                        return 1;
                    }

                default:
                    // Unknown period types give no periods.
                    return 0;
            }
        }
        
        /// <summary>
        /// Returns true only when both editors have the same type, format, limits and item count,
        /// and every item pair in the same position matches in CaptionID and Value; the first
        /// difference ends the comparison.
        /// </summary>
        public static bool CheckEditor(EDITOR SourceEditor, EDITOR DestEditor)
        {
            bool Result = true;

            Result = (SourceEditor.EditorType == DestEditor.EditorType);
            if (Result == true)
            {
                Result = (SourceEditor.Format == DestEditor.Format);
            }
            if (Result == true)
            {
                Result = (SourceEditor.MinLimit == DestEditor.MinLimit);
            }
            if (Result == true)
            {
                Result = (SourceEditor.MaxLimit == DestEditor.MaxLimit);
            }
            if (Result == true)
            {
                Result = (SourceEditor.Item.Length == DestEditor.Item.Length);
            }

            if (Result == true)
            {
                for (var i = 0; i < SourceEditor.Item.Length; i++)
                {
                    Result = (SourceEditor.Item[i].CaptionID == DestEditor.Item[i].CaptionID);
                    if (Result == true)
                    {
                        Result = (SourceEditor.Item[i].Value == DestEditor.Item[i].Value);
                    }

                    if (Result == false)
                    {
                        break;
                    }
                }
            }

            return Result;
        }
        
        /// <summary>
        /// Shows a progress control centred over ParentControl and disables the parent's other
        /// children; nothing happens when ParentControl is null. CloseProgressDlg undoes both
        /// steps.
        /// </summary>
        public static void CreateProgressDlg(double MaxAllProgress, double MaxDevProgress)
        {
            if (ParentControl != null)
            {
                // The children are disabled before the progress control is added, so the new
                // control and its Stop button stay enabled.
                for (var i = 0; i < ParentControl.Controls.Count; i++)
                {
                    ParentControl.Controls[i].Enabled = false;
                }

                if (PLATFORM == cConst.WINDOWS)
                {
                    cProgress = new ucProgress();

                    cProgress.Parent = ParentControl;
                    // The desktop variant centres on the stored ParentControlWidth and
                    // ParentControlHeight fields, while the Windows CE variant below uses the
                    // parent's client size.
                    cProgress.Left = ParentControlWidth / 2 - cProgress.Width / 2;
                    cProgress.Top = ParentControlHeight / 2 - cProgress.Height / 2;
                    // Both bars start at 0, with the overall and per-device maximums given by the
                    // caller.
                    cProgress.SetProgress(0, 0, MaxAllProgress, MaxDevProgress);

                    cProgress.BringToFront();
                    cProgress.Show();
                    
                    cProgress.btnStop.Focus();
                }

                if (PLATFORM == cConst.WINCE)
                {
                    cProgress_m = new ucProgress_m();

                    cProgress_m.Parent = ParentControl;
                    cProgress_m.Left = ParentControl.ClientSize.Width / 2 - cProgress_m.Width / 2;
                    cProgress_m.Top = ParentControl.ClientSize.Height / 2 - cProgress_m.Height / 2;
                    cProgress_m.SetProgress(0, 0, MaxAllProgress, MaxDevProgress);

                    cProgress_m.BringToFront();
                    cProgress_m.Show();

                    cProgress_m.btnStop.Focus();
                }
            }
        }

        public static void CloseProgressDlg()
        {
            // Each variant is checked and set to null after disposal, so AddToProgressDlg and
            // AddToProgressMaxValue stop updating it.
            if (cProgress != null)
            {
                cProgress.Dispose();
                cProgress = null;
            }

            if (cProgress_m != null)
            {
                cProgress_m.Dispose();
                cProgress_m = null;
            }

            if (ParentControl != null)
            {
                // Every child is re-enabled, including any that were already disabled before
                // CreateProgressDlg ran.
                for (var i = 0; i < ParentControl.Controls.Count; i++)
                {
                    ParentControl.Controls[i].Enabled = true;
                }
            }            
        }

        /// <summary>
        /// Advances the progress by Count, reports it to the network callback when one is set, and
        /// lets pending window messages run.
        /// </summary>
        public static void AddToProgressDlg(double Count, bool NewDevice)
        {
            if (fnNetReportProgresAddValue != null)
            {
                // Convert.ToInt32 rounds a double to the nearest integer with halves going to the
                // even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
                fnNetReportProgresAddValue(Convert.ToInt32(Count));
            }

            if (cProgress != null)
            {                 
                cProgress.AddToProgress(Count, NewDevice);
            }
            if (cProgress_m != null)
            {
                cProgress_m.AddToProgress(Count, NewDevice);
            }

            if (PLATFORM == cConst.WINCE)
            {
                // On Windows CE the power call is repeated on every progress step, with the same
                // fixed arguments each time.
                SetSystemPowerState(IntPtr.Zero, 0x00010000, 0x00001000);
            }
            
            // DoEvents lets the form repaint and handle input, such as a click on the Stop button,
            // while the calling work keeps the UI thread busy.
            Application.DoEvents();
        }

        /// <summary>
        /// Raises the maximum of whichever progress control exists by Count; with no control
        /// present it only pumps window messages.
        /// </summary>
        public static void AddToProgressMaxValue(double Count)
        {
            if (cProgress != null)
            {                
                cProgress.AddToProgressMaxValue(Count);
            }
            if (cProgress_m != null)
            {
                cProgress_m.AddToProgressMaxValue(Count);
            }

            Application.DoEvents();
        }

        /// <summary>
        /// Builds one audit record for the current section, page, device and user and passes it to
        /// Audit.SaveEvents; configurator events are filed under the system section.
        /// </summary>
        public static void AddAuditEvent(int Result, string ErrorDesc, int ReqType)
        {
            AUDIT_EVENT NewAuditEvent = new AUDIT_EVENT();

            // События уровня системы
            if (SectionID == cConst.CONFIGURATOR_SECTION)
            { NewAuditEvent.SectionID = cConst.SYSTEM_SECTION; }
            else
            { NewAuditEvent.SectionID = SectionID; }

            // Addresses and identifier come from the shared DeviceDesc, so they describe whichever
            // device is current when the event is written.
            NewAuditEvent.PageID = PageID;
            NewAuditEvent.ObjectAddress = DeviceDesc.dObjAddress;
            NewAuditEvent.DeviceAddress = DeviceDesc.dAddress;
            NewAuditEvent.DeviceIdentifier = DeviceDesc.Identifier;

            NewAuditEvent.DT = DateTime.Now;

            // The event is normal when Result is 0 or when the static RequestType field, not the
            // ReqType argument, equals NO_ACTION; every other case is logged as an error.
            if ((Result == 0) || (RequestType == cConst.NO_ACTION))
            { NewAuditEvent.EventType = cConst.NORMAL_EVENT; }
            else
            { NewAuditEvent.EventType = cConst.ERROR_EVENT; }

            NewAuditEvent.UserType = User.Type;
            NewAuditEvent.UserName = User.Name;

            // ReqType is 1-based: 1 selects REQUEST_DESC[0], while 0, negative or too large values
            // give an empty description.
            if ((ReqType > 0) && (ReqType <= cConst.REQUEST_DESC.Length))
            {
                NewAuditEvent.ActionDesc = cConst.REQUEST_DESC[ReqType - 1];
            }
            else
            {
                NewAuditEvent.ActionDesc = "";
            }

            NewAuditEvent.ResultDesc = ErrorDesc;
            
            Audit.SaveEvents(NewAuditEvent);
        }

        /// <summary>
        /// Truncates SourceDT to the start of its unit (second, minute, hour, day, month or year),
        /// then adds PeriodCount of that unit; 10:37:45.250 with hours and 2 gives 12:00:00. It
        /// does not align to a multiple of PeriodCount, and an unknown type returns the current
        /// time.
        /// </summary>
        public static DateTime RaundDTAndAddPeriod(DateTime SourceDT, byte PeriodType, UInt16 PeriodCount)
        {
            DateTime Result = SourceDT;

            switch (PeriodType)
            {
                case cConst.INTERVAL_PERIOD_SEC:
                    {
                        // For seconds only the milliseconds are dropped, so 10:00:07.250 plus 5
                        // seconds gives 10:00:12.
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(PeriodCount);
                        break;
                    }

                case cConst.INTERVAL_PERIOD_MIN:
                    {
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(-Result.Second);
                        Result = Result.AddMinutes(PeriodCount);
                        break;
                    }

                case cConst.INTERVAL_PERIOD_HOURS:
                    {
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(-Result.Second);
                        Result = Result.AddMinutes(-Result.Minute);
                        Result = Result.AddHours(PeriodCount);
                        break;
                    }

                case cConst.INTERVAL_PERIOD_DAYS:
                    {
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(-Result.Second);
                        Result = Result.AddMinutes(-Result.Minute);
                        Result = Result.AddHours(-Result.Hour);
                        Result = Result.AddDays(PeriodCount);
                        break;
                    }

                case cConst.INTERVAL_PERIOD_MONTH:
                    {
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(-Result.Second);
                        Result = Result.AddMinutes(-Result.Minute);
                        Result = Result.AddHours(-Result.Hour);
                        // Moving to day 1 before adding months means AddMonths never has to clamp
                        // the day, e.g. for a start on the 31st.
                        Result = Result.AddDays(-Result.Day + 1);
                        Result = Result.AddMonths(PeriodCount);
                        break;
                    }

                case cConst.INTERVAL_PERIOD_YEAR:
                    {
                        Result = Result.AddMilliseconds(-Result.Millisecond);
                        Result = Result.AddSeconds(-Result.Second);
                        Result = Result.AddMinutes(-Result.Minute);
                        Result = Result.AddHours(-Result.Hour);
                        Result = Result.AddDays(-Result.Day + 1);
                        // Month and day are both reset to the first, then whole years are added.
                        Result = Result.AddMonths(-Result.Month + 1);
                        Result = Result.AddYears(PeriodCount);
                        break;
                    }

                default:
                    Result = DateTime.Now;
                    break;
            }

            return Result;
        }

        /// <summary>
        /// Formats a time at the precision of the period type; unknown types use the full
        /// date-and-seconds format.
        /// </summary>
        public static string GetDateTimeString(DateTime SourceDT, byte PeriodType)
        {           
            string ResultStr = "";

            switch (PeriodType)
            {
                case cConst.INTERVAL_PERIOD_SEC:
                    {
                        ResultStr = SourceDT.ToString("dd.MM.yyyy HH:mm:ss");
                        break;
                    }

                case cConst.INTERVAL_PERIOD_MIN:
                    {
                        ResultStr = SourceDT.ToString("dd.MM.yyyy HH:mm");
                        break;
                    }

                case cConst.INTERVAL_PERIOD_HOURS:
                    {
                        ResultStr = SourceDT.ToString("dd.MM.yyyy HH:mm");
                        break;
                    }

                case cConst.INTERVAL_PERIOD_DAYS:
                    {
                        // Day, month and year labels step back one day first, so a boundary at
                        // midnight starting a day, month or year names the period that just ended;
                        // midnight on the first of a month with the month type prints the previous
                        // month.
                        DateTime TempTable = SourceDT.AddDays(-1);
                        ResultStr = TempTable.ToString("dd.MM.yyyy");
                        break;
                    }

                case cConst.INTERVAL_PERIOD_MONTH:
                    {
                        DateTime TempTable = SourceDT.AddDays(-1);
                        ResultStr = TempTable.ToString("MM.yyyy");
                        break;
                    }

                case cConst.INTERVAL_PERIOD_YEAR:
                    {
                        DateTime TempTable = SourceDT.AddDays(-1);
                        ResultStr = TempTable.ToString("yyyy");
                        break;
                    }

                default:
                    ResultStr = SourceDT.ToString("dd.MM.yyyy HH:mm:ss");
                    break;
            }

            return ResultStr;
        }
       
        /// <summary>
        /// Copies the active module's driver IDs, indices, addresses, credentials and Show flags
        /// into a DEVICE_SETTING for cGroup.SetDeviceModuleSetting; nothing is stored when no
        /// module is active, and VersionIdx and SettingSet are not copied.
        /// </summary>
        public static void SaveDeviceParameters()
        {
            if (cGroup.ActiveModule.ModuleIdx >= 0)
            {
                cGroup.DEVICE_SETTING CurrentDeviceSetting = new cGroup.DEVICE_SETTING();

                CurrentDeviceSetting.ModuleDesc = cGroup.ActiveModule.ModuleName;
                CurrentDeviceSetting.ProtocolID = cGroup.ActiveModule.ProtocolID;
                CurrentDeviceSetting.CommChanID = cGroup.ActiveModule.CommChanID;
                CurrentDeviceSetting.StorageID = cGroup.ActiveModule.StorageID;
                CurrentDeviceSetting.ObjectIndex = cGroup.ActiveModule.ObjectIndex;
                CurrentDeviceSetting.DeviceIndex = cGroup.ActiveModule.DeviceIndex;
                              
                CurrentDeviceSetting.ObjectAddress = cGroup.ActiveModule.ObjectAddress;
                CurrentDeviceSetting.ObjectIdentifier = cGroup.ActiveModule.ObjectIdentifier;
                CurrentDeviceSetting.ComputerAddress = cGroup.ActiveModule.ComputerAddress;
                CurrentDeviceSetting.DeviceAddress = cGroup.ActiveModule.DeviceAddress;
                CurrentDeviceSetting.DeviceIdentifier = cGroup.ActiveModule.DeviceIdentifier;
                CurrentDeviceSetting.UserName = cGroup.ActiveModule.UserName;
                CurrentDeviceSetting.UserPass = cGroup.ActiveModule.UserPass;
                CurrentDeviceSetting.SessionTimeOut = cGroup.ActiveModule.SessionTimeOut;

                CurrentDeviceSetting.ShowObjAddress = cGroup.ActiveModule.ShowObjAddress;
                CurrentDeviceSetting.ShowObjIdentifier = cGroup.ActiveModule.ShowObjIdentifier;
                CurrentDeviceSetting.ShowCompAddress = cGroup.ActiveModule.ShowCompAddress;
                CurrentDeviceSetting.ShowDevAddress = cGroup.ActiveModule.ShowDevAddress;
                CurrentDeviceSetting.ShowDevIdentifier = cGroup.ActiveModule.ShowDevIdentifier;                
                CurrentDeviceSetting.ShowUserName = cGroup.ActiveModule.ShowUserName;
                CurrentDeviceSetting.ShowUserPass = cGroup.ActiveModule.ShowUserPass;
                CurrentDeviceSetting.ShowSessionTimeOut = cGroup.ActiveModule.ShowSessionTimeOut;
                
                cGroup.SetDeviceModuleSetting(CurrentDeviceSetting);
            }
        }

        /// <summary>
        /// Resets the active module's name, indices and driver IDs to NOTHING and clears
        /// SettingSet, then reinitialises shared structures through AllStructInit. No DLL is freed
        /// here, so callers that need unloading call FreeDeviceDll first, while the IDs are still
        /// set.
        /// </summary>
        public static void ClearDeviceParameters()
        {
            cGroup.ActiveModule.ModuleName = "";
            cGroup.ActiveModule.ModuleIdx = cConst.NOTHING;
            cGroup.ActiveModule.VersionIdx = cConst.NOTHING;
            cGroup.ActiveModule.ProtocolID = cConst.NOTHING;
            cGroup.ActiveModule.CommChanID = cConst.NOTHING;
            cGroup.ActiveModule.StorageID = cConst.NOTHING;
            cGroup.ActiveModule.ObjectIndex = cConst.NOTHING;
            cGroup.ActiveModule.DeviceIndex = cConst.NOTHING;
            cGroup.ActiveModule.SettingSet = false;  

            AllStructInit();            
        }

        /// <summary>
        /// Unloads everything held for the active module: open channel and storage connections are
        /// closed first, then entries 0 and 1 of slots 2 to 5 are freed and their language data
        /// cleared.
        /// </summary>
        public static void FreeDeviceDll()
        {
            if (cGroup.ActiveModule.ModuleIdx >= 0)
            {
                // Если драйвера связи были открыты, то закрываем их
                if (cGroup.ActiveModule.CommChanID >= 0)
                {
                    // Failures while checking or closing a connection are ignored so the DLLs
                    // below are still freed.
                    try
                    {
                        if (cSetting.CheckConnection(4) == cConst.CONNECTED)
                        {
                            cSetting.SetConnection(cConst.DISCONNECT, 4, false, true, IntPtr.Zero);
                        }
                    }
                    catch
                    { }
                }

                if (cGroup.ActiveModule.StorageID >= 0)
                {
                    try
                    {
                        if (cSetting.CheckConnection(5) == cConst.CONNECTED)
                        {
                            cSetting.SetConnection(cConst.DISCONNECT, 5, false, true, IntPtr.Zero);
                        }
                    }
                    catch
                    { }
                }

                // Снимаем загрузку
                cSetting.FreeDll(2, 0);
                // Slot 2 is where ChangeActiveDevice loads the device module, 3 holds the protocol
                // and 4 the channel driver, as the methods below use them.
                cSetting.FreeDll(2, 1);

                cSetting.FreeDll(3, 0);
                cSetting.FreeDll(3, 1);

                cSetting.FreeDll(4, 0);
                cSetting.FreeDll(4, 1);

                cSetting.FreeDll(5, 0);
                cSetting.FreeDll(5, 1);

               
                // Очищаем языковые настройки
                cSetting.LoadModuleLanguage(2, "");
                // An empty name is passed for each slot in turn, clearing the language data of
                // slots 2 to 5.
                cSetting.LoadModuleLanguage(3, "");
                cSetting.LoadModuleLanguage(4, "");
                cSetting.LoadModuleLanguage(5, "");
            }
        }

        /// <summary>
        /// Switches the active device module. An index equal to the current one changes nothing,
        /// and a negative index saves and unloads the current module and leaves none active.
        /// Returns false only when the new module's language data or DLL fails to load.
        /// </summary>
        public static bool ChangeActiveDevice(int NewModuleIdx, int CurrentModuleIdx)
        {
            if (NewModuleIdx >= 0)
            {
                if (NewModuleIdx != CurrentModuleIdx)
                {
                    // Делаем структурные изменения
                    // Сохранить параметры текущего выбранного модуля                
                    SaveDeviceParameters();

                    // Сохраняем текущие настройки
                    int OldProtocolID = cGroup.ActiveModule.ProtocolID;
                    // The old driver IDs are kept because ClearDeviceParameters resets them;
                    // passing them to the Change* methods lets an unchanged driver stay loaded.
                    int OldCommChanID = cGroup.ActiveModule.CommChanID;
                    int OldStorageID = cGroup.ActiveModule.StorageID;

                    // Инициализировать структуру выбранного модуля значениями по умолчанию
                    ClearDeviceParameters();
                                                            
                    // Загрзить новый модуль
                    string TempDeviceName = cSetting.DeviceDllList[NewModuleIdx].ModuleName;
                    // The module's language data must load before its DLL is tried.
                    if (cSetting.LoadModuleLanguage(2, TempDeviceName) == true)
                    {
                        // The path reaches LoadDll as a BSTR that is freed as soon as the call
                        // returns, so LoadDll must not keep the pointer.
                        IntPtr ptr = System.Runtime.InteropServices.Marshal.StringToBSTR(cSetting.DeviceDllList[NewModuleIdx].ModulePath);
                        int LoadDllResult = cSetting.LoadDll(2, 0, ptr);
                        System.Runtime.InteropServices.Marshal.FreeBSTR(ptr);

                        if (LoadDllResult == cConst.OPERATION_COMPLETED)
                        {
                            // Name and index are set only after a successful load;
                            // GetDeviceModuleSetting then fills the module's stored driver IDs
                            // that the three calls below switch to.
                            cGroup.ActiveModule.ModuleName = TempDeviceName;
                            cGroup.ActiveModule.ModuleIdx = NewModuleIdx;
                            cGroup.ActiveModule.VersionIdx = cConst.NOTHING;

                            // Загрузить параметры выбранного модуля
                            cGroup.GetDeviceModuleSetting(TempDeviceName);

                            // Указаить протокол
                            cMain.RESULT TempResult = ChangeActiveProtocol(cGroup.ActiveModule.ProtocolID, OldProtocolID);
                            // A driver that fails to switch is marked NOTHING, but the device
                            // switch itself still counts as a success.
                            if (TempResult.Code != cConst.OPERATION_COMPLETED)
                            {
                                cGroup.ActiveModule.ProtocolID = cConst.NOTHING;
                            }
                                                        
                            // Указаить канал связи
                            TempResult = ChangeActiveCommChan(cGroup.ActiveModule.CommChanID, OldCommChanID);
                            if (TempResult.Code != cConst.OPERATION_COMPLETED)
                            {
                                cGroup.ActiveModule.CommChanID = cConst.NOTHING;
                            }
                                                        
                            // Указаить тип хранилища
                            TempResult = ChangeActiveStorage(cGroup.ActiveModule.StorageID, OldStorageID);
                            if (TempResult.Code != cConst.OPERATION_COMPLETED)
                            {
                                cGroup.ActiveModule.StorageID = cConst.NOTHING;
                            }
                        }
                        else
                        {
                            // Выгрузить загруженные функцианальные подмодули
                            FreeDeviceDll();
                            return false;
                        }
                    }
                    else
                    {
                        // Выгрузить загруженные функцианальные подмодули
                        FreeDeviceDll();

                        // A language failure is reported to the user, while a DLL load failure
                        // above returns false without a message.
                        MessageBox.Show(cConst.LANGUAGE_LOAD_ERR_CAP, cConst.ERROR_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        
                        return false;
                    }
                }
            }
            else
            {
                // Выбраны пустые настройки прибора
                // Сохранить параметры текущего модуля                
                SaveDeviceParameters();
                
                // Если были загружены драйвера связи их необходимо выгрузить
                // Выгружаем предыдущую dll функционального подмодуля
                FreeDeviceDll();

                // Обнуляем параметры             
                ClearDeviceParameters();
            }

            // Reached after a successful switch, when the index is unchanged, and after clearing
            // to no module.
            return true;
        }

        /// <summary>
        /// Makes protocol NewProtocolID active in slot 3 and returns OPERATION_COMPLETED or
        /// ERROR_OTHER with a description. The same ID does nothing, and another ID of the same
        /// protocol type only reloads settings into the loaded DLL. A different type frees the old
        /// DLL and loads the one found by name, and a negative ID frees the old DLL and reports the
        /// protocol as not set.
        /// </summary>
        public static RESULT ChangeActiveProtocol(int NewProtocolID, int CurrentProtocolID)
        {
            RESULT RetRes = new RESULT();
            RetRes.Code = cConst.OPERATION_COMPLETED;
            RetRes.Description = "";
                        
            if (NewProtocolID >= 0)
            {
                if (NewProtocolID != CurrentProtocolID)
                {
                    // IDs are compared by their type description from the network's protocol list,
                    // and the same name locates the DLL path.
                    string NewProtocolName = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, NewProtocolID);
                    string OldProtocolName = cGroup.GetTypeDesctiptionByID(cGroup.Network.Protocol, CurrentProtocolID);

                    if (NewProtocolName != OldProtocolName)
                    {                        
                        // Меняются не только настройки так как для выбранного 
                        // протокола необходимо загрузить другую dll
                        cGroup.ActiveModule.SettingSet = false;

                        // Выгружаем предыдущую dll протокола
                        if (CurrentProtocolID >= 0)
                        {
                            cSetting.FreeDll(3, 0);
                        }

                        // Загружаем dll протокола
                        if (cSetting.LoadActiveDll(3, GetDllPathByName(3, NewProtocolName), false))
                        {
                            // Загружаем настройки из списка описанных контуров
                            if (LoadDllSettingFromNetwork(3, 0, NewProtocolID))
                            {
                                // Settings reach the DLL only when LoadDllSettingFromNetwork
                                // succeeds for this ID; otherwise the DLL stays loaded and the
                                // result is still success.
                                cSetting.SetDllSetting(3, 0);
                            }                          
                        }
                        else
                        {
                            RetRes.Code = cConst.ERROR_OTHER;
                            RetRes.Description = cConst.PROTOCOL_DLL_LOAD_ERR_CAP;
                            // On a failed load slot 3 is freed again and the error text goes back
                            // to the caller.
                            cSetting.FreeDll(3, 0);
                        }                       
                    }
                    else
                    {
                        if (LoadDllSettingFromNetwork(3, 0, NewProtocolID))
                        {
                            cSetting.SetDllSetting(3, 0);
                        } 
                    }

                }                                
            }
            else
            {                
                // A negative ID clears SettingSet and reports PROTOCOL_DLL_NOT_SET even though
                // nothing failed to load; ChangeActiveDevice then stores NOTHING for the protocol.
                cGroup.ActiveModule.SettingSet = false;

                // Выгружаем предыдущую dll протокола
                if (CurrentProtocolID >= 0)
                {
                    cSetting.FreeDll(3, 0);
                }

                RetRes.Code = cConst.ERROR_OTHER;
                RetRes.Description = cConst.PROTOCOL_DLL_NOT_SET;
            }

            return RetRes;
        }

        /// <summary>
        /// Follows the same steps as ChangeActiveProtocol for the channel driver in slot 4, with
        /// one extra step: a connected channel is disconnected before its DLL is freed.
        /// ParentControl must be set whenever that disconnect runs, since its Handle is read for
        /// the call.
        /// </summary>
        public static RESULT ChangeActiveCommChan(int NewCommChanID, int CurrentCommChanID)
        {
            RESULT RetRes = new RESULT();
            RetRes.Code = cConst.OPERATION_COMPLETED;
            RetRes.Description = "";

            Byte CommState;

            if (NewCommChanID >= 0)
            {
                if (NewCommChanID != CurrentCommChanID)
                {
                    string NewCommChanName = cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, NewCommChanID);
                    string OldCommChanName = cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, CurrentCommChanID);

                    if (NewCommChanName != OldCommChanName)
                    {                        
                        // Меняются не только настройки так как для выбранного 
                        // драйвера связи необходимо загрузить другую dll
                        cGroup.ActiveModule.SettingSet = false;

                        // Выгружаем предыдущую dll драйвера связи
                        if (CurrentCommChanID >= 0)
                        {
                            // Если драйвер связи инициализирован его необходимо отключить
                            CommState = cSetting.CheckConnection(4);
                            // Only a channel reported as CONNECTED is disconnected; any other
                            // state goes straight to freeing.
                            if (CommState == cConst.CONNECTED)
                            {
                                cSetting.SetConnection(cConst.DISCONNECT, 4, false, false, ParentControl.Handle);
                            }

                            // Выгружаем
                            cSetting.FreeDll(4, 0);
                        }

                        // Загружаем dll драйвера связи
                        if (cSetting.LoadActiveDll(4, GetDllPathByName(4, cGroup.GetTypeDesctiptionByID(cGroup.Network.CommChan, NewCommChanID)), false))
                        {
                            // Загружаем настройки из списка описанных контуров
                            if (LoadDllSettingFromNetwork(4, 0, NewCommChanID))
                            {
                                // Settings for the new ID come from the network description, as
                                // for protocols.
                                cSetting.SetDllSetting(4, 0);
                            }                           
                        }
                        else
                        {
                            RetRes.Code = cConst.ERROR_OTHER;
                            RetRes.Description = cConst.COMM_DLL_LOAD_ERR_CAP;
                            // A failed load leaves slot 4 freed and returns COMM_DLL_LOAD_ERR_CAP.
                            cSetting.FreeDll(4, 0);
                        }                        
                    }
                    else
                    {
                        // The same channel type under another ID keeps the DLL and any open
                        // connection; only the settings are reloaded.
                        if (LoadDllSettingFromNetwork(4, 0, NewCommChanID))
                        {
                            cSetting.SetDllSetting(4, 0);
                        }
                    }
                }                                
            }
            else
            {
                cGroup.ActiveModule.SettingSet = false;

                // Выгружаем предыдущую dll драйвера связи
                if (CurrentCommChanID >= 0)
                {
                    // Если драйвер связи инициализирован его необходимо отключить
                    CommState = cSetting.CheckConnection(4);
                    if (CommState == cConst.CONNECTED)
                    {
                        cSetting.SetConnection(cConst.DISCONNECT, 4, false, false, ParentControl.Handle);
                    }

                    // Выгружаем
                    cSetting.FreeDll(4, 0);
                }

                // As with protocols, a negative ID comes back as an error, so ChangeActiveDevice
                // marks the channel NOTHING.
                RetRes.Code = cConst.ERROR_OTHER;
                RetRes.Description = cConst.COMM_DLL_NOT_SET;
            }

            return RetRes;
        }
       
    }
}
