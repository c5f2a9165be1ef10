/*
 * Converts between calendar dates and counts of seconds or days. The year field is an offset from
 * 2000, so year 1 is 2001. DateTimeToSeconds and DateTimeToDays add the days of every earlier
 * year, then earlier months from DaysInMonth, then earlier days. SecondsToDateTime walks the same
 * tables backwards. YEAR_DAYS and IS_YEAR_LEAP add 2000 to small years so .NET calendar rules
 * decide leap years.
 */
using System;
using AdminTools;
namespace SupportClassLibrary
{
	public static class CDate_Time
	{
		public const int SEC_IN_DAY = 86400;			// (1 сутки = 86400 с)
		public const int MIN_IN_DAY = 1440;
		private static ST_DATE_TIME cDefaultDateTime = new ST_DATE_TIME(1, 1, 1, 1, 0, 0, 0);
		/// <summary>
		/// Row 0 holds month lengths for common years and row 1 for leap years; iBoolCode picks the
		/// row.
		/// </summary>
		private static byte[,] DaysInMonth = new byte[,] { { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 }, { 31, 29, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 } };
		public static int SEC_IN_MIN = 60;               //  (1 мин = 60 с)
		public static int SEC_IN_HOUR = 3600;            //  (1 час = 3600 с)
		public static int SEC_IN_HALFHOUR = 1800;        //  (1/2 часа = 1800 с)
		public static int MIN_IN_HOUR = 60;              //  (1 час = 60 мин)
		public static int HOUR_IN_DAY = 24;              //  (1 день = 24 ч)
		public static int SECONDS_IN_MINUTE = 60;
		public static int MINUTES_IN_HOUR = 60;
		public static int HOURS_IN_DAY = 24;
		public static int SECONDS_IN_HOUR = SECONDS_IN_MINUTE * MINUTES_IN_HOUR;
		public static int MINUTES_IN_DAY = MINUTES_IN_HOUR * HOURS_IN_DAY;
		public static int SECONDS_IN_DAY = SECONDS_IN_HOUR * HOURS_IN_DAY;
		public static int SECONDS_IN_YEAR = (SECONDS_IN_DAY * 365);
		public static int SECONDS_IN_4_YEARS = (SECONDS_IN_YEAR * 4) + SECONDS_IN_DAY;
		public static int DAYS_IN_YEAR = 365;
		public static int DAYS_IN_4_YEARS = (4 * DAYS_IN_YEAR) + 1;
		public static int MONTHS_IN_YEAR = 12;



		private static uint YEAR_DAYS(int Year)
		{
			// Years below 2000 are treated as offsets, so 1 means 2001; Dec 31's DayOfYear gives
			// 365 or 366.
			if (Year < 2000) Year = Year + 2000;
			DateTime date = new DateTime(Year, 12, 31, 1, 0, 0);
			return Convert.ToUInt32(date.DayOfYear);
		}

		private static Boolean IS_YEAR_LEAP(int Year)
		{
			if (Year < 2000) Year = Year + 2000;
			return DateTime.IsLeapYear(Year);
		}

		private static int iBoolCode(Boolean b)
		{
			if (b == true) return 1;
			return 0;
		}

		/// <summary>
		/// Counts seconds from 2001-01-01 00:00:00, e.g. 2001-01-02 00:00:00 is one day, 86400.
		/// Convert.ToUInt32 throws once the count exceeds uint, roughly 136 years on.
		/// </summary>
		public static uint DateTimeToSeconds(ST_DATE_TIME dt)
		{
			uint Days;
			if (dt.Year < 1)
			{
				Common.ThrowWar(cConst.ERR_YEAR_OUGHT_TO_BE_MORE_THEN_2001, "_APPLICATION WARNING EXCEPTION_");
			}
			Days = 0;
			for (ushort Year = 1; Year < dt.Year; Year++) Days += Convert.ToUInt16(YEAR_DAYS(Year));					//Дни прошедшие до текущего года
			Boolean YearLeap = IS_YEAR_LEAP(dt.Year);                       // Вычисление високосного года
			// Adds the dt.Mon - 1 earlier months, e.g. March in a leap year adds 31 + 29 = 60.
			for (ushort Month = 0; Month < (dt.Mon - 1); Month++) Days += DaysInMonth[iBoolCode(YearLeap), Month];	//Дни, прошедшие до текущего месяца
			Days += Convert.ToUInt16(dt.Day - 1);                                  // добавить прошедшие дни текущего месяца
			uint dwSeconds = Convert.ToUInt32(((Days * HOURS_IN_DAY + dt.Hour) * MINUTES_IN_HOUR + dt.Min) * SECONDS_IN_MINUTE + dt.Sec);
			return dwSeconds;
		}

		public static uint DateTimeToSeconds(DateTime NET_dateTime)
		{
			// The constructor stores Year - 2000 through Convert.ToByte, which throws for years
			// outside 2000..2255.
			ST_DATE_TIME dt = new ST_DATE_TIME(NET_dateTime);
			return DateTimeToSeconds(dt);
		}

		public static uint DateTimeToSeconds(int year, int month, int day, int hour, int minute, int second)
		{
			DateTime tdt = new DateTime(year, month, day, hour, minute, second);
			ST_DATE_TIME dt = new ST_DATE_TIME(tdt);
			return DateTimeToSeconds(dt);
		}

		/// <summary>
		/// Same day count without the time part, e.g. 2001-03-01 gives 31 + 28 = 59.
		/// </summary>
		public static uint DateTimeToDays(DateTime dateTime)
		{
			ST_DATE_TIME dt = new ST_DATE_TIME(dateTime);
			uint Days;
			Days = 0;
			for (ushort Year = 1; Year < dt.Year; Year++) Days += Convert.ToUInt16(YEAR_DAYS(Year)); //Дни прошедшие до текущего года
			Boolean YearLeap = IS_YEAR_LEAP(dt.Year);                       // Вычисление високосного года
			for (ushort Month = 0; Month < (dt.Mon - 1); Month++) Days += DaysInMonth[iBoolCode(YearLeap), Month];	//Дни, прошедшие до текущего месяца
			Days += Convert.ToUInt16(dt.Day - 1);                           // добавить прошедшие дни текущего месяца
			return Days;
		}

		/// <summary>
		/// Inverse of DateTimeToSeconds; WeekDay stays at 1. Example: 86400 leaves s = 0 for the
		/// time, then one day, which stays in year 1 and January, so Day is 2.
		/// </summary>
		public static ST_DATE_TIME SecondsToDateTime(uint sec)
		{
			ST_DATE_TIME dt = new ST_DATE_TIME(1, 1, 1, 1, 0, 0, 0);
			uint s = (uint)(sec % SECONDS_IN_DAY);
			dt.Hour = (byte)(s / SECONDS_IN_HOUR);
			dt.Min = (byte)((s % SECONDS_IN_HOUR) / 60);
			dt.Sec = (byte)(s % 60);
			s = (uint)(sec / SECONDS_IN_DAY);
			ushort Year;
			// Subtracts whole years while the remaining days reach that year's length; the month
			// loop below does the same with DaysInMonth.
			for (Year = 1; s >= YEAR_DAYS(Year); s -= YEAR_DAYS(Year), Year++) ;
			dt.Year = (byte)Year;
			Boolean YearLeap = IS_YEAR_LEAP(Year);
			ushort Month;
			for (Month = 0; s >= DaysInMonth[iBoolCode(YearLeap), Month]; s -= DaysInMonth[iBoolCode(YearLeap), Month], Month++) ;
			dt.Mon = (byte)(Month + 1);
			dt.Day = (byte)(s + 1);
			return dt;
		}

		public static DateTime SecondsToNETDateTime(uint sec)
		{
			ST_DATE_TIME dt = SecondsToDateTime(sec);
			// Приводим код Cortex времени к NET 
			if (dt.Year < 2000) dt.Year = dt.Year + 2000;
			DateTime ndt = new DateTime(dt.Year, dt.Mon, dt.Day, dt.Hour, dt.Min, dt.Sec);
			return ndt;
		}

		/// <summary>
		/// Compares at whole-second resolution through DateTimeToSeconds and returns -1, 0 or 1;
		/// both dates must fall in the range that conversion accepts.
		/// </summary>
		public static long CompareDateTime(System.DateTime dt1, System.DateTime dt2)
		{
			uint t1 = DateTimeToSeconds(dt1);
			uint t2 = DateTimeToSeconds(dt2);
			if (t1 == t2)
			{
				return 0;
			}
			else if (t1 < t2)
			{
				return -1;
			}
			else
			{
				return 1;
			}
		}
	}
}
