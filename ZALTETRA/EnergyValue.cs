/*
 * Holds one energy reading for a tariff at a point in time, with a state value whose bits record
 * whether that time lies after a reference time and how later readings were merged in. Add sums a
 * new reading into the stored one and sets 12 in the state. AddAndSravn keeps the larger reading
 * and sets 4. GetKey builds the text used to index readings by tariff and time.
 */
using System;

namespace ZALTETRA
{
    internal class EnergyValue
    {
        private double value;

        private DateTime dt;

        private int state;

        private int tarifID;

        public EnergyValue(int tarifID, double value, DATETIME dt, DateTime currentDT)
        {
            this.value = value;
            DateTime dateTime = Tools.ToDateTime(dt);
            this.dt = dateTime;
            this.tarifID = tarifID;
            // State is 6 when the reading time is later than currentDT; a time equal to currentDT
            // does not count as later and gets 0.
            int num = (this.dt > currentDT ? 6 : 0);
            this.state = num;
        }

        public EnergyValue()
        {
        }

        public static string GetKey(DATETIME dt, int tarifID)
        {
            return EnergyValue.GetKey(Tools.ToDateTime(dt), tarifID);
        }

        public static string GetKey(DateTime dt, int tarifID)
        {
            // The key is the tariff, a colon, then day.month.year hour:minute:second, zero-padded
            // to two digits (four for the year). Tariff 17 at 9:05:00 on the first day of a month
            // gives a key beginning "17:01." and ending " 09:05:00".
            object[] tarifID1 = new object[] { tarifID, dt.Day, dt.Month, dt.Year, dt.Hour, dt.Minute, dt.Second };
            return string.Format("{0}:{1:D2}.{2:D2}.{3:D4} {4:D2}:{5:D2}:{6:D2}", tarifID1);
        }

        public string GetKey()
        {
            return EnergyValue.GetKey(this.dt, this.tarifID);
        }

        public void Add(double value)
        {
            this.value = this.value + value;
            // OR keeps the earlier bits: state 6 becomes 14 and state 0 becomes 12.
            this.state = this.state | 12;
        }

        /// <summary>
        /// No sum is taken: a new reading of 5 against a stored 8 leaves 8, while a new reading of
        /// 9 replaces it.
        /// </summary>
        public void AddAndSravn(double value)
        {
            double num;
            double num1 = this.value;
            if (value > num1)
            {
                num = value;
            }
            else
            {
                num = num1;
            }
            this.value = num;
            this.state = this.state | 4;
        }

        public double GetValue()
        {
            return this.value;
        }

        public int GetState()
        {
            return this.state;
        }
    }
}
