/*
 * Unit tests pin down the shared utility helpers by their observable results: text spacing, date
 * and money rounding, hashing, registration checks, SQL date-grouping clauses, CSV and
 * spreadsheet-XML export, and registry-backed settings. Each test calls static helpers directly
 * with fixed inputs and compares exact strings or values, so a change in any helper's formatting
 * shows up here.
 */
using System;
using System.IO;
using System.Collections.Generic;
using BrireRen.Objects;
using BrireRen.Objects.Date;
using BrireRen.Utilities;
using Xunit;

namespace BrireRen.Tests
{
    public class UtilitiesTests
    {
        [Fact]
        public void RoundingAndDateHelpers()
        {
            Assert.Equal("New Order", Utilities.Utilities.SpaceOutCapitals("NewOrder"));
            // Exactly 30 seconds rounds down and 31 rounds up, so 10:04:30 keeps minute 4 while
            // 10:04:31 becomes 10:05.
            Assert.Equal(new DateTime(2026, 1, 1, 10, 5, 0), Utilities.Utilities.RoundSeconds(new DateTime(2026, 1, 1, 10, 4, 31)));
            Assert.Equal(new DateTime(2026, 1, 1, 10, 4, 0), Utilities.Utilities.RoundSeconds(new DateTime(2026, 1, 1, 10, 4, 30)));
            // With a 15-minute step, 10:07 goes up to 10:15 or down to 10:00 depending on the
            // flag.
            Assert.Equal(new DateTime(2026, 1, 1, 10, 15, 0), Utilities.Utilities.RoundMinutes(new DateTime(2026, 1, 1, 10, 7, 0), 15, true));
            Assert.Equal(new DateTime(2026, 1, 1, 10, 0, 0), Utilities.Utilities.RoundMinutes(new DateTime(2026, 1, 1, 10, 7, 0), 15, false));
            // Rounding up from 10:59:45 crosses the hour to 11:00, so the helper must carry
            // minutes into hours.
            Assert.Equal(new DateTime(2026, 1, 1, 11, 0, 0), Utilities.Utilities.RoundMinutes(new DateTime(2026, 1, 1, 10, 59, 45), 15, true));
            // 2028 is a leap year, so February ends on the 29th.
            Assert.Equal(new DateTime(2028, 2, 29), Utilities.Utilities.GetLastDayOfMonth(new DateTime(2028, 2, 10)));
            Assert.Equal(new DateTime(2026, 12, 31), Utilities.Utilities.GetLastDayOfYear(new DateTime(2026, 2, 10)));
            Assert.Matches("^[0-9]{14}$", Utilities.Utilities.DateTimeStamp());
            // Amounts snap to the nearest 0.05: 1.03 to 1.05, 1.02 to 1.00, and negatives mirror
            // positives (-1.03 to -1.05).
            Assert.Equal(1.05, Utilities.Utilities.RoundToNearestFiveCents(1.03), 6);
            Assert.Equal(1.00, Utilities.Utilities.RoundToNearestFiveCents(1.02), 6);
            Assert.Equal(-1.05, Utilities.Utilities.RoundToNearestFiveCents(-1.03), 6);
            Assert.EndsWith("  30.5 mins", Formats.TimeRangeString(new DateTime(2026, 1, 1, 9, 0, 0), new DateTime(2026, 1, 1, 9, 30, 30)));
            Assert.Equal(TimeSpan.FromMinutes(90), new TimeRange(DateTime.Today, DateTime.Today.AddMinutes(90)).Span);
        }

        [Fact]
        public void CryptographyAndRegistrationKeysAreUpperCaseMd5()
        {
            // The hash is expected as 32 uppercase hexadecimal characters.
            Assert.Equal("CE1473CF80C6B3FDA8E3DFC006ADC315", Cryptography.Encrypt("abc"));
            Registration registration = new Registration();
            registration.Email = "ann@example.org";
            registration.Date = new DateTime(2008, 9, 23);
            // Validation fails both with no key set and with a 16-character key that does not
            // match.
            Assert.False(registration.Validate());
            registration.Key = "0123456789ABCDEF";
            Assert.False(registration.Validate());
        }

        [Fact]
        public void DateGroupBuildsSelectAndGroupClauses()
        {
            DateGroup month = new DateGroup(GroupDate.Month, "d");
            // Month grouping groups by year first, then month, so the same month in different
            // years stays apart.
            Assert.Equal("EXTRACT(YEAR FROM d), EXTRACT(MONTH FROM d)", month.GroupString());
            Assert.StartsWith("(CASE WHEN EXTRACT(MONTH FROM d) = 1 THEN 'JAN' ", month.SelectString());
            Assert.EndsWith("END)||'-'||EXTRACT(YEAR FROM d)", month.SelectString());
            // For a Month group, ToString yields "1".
            Assert.Equal("1", month.ToString());
            Assert.Equal("EXTRACT(YEAR FROM d)", new DateGroup(GroupDate.Year, "d").SelectString());
            Assert.StartsWith("EXTRACT(DAY FROM d)||'-'||(CASE", new DateGroup(GroupDate.Day, "d").SelectString());
            // The parameterless constructor defaults to Month grouping.
            Assert.Equal(GroupDate.Month, new DateGroup().Type);
        }

        [Fact]
        public void ExportsQuoteAndTypeTheirCells()
        {
            List<List<object>> rows = new List<List<object>>
            {
                new List<object> { "Name", "When", "Count", "Price" },
                new List<object> { "say \"hi\" & <go>", new DateTime(1800, 5, 6, 7, 8, 0), 3, 2.5 },
                new List<object> { null, new DateTime(2026, 1, 2), 4L, "x" }
            };
            // A random temp name keeps runs apart; the exporters append ".csv" and ".xls"
            // themselves.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.True(GenericExport.ExportToCSV(file, rows));
            // Every CSV cell is quoted and inner quotes are doubled; the date cell uses the
            // current culture's default DateTime text.
            Assert.Equal("\"say \"\"hi\"\" & <go>\",\"" + rows[1][1] + "\",\"3\",\"2.5\"", File.ReadAllLines(file + ".csv")[1]);
            // A null cell is written as an empty quoted string.
            Assert.Equal("\"\",\"" + rows[2][1] + "\",\"4\",\"x\"", File.ReadAllLines(file + ".csv")[2]);

            // The culture's decimal comma and time separator stay out of the cells.
            Culture.Run("fi-FI", () => Assert.True(GenericExport.ExportToXML(file, rows)));
            string xml = File.ReadAllText(file + ".xls");
            // Quotes, ampersands and angle brackets in text are XML-escaped.
            Assert.Contains("<Data ss:Type=\"String\">say &quot;hi&quot; &amp; &lt;go&gt;</Data>", xml);
            Assert.Contains("<Cell ss:StyleID=\"DateTime\"><Data ss:Type=\"DateTime\">1900-05-06T07:08:00</Data>", xml);
            // A date with no time part gets the Date style, while one with a time gets DateTime.
            Assert.Contains("<Cell ss:StyleID=\"Date\"><Data ss:Type=\"DateTime\">2026-01-02T00:00:00</Data>", xml);
            // A long is styled Integer and a double Decimal, with a dot despite the fi-FI culture.
            Assert.Contains("<Cell ss:StyleID=\"Integer\"><Data ss:Type=\"Number\">4</Data>", xml);
            Assert.Contains("<Cell ss:StyleID=\"Decimal\"><Data ss:Type=\"Number\">2.5</Data>", xml);
            // Export returns false rather than throwing when given no rows.
            Assert.False(GenericExport.ExportToCSV(file, null));
        }

        [Fact]
        public void RegistrySettingsWriteAndReadBack()
        {
            // A unique program name gives a fresh settings area, so the reads below see defaults:
            // localhost, port 3050 and user SYSDBA.
            RegistrySettings.ProgramName = "BrireRenTests" + Guid.NewGuid().ToString("N");
            Assert.Equal("localhost", RegistrySettings.DatabaseServer);
            Assert.Equal(3050, RegistrySettings.DatabasePort);
            RegistrySettings.DatabaseServer = "127.0.0.1";
            RegistrySettings.DatabasePort = 3051;
            RegistrySettings.DefaultCurrencyCode = "NZD";
            Assert.Equal("127.0.0.1", RegistrySettings.DatabaseServer);
            Assert.Equal(3051, RegistrySettings.DatabasePort);
            Assert.Equal("NZD", RegistrySettings.DefaultCurrencyCode);
            Assert.Equal("SYSDBA", RegistrySettings.DatabaseUsername);
        }
    }
}
