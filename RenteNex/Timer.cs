/*
 * Measures time as differences between Module1.GetFqTime readings: an instance keeps a start
 * reading that Restart renews, and the static Wait spins until a span has passed.
 */
using System.Runtime.InteropServices;
using RenteNex;

namespace RenteNex
{
    class Timer
    {
        /// <summary>
        /// Start reading in GetFqTime units; Elapsed and IsElapsed measure from it.
        /// </summary>
        private double BeginTime;
        public Timer()
        {
            BeginTime = Module1.GetFqTime();
        }

        public void Restart()
        {
            BeginTime = Module1.GetFqTime();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsElapsed(double Interval_Value)
        {
            int fltTimeResult;
            // True once at least Interval_Value has passed: start 100, now 150, interval 50 gives
            // 50 <= 50, so true.
            if (Interval_Value<= Module1.GetFqTime() - BeginTime)
            {
                fltTimeResult = 1;
            }
            else
            {
                fltTimeResult = 0;
            }
            return (byte)fltTimeResult!= 0;
        }

        public double Elapsed()
        {
            return Module1.GetFqTime() - BeginTime;
        }

        public static void Wait(double TimeValue_ms)
        {
            double tmpDouble = Module1.GetFqTime();
            do
            {
                // DoEvents keeps window messages flowing during the spin; the body runs at least
                // once, even for a zero wait.
                System.Windows.Forms.Application.DoEvents();
            }
            while(TimeValue_ms> Module1.GetFqTime() - tmpDouble);
        }
    }
}
