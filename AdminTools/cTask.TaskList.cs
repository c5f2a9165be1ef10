using System;
using System.IO;
using System.Windows.Forms;

namespace AdminTools
{
	public partial class cTask
	{
		public static void ResetTaskDesc(int Index)
		{
			Tasks[Index].FileName = "";
			Tasks[Index].ID = 0;
			Tasks[Index].Caption = "";
			Tasks[Index].Description = "";
			Tasks[Index].RequestType = 0;
			Tasks[Index].Queue = 0;
			Tasks[Index].Priority = 2;
			Tasks[Index].StartPoint = 1;
			Tasks[Index].PeriodType = 1;
			Tasks[Index].PeriodCount = 1;
			
			Tasks[Index].DTActionCount = 0;
			Tasks[Index].InfoActionCount = 0;
			Tasks[Index].CommandActionCount = 0;
			Tasks[Index].ConfigActionCount = 0;
			Tasks[Index].StateActionCount = 0;
			Tasks[Index].DataActionCount = 0;
			Tasks[Index].JournalActionCount = 0;
		}
		
		public static void ResetActiveTaskSetting()
		{
			ActiveTask.Desc.FileName = "";
			ActiveTask.Desc.ID = 0;
			ActiveTask.Desc.Caption = "";
			ActiveTask.Desc.Description = "";
			ActiveTask.Desc.RequestType = 0;
			ActiveTask.Desc.Queue = 0;
			ActiveTask.Desc.Priority = 2;
			ActiveTask.Desc.StartPoint = 3;
			ActiveTask.Desc.PeriodType = 3;
			ActiveTask.Desc.PeriodCount = 1;
			
			ActiveTask.Desc.SessionActionCount = 0;
			ActiveTask.Desc.DTActionCount = 0;
			ActiveTask.Desc.InfoActionCount = 0;
			ActiveTask.Desc.CommandActionCount = 0;
			ActiveTask.Desc.ConfigActionCount = 0;
			ActiveTask.Desc.StateActionCount = 0;
			ActiveTask.Desc.DataActionCount = 0;
			ActiveTask.Desc.JournalActionCount = 0;
			
			// Empty arrays rather than null, so callers can read Length without a null check.
			ActiveTask.Actions.Session = new TASK_SESSION_ACTION[0];
			ActiveTask.Actions.DT = new TASK_DT_ACTION[0];
			ActiveTask.Actions.Info = new TASK_INFO_ACTION[0];
			ActiveTask.Actions.Command = new TASK_COMMAND_ACTION[0];
			ActiveTask.Actions.Config = new TASK_CONFIG_ACTION[0];
			ActiveTask.Actions.State = new TASK_STATE_ACTION[0];
			ActiveTask.Actions.Data = new TASK_DATA_ACTION[0];
			ActiveTask.Actions.Journal = new TASK_JOURNAL_ACTION[0];
		}
		
		/// <summary>
		/// Reads every *.tks file in the device type's task folder whose first line equals the hash
		/// string of DevTypeDesc. It scans the files twice: the first pass counts matches so Tasks
		/// can be sized exactly, and the second pass fills them.
		/// </summary>
		public static void LoadTaskListFromFiles(string DevTypeDesc)
		{
			int i, m, k;
			StreamReader sr = null;
			FileInfo[] fi = new FileInfo[0];
			string strDummy;
			
			// Cleared first, so an empty DevTypeDesc or a missing folder leaves an empty list
			// instead of the previous one.
			Tasks = new TASK_DESC[0];
			
			if(DevTypeDesc != "")
			{
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
				DirectoryInfo di = new DirectoryInfo(cMain.TASK_FOLDER + DevTypeDesc);
				
				if(Directory.Exists(cMain.TASK_FOLDER + DevTypeDesc))
				{
					fi = di.GetFiles("*.tks");
					
					k = 0;
					for(i = 0; i < fi.Length; ++i)
					{
						if(File.Exists(fi[i].FullName))
						{
							try
							{
								sr = File.OpenText(fi[i].FullName);
							}
							catch
							{
								sr = null;
							}
						}
						if(sr != null)
						{
							try
							{
								strDummy = sr.ReadLine();
								// Only files whose first line matches are counted; the second pass
								// must use the same test, or the slots filled would not match the
								// count.
								if(strDummy == cMain.CreateHashString(DevTypeDesc)) k++;
							}
							finally
							{
								sr.Close();
							}
						}
					}
					
					Tasks = new TASK_DESC[k];
					for(i = 0; i < Tasks.Length; ++i)
					{
						// Every slot gets default values before the second pass overwrites the
						// fields it reads.
						ResetTaskDesc(i);
					}

					m = 0;
					for(i = 0; i < fi.Length; ++i)
					{
						if(File.Exists(fi[i].FullName))
						{
							try
							{
								sr = File.OpenText(fi[i].FullName);
							}
							catch
							{
								sr = null;
							}
						}
						if(sr != null)
						{
							try
							{
								strDummy = sr.ReadLine();
								if(strDummy == cMain.CreateHashString(DevTypeDesc))
								{
									Tasks[m].FileName = fi[i].FullName;
									// After the hash line, the file holds one value per line in
									// this fixed order: ID, Caption, Description, RequestType,
									// Queue, Priority, StartPoint, PeriodType, PeriodCount, then
									// the eight action counts. If a line is missing or does not
									// parse, the exception leaves this method after finally closes
									// the reader.
									Tasks[m].ID = UInt32.Parse(sr.ReadLine());
									Tasks[m].Caption = sr.ReadLine();
									Tasks[m].Description = sr.ReadLine();
									Tasks[m].RequestType = System.Byte.Parse(sr.ReadLine());
									Tasks[m].Queue = UInt32.Parse(sr.ReadLine());
									Tasks[m].Priority = System.Byte.Parse(sr.ReadLine());
									Tasks[m].StartPoint = System.Byte.Parse(sr.ReadLine());
									Tasks[m].PeriodType = System.Byte.Parse(sr.ReadLine());
									Tasks[m].PeriodCount = UInt16.Parse(sr.ReadLine());
									Tasks[m].SessionActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].DTActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].InfoActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].CommandActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].ConfigActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].StateActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].DataActionCount = Int32.Parse(sr.ReadLine());
									Tasks[m].JournalActionCount = Int32.Parse(sr.ReadLine());
									m++;
								}
							}
							finally
							{
								sr.Close();
							}
						}
					}
					
					// Runs only after all matching files are loaded, so the list is ordered as a
					// whole.
					SortTaskList();					
				}
				System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
			}
		}
		
		/// <summary>
		/// Bubble sort that repeats passes until one pass makes no swap. For zero or one task, the
		/// inner loop never runs and the first pass ends it.
		/// </summary>
		public static void SortTaskList()
		{
			int i;
			bool Done;

			TASK_DESC TempDesc;
			TempDesc = new TASK_DESC();
			
			Done = false;
			while(!Done)
			{
				Done = true;
				for(i = 1; i < Tasks.Length; ++i)
				{
					// Order is Queue ascending, then Priority descending, then Caption by ordinal
					// comparison. For example, Queue 1 with Priority 3 goes before Queue 1 with
					// Priority 2, and both go after any Queue 0. Equal entries are never swapped.
					if(	(Tasks[i-1].Queue > Tasks[i].Queue) ||
						((Tasks[i-1].Queue == Tasks[i].Queue)&&(Tasks[i-1].Priority < Tasks[i].Priority)) ||
						((Tasks[i-1].Queue == Tasks[i].Queue)&&(Tasks[i-1].Priority == Tasks[i].Priority)&&(String.CompareOrdinal(Tasks[i-1].Caption, Tasks[i].Caption) > 0))
					)
					{
						// Swaps entries i-1 and i one field at a time through TempDesc. A field
						// added to TASK_DESC must also be added to all three blocks, or it stays
						// with the old position.
						TempDesc.FileName = Tasks[i].FileName;
						TempDesc.ID = Tasks[i].ID;
						TempDesc.Caption = Tasks[i].Caption;
						TempDesc.Description = Tasks[i].Description;
						TempDesc.RequestType = Tasks[i].RequestType;
						TempDesc.Queue = Tasks[i].Queue;
						TempDesc.Priority = Tasks[i].Priority;
						TempDesc.StartPoint = Tasks[i].StartPoint;
						TempDesc.PeriodType = Tasks[i].PeriodType;
						TempDesc.PeriodCount = Tasks[i].PeriodCount;
						TempDesc.SessionActionCount = Tasks[i].SessionActionCount;
						TempDesc.DTActionCount = Tasks[i].DTActionCount;
						TempDesc.InfoActionCount = Tasks[i].InfoActionCount;
						TempDesc.CommandActionCount = Tasks[i].CommandActionCount;
						TempDesc.ConfigActionCount = Tasks[i].ConfigActionCount;
						TempDesc.StateActionCount = Tasks[i].StateActionCount;
						TempDesc.DataActionCount = Tasks[i].DataActionCount;
						TempDesc.JournalActionCount = Tasks[i].JournalActionCount;
						
						Tasks[i].FileName = Tasks[i-1].FileName;
						Tasks[i].ID = Tasks[i-1].ID;
						Tasks[i].Caption = Tasks[i-1].Caption;
						Tasks[i].Description = Tasks[i-1].Description;
						Tasks[i].RequestType = Tasks[i-1].RequestType;
						Tasks[i].Queue = Tasks[i-1].Queue;
						Tasks[i].Priority = Tasks[i-1].Priority;
						Tasks[i].StartPoint = Tasks[i-1].StartPoint;
						Tasks[i].PeriodType = Tasks[i-1].PeriodType;
						Tasks[i].PeriodCount = Tasks[i-1].PeriodCount;
						Tasks[i].SessionActionCount = Tasks[i-1].SessionActionCount;
						Tasks[i].DTActionCount = Tasks[i-1].DTActionCount;
						Tasks[i].InfoActionCount = Tasks[i-1].InfoActionCount;
						Tasks[i].CommandActionCount = Tasks[i-1].CommandActionCount;
						Tasks[i].ConfigActionCount = Tasks[i-1].ConfigActionCount;
						Tasks[i].StateActionCount = Tasks[i-1].StateActionCount;
						Tasks[i].DataActionCount = Tasks[i-1].DataActionCount;
						Tasks[i].JournalActionCount = Tasks[i-1].JournalActionCount;
						
						Tasks[i-1].FileName = TempDesc.FileName;
						Tasks[i-1].ID = TempDesc.ID;
						Tasks[i-1].Caption = TempDesc.Caption;
						Tasks[i-1].Description = TempDesc.Description;
						Tasks[i-1].RequestType = TempDesc.RequestType;
						Tasks[i-1].Queue = TempDesc.Queue;
						Tasks[i-1].Priority = TempDesc.Priority;
						Tasks[i-1].StartPoint = TempDesc.StartPoint;
						Tasks[i-1].PeriodType = TempDesc.PeriodType;
						Tasks[i-1].PeriodCount = TempDesc.PeriodCount;
						Tasks[i-1].SessionActionCount = TempDesc.SessionActionCount;
						Tasks[i-1].DTActionCount = TempDesc.DTActionCount;
						Tasks[i-1].InfoActionCount = TempDesc.InfoActionCount;
						Tasks[i-1].CommandActionCount = TempDesc.CommandActionCount;
						Tasks[i-1].ConfigActionCount = TempDesc.ConfigActionCount;
						Tasks[i-1].StateActionCount = TempDesc.StateActionCount;
						Tasks[i-1].DataActionCount = TempDesc.DataActionCount;
						Tasks[i-1].JournalActionCount = TempDesc.JournalActionCount;
						
						Done = false;
					}
				}
			}
		}

	}
}
