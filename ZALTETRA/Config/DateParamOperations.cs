/*
 * Converts a date parameter between its stored string form and a DateTime, in both directions.
 */
using System;

namespace ZALTETRA.Config
{
	public interface IDateParamOperation
	{
		DateTime TranslateRead(string str);

		string TranslateToWrite(DateTime dt);
	}
}
