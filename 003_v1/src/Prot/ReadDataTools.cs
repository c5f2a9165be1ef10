namespace v1;

using System;
using ZALTETRA;

// Даты начала текущих суток, месяца и года учёта (по расчётному дню) и текущее время счётчика.
internal static class ReadDataTools
{
    // текущее время счётчика - задача чтения данных
    public static DateTime GetCurrentDTTime(SESSION Session)
    {
        throw new NotImplementedException();
    }

    public static DateTime GetCurrentDate(DateTime dt)
    {
        return new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0);
    }

    // месяц учёта начинается в расчётный день billingDay (1..28); до него - предыдущий месяц
    public static DateTime GetCurrentMonth(DateTime dt, int billingDay)
    {
        var day = billingDay < 1 ? 1 : billingDay;
        var dt1 = new DateTime(dt.Year, dt.Month, day, 0, 0, 0);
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
