using System;
namespace SupportClassLibrary
{
	/// <summary>
	/// Date and time in a compact form. Year counts years since 2000, Mon runs 1..12, and WeekDay
	/// runs from 0 for Sunday to 6 for Saturday.
	/// </summary>
	public struct ST_DATE_TIME
	{
		public int Year;
		public int Mon;
		public int Day;
		public int WeekDay;
		public int Hour;
		public int Min;
		public int Sec;

		//************Конструкторы типа ST_DATE_TIME*********
		public ST_DATE_TIME(byte inYear, byte inMon, byte inDay, byte inWeekDay, byte inHour, byte inMin, byte inSec)
		{
			//Год в структуре хранится как кол-во лет с 2000-го
			//Месяц от 1 до 12
			// День - от 1 до последнего дня месяца
			// День недели 0-вс, 1-пн, 2-вт, 3-ср, 4-чт, 5-пт, 6-сб
			// Час от 0 до 23
			// Минута от 0 до 59
			// Секунда от 0 до 59
			Year = inYear;
			Mon = inMon;
			Day = inDay;
			WeekDay = inWeekDay;
			Hour = inHour;
			Min = inMin;
			Sec = inSec;
		}

		public ST_DATE_TIME(int inYear, int inMon, int inDay, int inWeekDay, int inHour, int inMin, int inSec)
		{
			//Год в структуре хранится как кол-во лет с 2000-го
			//Месяц от 1 до 12
			//День - от 1 до последнего дня месяца
			//День недели 0-вс, 1-пн, 2-вт, 3-ср, 4-чт, 5-пт, 6-сб
			//Час от 0 до 23
			//Минута от 0 до 59
			//Секунда от 0 до 59

			if (inYear > 2000) inYear -= 2000;

			// Convert.ToByte throws OverflowException for any part outside 0..255. A full year
			// must therefore be above 2000 to be reduced: 2024 becomes 24, while 2300 becomes 300
			// and throws.
			Year = System.Convert.ToByte(inYear);
			Mon = System.Convert.ToByte(inMon);
			Day = System.Convert.ToByte(inDay);
			WeekDay = System.Convert.ToByte(inWeekDay);
			Hour = System.Convert.ToByte(inHour);
			Min = System.Convert.ToByte(inMin);
			Sec = System.Convert.ToByte(inSec);
		}

		public ST_DATE_TIME(System.DateTime NET_dt)
		{
			// A year before 2000 gives a negative offset and throws OverflowException. For 5 March
			// 2025 this stores Year 25, Mon 3, Day 5 and WeekDay 3.
			Year = System.Convert.ToByte(NET_dt.Year - 2000);
			Mon = System.Convert.ToByte(NET_dt.Month);
			Day = System.Convert.ToByte(NET_dt.Day);
			WeekDay = System.Convert.ToByte(m_GetDayOfWeekCode(NET_dt.DayOfWeek));
			Hour = System.Convert.ToByte(NET_dt.Hour);
			Min = System.Convert.ToByte(NET_dt.Minute);
			Sec = System.Convert.ToByte(NET_dt.Second);

		}
		//********Статичные методы
		public static ST_DATE_TIME LockalSystemTime()
		{
			// Reads the local clock, not UTC. There is no byte range check here, unlike the
			// DateTime constructor, so a year before 2000 gives a negative Year instead of an
			// exception.
			System.DateTime dt = System.DateTime.Now;
			var retDT = new ST_DATE_TIME();

			retDT.Year = System.Convert.ToInt32(dt.Year - 2000);
			retDT.Mon = System.Convert.ToInt32(dt.Month);
			retDT.Day = System.Convert.ToInt32(dt.Day);
			retDT.WeekDay = System.Convert.ToInt32(m_GetDayOfWeekCode(dt.DayOfWeek));
			retDT.Hour = System.Convert.ToInt32(dt.Hour);
			retDT.Min = System.Convert.ToInt32(dt.Minute);
			retDT.Sec = System.Convert.ToInt32(dt.Second);

			return retDT;
		}

		/// <summary>
		/// Конвертирует 
		/// </summary>
		/// <param name="net_td">Дата и время из контекста .NET</param>
		/// <returns>Сконвертированная дата в формате ST_DATE_TIME</returns>
		public static ST_DATE_TIME ConvertNetDateTime(System.DateTime net_td)
		{
			// Same mapping as the DateTime constructor, but without the 0..255 check on each part.
			var retDT = new ST_DATE_TIME();

			retDT.Year = System.Convert.ToInt32(net_td.Year - 2000);
			retDT.Mon = System.Convert.ToInt32(net_td.Month);
			retDT.Day = System.Convert.ToInt32(net_td.Day);
			retDT.WeekDay = System.Convert.ToInt32(m_GetDayOfWeekCode(net_td.DayOfWeek));
			retDT.Hour = System.Convert.ToInt32(net_td.Hour);
			retDT.Min = System.Convert.ToInt32(net_td.Minute);
			retDT.Sec = System.Convert.ToInt32(net_td.Second);

			return retDT;
		}


		/// <summary>
		/// Maps DayOfWeek to 0 for Sunday through 6 for Saturday. Any value outside the enum yields
		/// 255.
		/// </summary>
		private static byte m_GetDayOfWeekCode(System.DayOfWeek day)
		{
			switch (day)
			{
				case System.DayOfWeek.Sunday:
					return 0;
				case System.DayOfWeek.Monday:
					return 1;
				case System.DayOfWeek.Tuesday:
					return 2;
				case System.DayOfWeek.Wednesday:
					return 3;
				case System.DayOfWeek.Thursday:
					return 4;
				case System.DayOfWeek.Friday:
					return 5;
				case System.DayOfWeek.Saturday:
					return 6;
				default:
					return 255;
			}
		}
	}
}
