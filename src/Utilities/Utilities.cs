/*
 * Static helpers for text, time and amount rounding: splitting PascalCase words, snapping DateTime
 * values to whole minutes or minute steps, finding the last day of a month or year, building a
 * compact timestamp and rounding amounts to a step.
 */
using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using FirebirdSql.Data.FirebirdClient;
using BrireRen.Forms;

namespace BrireRen.Utilities
{
    public class Utilities
    {
        /// <summary>
        /// Puts a space before each capital A to Z, then trims the leading one: "OrderTotal"
        /// becomes "Order Total", and "ID" becomes "I D".
        /// </summary>
        public static string SpaceOutCapitals(string str)
        {
            string tmp = "";
            foreach (char letter in str.ToCharArray())
            {
                if (letter >= 'A' && letter <= 'Z')
                {
                    tmp += " ";
                }
                tmp += letter;
            }
            return tmp.Trim();

        }

        /// <summary>
        /// MinValue and MaxValue pass through unchanged, so adding a minute cannot overflow. Only
        /// seconds above 30 round up: 10:04:31 becomes 10:05:00, while 10:04:30 becomes 10:04:00.
        /// </summary>
        public static DateTime RoundSeconds(DateTime dt)
        {
            DateTime tmp = dt;
            if (tmp > DateTime.MinValue && tmp < DateTime.MaxValue)
            {
                if (tmp.Second > 30)
                {
                    tmp = tmp.AddMinutes(1);
                }

                tmp = tmp.AddSeconds(-tmp.Second);
                tmp = tmp.AddMilliseconds(-tmp.Millisecond);
            }

            return tmp;
        }


        /// <summary>
        /// Snaps to a multiple of minuteInterval counted from the hour, and minuteInterval must not
        /// be zero. With 15: rounding up, 10:52 becomes 11:00; otherwise the remainder must exceed
        /// 15 / 2, which is 7 in integer division, so 10:52 gives 10:45 and 10:53 gives 11:00.
        /// </summary>
        public static DateTime RoundMinutes(DateTime dt, int minuteInterval, bool roundUp)
        {
            DateTime tmp = dt;
            if (tmp > DateTime.MinValue && tmp < DateTime.MaxValue)
            {
                int actualMinutes = dt.Minute;
                // Back to the hour; the seconds are dropped, not rounded into the next hour.
                tmp = tmp.Date.AddHours(tmp.Hour);
                int quotient = actualMinutes / minuteInterval;
                int remainder = actualMinutes % minuteInterval;
                if (roundUp)
                {
                    if (remainder > 0)
                    {
                        quotient++;
                    }
                }
                else
                {
                    if (remainder > (minuteInterval / 2))
                    {
                        quotient++;
                    }
                }

                tmp = tmp.AddMinutes(quotient * minuteInterval);
            }
            return tmp;

        }

        /// <summary>
        /// Keeps the time of day: back to day 1, forward one month, back one day, so the 10th of a
        /// 30-day month gives day 30.
        /// </summary>
        public static DateTime GetLastDayOfMonth(DateTime dt)
        {
            DateTime firstDayOfTheMonth = dt.AddDays(-(dt.Day - 1));
            DateTime lastDayOfTheMonth = firstDayOfTheMonth.AddMonths(1).AddDays(-1);

            return lastDayOfTheMonth;
        }

        /// <summary>
        /// Same steps by year: back to the first day, forward a year, back a day, keeping dt's time
        /// of day.
        /// </summary>
        public static DateTime GetLastDayOfYear(DateTime dt)
        {
            DateTime firstDayOfTheYear = dt.AddDays(-(dt.DayOfYear - 1));
            DateTime lastDayOfTheYear = firstDayOfTheYear.AddYears(1).AddDays(-1);
            return lastDayOfTheYear;
        }

        /// <summary>
        /// Fourteen digits in year, month, day, hour, minute, second order, so stamps sort by time
        /// as strings; two calls within one second give the same value.
        /// </summary>
        public static string DateTimeStamp()
        {
            string filename = "";
            DateTime dt = DateTime.Now;
            filename += dt.Year.ToString("0000");
            filename += dt.Month.ToString("00");
            filename += dt.Day.ToString("00");
            filename += dt.Hour.ToString("00");
            filename += dt.Minute.ToString("00");
            filename += dt.Second.ToString("00");
            return filename;
        }

        public static double RoundToNearestFiveCents(double amount)
        {
            return RoundToNearest(amount, 0.05);
        }

        public static double RoundToNearestCent(double amount)
        {
            return RoundToNearest(amount, 0.01);
        }

        public static double RoundToNearest(double amount, double round)
        {
            double newAmount = amount;
            double remainder = amount % round;
            // % keeps the sign of a negative amount; the remainder is measured up from the step
            // below in either case.
            if (remainder < 0)
            {
                remainder += round;
            }
            // Ties round down. With step 0.05, 1.23 leaves about 0.03, which is over 0.025, so
            // about 0.02 is added to give 1.25; results are doubles and can carry small binary
            // errors.
            if (remainder > round / 2)
            {
                newAmount += (round - remainder);
            }
            else
            {
                newAmount -= remainder;
            }
            return newAmount;
        }
    }
}
