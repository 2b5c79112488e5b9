/*
 * Holds shared date and time format strings and builds a readable label for a time range.
 */
using System;

namespace BrireRen.Objects
{
    public class Formats
    {
        public static string DefaultDateFormat = "yyyy/MM/dd";
        public static string DateStringFormat = "dd MMM yyyy";
        public static string TimeStringFormat = "hh:mm:ss AM/PM";

        public static string TimeRangeString(DateTime start, DateTime finish)
        {
            TimeSpan span = (finish - start);
            // TotalMinutes is a double, so a 90-second span prints as 1.5 mins.
            return start.ToShortTimeString() + "-" + finish.ToShortTimeString() + "  " + span.TotalMinutes.ToString() + " mins";
        }
    }
}
