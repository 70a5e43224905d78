using System;

/// <summary>
/// Dates travel as OLE automation dates (days since 1899-12-30 as a double), in the packets and in
/// the saved records.
/// </summary>
public static class DateTimeHelper
{
    public static double ToOADate(DateTime dateTime)
    {
        return dateTime.ToOADate();
    }

    public static DateTime FromOADate(double oaDate)
    {
        return DateTime.FromOADate(oaDate);
    }
}
