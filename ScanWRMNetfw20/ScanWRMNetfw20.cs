using System;
using System.Drawing;
using System.Windows.Forms;
using ScanWRMNet;

namespace ScanWRMNetfw20
{
    /// <summary>Состояние кнопок хоста: false - элемент занят обменом</summary>
    public delegate void dlgUpdateButtomState(bool Value);

    /// <summary>Окно хода операции: заголовок, текст, ход и кнопка "Стоп"; закрывается по EndExch</summary>
    public class ProgressForm : Form
    {
        public delegate void StopEventHandler();
        public event StopEventHandler OnStop;

        private Label text = new Label { Dock = DockStyle.Top, Height = 40, TextAlign = ContentAlignment.MiddleCenter };
        private ProgressBar progress = new ProgressBar { Dock = DockStyle.Top };
        private Button stop = new Button { Text = "Стоп", Dock = DockStyle.Bottom };

        public ProgressForm()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // There is no close box, so the window closes only through EndExch.
            ControlBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(340, 112);
            stop.Click += (s, e) => { if (OnStop != null) OnStop(); };
            Controls.AddRange(new Control[] { stop, progress, text });
        }

        public void Init(string title, string caption, bool canStop)
        {
            Text = title;
            text.Text = caption;
            progress.Value = 0;
            // Stop is shown only for operations that check the stop flag.
            stop.Visible = canStop;
        }

        public void SetProgress(int current, int total, string caption)
        {
            // Maximum is at least 1, so a total of 0 is accepted. The value is clamped, so
            // SetProgress(7, 5, ...) shows 5 of 5.
            progress.Maximum = Math.Max(total, 1);
            progress.Value = Math.Max(0, Math.Min(current, progress.Maximum));
            text.Text = caption;
        }

        /// <summary>Операция окончена: окно закрывается</summary>
        public void EndExch()
        {
            // Setting DialogResult on a modal form closes it and returns from ShowDialog.
            DialogResult = DialogResult.OK;
        }
    }

    /// <summary>Настройки протокола: время ожидания ответа и количество запросов (Exchange.Time, Exchange.Request)</summary>
    public class ProtSettForm : Form
    {
        public NumericUpDown time = new NumericUpDown { Minimum = 100, Maximum = 600000, Increment = 100, Left = 220, Top = 8 };
        public NumericUpDown request = new NumericUpDown { Minimum = 1, Maximum = 100, Left = 220, Top = 36 };

        public ProtSettForm()
        {
            Text = "Настройки протокола";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(360, 110);
            // NumericUpDown throws when Value is out of range, so current values are clamped
            // first. For example, a time of 50 shows as 100.
            time.Value = Math.Max(time.Minimum, Math.Min(Exchange.Time, time.Maximum));
            request.Value = Math.Max(request.Minimum, Math.Min(Exchange.Request, request.Maximum));
            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 180, Top = 76 };
            Button cancel = new Button { Text = "Отмена", DialogResult = DialogResult.Cancel, Left = 270, Top = 76 };
            Controls.AddRange(new Control[] { new Label { Text = "Время ожидания ответа, мс", Left = 8, Top = 10, Width = 210 }, time,
                new Label { Text = "Количество запросов", Left = 8, Top = 38, Width = 210 }, request, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
            // Applied on OK only, before protocol_Click calls SaveProtSett, which writes these
            // values to the file.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK) Exchange.SetSettings((int)time.Value, (int)request.Value); };
        }
    }
}
