/*
 * Splits a counter reply on spaces and commas, parses the first token as the event value and joins
 * the next two tokens into the date-time text.
 */
using System;
using ZALTETRA.State;
using ZALTETRA.Config;

namespace v0
{
    class CNTStateItem
    {
        unsafe static internal void ParseCntValue(string readValue, Int64* ev, string* valDT)
        {
            string[] valueList = readValue.Split(new char[2] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
            *ev = Int64.Parse(valueList[0]);
            *valDT = valueList[1] + " " + valueList[2];
        }
    }
}
