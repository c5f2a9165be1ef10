namespace v1;

using System;
using System.Globalization;
using ZALTETRA;
using static ce308.Prot;

// Даты начала текущих суток, месяца и года учёта (по расчётному дню) и текущее время счётчика.
internal static class ReadDataTools
{
    // текущее время счётчика: дата DATE_ (ww.dd.mm.yy) и время TIME_ (hh:mm:ss); сессия открыта
    public static DateTime GetCurrentDTTime(SESSION Session)
    {
        dll.Read("DATE_()");
        var date = dll.valuesArr[0];
        dll.Read("TIME_()");
        // The last 8 characters of DATE_ are dd.mm.yy, so the weekday prefix is dropped. Any other
        // layout makes ParseExact throw.
        return DateTime.ParseExact(date.Substring(date.Length - 8) + " " + dll.valuesArr[0], "dd.MM.yy HH:mm:ss", CultureInfo.InvariantCulture);
    }

    // открыть сессию, если её ещё не открыли (закрывает её вызвавший по *IsOpenSes)
    public static unsafe void OpenSes(SESSION Session, bool* IsOpenSes)
    {
        if (!*IsOpenSes)
        {
            dll.OpenSesWhithIdentif(Session, true);
            *IsOpenSes = true;
        }
    }

    // значения параметра счётчика NAME(args); ответ ERR.. (нет данных за эту дату) - пустой массив
    public static string[] ReadValues(SESSION Session, string param)
    {
        dll.ReadFastWithERR(Session, param);
        string[] val;
        // The group key is the text before '(', so a param without '(' throws. A missing group or
        // an ERR reply gives an empty array, and callers test its length.
        if (!dll.groupValues.TryGetValue(param.Substring(0, param.IndexOf('(')), out val) || (val.Length > 0 && val[0].StartsWith("ERR")))
            return new string[0];
        return val;
    }

    // дата счётчика "dd.mm.yy" (в списках LST0n - и с временем "dd.mm.yy,hh:mm")
    public static DateTime ToDate(string text)
    {
        // Any time part after the comma is ignored.
        return DateTime.ParseExact(text.Trim().Split(',')[0], "dd.MM.yy", CultureInfo.InvariantCulture);
    }

    // начало периода, который кончается в DT (хост задаёт периоды их концом): 0 - сутки, 1 - месяц, 2 - год
    public static DateTime GetPeriodStart(DateTime DT, int valueType)
    {
        switch (valueType)
        {
            case 1:
                // Example: DT 01.03 and DT 15.03 both give 01.02. For type 2, any DT in a year
                // gives 1 January of the year before. For the default, DT 02.03 00:00 gives 01.03.
                DT = DT.AddMonths(-1);
                return new DateTime(DT.Year, DT.Month, 1);
            case 2:
                return new DateTime(DT.Year - 1, 1, 1);
            default:
                return DT.AddDays(-1).Date;
        }
    }

    public static DateTime GetCurrentDate(DateTime dt)
    {
        return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
    }

    // месяц учёта начинается в расчётный день billingDay (1..28); до него - предыдущий месяц
    public static DateTime GetCurrentMonth(DateTime dt, int billingDay)
    {
        // Values below 1 become 1. A day past the month's length (e.g. 30 in February) makes the
        // DateTime constructor throw.
        var day = billingDay < 1 ? 1 : billingDay;
        var dt1 = new DateTime(dt.Year, dt.Month, day, 0, 0, 0);
        // Example: dt 10.05 with billing day 15 gives 15.04; dt 20.05 gives 15.05.
        return dt < dt1 ? dt1.AddMonths(-1) : dt1;
    }

    // год учёта начинается в расчётный день января
    public static DateTime GetCurrentYear(DateTime dt, int billingDay)
    {
        var day = billingDay < 1 ? 1 : billingDay;
        var dt1 = new DateTime(dt.Year, 1, day, 0, 0, 0);
        return dt < dt1 ? dt1.AddYears(-1) : dt1;
    }
}

// Глубина месячного архива (последний индекс, GetMonthDateFix: 40 месяцев)
internal static class Globals
{
    public static int ce = 40;
}
