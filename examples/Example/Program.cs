/*
 * Starts the example: points RegistrySettings at Example.fdb beside the executable and creates
 * that database from Database/Schema.sql when the file is missing. It then tests a connection,
 * imports SampleReport.xml and saves it. A form then shows the saved reports in a grid docked left
 * and an appointment book filling the rest. The report must be saved before FillRows reads the
 * rows back through database.RowList, or it would not be listed.
 */
using System;
using System.IO;
using System.Windows.Forms;
using BrireRen.Database;
using BrireRen.Objects;
using BrireRen.SolveControls;
using BrireRen.SolveControls.AppointmentBook;
using BrireRen.SolveControls.Solve_iGrid;
using BrireRen.Utilities;
using TenTec.Windows.iGridLib;

namespace Example
{
    /// <summary>
    /// Connects to the Firebird server with the registry's settings, creating the database from
    /// the shipped schema when it is missing, imports and saves the sample report, and shows the
    /// saved reports beside an appointment book.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            RegistrySettings.ProgramName = "BrireRenExample";
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            RegistrySettings.DatabasePath = Path.Combine(folder, "Example.fdb");
            // Only a missing file leads to creation; an existing file is used as it is.
            if (!File.Exists(RegistrySettings.DatabasePath))
            {
                FbDatabase.CreateNewDatabase(RegistrySettings.DatabasePath, Path.Combine(folder, "Database", "Schema.sql"),
                    RegistrySettings.DatabaseUsername, RegistrySettings.DatabasePassword, RegistrySettings.DatabaseServer, RegistrySettings.DatabasePort);
            }
            FbDatabase database = new FbDatabase(RegistrySettings.DatabaseUsername, RegistrySettings.DatabasePassword,
                RegistrySettings.DatabasePath, RegistrySettings.DatabaseServer, RegistrySettings.DatabasePort);
            database.TestConnection();
            Report.Import(Path.Combine(folder, "SampleReport.xml")).Save();

            SolveForm form = new SolveForm();
            form.Text = "BrireRen example";
            form.ClientSize = new System.Drawing.Size(900, 500);

            Solve_iGrid reports = new Solve_iGrid();
            reports.Name = "Reports";
            reports.Dock = DockStyle.Left;
            reports.Width = 300;
            reports.RowTextVisible = true;
            // Each row is asked for the value under the key "Name"; with RowTextVisible set, its
            // "RowText" value is shown too.
            reports.Cols.AddRange(new[] { new iGColPattern { Key = "Name", Text = "Report" } });
            reports.FillRows(database.RowList<Report>());

            AppointmentBook book = new AppointmentBook();
            book.Dock = DockStyle.Fill;
            book.Columns.Add(new BookColumn("Room 1", 1));
            book.Columns.Add(new BookColumn("Room 2", 2));
            // Today from 9:00 to 10:30; the final 2 is the same number given to the "Room 2"
            // column.
            AppointmentBlock appointment = new AppointmentBlock(DateTime.Today, new TimeSpan(9, 0, 0), new TimeSpan(10, 30, 0), "Ann Smith", 2);
            appointment.Colour = System.Drawing.Color.LightGreen;
            book.AppointmentBlocks.Add(appointment);

            // The Fill control is added before the Left one because WinForms docks from the last
            // added control to the first. The grid takes its 300 pixels first and the book fills
            // what remains; in the other order the book would lie under the grid.
            form.Controls.Add(book);
            form.Controls.Add(reports);
            Application.Run(form);
        }
    }
}
