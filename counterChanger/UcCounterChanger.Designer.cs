using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace counterChanger
{
    public partial class UcCounterChanger
    {
        private void InitializeComponent()
        {
            components = new Container();
            menuStrip1 = new MenuStrip();
            btnReadFromUSPD = new Button();
            btnWriteToUSPD = new Button();
            btnSettings = new Button();
            trvDevices = new TreeView();
            dgvCounters = new GridControl();
            gridView1 = new GridView();
            gridLookUpEdit1 = new GridLookUpEdit();
            gridLookUpEdit1View = new GridView();
            contextMenuStrip1 = new ContextMenuStrip(components);
            cmsItmAddObject = new ToolStripMenuItem();
            cmsItmAddDevice = new ToolStripMenuItem();
            cmsItmAddUSPD41 = new ToolStripMenuItem();
            cmsItmAddUSPD45 = new ToolStripMenuItem();
            уСПДCE805M46ToolStripMenuItem = new ToolStripMenuItem();
            уСПД16401МV40bToolStripMenuItem = new ToolStripMenuItem();
            numDepth = new NumericUpDown();
            label1 = new Label();
            Panel pnlTop = new Panel();
            //
            // contextMenuStrip1: объект и УСПД в сеть
            //
            contextMenuStrip1.Items.AddRange(new ToolStripItem[] { cmsItmAddObject, cmsItmAddDevice });
            cmsItmAddObject.Text = "Добавить объект";
            cmsItmAddObject.Click += cmsItmAddObject_Click;
            cmsItmAddDevice.Text = "Добавить устройство";
            cmsItmAddDevice.DropDownItems.AddRange(new ToolStripItem[] { cmsItmAddUSPD41, cmsItmAddUSPD45, уСПДCE805M46ToolStripMenuItem, уСПД16401МV40bToolStripMenuItem });
            cmsItmAddUSPD41.Text = "УСПД CE805 v4.1";
            cmsItmAddUSPD41.Tag = "ce805,7_4.1";
            cmsItmAddUSPD45.Text = "УСПД CE805M v4.5";
            cmsItmAddUSPD45.Tag = "CE805M,8_4.5";
            уСПДCE805M46ToolStripMenuItem.Text = "УСПД CE805M 4.6";
            уСПДCE805M46ToolStripMenuItem.Tag = "CE805M,8_4.6";
            уСПД16401МV40bToolStripMenuItem.Text = "УСПД 164-01М v4.0b";
            уСПД16401МV40bToolStripMenuItem.Tag = "uspd164_01m_un,5_4.0";
            foreach (ToolStripItem Item in cmsItmAddDevice.DropDownItems) Item.Click += cmsItmAddUSPD_Click;
            //
            // trvDevices: объекты сети и их УСПД
            //
            trvDevices.Name = "trvDevices";
            trvDevices.Dock = DockStyle.Left;
            trvDevices.Width = 240;
            trvDevices.HideSelection = false;
            trvDevices.ContextMenuStrip = contextMenuStrip1;
            //
            // pnlTop: кнопки и количество счётчиков
            //
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 36;
            btnReadFromUSPD.Name = "btnReadFromUSPD";
            btnReadFromUSPD.Text = "Прочитать из УСПД";
            btnReadFromUSPD.SetBounds(6, 6, 140, 25);
            btnReadFromUSPD.Click += btnReadFromUSPD_Click;
            btnWriteToUSPD.Name = "btnWriteToUSPD";
            btnWriteToUSPD.Text = "Записать в УСПД";
            btnWriteToUSPD.SetBounds(152, 6, 140, 25);
            btnWriteToUSPD.Click += btnWriteToUSPD_Click;
            btnSettings.Name = "btnSettings";
            btnSettings.Text = "Канал связи";
            btnSettings.SetBounds(298, 6, 110, 25);
            btnSettings.Click += btnSettings_Click;
            label1.Text = "Счётчиков";
            label1.SetBounds(418, 10, 80, 20);
            numDepth.Name = "numDepth";
            numDepth.SetBounds(500, 7, 60, 22);
            numDepth.Minimum = 1;
            numDepth.Maximum = 1;
            pnlTop.Controls.AddRange(new Control[] { btnReadFromUSPD, btnWriteToUSPD, btnSettings, label1, numDepth });
            //
            // dgvCounters: счётчики прочитанного УСПД, номер счётчика меняется
            //
            dgvCounters.Name = "dgvCounters";
            dgvCounters.Dock = DockStyle.Fill;
            dgvCounters.MainView = gridView1;
            dgvCounters.AutoGenerateColumns = false;
            dgvCounters.AllowUserToAddRows = false;
            dgvCounters.AllowUserToDeleteRows = false;
            dgvCounters.RowHeadersVisible = false;
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Number", HeaderText = "№", ReadOnly = true, Width = 40 });
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Name", HeaderText = "", ReadOnly = true, Width = 160 });
            dgvCounters.Columns.Add(new DataGridViewTextBoxColumn { DataPropertyName = "Counter", HeaderText = "", Width = 200 });
            gridLookUpEdit1.Visible = false;
            //
            // UcCounterChanger
            //
            Controls.Add(dgvCounters);
            Controls.Add(pnlTop);
            Controls.Add(trvDevices);
            Size = new Size(760, 420);
        }
    }
}
