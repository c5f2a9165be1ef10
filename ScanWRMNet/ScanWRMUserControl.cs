/*
 * Shows the network identifiers held by a static SNReader in a list, lets the user fill in each
 * one's serial number, meter type and state, and exports the results to an Excel file. Each long
 * operation follows the same steps. The click handler raises OnDlgUpdateButtomState(false),
 * initializes the ProgressForm and enables a 50 ms timer. It then shows the form modally, so the
 * timer's Tick does the work while the dialog is up and ends by calling frm.EndExch. After the
 * dialog returns, the handler raises the event with true and rebuilds the selection and the Scan
 * button state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScanWRMNetfw20;

namespace ScanWRMNet
{
	public partial class ScanWRMUserControl : UserControl
	{
		/// <summary>
		/// The reader is static, so every instance of this control shares it, and ReleaseResources
		/// disposes it for all of them.
		/// </summary>
		static SNReader reader = new SNReader();

		public dlgUpdateButtomState pfnUpdateButtomState;

		private string fileName = "";

		private ProgressForm frm;

		/// <summary>
		/// Holds zero-based indices into reader.IDs, parsed from the "#" column text minus one. For
		/// example, selected rows "3" and "5" give [2, 4].
		/// </summary>
		private List<int> selected;

		/// <summary>
		/// Holds the text returned by GetNetConfig; a non-empty value is shown in a message box
		/// after the progress dialog closes.
		/// </summary>
		private string errorMess;

		public string CommsDir { 
			get
			{
				return reader.ProtocolsDir;
			}
			set{
				reader.ProtocolsDir = value;
			}
		}

		public string SettingsDir
		{
			get
			{
				return reader.SettingsDir;
			}
			set
			{
				reader.SettingsDir = value;
			}
		}

		/// <summary>
		/// Raised with false before a modal operation starts and with true after it ends, so the
		/// host can disable its own controls meanwhile.
		/// </summary>
		public event dlgUpdateButtomState OnDlgUpdateButtomState;

		public ScanWRMUserControl()
		{
			InitializeComponent();

			Init();
		}

		#region Методы

		public void ReleaseResources()
		{
			((IDisposable)reader).Dispose();
		}

		private void modem_Click(object sender, EventArgs e)
		{
			invokeDlgUpdateButtomState(false);
			reader.ShowSettings();
			invokeDlgUpdateButtomState(true);
		}

		private void save_Click(object sender, System.EventArgs e)
		{
			invokeDlgUpdateButtomState(false);
			int index;
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			string text = "";
			text = "Файл Excel (*.xlsx)|*.xlsx";
			saveFileDialog.FileName = "";
			saveFileDialog.Filter = text;
			// The timer is enabled before ShowDialog because ShowDialog blocks, and the export
			// runs from timerSave_Tick inside the dialog's message loop.
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				fileName = saveFileDialog.FileName;
				frm.Init("Экспорт в Excel", "Пожалуйста, подождите...", false);
				timerSave.Enabled = true;
				frm.ShowDialog();
			}
			invokeDlgUpdateButtomState(true);
			selected.Clear();
			int num = 0;
			if (num < listView1.SelectedItems.Count)
			{
				do
				{
					selected.Add(int.Parse(listView1.SelectedItems[num].Text) - 1);
					num++;
				}
				while (num < listView1.SelectedItems.Count);
			}
			// Scan is enabled when the box is checked and at least one row is selected, or when it
			// is unchecked and the list has any rows. A checked box with nothing selected disables
			// Scan.
			if (isScanSelect.Checked && selected.Count > 0 || !isScanSelect.Checked && listView1.Items.Count > 0)
			{
				index = 1;
			}
			else
			{
				index = 0;
			}
			scan.Enabled = index > 0;
		}

		public void LoadDLL()
		{
			reader.Init();
		}

		private void scan_Click(object sender, System.EventArgs e)
		{
			int index;
			invokeDlgUpdateButtomState(false);
			// Passes false here, whereas the progress form's stop request calls Stop(true).
			reader.Stop(false);
			this.frm.Init("Сканирование", "Пожалуйста, подождите...", true);
			this.timerScan.Enabled = true;
			this.frm.ShowDialog();
			invokeDlgUpdateButtomState(true);
			this.selected.Clear();
			int num = 0;
			if (num < this.listView1.SelectedItems.Count)
			{
				do
				{
					this.selected.Add(int.Parse(this.listView1.SelectedItems[num].Text) - 1);
					num++;
				}
				while (num < this.listView1.SelectedItems.Count);
			}
			if (isScanSelect.Checked && this.selected.Count > 0 || !isScanSelect.Checked && this.listView1.Items.Count > 0)
			{
				index = 1;
			}
			else
			{
				index = 0;
			}
			this.scan.Enabled = index > 0;
		}

		private void readNetIds_Click(object sender, System.EventArgs e)
		{
			invokeDlgUpdateButtomState(false);
			errorMess = "";
			reader.Stop(false);
			frm.Init("Чтение состава сети", "Пожалуйста, подождите...", false);
			timerGetNetId.Enabled = true;
			frm.ShowDialog();
			// Rebuilds all rows from reader.IDs, which GetNetConfig has just refilled; this also
			// resets each entry's Index.
			UpdateUI();
			if (errorMess != "")
			{
				MessageBox.Show(errorMess);
			}

			invokeDlgUpdateButtomState(true);

			UpdateSelection();
		}

		private void invokeDlgUpdateButtomState(bool Value)
		{
			if (OnDlgUpdateButtomState != null)
			{
				OnDlgUpdateButtomState(Value);
			}
		}
		
		private void isScanSelect_CheckStateChanged(object sender, System.EventArgs e)
		{
			// Sets ScanAll to the inverse of the checkbox, so checking "only selected" turns off
			// scanning of all entries.
			reader.ScanAll = !isScanSelect.Checked;
			UpdateSelection();
		}

		private void timerGetNetId_Tick(object sender, System.EventArgs e)
		{
			// Turning the timer off first makes the tick run once; otherwise it would fire again
			// every 50 ms while the work runs.
			timerGetNetId.Enabled = false;
			errorMess = reader.GetNetConfig();
			frm.EndExch();

			listView1.SelectedItems.Clear();
			UpdateSelection();
		}

		void timerScan_Tick(object sender, System.EventArgs e)
		{
			int i_;
			int iFromIds;
			int iToIds;

			List<int> ids_to_scan;

			IDInfo tmpID = null;
			System.Windows.Forms.ListViewItem li = null;
			Exception eX = null;
			timerScan.Enabled = false;
			ids_to_scan = new List<int>();

#region Определяем какие элементы у нас будут для последующего опроса серийных и статуса
			// Only entries whose SN is empty are queued, and their State is cleared first.
			// Selected indices outside reader.IDs are skipped.
			if (this.isScanSelect.Checked)
			{
				for (int i = 0; i < selected.Count; i++)
				{
					if (selected[i] >= 0 && selected[i] < reader.IDs.Count)
					{
						if (reader.IDs[selected[i]].SN == "")
						{
							reader.IDs[selected[i]].State = "";
							ids_to_scan.Add(reader.IDs[selected[i]].Index);
						}
					}
				}

			}
			else
			{
				for (int i = 0; i < reader.IDs.Count; i++)
				{
					if (reader.IDs[i].SN == "")
					{
						reader.IDs[i].State = "";
						ids_to_scan.Add(reader.IDs[i].Index);
					}
				}
			}
#endregion

			iToIds = 0;
			iFromIds = 0;

			for (i_ = 0; i_ < ids_to_scan.Count; i_++)
			{
				// Checked before each device, and Application.DoEvents below lets the progress
				// form's stop request set this flag between devices.
				if (SNReader.stop)
				{
					break;
				}
				try
				{
					iFromIds = i_;
					// ids_to_scan holds each entry's Index, used here as a position in reader.IDs;
					// this depends on UpdateUI having set Index = i.
					iToIds = reader.IDs[ids_to_scan[i_]].Index + 1;
					frm.SetProgress(i_, ids_to_scan.Count, Module1.cm(i_, ids_to_scan.Count, iToIds));
					Application.DoEvents();

					// получаем серийный номер и состояние по идентификатору
					tmpID = reader.GetSerialNumber(reader.IDs[ids_to_scan[i_]].ID);
					reader.IDs[ids_to_scan[i_]].SN = tmpID.SN;
					reader.IDs[ids_to_scan[i_]].MeterType = tmpID.MeterType;
					reader.IDs[ids_to_scan[i_]].State = tmpID.State;

#region заполнение данных в грид
					Application.DoEvents();
					listView1.BeginUpdate();
					// Replaces the row in place: it removes the row at Index and inserts the
					// rebuilt item at the same position, so the row order and "#" numbers stay
					// unchanged.
					listView1.Items.RemoveAt(reader.IDs[ids_to_scan[i_]].Index);
					li = new System.Windows.Forms.ListViewItem((reader.IDs[ids_to_scan[i_]].Index + 1).ToString());
					//добавляем колонки
					li.SubItems.Add(reader.IDs[ids_to_scan[i_]].ID);
					li.SubItems.Add(reader.IDs[ids_to_scan[i_]].SN);
					li.SubItems.Add(reader.IDs[ids_to_scan[i_]].MeterType);
					li.SubItems.Add(reader.IDs[ids_to_scan[i_]].State);
					listView1.Items.Insert(reader.IDs[ids_to_scan[i_]].Index, li);

					listView1.EndUpdate();
#endregion заполнение данных в грид
				}
				catch (Exception ex)
				{
					// The first failure is shown and ends the loop, so the remaining queued
					// devices keep empty serial numbers.
					eX = ex;
					MessageBox.Show(eX.Message, "Ошибка",
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					break; 
				}
			}

			// Reports the last reached position together with a 100-of-100 message before the
			// final redraw.
			frm.SetProgress(iFromIds, ids_to_scan.Count, Module1.cm(100, 100, iToIds));
			Application.DoEvents();
			UpdateUI();

			frm.EndExch();
			UpdateSelection();
		}

		private void timerSave_Tick(object sender, System.EventArgs e)
		{
			timerSave.Enabled = false;
			reader.Save(fileName, true);
			frm.EndExch();
			UpdateSelection();
		}

		private void listView1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			int index;
			this.selected.Clear();
			int num = 0;
			if (num < this.listView1.SelectedItems.Count)
			{
				do
				{
					this.selected.Add(int.Parse(this.listView1.SelectedItems[num].Text) - 1);
					num++;
				}
				while (num < this.listView1.SelectedItems.Count);
			}
			if (this.isScanSelect.Checked && this.selected.Count > 0 || !this.isScanSelect.Checked && this.listView1.Items.Count > 0)
			{
				index = 1;
			}
			else
			{
				index = 0;
			}
			this.scan.Enabled = index > 0;
		}
		#endregion Обработчики событий

		#region Функции

		private void UpdateUI()
		{
			int i, indexOfStart;
			System.Windows.Forms.ListViewItem li;

			UpdateSaveButtonState();

			indexOfStart = 0;
			listView1.BeginUpdate();
			listView1.Items.Clear();
			for (i = 0; i < reader.IDs.Count; i++)
			{
				li = new System.Windows.Forms.ListViewItem((i + 1).ToString());
				// Records the row position that timerScan_Tick later uses to find and replace this
				// row.
				reader.IDs[i].Index = i;//запоминаем индекс в таблице
				//добавляем колонки
				li.SubItems.Add(reader.IDs[i].ID);
				li.SubItems.Add(reader.IDs[i].SN);
				li.SubItems.Add(reader.IDs[i].MeterType);
				li.SubItems.Add(reader.IDs[i].State);
				//добавляем заполненного
				listView1.Items.Add(li);

				// Counts the entries with a known serial number. With 10 IDs of which 4 have an
				// SN, the label reads 10 and 4.
				if (reader.IDs[i].SN != "")
					indexOfStart += 1;

			}
			listView1.EndUpdate();
			int index;
			if (this.isScanSelect.Checked && this.selected.Count > 0 || !this.isScanSelect.Checked && this.listView1.Items.Count > 0)
			{
				index = 1;
			}
			else
			{
				index = 0;
			}

			this.scan.Enabled = index > 0;
			this.label1.Text = string.Format( "  Всего устройств: {0}       Определены заводские номера для: {1}", reader.IDs.Count, indexOfStart );
		}

		#endregion Функции

		private void Init()
		{
			// This list must exist before UpdateUI, because UpdateUI reads selected.Count.
			this.selected = new List<int>();
			this.frm = new ProgressForm();


			this.UpdateUI();//Первая инициализация!

			// Links the progress form's stop request to reader.Stop(true).
			frm.OnStop += new ProgressForm.StopEventHandler(Stop);
		}

		private void Stop()
		{
			reader.Stop(true);
		}




		void UpdateSaveButtonState()
		{
			// Save is enabled only when reader.IDs holds at least one entry.
			if (reader.IDs.Count > 0)
			{
				save.Enabled = true;
			}
			else
			{
				save.Enabled = false;
			}
		}

		private void UpdateSelection()
		{
			int index;
			this.selected.Clear();
			int num = 0;
			if (num < this.listView1.SelectedItems.Count)
			{
				do
				{
					this.selected.Add(int.Parse(this.listView1.SelectedItems[num].Text) - 1);
					num++;
				}
				while (num < this.listView1.SelectedItems.Count);
			}
			if (this.isScanSelect.Checked && this.selected.Count > 0 || !this.isScanSelect.Checked && this.listView1.Items.Count > 0)
			{
				index = 1;
			}
			else
			{
				index = 0;
			}
			this.scan.Enabled = index > 0;

		}

		private void toolStripButtonSett_Click(object sender, EventArgs e)
		{
		}

		void protocol_Click(object sender, EventArgs e)
		{
			ProtSettForm frmProtSett = new ProtSettForm();
			// The reader saves the protocol settings only when the dialog closes with OK.
			if (frmProtSett.ShowDialog() == DialogResult.OK)
			{
				reader.SaveProtSett();
			}
		}

	}
}
