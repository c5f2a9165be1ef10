/*
 * Converts a four-digit "DDHH" string to a DateTime in January 2012 and back. Only the day and
 * hour carry meaning, and day 00 reads as 1 because DateTime has no day 0.
 */
using System;
using ZALTETRA.Config;

namespace v0
{
	class BilingDateOperation : IDateParamOperation
	{
		public BilingDateOperation()
		{
		}
		public virtual DateTime TranslateRead(string str)
		{
			int num = Int32.Parse(str.Substring(0, 2));
			DateTime result;
			int num2;
			int num3 = Int32.Parse(str.Substring(2, 2));
			if (num != 0)
			{
				num2 = num;
			} else
			{
				num2 = 1;
			}
			result = new DateTime(2012, 1, num2, num3, 0, 0);
			return result;
		}

		public virtual string TranslateToWrite(DateTime dt)
		{
			return String.Format("{0:D2}{1:D2}", dt.Day, dt.Hour);
		}

	}
}
