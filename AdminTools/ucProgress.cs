using System;
using System.Drawing;
using System.Windows.Forms;

namespace AdminTools
{
    /// <summary>Диалог выполнения обмена: общий прогресс и прогресс текущего устройства, кнопка "Стоп"</summary>
    public class ucProgress : UserControl
    {
        public Button btnStop = new Button();
        private ProgressBar pbAll = new ProgressBar();
        private ProgressBar pbDev = new ProgressBar();
        private double MaxAll, MaxDev, CurAll, CurDev;

        public ucProgress()
        {
            Size = new Size(360, 150);
            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(new Label { Text = cConst.EXCHANGE_PROCESS_CAP, Left = 10, Top = 8, Width = 340 });
            Controls.Add(new Label { Text = cConst.PROGRESS_ALL_CAP, Left = 10, Top = 30, Width = 340 });
            pbAll.SetBounds(10, 48, 338, 18);
            Controls.Add(new Label { Text = cConst.ACTION_CAP, Left = 10, Top = 70, Width = 340 });
            pbDev.SetBounds(10, 88, 338, 18);
            btnStop.Text = cConst.STOP_CAP;
            btnStop.SetBounds(135, 114, 90, 26);
            // остановка: все циклы обмена проверяют RequestType != 0
            btnStop.Click += (s, e) => cMain.RequestType = 0;
            Controls.AddRange(new Control[] { pbAll, pbDev, btnStop });
        }

        public void SetProgress(double CurAllProgress, double CurDevProgress, double MaxAllProgress, double MaxDevProgress)
        {
            CurAll = CurAllProgress; CurDev = CurDevProgress; MaxAll = MaxAllProgress; MaxDev = MaxDevProgress;
            Redraw();
        }

        /// <summary>Добавить выполненное; NewDevice - начать прогресс следующего устройства</summary>
        public void AddToProgress(double Count, bool NewDevice)
        {
            // Starting a new device resets only the device bar. The same Count is then added to
            // both the total and the device counters.
            if (NewDevice) CurDev = 0;
            CurAll += Count; CurDev += Count;
            Redraw();
        }

        public void AddToProgressMaxValue(double Count)
        {
            // The same amount raises both maximums. The device maximum is not reset when a new
            // device starts; only SetProgress replaces it.
            MaxAll += Count; MaxDev += Count;
            Redraw();
        }

        private void Redraw()
        {
            pbAll.Value = Percent(CurAll, MaxAll);
            pbDev.Value = Percent(CurDev, MaxDev);
        }

        private static int Percent(double Cur, double Max)
        {
            // A zero or negative maximum shows 0 instead of dividing by zero. The percentage is
            // clamped to 0..100, the default ProgressBar range, so setting Value never throws. For
            // example, Cur 30 and Max 120 give 25.
            return Max <= 0 ? 0 : (int)Math.Max(0, Math.Min(100, Cur * 100 / Max));
        }
    }

    /// <summary>Диалог выполнения для Windows CE</summary>
    public class ucProgress_m : ucProgress { }
}
