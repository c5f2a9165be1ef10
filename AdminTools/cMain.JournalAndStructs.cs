/*
 * Loads, resets and caches the static per-device state behind the journal, date/time, info,
 * command and config pages. Each cache is a line-per-field text file whose name is a hash of the
 * device key (or the device version) plus a suffix, with a ".dss" extension. Every load method
 * resets its struct first and resets it again if any line fails to parse, so a missing or damaged
 * file leaves defaults. ExecuteJournal joins the two sides: one pass reads journal events from the
 * device into such a file, and a later pass replays that file into storage.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
					  
namespace AdminTools
{
	public partial class cMain
	{	
		/// <summary>
		/// Runs one of two passes. With Action 0 and StorageType 0 it reads each checked source's
		/// events from the device and writes them to the journal cache file. With Action 1 and
		/// StorageType 1 it reads that file back and sends the events to storage. It returns the
		/// first nonzero device or storage result, or 0.
		/// </summary>
		public static unsafe int ExecuteJournal(
			cSetting.SESSION Session, 
			byte Action, 
			int DeviceID, 
			byte StorageType)
		{
			int Result = 0;
			
			string s;
			int i, k;
			int l, n, nn;
			int ValueCount;
			string DateTimeStr;
			string FileName;
			uint EventCount;
			uint iEventValueCount;
			EXT_VALUE tValue;
			DateTime dt;
			System.IO.StreamReader MyStream;
			System.IO.StreamWriter MyStreamW;
			System.IO.FileInfo fi;
			
			cSetting.STORAGE_DEVICE Storage;
			Storage = new cSetting.STORAGE_DEVICE();
			cSetting.DEVICE_INFORMATION DeviceInfo;
			DeviceInfo = new cSetting.DEVICE_INFORMATION();
			
			cSetting.EVENT_VALUE[] EventValue;
			EventValue = new cSetting.EVENT_VALUE[0];
			cSetting.DATETIME DateTimeStar;
			DateTimeStar = new cSetting.DATETIME();
			cSetting.DATETIME DateTimeEnd;
			DateTimeEnd = new cSetting.DATETIME();
			cSetting.DATETIME DateTimeEventNow;
			DateTimeEventNow = new cSetting.DATETIME();
			
			// Both passes use this path, so the read pass can find the file that the write pass
			// created for the same device key and journal ID.
			FileName = CreateHashString(DeviceDesc.UniqueKey + "J" + Journal.ID.ToString());
			string FileNameFullPath = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName + ".dss";
			
			// The storage target takes its addresses and identifier from the session that is
			// passed in.
			Storage.dNetAddress = Session.dNetAddress;
			Storage.dAddress = Session.dAddress;
			Storage.pIdentifier = Session.Identifier;
			
			// Runs before Journal's period, sources and values are read below.
			LoadJournalFromFile(DeviceDesc.UniqueKey);
			
			EventCount = 0;
			// The period is copied field by field into the interop DATETIME, with each part
			// narrowed to ushort.
			DateTimeStar.Year = (ushort)Journal.StartDT.Year;
			DateTimeStar.Month = (ushort)Journal.StartDT.Month;
			DateTimeStar.Day = (ushort)Journal.StartDT.Day;
			DateTimeStar.Hour = (ushort)Journal.StartDT.Hour;
			DateTimeStar.Min = (ushort)Journal.StartDT.Minute;
			DateTimeStar.Sec = (ushort)Journal.StartDT.Second;
			DateTimeStar.MSec = (ushort)Journal.StartDT.Millisecond;
			DateTimeEnd.Year = (ushort)Journal.EndDT.Year;
			DateTimeEnd.Month = (ushort)Journal.EndDT.Month;
			DateTimeEnd.Day = (ushort)Journal.EndDT.Day;
			DateTimeEnd.Hour = (ushort)Journal.EndDT.Hour;
			DateTimeEnd.Min = (ushort)Journal.EndDT.Minute;
			DateTimeEnd.Sec = (ushort)Journal.EndDT.Second;
			DateTimeEnd.MSec = (ushort)Journal.EndDT.Millisecond;
			
			// Both arrays hold one slot per journal value. EventValueInt holds the event that is
			// waiting to be sent during the storage pass.
			EventValue = new cSetting.EVENT_VALUE[Journal.EventValue.Length];
			cSetting.EVENT_VALUE_INT[] EventValueInt = new cSetting.EVENT_VALUE_INT[Journal.EventValue.Length];
			iEventValueCount = (uint)Journal.EventValue.Length;
			
			// Device pass: the cache file is rewritten from scratch each time.
			if (Action == 0)
			{
				System.IO.Directory.CreateDirectory(TMP_FOLDER);
				System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
				
				fi = new System.IO.FileInfo(FileNameFullPath);
				// CreateText overwrites any earlier file and writes UTF-8.
				MyStreamW = fi.CreateText();
				try{
					// The loops stop on the first nonzero Result, or when the static RequestType
					// is zero at the moment it is checked.
					for (i = 0; i < Journal.Source.Length && Result == 0 && RequestType != 0; i++)
					{
						if (Journal.Source[i].Checked)
						{
							if (StorageType == 0)
							{
								// DeviceGetJournalEvents sets EventCount for this source and
								// period. With any other StorageType, EventCount keeps its earlier
								// value, which is zero at first, so no events are read.
								Result = cSetting.DeviceGetJournalEvents(Session, DeviceID, Journal.ID, Journal.Source[i].ID, DateTimeStar, DateTimeEnd, &EventCount, fProcessCallBack);
							}
					
							if (StorageType == 1 && Action == 1)
							{
								DeviceInfo.Description = System.Runtime.InteropServices.Marshal.StringToBSTR(DeviceDesc.VersionDesc);
								DeviceInfo.SerialNumber = System.Runtime.InteropServices.Marshal.StringToBSTR(DeviceDesc.SerialNumber);
								Result = cSetting.StorageExecuteDeviceInfo(Action, Storage, &DeviceInfo);
								System.Runtime.InteropServices.Marshal.FreeBSTR(DeviceInfo.Description);
								System.Runtime.InteropServices.Marshal.FreeBSTR(DeviceInfo.SerialNumber);
							}
							if (Result == 0)
							{
								for (l = 0; l < EventCount && Result == 0; l++)
								{
									// Each value gets a fresh buffer from
									// WriteJournalValueToBuffer, built from an empty string,
									// before the device fills it in.
									for (n = 0; n < EventValue.Length; n++)
									{
										tValue = WriteJournalValueToBuffer(Action, n, "");
										EventValue[n].ValueID = n;
										EventValue[n].VType = tValue.VType;
										EventValue[n].VSize = (uint)tValue.VSize;
										EventValue[n].VBuffer = tValue.VBuffer;
									}
							
									if (StorageType == 0)
									{
										// Pinning the whole array lets the device write all
										// iEventValueCount values of event l in one call.
										fixed (cSetting.EVENT_VALUE* ptValue = EventValue)
										{
											Result = cSetting.DeviceGetJournalEventDesc(DeviceID, Journal.ID, Journal.Source[i].ID, l, &DateTimeEventNow, ptValue, iEventValueCount);
										}
										Journal.ExecuteDT = DateTime.Now;
									}
						
									if (Result == 0)
									{
										try
										{
										    // The date is rebuilt by adding offsets to MinValue.
										    // For example, Month 3 adds 2 months to January,
										    // giving March. A zero Month or Day asks for a
										    // negative offset from MinValue and throws, and the
										    // empty catch then drops that event without writing
										    // it.
										    dt = DateTime.MinValue;
											dt = dt.AddYears(DateTimeEventNow.Year-1);
											dt = dt.AddMonths(DateTimeEventNow.Month-1);
											dt = dt.AddDays(DateTimeEventNow.Day-1);
											dt = dt.AddHours(DateTimeEventNow.Hour);
											dt = dt.AddMinutes(DateTimeEventNow.Min);
											dt = dt.AddSeconds(DateTimeEventNow.Sec);
											dt = dt.AddMilliseconds(DateTimeEventNow.MSec);
											
											// Record layout: source ID, date, value count, then a
											// viewer-type line and a text line for each value. The
											// storage pass below reads exactly this layout.
											MyStreamW.WriteLine(Journal.Source[i].ID.ToString());
											MyStreamW.WriteLine(dt.ToString("dd.MM.yyyy HH:mm:ss"));
											
											MyStreamW.WriteLine(Journal.EventValue.Length.ToString());
											for (n = 0; n < Journal.EventValue.Length; n++)
											{
												MyStreamW.WriteLine((int)Journal.EventValue[n].ViewerType);
												s = ReadJournalValueFromBuffer(n, EventValue[n].VBuffer);
												MyStreamW.WriteLine(s);
											}
										}
										catch
										{
										}
									}
						
									// The buffers are freed after every event, even when the
									// description call failed, because each event prepares new
									// ones.
									for (n = 0; n < EventValue.Length; n++)
									{
										System.Runtime.InteropServices.Marshal.FreeBSTR(EventValue[n].VBuffer);
									}
								}
								// The progress dialog advances once per checked source, not once
								// per event.
								AddToProgressDlg(1, false);
							}
						}
					}
				}
				finally
				{
					// The writer is disposed even if a device call throws.
					StreamWriterDispose(ref MyStreamW);
				}
			    
				// Saving here keeps the ExecuteDT that was set for each event read.
				SaveJournalToFile(DeviceDesc.UniqueKey);
			}
			
			if (Action == 1 && StorageType == 1)
			{
				if (System.IO.File.Exists(FileNameFullPath))
				{
					MyStream = null;
					// If the file cannot be opened, MyStream stays null, the replay is skipped and
					// Result stays 0.
					if (System.IO.File.Exists(FileNameFullPath))
					{
						try
						{
							MyStream = System.IO.File.OpenText(FileNameFullPath);
						}
						catch
						{
							MyStream=null;
						}
					}
					if (MyStream != null)
					{
						try
						{
							// Device info is sent to storage first, and its Result decides whether
							// any events are sent.
							if (StorageType == 1 && Action == 1)
							{
								DeviceInfo.Description = System.Runtime.InteropServices.Marshal.StringToBSTR(DeviceDesc.VersionDesc);
								DeviceInfo.SerialNumber = System.Runtime.InteropServices.Marshal.StringToBSTR(DeviceDesc.SerialNumber);
								Result = cSetting.StorageExecuteDeviceInfo(Action, Storage, &DeviceInfo);
								System.Runtime.InteropServices.Marshal.FreeBSTR(DeviceInfo.Description);
								System.Runtime.InteropServices.Marshal.FreeBSTR(DeviceInfo.SerialNumber);
							}
							
							// nn counts the matching events read so far, across all sources.
							nn = 0;
							
							for (i = 0; i < Journal.Source.Length && Result == 0 && RequestType != 0; i++)
							{
								// The file is reopened for each source so that every pass scans
								// all records from the start and keeps only that source's records.
								StreamReaderDispose(ref MyStream);
								MyStream = System.IO.File.OpenText(FileNameFullPath);
								if (Journal.Source[i].Checked)
								{
									while (!MyStream.EndOfStream && Result == 0 && RequestType != 0)
									{
										Application.DoEvents();
										// A missing or non-numeric line makes int.Parse throw. The
										// outer catch then ends the whole replay.
										k = int.Parse(MyStream.ReadLine());
										DateTimeStr = MyStream.ReadLine();
										try
										{
											dt = DateTime.ParseExact(DateTimeStr, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
										}
										catch
										{
											// An unparseable date becomes MinValue, which passes
											// the range test only when StartDT is MinValue.
											dt = DateTime.MinValue;
										}
										ValueCount = int.Parse(MyStream.ReadLine());
							
										// A record is used only when its source, date range and
										// value count all match the current journal settings.
										if (k == Journal.Source[i].ID && 
											DateTime.Compare(dt, Journal.StartDT)>=0 && 
											DateTime.Compare(dt, Journal.EndDT)<=0 &&
											ValueCount == Journal.EventValue.Length)
										{
											for (n = 0; n < EventValue.Length; n++)
											{
												// Sending is delayed by one event. The event held in
												// EventValueInt is sent only when the next match
												// arrives, so the final event can be sent after the
												// loops with the last-flag set. Each call passes a
												// single value.
												if (nn > 0)
												{
													EventValue[n].ValueID = EventValueInt[n].ValueID;
													EventValue[n].VType = EventValueInt[n].VType;
													EventValue[n].VSize = EventValueInt[n].VSize;
													EventValue[n].VBuffer = EventValueInt[n].VBuffer;
													fixed (cSetting.EVENT_VALUE* ptValue = &EventValue[n])
													{
														Result = cSetting.StorageExecuteJournalEvents(Storage, Journal.ID, EventValueInt[n].SourceID, EventValueInt[n].EventDT, ptValue, false);
													}
													System.Runtime.InteropServices.Marshal.FreeBSTR(EventValue[n].VBuffer);
												}
												
												// Every value slot of the event being held stores
												// the same event date.
												EventValueInt[n].EventDT.Year = (ushort)dt.Year;
												EventValueInt[n].EventDT.Month = (ushort)dt.Month;
												EventValueInt[n].EventDT.Day = (ushort)dt.Day;
												EventValueInt[n].EventDT.Hour = (ushort)dt.Hour;
												EventValueInt[n].EventDT.Min = (ushort)dt.Minute;
												EventValueInt[n].EventDT.Sec = (ushort)dt.Second;
												EventValueInt[n].EventDT.MSec = (ushort)dt.Millisecond;
												
												// The viewer-type line is skipped. Only the text
												// line is turned back into a buffer.
												MyStream.ReadLine();
												tValue = WriteJournalValueToBuffer(Action, n, MyStream.ReadLine());
												// SourceID stores the loop index i, not
												// Journal.Source[i].ID.
												EventValueInt[n].SourceID = i;
												EventValueInt[n].ValueID = n;
												EventValueInt[n].VType = tValue.VType;
												EventValueInt[n].VSize = (uint)tValue.VSize;
												EventValueInt[n].VBuffer = tValue.VBuffer;
											}
									
											nn++;
										}
										else
										{
											// A record that does not match is skipped by consuming
											// its two lines per value.
											for (n = 0; n < ValueCount; n++)
											{
												MyStream.ReadLine();
												MyStream.ReadLine();
											}
										}
									}
									AddToProgressDlg(1, false);
								}
								StreamReaderDispose(ref MyStream);
							}
							// This sends the held event. LJ is true only for its last value, which
							// marks the final call. With no match (nn is 0) nothing is sent.
							bool LJ = false;
							for (n = 0; n < EventValue.Length; n++)
							{
								if (nn > 0)
								{
									if (n == (EventValue.Length-1))
									{
										LJ = true;
									}
									EventValue[n].ValueID = EventValueInt[n].ValueID;
									EventValue[n].VType = EventValueInt[n].VType;
									EventValue[n].VSize = EventValueInt[n].VSize;
									EventValue[n].VBuffer = EventValueInt[n].VBuffer;
									fixed (cSetting.EVENT_VALUE* ptValue = &EventValue[n])
									{
										Result = cSetting.StorageExecuteJournalEvents(Storage, Journal.ID, EventValueInt[n].SourceID, EventValueInt[n].EventDT, ptValue, LJ);
									}
									System.Runtime.InteropServices.Marshal.FreeBSTR(EventValue[n].VBuffer);
								}
							}
						}
						catch{}
						StreamReaderDispose(ref MyStream);
					}
				}
			}
			
			return Result;
		}
		
		/// <summary>
		/// Clears the device description. sAddress is the only field given a nonzero default.
		/// </summary>
		public static void DeviceStructInit()
		{
			DeviceDesc.UniqueKey = "";
			DeviceDesc.ObjectName = "";
			DeviceDesc.DeviceName = "";
			DeviceDesc.sObjAddress = 0;
			DeviceDesc.sAddress = 253;
			DeviceDesc.dObjAddress = 0;
			DeviceDesc.dAddress = 0;
			DeviceDesc.Identifier = "";
			DeviceDesc.SerialNumber = "";
			DeviceDesc.VersionDesc = "";
			DeviceDesc.SessionState = 0;
			DeviceDesc.State = 0;
			DeviceDesc.ErrorDescription = "";
		}
		
		/// <summary>
		/// Resets every page struct in turn, starting with the session, date/time, info, command
		/// and config structs.
		/// </summary>
		public static void AllStructInit()
		{
			SessionStructInit();
			DateTimeStructInit();
			InfoStructInit();
			CommandStructInit();
			ConfigStructInit();
			StateStructInit();
			DataStructInit();
			JournalStructInit();
		}

		/// <summary>
		/// SaveInfoPageToFile must run before SaveInfoToFile. Both check Info.Save, but only
		/// SaveInfoToFile clears it, so swapping them would skip the page settings.
		/// </summary>
		public static void SaveAllMainStruct()
		{
			SaveInfoPageToFile();
			SaveConfigPageToFile(Config.ID);
			SaveStatePageToFile(State.ID);
			SaveDataPageToFile(Data.ID);
			SaveJournalPageToFile(Journal.ID);
			
			SaveDateTimeToFile(DeviceDesc.UniqueKey);
			SaveInfoToFile(DeviceDesc.UniqueKey);
			SaveCommandToFile(DeviceDesc.UniqueKey);
			SaveConfigToFile(0, DeviceDesc.UniqueKey);
			SaveStateToFile(0, DeviceDesc.UniqueKey);
			SaveDataToFile(0, DeviceDesc.UniqueKey);
			SaveJournalToFile(DeviceDesc.UniqueKey);
		}

		/// <summary>
		/// Clears the credentials and sets TimeOut back to 100.
		/// </summary>
		public static void SessionStructInit()
		{
			SessionParam.UserName = "";
			SessionParam.UserPass = "";
			SessionParam.TimeOut = 100;
		}
		
		/// <summary>
		/// Numeric fields go to -1 and strings to empty. Save is false, so SaveDateTimeToFile
		/// writes nothing until something sets the flag.
		/// </summary>
		public static void DateTimeStructInit()
		{
			DT.Save = false;
			DT.DevTZ = -1;
			DT.DevDlt = -1;
			DT.stDevDT = "";
			DT.stDevWD = "";
			DT.stSysTZ = "";
			DT.SysDlt = -1;
			DT.stSysDT = "";
			DT.stSysWD = "";
			DT.stDevGmt = "";
			DT.stDevGmtWD = "";
			DT.stSysGmt = "";
			DT.stSysGmtWD = "";
			DT.stDiff = "";
			DT.stGmtDiff = "";
			DT.ExecuteDT = DateTime.MinValue;
		}
		
		/// <summary>
		/// Reads the fifteen lines in the same order that SaveDateTimeToFile writes them. The
		/// struct is reset first, so a missing file leaves the defaults.
		/// </summary>
		public static void LoadDateTimeFromFile(string DeviceUniqueKey)
		{
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamReader MyStream;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			DateTimeStructInit();
			hash = CreateHashString(DeviceUniqueKey + "DT");
			FileName = hash + ".dss";
			FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
			if (System.IO.File.Exists(FileNameFull))
			{
				MyStream = null;
				if (System.IO.File.Exists(FileNameFull))
				{
					try
					{
						MyStream = System.IO.File.OpenText(FileNameFull);
					}
					catch
					{
						MyStream=null;
					}
				}
				if (MyStream != null)
				{
					try
					{
						// Any throw resets the whole struct, including sbyte.Parse on the null
						// that ReadLine returns past the end of a short file.
						DT.DevTZ = sbyte.Parse(MyStream.ReadLine());
						DT.DevDlt = sbyte.Parse(MyStream.ReadLine());
						DT.stDevDT = MyStream.ReadLine();
						DT.stDevWD = MyStream.ReadLine();
						DT.stSysTZ = MyStream.ReadLine();
						DT.SysDlt = sbyte.Parse(MyStream.ReadLine());
						DT.stSysDT = MyStream.ReadLine();
						DT.stSysWD = MyStream.ReadLine();
						
						DT.stDevGmt = MyStream.ReadLine();
						DT.stDevGmtWD = MyStream.ReadLine();
						DT.stSysGmt = MyStream.ReadLine();
						DT.stSysGmtWD = MyStream.ReadLine();

						DT.stDiff = MyStream.ReadLine();
						DT.stGmtDiff = MyStream.ReadLine();
						
						DT.ExecuteDT = DateTime.ParseExact(MyStream.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						DateTimeStructInit();
					}
					StreamReaderDispose(ref MyStream);
				}
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		
		/// <summary>
		/// Writes only when DT.Save is set. The flag is cleared after the last line, so an
		/// exception leaves it set for the next save. Exceptions are not caught here.
		/// </summary>
		public static void SaveDateTimeToFile(string DeviceUniqueKey)
		{
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamWriter MyStream = null;

			if (!DT.Save) return;

			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				System.IO.Directory.CreateDirectory(TMP_FOLDER);
				System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
				hash = CreateHashString(DeviceUniqueKey + "DT");
				FileName = hash + ".dss";
				FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
				// Encoding.Unicode writes a byte-order mark, which lets File.OpenText in the
				// loader detect UTF-16.
				MyStream = new System.IO.StreamWriter(FileNameFull, false, System.Text.Encoding.Unicode);
				MyStream.WriteLine(DT.DevTZ.ToString());
				MyStream.WriteLine(DT.DevDlt.ToString());
				MyStream.WriteLine(DT.stDevDT);
				MyStream.WriteLine(DT.stDevWD);
				MyStream.WriteLine(DT.stSysTZ);
				MyStream.WriteLine(DT.SysDlt.ToString());
				MyStream.WriteLine(DT.stSysDT);
				MyStream.WriteLine(DT.stSysWD);
				
				MyStream.WriteLine(DT.stDevGmt);
				MyStream.WriteLine(DT.stDevGmtWD);
				MyStream.WriteLine(DT.stSysGmt);
				MyStream.WriteLine(DT.stSysGmtWD);
				
				MyStream.WriteLine(DT.stDiff);
				MyStream.WriteLine(DT.stGmtDiff);

				MyStream.WriteLine(DT.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
				DT.Save = false;
			}
			finally
			{
				StreamWriterDispose(ref MyStream);
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		
		
		/// <summary>
		/// Also clears the info page settings, not just the item list.
		/// </summary>
		public static void InfoStructInit()
		{
			Info.Save = false;
			Info.Items = new INFO_ITEM[0];
			Info.ExecuteDT = DateTime.MinValue;
			InfoPage.NumberCheck = false;
			InfoPage.NumberStr = "";
		}
		
		/// <summary>
		/// Gets the item count and then one caption ID per item. It stops at the first failing
		/// call, which leaves the remaining items at default values.
		/// </summary>
		public static unsafe int LoadInfoStruct(int DeviceID)
		{
			int i;
			int Result;
			int ValueCount ;
			
			InfoStructInit();
			
			Result = cSetting.DeviceGetInfoCount(DeviceID, &ValueCount);
			if (Result == 0)
			{
				Info.Items = new INFO_ITEM[ValueCount];
				for (i = 0; i < ValueCount && Result == 0; i++)
				{
					int tCaptionID;
					Result = cSetting.DeviceGetInfoDesc(DeviceID, i, &tCaptionID);
					if (Result == 0)
					{
						Info.Items[i].CaptionID = tCaptionID;
						Info.Items[i].State = 0;
						Info.Items[i].Description = "";
					}
				}
			}
			return Result;
		}
		
		/// <summary>
		/// The array and its caption IDs are kept, so LoadInfoFromFile can compare the stored count
		/// with the device's count.
		/// </summary>
		public static void ResetInfoStruct()
		{
			int i;
			
			Info.Save = false;
			
			for (i = 0; i < Info.Items.Length; i++)
			{
				Info.Items[i].State = 0;
				Info.Items[i].Description = "";
			}
			Info.ExecuteDT = DateTime.MinValue;
		}

		/// <summary>
		/// Layout: item count, a State and Description pair for each item, then ExecuteDT.
		/// </summary>
		public static void LoadInfoFromFile(string DeviceUniqueKey)
		{
			int i;
			int ValueCount;
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamReader MyStream;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			ResetInfoStruct();
			hash = CreateHashString(DeviceUniqueKey + "I");
			FileName = hash + ".dss";
			FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
			if (System.IO.File.Exists(FileNameFull))
			{
				MyStream = null;
				if (System.IO.File.Exists(FileNameFull))
				{
					try
					{
						MyStream = System.IO.File.OpenText(FileNameFull);
					}
					catch
					{
						MyStream=null;
					}
				}
				if (MyStream != null)
				{
					try
					{
						ValueCount = int.Parse(MyStream.ReadLine());
						// If the counts differ, no item lines are read and the next line is parsed
						// as the date. A parse failure there goes to the catch and resets the
						// struct.
						if (ValueCount == Info.Items.Length)
						{
							for(i = 0; i < Info.Items.Length; i++)
							{
								Info.Items[i].State = byte.Parse(MyStream.ReadLine());
								Info.Items[i].Description = MyStream.ReadLine();
							}
						}
						Info.ExecuteDT = DateTime.ParseExact(MyStream.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
					}
					catch
					{
						ResetInfoStruct();
					}
					StreamReaderDispose(ref MyStream);
				}
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		
		/// <summary>
		/// Writes only when Info.Save is set, in the layout that LoadInfoFromFile expects.
		/// </summary>
		public static void SaveInfoToFile(string DeviceUniqueKey)
		{
			int i;
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamWriter MyStream = null;

			if (!Info.Save) return;

			try
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				System.IO.Directory.CreateDirectory(TMP_FOLDER);
				System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
				hash = CreateHashString(DeviceUniqueKey + "I");
				FileName = hash + ".dss";
				FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
				MyStream = new System.IO.StreamWriter(FileNameFull, false, System.Text.Encoding.Unicode);
				MyStream.WriteLine(Info.Items.Length.ToString());
				for (i = 0; i < Info.Items.Length; i++)
				{
					MyStream.WriteLine(Info.Items[i].State.ToString());
					MyStream.WriteLine(Info.Items[i].Description);
				}
				MyStream.WriteLine(Info.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
				Info.Save = false;
			}
			finally
			{
				StreamWriterDispose(ref MyStream);
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		
		public static void ResetInfoPage()
		{
			InfoPage.NumberCheck = false;
			InfoPage.NumberStr = "";
		}
		/// <summary>
		/// These settings belong to the device version description, not the device key, and live
		/// under the settings folder. With an out-of-range module or version index it returns
		/// without resetting InfoPage.
		/// </summary>
		public static void LoadInfoPageFromFile()
		{
			string FileName;
			string FileNameFull;
			string hash;
			string Version;
			System.IO.StreamReader MyStream;

			if (cGroup.ActiveModule.ModuleIdx < 0 || cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length)
			{
				return;
			}
			if (cGroup.ActiveModule.VersionIdx < 0 || cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
			{
				return;
			}
			Version = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			ResetInfoPage();
			hash = CreateHashString(Version + "I");
			FileName = hash + ".dss";
			FileNameFull = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + Version + "\\" + FileName;
			if (System.IO.File.Exists(FileNameFull))
			{
				MyStream = null;
				if (System.IO.File.Exists(FileNameFull))
				{
					try
					{
						MyStream = System.IO.File.OpenText(FileNameFull);
					}
					catch
					{
						MyStream=null;
					}
				}
				if (MyStream != null)
				{
					try
					{
						InfoPage.NumberCheck = bool.Parse(MyStream.ReadLine());
						InfoPage.NumberStr = MyStream.ReadLine();
					}
					catch
					{
						ResetInfoPage();
					}
					StreamReaderDispose(ref MyStream);
				}
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		
		public static void SaveInfoPageToFile()
		{
			string FileName;
			string FileNameFull;
			string hash;
			string Version;
			System.IO.StreamWriter MyStream;

			// This is controlled by Info.Save rather than a flag of its own, which is why
			// SaveAllMainStruct calls it before SaveInfoToFile.
			if (!Info.Save) return;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			if (cGroup.ActiveModule.ModuleIdx < 0 || cGroup.ActiveModule.ModuleIdx >= cSetting.DeviceDllList.Length)
			{
				return;
			}
			if (cGroup.ActiveModule.VersionIdx < 0 || cGroup.ActiveModule.VersionIdx >= cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device.Length)
			{
				return;
			}
			Version = cSetting.DeviceDllList[cGroup.ActiveModule.ModuleIdx].Device[cGroup.ActiveModule.VersionIdx].Desc;

			System.IO.Directory.CreateDirectory(SETTING_FOLDER);
			System.IO.Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\");
			System.IO.Directory.CreateDirectory(SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + Version + "\\");
			hash = CreateHashString(Version + "I");
			FileName = hash + ".dss";
			FileNameFull = SETTING_FOLDER + INTERFACE_SETTING_FOLDER + "\\" + Version + "\\" + FileName;
			MyStream = new System.IO.StreamWriter(FileNameFull, false, System.Text.Encoding.Unicode);
			
			MyStream.WriteLine(InfoPage.NumberCheck.ToString());
			MyStream.WriteLine(InfoPage.NumberStr);
			StreamWriterDispose(ref MyStream);
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}
		/// <summary>
		/// ID -1 means no command is loaded, and SaveCommandToFile then writes nothing.
		/// </summary>
		public static void CommandStructInit()
		{
			Command.ID = -1;
			Command.Value = new COMMAND_VALUE[0];
			Command.ExecuteDT = DateTime.MinValue;
		}
		
		/// <summary>
		/// Resets the struct, loads the editors and reads each value's caption and editor ID from
		/// the device. Result is 0 on success. LoadCommandFromFile relies on the ID and array
		/// length set here.
		/// </summary>
		public static unsafe int LoadCommandStruct(int DeviceID, int CommandID)
		{
			int Result = 0;
			int i;
			int iValueCount ;
			
			cSetting.COMMAND_VALUE_DESC tValue;
			tValue = new cSetting.COMMAND_VALUE_DESC();
			
			CommandStructInit();
			Command.ID = CommandID;
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			
			Result = LoadCommandEditor(DeviceID, Command.ID);
			if (Result == 0)
			{
				Result = cSetting.DeviceGetCommandValueCount(DeviceID, Command.ID, &iValueCount);
				if (Result == 0)
				{
					Command.Value = new COMMAND_VALUE[iValueCount];
					for(i = 0; i < Command.Value.Length && Result == 0; i++)
					{
						Command.Value[i].CaptionID = -1;
						Command.Value[i].EditorID = -1;
						Result = cSetting.DeviceGetCommandValueDesc(DeviceID, Command.ID, i, &tValue);
						if (Result == 0)
						{
							Command.Value[i].CaptionID = tValue.CaptionID;
							// An editor ID outside CommandEditor leaves EditorID at -1, sets
							// Result to -2000000000, ends the loop and is returned.
							if (tValue.EditorID >= 0 && tValue.EditorID < CommandEditor.Length)
							{
								Command.Value[i].EditorID = tValue.EditorID;
							}
							else
							{
								Result = -2000000000;
							}
						}
					}
				}
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			return Result;
		}

		/// <summary>
		/// Only values and the date are cleared. Editor IDs and caption IDs stay, because loading
		/// checks against them.
		/// </summary>
		public static void ResetCommandStruct()
		{
			for(int i = 0; i < Command.Value.Length; i++)
			{
				Command.Value[i].Value = "";
			}
			Command.ExecuteDT = DateTime.MinValue;
		}

		/// <summary>
		/// The file name includes Command.ID, so LoadCommandStruct must already have set the ID and
		/// the value array.
		/// </summary>
		public static void LoadCommandFromFile(string DeviceUniqueKey)
		{
			int i;
			int iValueCount = 0;
			byte b;
			int l;
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamReader MyStream;
			bool BadFile = false;

			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
			
			iValueCount = 0;
			
			ResetCommandStruct();
			hash = CreateHashString(DeviceUniqueKey + "CMD" + Command.ID.ToString());
			FileName = hash + ".dss";
			FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
			if (System.IO.File.Exists(FileNameFull))
			{
				MyStream = null;
				if (System.IO.File.Exists(FileNameFull))
				{
					try
					{
						MyStream = System.IO.File.OpenText(FileNameFull);
					}
					catch
					{
						MyStream=null;
					}
				}
				if (MyStream != null)
				{
					try
					{
						iValueCount = int.Parse(MyStream.ReadLine());
						if (iValueCount == Command.Value.Length)
						{
							// Each value is stored as editor ID, editor type and value. A mismatch
							// sets BadFile and ends the loop, and values read before it are kept.
							for(i = 0; i < Command.Value.Length && !BadFile; i++)
							{
								l = int.Parse(MyStream.ReadLine());
								if (Command.Value[i].EditorID >= 0 && Command.Value[i].EditorID < CommandEditor.Length)
								{
									if (l == Command.Value[i].EditorID)
									{
										b = byte.Parse(MyStream.ReadLine());
										if (b == CommandEditor[Command.Value[i].EditorID].EditorType)
										{
											Command.Value[i].Value = MyStream.ReadLine();
										}
										else
										{
											BadFile = true;
										}
									}
									else
									{
										BadFile = true;
									}
								}
								else
								{
									BadFile = true;
								}
							}
							// After a BadFile stop, this reads a line from inside a record. A
							// parse failure resets all values.
							Command.ExecuteDT = DateTime.ParseExact(MyStream.ReadLine(), "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
						}
					}
					catch
					{
						ResetCommandStruct();
					}
					StreamReaderDispose(ref MyStream);
				}
			}
			System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
		}

		/// <summary>
		/// Unlike the other saves, this has no Save flag and writes whenever a command is loaded.
		/// An out-of-range editor is written as type "-1", and LoadCommandFromFile rejects it with
		/// BadFile.
		/// </summary>
		public static void SaveCommandToFile(string DeviceUniqueKey)
		{
			int i;
			string FileName;
			string FileNameFull;
			string hash;
			System.IO.StreamWriter MyStream;

			if (Command.ID >= 0)
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				System.IO.Directory.CreateDirectory(TMP_FOLDER);
				System.IO.Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");
				hash = CreateHashString(DeviceUniqueKey + "CMD" + Command.ID.ToString());
				FileName = hash + ".dss";
				FileNameFull = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + FileName;
				MyStream = new System.IO.StreamWriter(FileNameFull, false, System.Text.Encoding.Unicode);
				MyStream.WriteLine(Command.Value.Length.ToString());
				
				for(i = 0; i < Command.Value.Length; i++)
				{
					MyStream.WriteLine(Command.Value[i].EditorID.ToString());
					if (Command.Value[i].EditorID >= 0 && Command.Value[i].EditorID < CommandEditor.Length)
					{
						MyStream.WriteLine(CommandEditor[Command.Value[i].EditorID].EditorType.ToString());
					}
					else
					{
						MyStream.WriteLine("-1");
					}
					MyStream.WriteLine(Command.Value[i].Value);
				}
				MyStream.WriteLine(Command.ExecuteDT.ToString("dd.MM.yyyy HH:mm:ss"));
				StreamWriterDispose(ref MyStream);
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		
		/// <summary>
		/// The working config, its tmpConfig copy and the page state are all reset to the same
		/// empty defaults.
		/// </summary>
		public static void ConfigStructInit()
		{
			Config.ID = -1;
			tmpConfig.ID = -1;
			
			Config.ValueCount = 0;
			tmpConfig.ValueCount = 0;
			
			Config.Group = new CONFIG_GROUP[0];
			tmpConfig.Group = new CONFIG_GROUP[0];
			
			Config.ExecuteDT = DateTime.MinValue;
			tmpConfig.ExecuteDT = DateTime.MinValue;
			
			ConfigPage.ActiveGroup = 0;
			ConfigPage.Group = new CONFIG_PAGE_GROUP[0];
		}
	}
}
