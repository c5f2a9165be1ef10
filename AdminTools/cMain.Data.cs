/*
 * Moves device data and journal values between saved settings, device or storage calls, and a
 * temporary file for each device. ExecuteData loads settings into tmpData and checks the period
 * setup. It then builds requests for every checked MC, tariff and period in batches of up to 15000
 * and sends each batch. It either writes the answered records to a file or fills them from that
 * file before a storage upload. The journal helpers convert one value between text and raw bytes
 * by its ViewerType, derive the journal interval from a depth, and check a journal request before
 * saving settings per device.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using SupportClassLibrary;

namespace AdminTools
{
	public partial class cMain
	{
#region "Device Data"
		/// <summary>
		/// Action 0 requests values and writes the answered records to the .dss file; Action 1 with
		/// StorageType 1 reads that file and sends its records to storage. StorageType 0 talks to
		/// the device through DeviceGetData or DeviceGetDataEx, StorageType 1 through
		/// StorageExecuteData. Returns the last call's error code, or 0 when a validation message
		/// is shown or Action 1 finds no file.
		/// </summary>
		public unsafe static int ExecuteData(cSetting.SESSION Session, byte Action, int DeviceID, byte StorageType)
		{
			FileStream fFile = null;
			Int32 i;
			Int32 j, k;
			Int32 err = 0;
			Int32 McIdx = 0;
			Int32 TariffIdx = 0;
			Int32 PeriodIdx = 0;
			Int32 PeriodCount = 0;
			UInt32 FileDataCount = 0;
			byte chnf = 0;
			byte PeriodType = 0;
			cSetting.DATA_INFO DataInfo = default(cSetting.DATA_INFO);
			cSetting.SEASON_CHANGE_DT[] SeasonChangeDT = new cSetting.SEASON_CHANGE_DT[0];
			cSetting.REQ_DATA[] ReqData = new cSetting.REQ_DATA[0];
			cSetting.REQ_DATA_EX[] ReqDataEx = new cSetting.REQ_DATA_EX[0];
			cSetting.FILE_DATA FileData = default(cSetting.FILE_DATA);
			// Holds one batch; 15000 is the limit checked in every generation loop, and the
			// request arrays get the same size so index j matches across all three.
			cSetting.FILE_DATA[] FileDataBuffer = new cSetting.FILE_DATA[15000];
			cSetting.STORAGE_DEVICE StorageDevice = default(cSetting.STORAGE_DEVICE);
			DateTime cDT = DateTime.MinValue;

			// Storage calls address the device through these copies of the session's network
			// address, address and identifier.
			StorageDevice.dNetAddress = Session.dNetAddress;
			StorageDevice.dAddress = Session.dAddress;
			StorageDevice.pIdentifier = Session.Identifier;

			// Fills tmpData from the saved settings for this device; everything below reads and
			// updates tmpData, and SaveDataToFile writes it back at the end.
			LoadDataFromFile(1, DeviceDesc.UniqueKey);
			if (!tmpData.FixedTypes)
			{
				// Only a direct device read refreshes value type and period settings from the
				// device; other modes keep the saved ones. On failure err stays non-zero, which
				// skips the season query and all later work.
				if (Action == 0 && StorageType == 0)
				{
					DataInfo.DataID = tmpData.ID;
					DataInfo.ValType = tmpData.ValType;
					DataInfo.PeriodType = tmpData.PeriodType;
					DataInfo.PeriodCount = tmpData.PeriodCount;
					err = cSetting.DeviceGetDataInfo(Session, DeviceID, &DataInfo, 1);
					if (err == 0)
					{
						tmpData.ValType = DataInfo.ValType;
						tmpData.PeriodType = DataInfo.PeriodType;
						tmpData.PeriodCount = DataInfo.PeriodCount;
						AddToProgressDlg(1.0, false);
					}
				}
				else
				{
					AddToProgressDlg(1.0, false);
				}

				if (err == 0 && tmpData.SeasonRead)
				{
					// SeasonChangeDT is empty, so fixed yields a null pointer and the length
					// passed is 0; only the flag written to chnf is used.
					fixed (cSetting.SEASON_CHANGE_DT* p = SeasonChangeDT)
					{
						err = cSetting.DeviceGetSeasonInfo(Session, DeviceID, &chnf, p, (uint)SeasonChangeDT.Length);
					}

					if (err == 0)
					{
						tmpData.SeasonChange = (chnf != 0);
					}
					else
					{
						// A failed query clears SeasonChange but leaves err set, so the method
						// goes straight to saving settings and returns that code.
						tmpData.SeasonChange = false;
					}
				}
			}

			if (err == 0)
			{
				// Value type 7 forces period type 6, which has no time grid here: the step checks
				// are skipped and file records later match on MC and tariff alone.
				if (tmpData.ValType == 7)
				{
					PeriodType = 6;
				}
				else
				{
					PeriodType = tmpData.PeriodType;
				}

				// A zero step would divide by zero in the checks and alignment below, so it is
				// rejected first; the return passes err, which is 0 at this point.
				if (PeriodType != 6 && tmpData.PeriodCount == 0)
				{
					MessageBox.Show(cConst.PERIOD_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return err;
				}
				// The step must divide its unit evenly: for type 1 a count of 15 passes (1440 % 15
				// = 0) while 7 leaves 5 and is rejected. Types 3 and 5 are not checked.
				if ((PeriodType == 0 && 86400 % tmpData.PeriodCount > 0) || (PeriodType == 1 && 1440 % tmpData.PeriodCount > 0) || (PeriodType == 2 && 24 % tmpData.PeriodCount > 0) || (PeriodType == 4 && 12 % tmpData.PeriodCount > 0))
				{
					MessageBox.Show(cConst.PERIOD_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return err;
				}
				// Counts the periods between StartDT and EndDT; zero or more than 100000 is
				// refused before any file is touched.
				PeriodCount = CountDataPeriods(tmpData.StartDT, tmpData.EndDT, PeriodType, tmpData.PeriodCount);
				if (PeriodCount == 0)
				{
					MessageBox.Show(cConst.INTERVAL_NULL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return err;
				}
				else if (PeriodCount > 100000)
				{
					MessageBox.Show(cConst.INTERVAL_MAX_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
					return err;
				}

				// Only device reads with SeasonRead use the extended records, which carry a season
				// in both timestamps; every other path, including both storage paths, uses
				// ReqData, and the unused array stays empty.
				if (tmpData.SeasonRead && StorageType == 0)
				{
					ReqDataEx = new cSetting.REQ_DATA_EX[15000];
				}
				else
				{
					ReqData = new cSetting.REQ_DATA[15000];
				}

				if (PeriodType != 6)
				{
					// Span in seconds from the OLE date difference, e.g. one day gives 1.0 * 86400
					// = 86400, and with 96 periods DataIntervalSecondCount becomes 900. Type 6
					// uses a fixed span of 100.
					DataAllSecondCount = (UInt64)((tmpData.EndDT.ToOADate() - tmpData.StartDT.ToOADate()) * 86400);
				}
				else
				{
					DataAllSecondCount = 100;
				}

				if (PeriodCount > 0)
				{
					DataIntervalSecondCount = DataAllSecondCount / (UInt64)PeriodCount;
				}

				Directory.CreateDirectory(TMP_FOLDER);
				Directory.CreateDirectory(TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\");

				// The name hashes the device key, the letter D and the data ID, giving each device
				// and data item its own file under the module's folder.
				string FilePath = TMP_FOLDER + cGroup.ActiveModule.ModuleName + "\\" + CreateHashString(DeviceDesc.UniqueKey + "D" + Data.ID) + ".dss";
				// Action 0 always starts a fresh file, truncating an existing one.
				if (Action == 0)
				{
					fFile = new FileStream(FilePath, FileMode.Create);
				}

				if (Action == 1)
				{
					// With nothing to upload the method saves the settings and returns 0 without
					// calling the device or storage.
					if (File.Exists(FilePath))
					{
						fFile = new FileStream(FilePath, FileMode.Open);
					}
					else
					{
						SaveDataToFile(1, DeviceDesc.UniqueKey);
						return 0;
					}
				}

				// One FILE_DATA record copied byte for byte; the file format is exactly the
				// struct's in-memory layout, so changing FILE_DATA changes how existing files are
				// read.
				byte[] buffer = new Byte[sizeof(cSetting.FILE_DATA)];

				// Each pass fills up to 15000 records and then flushes them. McIdx, TariffIdx and
				// PeriodIdx persist across passes, so after a full batch generation resumes at the
				// same MC, tariff and period.
				do
				{
					// RequestType is re-read in every loop condition; once it is 0 all loops stop
					// and the method closes the file and saves settings. Application.DoEvents
					// below lets the UI run between tariffs.
					while (McIdx < tmpData.MCCount && FileDataCount < 15000 && err == 0 && RequestType != 0)
					{
						if (tmpData.MC[McIdx].Checked)
						{
							while (TariffIdx < tmpData.TariffCount && FileDataCount < 15000 && err == 0 && RequestType != 0)
							{
								if (tmpData.Tariff[TariffIdx].Checked)
								{
									Application.DoEvents();

									// cDT is reset only at the start of a tariff's sequence; a
									// sequence split by a full batch continues from the last
									// generated time.
									if (PeriodIdx == 0)
									{
										cDT = tmpData.StartDT;

										// Rounds the start second down to a multiple of the step,
										// e.g. 10:07:43 with step 15 becomes 10:07:30.
										if (PeriodType == 0)
										{
											cDT = cDT.AddMilliseconds(-cDT.Millisecond);
											k = cDT.Second;
											cDT = cDT.AddSeconds(-k);
											k = k / tmpData.PeriodCount * tmpData.PeriodCount;
											cDT = cDT.AddSeconds(k);
										}

										// Clears the seconds and rounds the minute down to a
										// multiple of the step, e.g. 10:07:43 with step 15 becomes
										// 10:00:00.
										if (PeriodType == 1)
										{
											cDT = cDT.AddMilliseconds(-cDT.Millisecond);
											cDT = cDT.AddSeconds(-cDT.Second);
											j = cDT.Minute;
											cDT = cDT.AddMinutes(-j);
											j = j / tmpData.PeriodCount * tmpData.PeriodCount;
											cDT = cDT.AddMinutes(j);
										}
									}

									while (PeriodIdx < PeriodCount && FileDataCount < 15000 && err == 0 && RequestType != 0)
									{
										// Each record takes the time RaundDTAndAddPeriod derives
										// from the previous one. C and D fields start equal, with
										// Value 0 and State WRITTEN until the call answers them.
										cDT = RaundDTAndAddPeriod(cDT, PeriodType, tmpData.PeriodCount);
										FileDataBuffer[FileDataCount].MCID = tmpData.MC[McIdx].ID;
										FileDataBuffer[FileDataCount].TariffID = tmpData.Tariff[TariffIdx].ID;
										FileDataBuffer[FileDataCount].CYear = (UInt16)cDT.Year;
										FileDataBuffer[FileDataCount].CMonth = (Byte)cDT.Month;
										FileDataBuffer[FileDataCount].CDay = (Byte)cDT.Day;
										FileDataBuffer[FileDataCount].CHour = (Byte)cDT.Hour;
										FileDataBuffer[FileDataCount].CMin = (Byte)cDT.Minute;
										FileDataBuffer[FileDataCount].CSec = (Byte)cDT.Second;
										FileDataBuffer[FileDataCount].CSeason = 0;
										FileDataBuffer[FileDataCount].DYear = (UInt16)cDT.Year;
										FileDataBuffer[FileDataCount].DMonth = (Byte)cDT.Month;
										FileDataBuffer[FileDataCount].DDay = (Byte)cDT.Day;
										FileDataBuffer[FileDataCount].DHour = (Byte)cDT.Hour;
										FileDataBuffer[FileDataCount].DMin = (Byte)cDT.Minute;
										FileDataBuffer[FileDataCount].DSec = (Byte)cDT.Second;
										FileDataBuffer[FileDataCount].DSeason = 0;
										FileDataBuffer[FileDataCount].Value = 0;
										FileDataBuffer[FileDataCount].State = (int)cConst.DATA_FLAG.WRITTEN;
										FileDataCount += 1;
										PeriodIdx += 1;
									}

									// A finished sequence moves to the next tariff; a sequence cut
									// short by a full batch leaves TariffIdx in place so the next
									// pass resumes it.
									if (PeriodIdx == PeriodCount)
									{
										PeriodIdx = 0;
										TariffIdx += 1;
										if (PeriodCount == 0)
										{
											AddToProgressDlg(100.0, false);
										}
									}
								}
								else
								{
									TariffIdx += 1;
								}
							}
							// All tariffs of this MC are done, so move to the next MC; if the
							// batch filled mid-tariff, McIdx stays.
							if (TariffIdx == tmpData.TariffCount)
							{
								TariffIdx = 0;
								McIdx += 1;
							}
						}
						else
						{
							// A skipped MC still advances the progress dialog by 100 for each
							// checked tariff when APCount is positive.
							if (tmpData.APCount > 0)
							{
								for (j = 0; j < tmpData.TariffCount; j++)
								{
									if (tmpData.Tariff[j].Checked)
									{
										AddToProgressDlg(100.0, false);
									}
								}
							}
							McIdx += 1;
						}
					}

					// Flushes the batch; the body ends by zeroing FileDataCount, so it runs at
					// most once per pass.
					while (FileDataCount > 0 && RequestType != 0)
					{
						if (Action == 0)
						{
							// Copies IDs, the C timestamp and current Value and State into the
							// request array for this mode; the D timestamp is sent only in
							// extended records.
							for (j = 0; j < FileDataCount; j++)
							{
								if (tmpData.SeasonRead && StorageType == 0)
								{
									ReqDataEx[j].DataID = tmpData.ID;
									ReqDataEx[j].MCID = FileDataBuffer[j].MCID;
									ReqDataEx[j].TariffID = FileDataBuffer[j].TariffID;
									ReqDataEx[j].CDT.Year = FileDataBuffer[j].CYear;
									ReqDataEx[j].CDT.Month = FileDataBuffer[j].CMonth;
									ReqDataEx[j].CDT.Day = FileDataBuffer[j].CDay;
									ReqDataEx[j].CDT.Hour = FileDataBuffer[j].CHour;
									ReqDataEx[j].CDT.Min = FileDataBuffer[j].CMin;
									ReqDataEx[j].CDT.Sec = FileDataBuffer[j].CSec;
									ReqDataEx[j].CDT.MSec = 0;
									ReqDataEx[j].CDT.Season = FileDataBuffer[j].CSeason;
									ReqDataEx[j].DDT.Year = FileDataBuffer[j].DYear;
									ReqDataEx[j].DDT.Month = FileDataBuffer[j].DMonth;
									ReqDataEx[j].DDT.Day = FileDataBuffer[j].DDay;
									ReqDataEx[j].DDT.Hour = FileDataBuffer[j].DHour;
									ReqDataEx[j].DDT.Min = FileDataBuffer[j].DMin;
									ReqDataEx[j].DDT.Sec = FileDataBuffer[j].DSec;
									ReqDataEx[j].DDT.MSec = 0;
									ReqDataEx[j].DDT.Season = FileDataBuffer[j].DSeason;
									ReqDataEx[j].Value = FileDataBuffer[j].Value;
									ReqDataEx[j].State = FileDataBuffer[j].State;
								}
								else
								{
									ReqData[j].DataID = tmpData.ID;
									ReqData[j].MCID = FileDataBuffer[j].MCID;
									ReqData[j].TariffID = FileDataBuffer[j].TariffID;
									ReqData[j].DT.Year = FileDataBuffer[j].CYear;
									ReqData[j].DT.Month = FileDataBuffer[j].CMonth;
									ReqData[j].DT.Day = FileDataBuffer[j].CDay;
									ReqData[j].DT.Hour = FileDataBuffer[j].CHour;
									ReqData[j].DT.Min = FileDataBuffer[j].CMin;
									ReqData[j].DT.Sec = FileDataBuffer[j].CSec;
									ReqData[j].Value = FileDataBuffer[j].Value;
									ReqData[j].State = FileDataBuffer[j].State;
								}
							}

							if (StorageType == 0)
							{
								if (tmpData.SeasonRead)
								{
									fixed (cSetting.REQ_DATA_EX* p = ReqDataEx)
									{
										err = cSetting.DeviceGetDataEx(Session, DeviceID, p, FileDataCount, fProcessCallBack);
									}
								}
								else
								{
									fixed (cSetting.REQ_DATA* p = ReqData)
									{
										err = cSetting.DeviceGetData(Session, DeviceID, p, FileDataCount, fProcessCallBack);
									}
								}
								// ExecuteDT is stamped after each device batch, whatever err the
								// call returned.
								tmpData.ExecuteDT = DateTime.Now;
							}

							if (StorageType == 1)
							{
								fixed (cSetting.REQ_DATA* p = ReqData)
								{
									// The storage call works on ReqData in place; its results are
									// read back below exactly as for the device.
									err = cSetting.StorageExecuteData(Action, StorageDevice, p, FileDataCount, fProcessCallBack);
								}
							}

							// Copies back the D timestamp, State and Value; IDs and the C
							// timestamp stay as generated. Non-extended records get season 0.
							for (j = 0; j < FileDataCount; j++)
							{
								if (tmpData.SeasonRead && StorageType == 0)
								{
									FileDataBuffer[j].DYear = ReqDataEx[j].DDT.Year;
									FileDataBuffer[j].DMonth = (Byte)ReqDataEx[j].DDT.Month;
									FileDataBuffer[j].DDay = (Byte)ReqDataEx[j].DDT.Day;
									FileDataBuffer[j].DHour = (Byte)ReqDataEx[j].DDT.Hour;
									FileDataBuffer[j].DMin = (Byte)ReqDataEx[j].DDT.Min;
									FileDataBuffer[j].DSec = (Byte)ReqDataEx[j].DDT.Sec;
									FileDataBuffer[j].DSeason = ReqDataEx[j].DDT.Season;
									FileDataBuffer[j].State = ReqDataEx[j].State;
									FileDataBuffer[j].Value = ReqDataEx[j].Value;
								}
								else
								{
									FileDataBuffer[j].DYear = ReqData[j].DT.Year;
									FileDataBuffer[j].DMonth = (Byte)ReqData[j].DT.Month;
									FileDataBuffer[j].DDay = (Byte)ReqData[j].DT.Day;
									FileDataBuffer[j].DHour = (Byte)ReqData[j].DT.Hour;
									FileDataBuffer[j].DMin = (Byte)ReqData[j].DT.Min;
									FileDataBuffer[j].DSec = (Byte)ReqData[j].DT.Sec;
									FileDataBuffer[j].DSeason = 0;
									FileDataBuffer[j].State = ReqData[j].State;
									FileDataBuffer[j].Value = ReqData[j].Value;
								}
							}

							// Serialises each record and appends only those whose State is no
							// longer WRITTEN and has its top bit clear; unanswered or flagged
							// records are not stored.
							for (j = 0; j < FileDataCount; j++)
							{
								for (i = 0; i < buffer.Length; i++)
								{
									fixed (cSetting.FILE_DATA* p = &FileDataBuffer[j])
									{
										buffer[i] = *(((byte*)p) + i);
									}
								}

								if (FileDataBuffer[j].State != (int)cConst.DATA_FLAG.WRITTEN && (FileDataBuffer[j].State & 0x80000000) == 0)
								{
									fFile.Write(buffer, 0, buffer.Length);
								}
							}
						}

						// Upload path: scans the whole file once per batch and overlays each
						// record on the first buffer entry with the same MC and tariff and, unless
						// type 6, the same C timestamp and season. Entries with no match keep
						// State WRITTEN and Value 0.
						if (Action == 1 && StorageType == 1)
						{
							fFile.Position = 0;
							while (fFile.Position < (fFile.Length - 1) && RequestType != 0)
							{
								fFile.Read(buffer, 0, buffer.Length);
								for (i = 0; i < buffer.Length; i++)
								{
									*(((byte*)(&FileData)) + i) = buffer[i];
								}
								for (j = 0; j < FileDataCount && RequestType != 0; j++)
								{
									if ((PeriodType == 6 && FileData.MCID == FileDataBuffer[j].MCID && FileData.TariffID == FileDataBuffer[j].TariffID) || (PeriodType != 6 && FileData.MCID == FileDataBuffer[j].MCID && FileData.TariffID == FileDataBuffer[j].TariffID && FileData.CYear == FileDataBuffer[j].CYear && FileData.CMonth == FileDataBuffer[j].CMonth && FileData.CDay == FileDataBuffer[j].CDay && FileData.CHour == FileDataBuffer[j].CHour && FileData.CMin == FileDataBuffer[j].CMin && FileData.CSec == FileDataBuffer[j].CSec && FileData.CSeason == FileDataBuffer[j].CSeason))
									{
										// With no time grid the file's C timestamp replaces the
										// generated one, so storage receives the time kept in the
										// file.
										if (PeriodType == 6)
										{
											FileDataBuffer[j].CYear = FileData.CYear;
											FileDataBuffer[j].CMonth = FileData.CMonth;
											FileDataBuffer[j].CDay = FileData.CDay;
											FileDataBuffer[j].CHour = FileData.CHour;
											FileDataBuffer[j].CMin = FileData.CMin;
											FileDataBuffer[j].CSec = FileData.CSec;
											FileDataBuffer[j].CSeason = FileData.CSeason;
										}
										FileDataBuffer[j].DYear = FileData.DYear;
										FileDataBuffer[j].DMonth = FileData.DMonth;
										FileDataBuffer[j].DDay = FileData.DDay;
										FileDataBuffer[j].DHour = FileData.DHour;
										FileDataBuffer[j].DMin = FileData.DMin;
										FileDataBuffer[j].DSec = FileData.DSec;
										FileDataBuffer[j].DSeason = FileData.DSeason;
										FileDataBuffer[j].State = FileData.State;
										FileDataBuffer[j].Value = FileData.Value;
										// Only the first matching entry takes each file record.
										break;
									}
								}
							}

							if (RequestType != 0)
							{
								// Builds plain requests from the merged buffer and sends them with
								// Action 1.
								for (j = 0; j < FileDataCount; j++)
								{
									ReqData[j].DataID = tmpData.ID;
									ReqData[j].MCID = FileDataBuffer[j].MCID;
									ReqData[j].TariffID = FileDataBuffer[j].TariffID;
									ReqData[j].DT.Year = FileDataBuffer[j].CYear;
									ReqData[j].DT.Month = FileDataBuffer[j].CMonth;
									ReqData[j].DT.Day = FileDataBuffer[j].CDay;
									ReqData[j].DT.Hour = FileDataBuffer[j].CHour;
									ReqData[j].DT.Min = FileDataBuffer[j].CMin;
									ReqData[j].DT.Sec = FileDataBuffer[j].CSec;
									ReqData[j].Value = FileDataBuffer[j].Value;
									ReqData[j].State = FileDataBuffer[j].State;
								}

								fixed (cSetting.REQ_DATA* p = ReqData)
								{
									err = cSetting.StorageExecuteData(Action, StorageDevice, p, FileDataCount, fProcessCallBack);
								}
							}
						}

						FileDataCount = 0;
					}
				}
				while (McIdx < tmpData.MCCount && FileDataCount < 15000 && err == 0 && RequestType != 0);
			}
			// fFile stays null when err was already set before the file step.
			if (fFile != null)
			{
				fFile.Close();
			}

			// Settings are saved on every path reaching here, including errors and cancellation,
			// but not after the validation returns above.
			SaveDataToFile(1, DeviceDesc.UniqueKey);
			return err;
		}
#endregion

#region "Journal"

		/// <summary>
		/// Builds the EXT_VALUE for one journal value by its ViewerType: 0 INT64, 1 DOUBLE, 2
		/// STRING, 3 DATETIME, 4 STRUCT with one byte per item caption. ActionType 1 parses Value
		/// and fills the buffer; ActionType 0 only sizes a zeroed buffer. The BSTR is allocated
		/// here and returned in Result.VBuffer; this method does not free it. An unknown ViewerType
		/// returns a default EXT_VALUE.
		/// </summary>
		private unsafe static cMain.EXT_VALUE WriteJournalValueToBuffer(byte ActionType, int ValueID, string Value)
		{
			Int32 i;
			EXT_VALUE Result = default(EXT_VALUE);
			string s;

			Int64 vInt64 = 0;
			Double vDouble = 0.0;
			string vString = "";
			// Fallback when the text does not parse, so a bad date is sent as 2001-01-01 00:00:00.
			DateTime vDateTime = new DateTime(2001, 1, 1);
			cSetting.DATETIME vDT = default(cSetting.DATETIME);
			char[] chValue;
			byte[] byteValue = new byte[0];

			if (ActionType == 1)
			{
				switch (Journal.EventValue[ValueID].ViewerType)
				{
					case 0:
						{
							// Parse failures are swallowed, leaving the zero default.
							try
							{
								vInt64 = Int64.Parse(Value);
							}
							catch
							{
							}

							break;
						}
					case 1:
						{
							try
							{
								vDouble = double.Parse(Value);
							}
							catch
							{
							}

							break;
						}
					case 2:
						{
							vString = Value;

							break;
						}
					case 3:
						{
							try
							{
								vDateTime = DateTime.Parse(Value);
							}
							catch
							{
							}

							vDT.Year = (ushort)vDateTime.Year;
							vDT.Month = (ushort)vDateTime.Month;
							vDT.Day = (ushort)vDateTime.Day;
							vDT.Hour = (ushort)vDateTime.Hour;
							vDT.Min = (ushort)vDateTime.Minute;
							vDT.Sec = (ushort)vDateTime.Second;
							vDT.MSec = (ushort)vDateTime.Millisecond;

							break;
						}
					case 4:
						{
							// Value holds one '+' or '-' per item and is used only if at least as
							// long as the item list, e.g. with three items '+-+' gives 1,0,1 while
							// '+' leaves all zeros; extra characters are ignored.
							chValue = Value.ToCharArray();
							byteValue = new byte[Journal.EventValue[ValueID].ItemCaptionID.Length];

							for (i = 0; i < byteValue.Length; i++)
							{
								byteValue[i] = 0;
							}
							if (chValue.Length >= byteValue.Length)
							{
								for (i = 0; i < byteValue.Length; i++)
								{
									if (chValue[i] == '+')
									{
										byteValue[i] = 1;
									}
								}
							}

							break;
						}
				}
			}

			switch (Journal.EventValue[ValueID].ViewerType)
			{
				case 0:
					{
						Result.VType = (byte)cConst.VALUE_TYPE.INT64;
						Result.VSize = Marshal.SizeOf(vInt64);
						// A BSTR of VSize zero chars spans 2 * VSize bytes, so the first VSize
						// bytes are writable and start at zero.
						s = new string((char)0, Result.VSize);
						Result.VBuffer = Marshal.StringToBSTR(s);

						if (ActionType == 1)
						{
							for (i = 0; i < Marshal.SizeOf(vInt64); i++)
							{
								// Copies the value's raw bytes in memory order, the layout
								// ReadJournalValueFromBuffer reads back.
								Marshal.WriteByte(Result.VBuffer, i, *(((byte*)(&vInt64)) + i));
							}
						}

						break;
					}
				case 1:
					{
						Result.VType = (byte)cConst.VALUE_TYPE.DOUBLE;
						Result.VSize = Marshal.SizeOf(vDouble);
						s = new string((char)0, Result.VSize);
						Result.VBuffer = Marshal.StringToBSTR(s);

						if (ActionType == 1)
						{
							for (i = 0; i < Marshal.SizeOf(vDouble); i++)
							{
								Marshal.WriteByte(Result.VBuffer, i, *(((byte*)(&vDouble)) + i));
							}
						}

						break;
					}
				case 2:
					{
						if (ActionType == 0)
						{
							// When only sizing, MAX_STRING sets the length; VSize counts UTF-16
							// bytes, two per char.
							vString = cConst.MAX_STRING;
						}
						Result.VType = (byte)cConst.VALUE_TYPE.STRING;
						Result.VSize = vString.Length * 2;
						Result.VBuffer = Marshal.StringToBSTR(vString);

						break;
					}
				case 3:
					{
						Result.VType = (byte)cConst.VALUE_TYPE.DATETIME;
						// The DATETIME struct is written raw, its fields as ushort including MSec.
						Result.VSize = Marshal.SizeOf(vDT);
						s = new string((char)0, Result.VSize);
						Result.VBuffer = Marshal.StringToBSTR(s);

						if (ActionType == 1)
						{
							for (i = 0; i < Marshal.SizeOf(vDT); i++)
							{
								Marshal.WriteByte(Result.VBuffer, i, *(((byte*)(&vDT)) + i));
							}
						}

						break;
					}
				case 4:
					{
						Result.VType = (byte)cConst.VALUE_TYPE.STRUCT;
						Result.VSize = Journal.EventValue[ValueID].ItemCaptionID.Length;
						s = new string((char)0, Result.VSize);
						Result.VBuffer = Marshal.StringToBSTR(s);

						if (ActionType == 1)
						{
							for (i = 0; i < byteValue.Length; i++)
							{
								Marshal.WriteByte(Result.VBuffer, i, byteValue[i]);
							}
						}

						break;
					}
			}

			return Result;
		}

		/// <summary>
		/// Reverse of WriteJournalValueToBuffer: reads the raw bytes for the ViewerType from
		/// Buffer, then formats them as text. Buffer must hold at least the bytes that type needs;
		/// an unknown ViewerType returns an empty string.
		/// </summary>
		private unsafe static string ReadJournalValueFromBuffer(int ValueID, IntPtr Buffer)
		{
			Int32 i;
			string Value = "";

			Int64 vInt64 = 0;
			Double vDouble = 0.0;
			string vString = "";
			DateTime vDT;
			cSetting.DATETIME vDateTime = default(cSetting.DATETIME);
			byte[] byteValue = new byte[0];

			switch (Journal.EventValue[ValueID].ViewerType)
			{
				case 0:
					{
						for (i = 0; i < Marshal.SizeOf(vInt64); i++)
						{
							*(((byte*)(&vInt64)) + i) = Marshal.ReadByte(Buffer, i);
						}
						break;
					}
				case 1:
					{
						for (i = 0; i < Marshal.SizeOf(vDouble); i++)
						{
							*(((byte*)(&vDouble)) + i) = Marshal.ReadByte(Buffer, i);
						}
						break;
					}
				case 2:
					{
						// Reads UTF-16 text up to the first null char.
						vString = Marshal.PtrToStringUni(Buffer);
						break;
					}
				case 3:
					{
						for (i = 0; i < Marshal.SizeOf(vDateTime); i++)
						{
							*(((byte*)(&vDateTime)) + i) = Marshal.ReadByte(Buffer, i);
						}
						break;
					}
				case 4:
					{
						byteValue = new byte[Journal.EventValue[ValueID].ItemCaptionID.Length];
						for (i = 0; i < byteValue.Length; i++)
						{
							byteValue[i] = Marshal.ReadByte(Buffer, i);
						}
						break;
					}
			}

			switch (Journal.EventValue[ValueID].ViewerType)
			{
				case 0:
					{
						Value = vInt64.ToString();
						break;
					}
				case 1:
					{
						// Doubles are shown with the value's own format string.
						Value = vDouble.ToString(Journal.EventValue[ValueID].Format);
						break;
					}
				case 2:
					{
						Value = vString;
						break;
					}
				case 3:
					{
						// A zero year, month or day gives an empty string. Otherwise the date is
						// built by offsets from DateTime.MinValue, e.g. 2020, 3, 5 becomes
						// MinValue plus 2019 years, 2 months and 4 days, shown as 05.03.2020 with
						// its time.
						if (vDateTime.Year > 0 && vDateTime.Month > 0 && vDateTime.Day > 0)
						{
							vDT = DateTime.MinValue;
							vDT = vDT.AddYears(vDateTime.Year - 1);
							vDT = vDT.AddMonths(vDateTime.Month - 1);
							vDT = vDT.AddDays(vDateTime.Day - 1);
							vDT = vDT.AddHours(vDateTime.Hour);
							vDT = vDT.AddMinutes(vDateTime.Min);
							vDT = vDT.AddSeconds(vDateTime.Sec);
							vDT = vDT.AddMilliseconds(vDateTime.MSec);
							Value = vDT.ToString("dd.MM.yyyy HH:mm:ss");
						}
						break;
					}
				case 4:
					{
						// Each byte becomes '-' when 0 and '+' otherwise, the same form
						// WriteJournalValueToBuffer parses.
						for (i = 0; i < byteValue.Length; i++)
						{
							if (byteValue[i] == 0)
							{
								Value = Value + '-';
							}
							else
							{
								Value = Value + '+';
							}
						}

						break;
					}
			}

			return Value;
		}

		/// <summary>
		/// Sets Journal.EndDT to now and StartDT DeepPeriodCount units earlier, the unit picked by
		/// DeepPeriodType 0 to 5 as seconds, minutes, hours, days, months or years. StartDT is
		/// clamped to 2001-01-01, also when the subtraction throws. An unknown type leaves StartDT
		/// equal to EndDT, which CheckJournal rejects; a clock before 2001 sets both to 2001-01-01.
		/// </summary>
		public static void SetJournalIntervalFromDeep()
		{
			DateTime MinJournalDateTime = new DateTime(2001, 1, 1);

			Journal.EndDT = MinJournalDateTime;
			Journal.StartDT = Journal.EndDT;

			if (DateTime.Compare(DateTime.Now, MinJournalDateTime) > 0)
			{
				Journal.EndDT = DateTime.Now;
				Journal.StartDT = Journal.EndDT;
				switch (Journal.DeepPeriodType)
				{
					case 0:
						{
							try
							{
								// A count of 3600 steps back one hour; a count pushing the date
								// below DateTime's range throws and is caught.
								Journal.StartDT = Journal.EndDT.AddSeconds(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}

							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
					case 1:
						{
							try
							{
								Journal.StartDT = Journal.EndDT.AddMinutes(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}

							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
					case 2:
						{
							try
							{
								Journal.StartDT = Journal.EndDT.AddHours(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}

							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
					case 3:
						{
							try
							{
								Journal.StartDT = Journal.EndDT.AddDays(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}
							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
					case 4:
						{
							try
							{
								Journal.StartDT = Journal.EndDT.AddMonths(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}
							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
					case 5:
						{
							try
							{
								Journal.StartDT = Journal.EndDT.AddYears(-Journal.DeepPeriodCount);
							}
							catch
							{
								Journal.StartDT = MinJournalDateTime;
							}
							if (DateTime.Compare(Journal.StartDT, MinJournalDateTime) < 0)
							{
								Journal.StartDT = MinJournalDateTime;
							}
							break;
						}
				}
			}
		}

		/// <summary>
		/// Returns false after a message for a reversed interval, no checked source or an empty
		/// interval, and false without a message for an out-of-range device slice. On success with
		/// CheckType 1 or 2 it saves the journal settings for each device in the slice.
		/// </summary>
		public static bool CheckJournal(byte CheckType, Int32 StartDeviceIndex, Int32 DeviceCount)
		{
			Int32 i;
			bool IsPresent = false;

			// Compared with milliseconds dropped, so times in the same second count as equal; this
			// uses the stored dates before any depth recomputation.
			if (CDate_Time.CompareDateTime(new DateTime(Journal.StartDT.Year, Journal.StartDT.Month, Journal.StartDT.Day, Journal.StartDT.Hour, Journal.StartDT.Minute, Journal.StartDT.Second), new DateTime(Journal.EndDT.Year, Journal.EndDT.Month, Journal.EndDT.Day, Journal.EndDT.Hour, Journal.EndDT.Minute, Journal.EndDT.Second)) > 0)
			{
				MessageBox.Show(cConst.STARTDT_GREATER_ENDDT_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return false;
			}

			for (i = 0; i < Journal.Source.Length; i++)
			{
				if (Journal.Source[i].Checked)
				{
					IsPresent = true;
					break;
				}
			}
			if (!IsPresent)
			{
				MessageBox.Show(cConst.SOURCE_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return false;
			}

			// ExecuteType 1 or CheckType 2 replaces the interval with one derived from the depth.
			if (Journal.ExecuteType == 1 || CheckType == 2)
			{
				SetJournalIntervalFromDeep();
			}

			// Start must be strictly before end; equal times fail.
			if (DateTime.Compare(Journal.StartDT, Journal.EndDT) >= 0)
			{
				MessageBox.Show(cConst.INTERVAL_ERR_CAP, cConst.ERROR_SET_CAPTION, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
				return false;
			}

			for (i = 0; i < Journal.Source.Length; i++)
			{
				if (Journal.Source[i].Checked)
				{
					// RequestCount grows by the number of checked sources on each call reaching
					// here and is not reset in this method; it is already increased when the
					// device range check below fails.
					RequestCount += 1;
				}
			}

			if (CheckCount > 0)
			{
				if (CheckType == 1 || CheckType == 2)
				{
					// The slice StartDeviceIndex to StartDeviceIndex+DeviceCount-1 must fit within
					// CheckCount, e.g. CheckCount 5, start 3, count 3 gives 6 > 5 and fails. With
					// CheckCount 0 or another CheckType nothing is checked or saved.
					if (StartDeviceIndex < 0 || StartDeviceIndex >= CheckCount || (StartDeviceIndex + DeviceCount) > CheckCount)
					{
						return false;
					}
					for (i = StartDeviceIndex; i < (StartDeviceIndex + DeviceCount); i++)
					{
						cGroup.SELECTED_DEVICE SelectedDevice = cGroup.GetSelectedDevice(i);
						SaveJournalToFile(cGroup.Network.Objects[SelectedDevice.ObjIdx].Devices[SelectedDevice.DevIdx].UniqueKey);
					}
				}
			}
			return true;
		}
#endregion
	}
}
