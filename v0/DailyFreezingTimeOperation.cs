/*
 * Converts an "HHMM" string to that time on 1 Jan 2012 and back, e.g. "0730" reads as 07:30 and
 * writes back as "0730".
 */
using System;
using ZALTETRA.Config;

namespace v0
{
	class DailyFreezingTimeOperation : IDateParamOperation
	{
		public DailyFreezingTimeOperation()
		{
		}
		public virtual DateTime TranslateRead(string str)
		{

			int h = Int32.Parse(str.Substring(0, 2));
			int m = Int32.Parse(str.Substring(2, 2));
			DateTime result = new DateTime(2012, 1, 1, h, m, 0);
			return result;
		}

		public virtual string TranslateToWrite(DateTime dt)
		{ 
			return String.Format("{0:D2}{1:D2}", dt.Hour, dt.Minute);
		}

	}
}
