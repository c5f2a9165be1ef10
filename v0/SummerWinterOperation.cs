/*
 * Maps a "00MM00HH00" string to the first of month MM in 2010 at hour HH, and back; e.g.
 * "0003000200" reads as 1 Mar 2010 02:00, and month 00 reads as January.
 */
using System;
using ZALTETRA.Config;

namespace v0
{
	class SummerWinterOperation : IDateParamOperation
	{
	
		public SummerWinterOperation()
		{
		}


	public virtual DateTime TranslateRead(string str)
	{
			int num = Int32.Parse(str.Substring(2, 2));
		DateTime result;
		int num2;
			int num3 = Int32.Parse(str.Substring(6, 2));
		if (num != 0)
		{
			num2 = num;
		} else
		{
			num2 = 1;
		}
		result = new DateTime(2010, num2, 1, num3, 0, 0);
		return result;
		
	}

		public virtual string TranslateToWrite(DateTime dt)
		{ 
			return String.Format("00{0:D2}00{1:D2}00", dt.Month, dt.Hour);
		}

	}
}
