/*
 * Tests Report: importing the sample definition from XML, saving and reloading it, building SQL
 * from the base text and parameters, turning query results into rows, exporting to CSV and
 * spreadsheet XML, and printing. Parameters named with $ go into the SQL as literal values.
 * @group_date and @formatted_date expand into Firebird date expressions, and the chosen grouping
 * also sets the date field's display format. The printing tests read back the PDF written by the
 * CUPS PDF printer using pdftotext and pdfinfo, so they need those tools and that printer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using BrireRen.Database;
using BrireRen.Objects;
using BrireRen.Utilities;
using BrireRen.Utilities.Printing;
using Xunit;

namespace BrireRen.Tests
{
    public class ReportTests
    {
        /// <summary>
        /// A fresh database for each test, so the registration counts below see only the rows each
        /// test saves.
        /// </summary>
        private FbDatabase database = TestDatabase.Create();
        private static readonly string SampleReport = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleReport.xml");

        /// <summary>
        /// Each string is parsed with DateTime.Parse in the current culture and saved as a
        /// registration named after it.
        /// </summary>
        private void Register(params string[] dates)
        {
            foreach (string date in dates)
            {
                Registration registration = new Registration();
                registration.Name = "User " + date;
                registration.Date = DateTime.Parse(date);
                registration.Save();
            }
        }

        /// <summary>
        /// Single throws unless exactly one parameter has this variable name.
        /// </summary>
        private static ReportParam Param(Report report, string variable)
        {
            return report.Params.Single(p => p.Variable == variable);
        }

        [Fact]
        public void ImportReadsFieldsAndParams()
        {
            // In the sample, the to-date parameter has no default and takes today as its value.
            // Group_date takes Month.
            Report report = Report.Import(SampleReport);

            Assert.Equal("Registrations", report.Name);
            Assert.StartsWith("SELECT @group_date(", report.BaseSQL);
            Assert.Equal(new[] { "GROUP_DATE", "REGISTRATIONS" }, report.Fields.Select(f => f.Key));
            Assert.Equal(FieldAlignment.Right, report.Fields[1].Alignment);
            // The count field is typed long, which matches what ReportObjects later yields for
            // counts.
            Assert.Equal(typeof(long), report.Fields[1].Type);
            Assert.Equal(DateTime.Now.Date, Param(report, "$to_date").Value);
            Assert.Null(Param(report, "$to_date").DefaultValue);
            Assert.Equal(GroupDate.Month, Param(report, "@group_date").Value);
        }

        [Fact]
        public void SavedReportReadsItsFieldsAndParamsBack()
        {
            // Save returns the new id. The reloaded report must keep its field names, alignment
            // and each field's ReportId, along with its parameter types and values.
            int? id = Report.Import(SampleReport).Save();

            Report read = database.RowList<Report>(id.Value)[0];
            Assert.Equal("Registrations", read.Name);
            Assert.Equal(new[] { "Period", "Registrations" }, read.Fields.Select(f => f.Name));
            Assert.Equal(FieldAlignment.Right, read.Fields[1].Alignment);
            Assert.All(read.Fields, f => Assert.Equal(id.Value, f.ReportId));
            Assert.Equal(GroupDate.Month, Param(read, "@group_date").Value);
            Assert.Equal(typeof(DateTime), Param(read, "$to_date").Type);
        }

        [Fact]
        public void SqlPutsInValuesAndGroupsDates()
        {
            Report report = Report.Import(SampleReport);
            Param(report, "$to_date").Value = new DateTime(2026, 3, 31);

            string sql = report.SQL;
            // Dates go into the SQL quoted in year-month-day form. Month grouping rebuilds each
            // date as day 1 of its month and shows the field as month and year. Year grouping also
            // fixes the month at 1 and shows only the year.
            Assert.Contains("<= '2026-03-31'", sql);
            Assert.Contains("cast(extract(year from r.\"DATE\")||'.'||extract(month from r.\"DATE\")||'.'||1 as date) as \"GROUP_DATE\"", sql);
            Assert.Equal("{0:MMM yyyy}", report.Fields[0].Format);

            Param(report, "@group_date").Value = GroupDate.Year;
            Assert.Contains("||'.'||1||'.'||1 as date)", report.SQL);
            Assert.Equal("{0:yyyy}", report.Fields[0].Format);

            // The formatted_date expression rebuilds the date down to its day. The new field still
            // takes the year-only format set by the grouping.
            report.BaseSQL = "SELECT @formatted_date(r.\"DATE\") FROM \"REGISTRATION\" r";
            report.Fields.Add(new ReportField("FORMATTED_DATE", "Date"));
            Assert.Contains("extract(day from r.\"DATE\") as date) as \"FORMATTED_DATE\"", report.SQL);
            Assert.Equal("{0:yyyy}", report.Fields[2].Format);

            // A number goes into the SQL with a decimal point in any culture.
            ReportParam rate = new ReportParam("Rate", 2.5);
            rate.Variable = "$rate";
            rate.Type = typeof(double);
            report.Params.Add(rate);
            report.BaseSQL = "SELECT \"NAME\" FROM \"ENUM\" WHERE \"VALUE\" < $rate";
            Culture.Run("fi-FI", () => Assert.EndsWith("< 2.5", report.SQL));
        }

        [Fact]
        public void ReportObjectsGivesFieldsThenRows()
        {
            // Two registrations fall in January, one in March and one in May. The May one lies
            // after the to-date set below.
            Register("2026-01-05 10:00", "2026-01-20", "2026-03-03", "2026-05-01");
            Report report = Report.Import(SampleReport);
            Param(report, "$to_date").Value = new DateTime(2026, 3, 31);

            List<List<object>> objects = report.ReportObjects;
            // Row 0 holds the ReportField objects themselves, and each later row holds one group.
            // Under month grouping the period is the last day of its month and the count is a
            // long: January gives 2 and March gives 1.
            Assert.Same(report.Fields[0], objects[0][0]);
            Assert.Equal(3, objects.Count);
            Assert.Equal(new object[] { new DateTime(2026, 1, 31), 2L }, objects[1]);
            Assert.Equal(new object[] { new DateTime(2026, 3, 31), 1L }, objects[2]);

            // Year grouping folds the three registrations in range into one row dated at the end
            // of the year.
            Param(report, "@group_date").Value = GroupDate.Year;
            Assert.Equal(new object[] { new DateTime(2026, 12, 31), 3L }, report.ReportObjects[1]);
            // A group_date with no value groups by day, as its SQL does.
            Param(report, "@group_date").Type = typeof(string);
            Param(report, "@group_date").DefaultValue = null;
            Assert.Equal(new object[] { new DateTime(2026, 1, 5), 1L }, report.ReportObjects[1]);

            // A query that fails makes ReportObjects null, and Print then returns false.
            report.BaseSQL = "SELECT nothing FROM nowhere";
            Assert.Null(report.ReportObjects);
            Assert.False(report.Print());

            // Each read closes its reader, which ends the reader's transaction.
            IDataReader open = database.ExecuteLoad("SELECT COUNT(*) FROM MON$TRANSACTIONS WHERE MON$ATTACHMENT_ID = CURRENT_CONNECTION");
            open.Read();
            Assert.Equal(1, Convert.ToInt32(open[0]));
            open.Close();
        }

        [Fact]
        public void ExportWritesCsvXmlAndXls()
        {
            Register("2026-02-02");
            Report report = Report.Import(SampleReport);
            // The name has no extension. CSV adds .csv, and both the XML and XLS types write a
            // .xls file.
            string file = Path.Combine(TestDatabase.Folder, Guid.NewGuid().ToString("N"));

            Assert.True(report.Export(file, GenericExport.ExportType.CSV));
            Assert.Equal("\"Period\",\"Registrations\"", File.ReadAllLines(file + ".csv")[0]);
            // The CSV quotes every value, counts included.
            Assert.EndsWith(",\"1\"", File.ReadAllLines(file + ".csv")[1]);

            Assert.True(report.Export(file + "-xml", GenericExport.ExportType.XML));
            Assert.True(report.Export(file + "-xls", GenericExport.ExportType.XLS));
            foreach (string name in new[] { file + "-xml.xls", file + "-xls.xls" })
            {
                XmlDocument workbook = new XmlDocument();
                workbook.Load(name);
                XmlNodeList data = workbook.GetElementsByTagName("Data", "urn:schemas-microsoft-com:office:spreadsheet");
                Assert.Equal(new[] { "Period", "Registrations", "2026-02-28T00:00:00", "1" }, data.Cast<XmlNode>().Select(n => n.InnerText));
            }

            // With no type given, the extension decides. A csv or xml name succeeds, with the xml
            // one written as .xml.xls, while a txt name fails.
            Assert.True(report.Export(file + ".csv", null));
            Assert.True(report.Export(file + ".xml", null));
            Assert.True(File.Exists(file + ".xml.xls"));
            Assert.False(report.Export(file + ".txt", null));
        }

        [Fact]
        public void PrintMakesAPdfOverSeveralPages()
        {
            // 120 rows fill three pages. The value column is zero-padded to three digits and right
            // aligned.
            for (int i = 0; i < 120; i++)
            {
                DBEnum row = new DBEnum();
                row.Type = "Print";
                row.Name = "Row " + i.ToString("00");
                row.Value = i;
                row.Save();
            }
            Report report = new Report();
            report.BaseSQL = "SELECT \"NAME\", \"VALUE\" FROM \"ENUM\" ORDER BY \"VALUE\"";
            report.Fields.Add(new ReportField("NAME", "Name"));
            ReportField value = new ReportField("VALUE", "Value");
            value.Format = "{0:000}";
            value.Alignment = FieldAlignment.Right;
            report.Fields.Add(value);

            // One second is taken off so the PDF's write time, compared against this, is not
            // missed through clock rounding.
            DateTime started = DateTime.Now.AddSeconds(-1);
            Assert.True(report.Print());

            string pdf = PrintedPdf(started, "Row 119");
            string text = Run("pdftotext", "-layout \"" + pdf + "\" -") + Run("pdfinfo", "\"" + pdf + "\"");
            Assert.Matches(@"Row 00 +000", text);
            Assert.Contains("Continued on next page...", text);
            Assert.Matches(@"Row 119 +119", text);
            Assert.Matches(@"Pages: +3\b", text);
            // Every page is drawn at one scale, with the right-aligned heading over its values.
            double[] rightEdges = Regex.Matches(Run("pdftotext", "-bbox \"" + pdf + "\" -"), "xMax=\"([0-9.]+)\"[^>]*>(Value|000)<").Cast<Match>()
                .Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            // Four matches are expected: the Value heading on each of the three pages plus the one
            // value printed as 000. Their right edges must agree within one point.
            Assert.Equal(4, rightEdges.Length);
            Assert.InRange(rightEdges.Max() - rightEdges.Min(), 0, 1);
        }

        [Fact]
        public void TableBlockPrintsEveryRowUnderItsIndentedHeading()
        {
            // A one-column table with three rows, printed by itself through a SolvePrintEngine.
            SolvePrintTableBlock table = new SolvePrintTableBlock();
            table.Columns.Add(new SolvePrintColumn("Name"));
            foreach (string name in new[] { "Alpha", "Bravo", "Charlie" })
            {
                SolvePrintRow row = new SolvePrintRow();
                row.Values.Add(name);
                table.Rows.Add(row);
            }
            // Indented this far down, no row ends above MaxY: each page still prints one.
            table.Indent = new Point(50, 50);
            table.MaxY = 150;
            SolvePrintEngine engine = new SolvePrintEngine();
            engine.Blocks.Add(table);
            DateTime started = DateTime.Now.AddSeconds(-1);
            engine.Print();

            string pdf = PrintedPdf(started, "Charlie");
            Match[] words = Regex.Matches(Run("pdftotext", "-bbox \"" + pdf + "\" -"), "xMin=\"([0-9.]+)\"[^>]*>(Name|Alpha|Bravo|Charlie)<").Cast<Match>().ToArray();
            // Each row lands on its own page under a repeated heading.
            Assert.Equal(new[] { "Name", "Alpha", "Name", "Bravo", "Name", "Charlie" }, words.Select(m => m.Groups[2].Value));
            // The rows start at the heading's left edge.
            double[] leftEdges = words.Select(m => double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();
            Assert.InRange(leftEdges.Max() - leftEdges.Min(), 0, 3);
        }

        /// <summary>
        /// The newest PDF that the CUPS PDF printer wrote since started, once its text holds last;
        /// CUPS writes it a little after the job is sent.
        /// </summary>
        private static string PrintedPdf(DateTime started, string last)
        {
            // Polls every half second for up to thirty seconds, and returns null if no new PDF
            // holding the text appears.
            string folder = Path.Combine(Environment.GetEnvironmentVariable("HOME"), "PDF");
            for (int i = 0; i < 60; i++)
            {
                Thread.Sleep(500);
                // Takes the newest PDF written at or after started.
                string pdf = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.pdf").OrderByDescending(File.GetLastWriteTime).FirstOrDefault(f => File.GetLastWriteTime(f) >= started) : null;
                if (pdf != null && Run("pdftotext", "\"" + pdf + "\" -").Contains(last))
                    return pdf;
            }
            return null;
        }

        /// <summary>
        /// Runs the program without the shell and returns its standard output. Reading the output
        /// before WaitForExit keeps a full pipe from stalling the child process.
        /// </summary>
        private static string Run(string program, string arguments)
        {
            ProcessStartInfo start = new ProcessStartInfo(program, arguments);
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }
    }
}
