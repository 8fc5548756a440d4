/*
 * Formats a duration in seconds as a months-and-days phrase, using unit words the caller passes
 * in; leftover hours and seconds are dropped.
 */
namespace LORRELIX.SolviTroSDK.Helpers;

public class CalculateLifespan
{
    /// <summary>
    /// Equals about 30.44 days, so the part left after whole months can hold 30 whole days, which
    /// is handled below.
    /// </summary>
    private const double PerMonthSeconds = 2629746;
    private const double PerDaySeconds = 86400;
    private const double PerMonthDays = 30;

    public static string CreateLifespanString(double? cookieMaxAgeSeconds, string lifespanDay, string lifespanDays,
        string lifespanMonth, string lifespanMonths)
    {
        if (cookieMaxAgeSeconds is null or <= 0)
            return "0 " + lifespanDays;

        var inSeconds = (double)cookieMaxAgeSeconds;

        var remainder = inSeconds % PerMonthSeconds;
        var minusRemainder = inSeconds - remainder;
        var months = minusRemainder / PerMonthSeconds;

        var remainderDayInSeconds = remainder % PerDaySeconds;
        var minusRemainderDay = remainder - remainderDayInSeconds;
        var days = minusRemainderDay / PerDaySeconds;

        // Example: 5,229,746 s gives 1 month with 2,600,000 s left, which floors to 30 days, so
        // the result becomes 2 months.
        if (days == PerMonthDays)
        {
            months += 1;
            days = 0;
        }

        var lifespan = "";

        if (months > 0)
        {
            lifespan += months;
            if (months == 1) lifespan += " " + lifespanMonth;
            else lifespan += " " + lifespanMonths;
        }

        if (days > 0)
        {
            if (lifespan.Length > 0) lifespan += " ";
            lifespan += days;
            if (days == 1) lifespan += " " + lifespanDay;
            else lifespan += " " + lifespanDays;
        }

        // A duration under one day yields an empty string, e.g. 3600 gives 0 months and 0 days.
        return lifespan;
    }
}
