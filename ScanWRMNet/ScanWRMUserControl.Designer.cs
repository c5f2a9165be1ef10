#region using
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
#endregion

namespace ScanWRMNet
{
	partial class ScanWRMUserControl : UserControl
	{
		//UserControl overrides dispose to clean up the component list.
		[System.Diagnostics.DebuggerNonUserCode()]
		[HandleProcessCorruptedStateExceptions()]
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				try {
					if (components != null) {
						components.Dispose();
					}
				} finally {
					base.Dispose(true);
				}
			} else {
				base.Dispose(false);
			}
		}
		
		//Required by the Windows Form Designer
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton readNetIds;
		private System.Windows.Forms.ToolStripButton scan;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton save;
		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.ColumnHeader columnHeader1;
		private System.Windows.Forms.ColumnHeader columnHeader2;
		private System.Windows.Forms.ColumnHeader columnHeader3;
		private System.Windows.Forms.ColumnHeader columnHeader4;
		private System.Windows.Forms.CheckBox isScanSelect;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.ColumnHeader columnHeader5;
		private System.Windows.Forms.Timer timerGetNetId;
		private System.Windows.Forms.Timer timerScan;
		private System.Windows.Forms.Timer timerSave;
		private System.Windows.Forms.ToolStripSplitButton toolStripButtonSett;
		private System.Windows.Forms.ToolStripMenuItem modem;
		private System.Windows.Forms.ToolStripMenuItem protocol;
		private System.Windows.Forms.Label label1;

		//NOTE: The following procedure is required by the Windows Form Designer
		//It can be modified using the Windows Form Designer.  
		//Do not modify it using the code editor.
		[DebuggerStepThrough()]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.readNetIds = new System.Windows.Forms.ToolStripButton();
			this.scan = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.save = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonSett = new System.Windows.Forms.ToolStripSplitButton();
			this.modem = new System.Windows.Forms.ToolStripMenuItem();
			this.protocol = new System.Windows.Forms.ToolStripMenuItem();
			this.listView1 = new System.Windows.Forms.ListView();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader5 = new System.Windows.Forms.ColumnHeader();
			this.isScanSelect = new System.Windows.Forms.CheckBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.timerGetNetId = new System.Windows.Forms.Timer(this.components);
			this.timerScan = new System.Windows.Forms.Timer(this.components);
			this.timerSave = new System.Windows.Forms.Timer(this.components);
			this.tableLayoutPanel1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			//
			//tableLayoutPanel1
			//
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.listView1, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.isScanSelect, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.label1, 0, 3);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 4;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 22f));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(587, 393);
			this.tableLayoutPanel1.TabIndex = 0;
			//
			//toolStrip1
			//
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.readNetIds,
			this.scan,
			this.toolStripSeparator1,
			this.save,
			this.toolStripButtonSett
		});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(587, 25);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "toolStrip1";
			//
			//readNetIds
			//
			this.readNetIds.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.readNetIds.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.readNetIds.Name = "readNetIds";
			this.readNetIds.Size = new System.Drawing.Size(117, 22);
			this.readNetIds.Text = "Считать состав сети";
			this.readNetIds.Click += new System.EventHandler(this.readNetIds_Click);
			//
			//scan
			//
			this.scan.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.scan.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.scan.Name = "scan";
			this.scan.Size = new System.Drawing.Size(78, 22);
			this.scan.Text = "Сканировать";
			this.scan.Click += new System.EventHandler(this.scan_Click);
			//
			//toolStripSeparator1
			//
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			//
			//save
			//
			this.save.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.save.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.save.Name = "save";
			this.save.Size = new System.Drawing.Size(78, 22);
			this.save.Text = "Сохранить...";
			this.save.Click += new System.EventHandler(this.save_Click);
			//
			//toolStripButtonSett
			//
			this.toolStripButtonSett.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.toolStripButtonSett.AutoToolTip = false;
			this.toolStripButtonSett.DisplayStyle = ToolStripItemDisplayStyle.Text;
			this.toolStripButtonSett.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.modem,
			this.protocol
		});
			this.toolStripButtonSett.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonSett.Name = "toolStripButtonSett";
			this.toolStripButtonSett.Size = new System.Drawing.Size(77, 22);
			this.toolStripButtonSett.Text = "Настройки";
			this.toolStripButtonSett.Click += new System.EventHandler(this.toolStripButtonSett_Click);
			//
			//modem
			//
			this.modem.Name = "modem";
			this.modem.Size = new System.Drawing.Size(196, 22);
			this.modem.Text = "Настройки модема";
			this.modem.Click += new System.EventHandler(this.modem_Click);
			//
			//protocol
			//
			this.protocol.Name = "protocol";
			this.protocol.Size = new System.Drawing.Size(196, 22);
			this.protocol.Text = "Настройки протокола";
			this.protocol.Click += new System.EventHandler(this.protocol_Click);
			//
			//listView1
			//
			this.listView1.Columns.AddRange(new ColumnHeader[] {
			this.columnHeader1,
			this.columnHeader2,
			this.columnHeader3,
			this.columnHeader4,
			this.columnHeader5
		});
			this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listView1.FullRowSelect = true;
			this.listView1.GridLines = true;
			this.listView1.HideSelection = false;
			this.listView1.Location = new System.Drawing.Point(3, 50);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(581, 320);
			this.listView1.TabIndex = 1;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
			//
			//columnHeader1
			//
			this.columnHeader1.Text = "#";
			this.columnHeader1.Width = 23;
			//
			//columnHeader2
			//
			this.columnHeader2.Text = "Идентификатор";
			this.columnHeader2.Width = 92;
			//
			//columnHeader3
			//
			this.columnHeader3.Text = "Заводской номер";
			this.columnHeader3.Width = 108;
			//
			//columnHeader4
			//
			this.columnHeader4.Text = "Тип счетчика";
			this.columnHeader4.Width = 90;
			//
			//columnHeader5
			//
			this.columnHeader5.Text = "";
			this.columnHeader5.Width = 145;
			//
			//isScanSelect
			//
			this.isScanSelect.AutoSize = true;
			this.isScanSelect.Location = new System.Drawing.Point(3, 28);
			this.isScanSelect.Name = "isScanSelect";
			this.isScanSelect.Size = new System.Drawing.Size(191, 16);
			this.isScanSelect.TabIndex = 2;
			this.isScanSelect.Text = "Сканировать только выбранные";
			this.isScanSelect.UseVisualStyleBackColor = true;
			this.isScanSelect.CheckStateChanged += new System.EventHandler(this.isScanSelect_CheckStateChanged);
			//
			//label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 376);
			this.label1.Margin = new System.Windows.Forms.Padding(3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(313, 13);
			this.label1.TabIndex = 3;
			this.label1.Text = "Всего счетчиков: 0     Определены заводские номера для: 0";
			//
			//tableLayoutPanel2
			//
			this.tableLayoutPanel2.BackColor = System.Drawing.Color.Transparent;
			this.tableLayoutPanel2.ColumnCount = 3;
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 120f));
			this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 3;
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(200, 100);
			this.tableLayoutPanel2.TabIndex = 0;
			//
			//timerGetNetId
			//
			this.timerGetNetId.Interval = 50;
			this.timerGetNetId.Tick += new System.EventHandler(this.timerGetNetId_Tick);
			//
			//timerScan
			//
			this.timerScan.Interval = 50;
			this.timerScan.Tick += new System.EventHandler(this.timerScan_Tick);
			//
			//timerSave
			//
			this.timerSave.Interval = 50;
			this.timerSave.Tick += new System.EventHandler(this.timerSave_Tick);
			//
			//ScanWRMUserControl
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "ScanWRMUserControl";
			this.Size = new System.Drawing.Size(587, 393);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
