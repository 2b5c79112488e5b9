/*
 * Writes a table, given as a list of rows that each hold cell objects, to a file either as CSV or
 * as an XML spreadsheet. ExportUnknown picks the writer from the file name's extension. Each
 * writer first makes the name end with its own extension and reports success as a bool instead of
 * throwing. XLS output is the same XML spreadsheet saved under an .xls name.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace BrireRen.Utilities {
    public class GenericExport {
        public enum ExportType { CSV, XML, XLS }

        /// <summary>
        /// The check ignores case, so "data.CSV" is kept as it is and "data" becomes "data.csv".
        /// XML and XLS both map to ".xls".
        /// </summary>
        private static string CorrectExtension(string filename, ExportType exportType) {
            filename = filename.Trim();
            string extension = "";
            switch (exportType) {
                case ExportType.CSV: extension = ".csv"; break;
                case ExportType.XML:
                case ExportType.XLS: extension = ".xls"; break;
            }
            if (!filename.ToLower().EndsWith(extension)) {
                filename = filename + extension;
            }
            return filename;
        }
        /// <summary>
        /// Matching ignores case and surrounding spaces. Any other extension writes nothing and
        /// returns false.
        /// </summary>
        public static bool ExportUnknown(string filename, List<List<object>> rows) {
            bool success = false;
            filename = filename.Trim();
            if (filename.ToLower().EndsWith(".csv")) {
                success = ExportToCSV(filename, rows);
            }
            else if (filename.ToLower().EndsWith(".xml")) {
                success = ExportToXML(filename, rows);
            }
            else if (filename.ToLower().EndsWith(".xls")) {
                success = ExportToXLS(filename, rows);
            }
            return success;
        }
        /// <summary>
        /// A null rows list writes nothing and returns false, and so does any exception raised
        /// while writing.
        /// </summary>
        public static bool ExportToCSV(string filename, List<List<object>> rows) {
            bool success = false;
            try {
                if (rows != null) {
                    filename = CorrectExtension(filename, ExportType.CSV);
                    StreamWriter outFile = new StreamWriter(filename);
                    foreach (List<object> row in rows) {
                        string outRow = "";
                        foreach (object item in row) {
                            if (item != null) {
                                // Each field is quoted and inner quotes are doubled, so He said
                                // "hi" becomes "He said ""hi""". A null item becomes an empty
                                // quoted field.
                                outRow += "\"" + (item.ToString() ?? "").Replace("\"", "\"\"") + "\"" + ",";
                            }
                            else {
                                outRow += "\"\"" + ",";
                            }
                        }
                        // Drops the comma after the last field, so an empty row writes an empty
                        // line.
                        if (outRow.EndsWith(",")) {
                            outRow = outRow.Substring(0, outRow.Length - 1);
                        }
                        outFile.WriteLine(outRow);
                    }
                    outFile.Close();
                    success = true;
                }
            }
            catch (Exception) {
                success = false;
            }
            return success;
        }
        /// <summary>
        /// Writes a SpreadsheetML workbook holding one sheet. The first row becomes grey header
        /// text, and later cells get a style chosen by their runtime type. The number of Column
        /// elements comes from the first row.
        /// </summary>
        public static bool ExportToXML(string filename, List<List<object>> rows) {

            bool success = false;
            StreamWriter outFile = null;
            try {
                if (rows != null) {
                    filename = CorrectExtension(filename, ExportType.XML);
                    outFile = new StreamWriter(filename);
                    outFile.WriteLine("<?xml version=\"1.0\"?>");
                    outFile.WriteLine("<Workbook xmlns=\"urn:schemas-microsoft-com:office:spreadsheet\" xmlns:o=\"urn:schemas-microsoft-com:office:office\" xmlns:x=\"urn:schemas-microsoft-com:office:excel\" xmlns:ss=\"urn:schemas-microsoft-com:office:spreadsheet\">");
                    outFile.WriteLine("<Styles>");
                    outFile.WriteLine("<Style ss:ID=\"Header\"><NumberFormat ss:Format=\"@\"/><Interior ss:Color=\"#C0C0C0\" ss:Pattern=\"Solid\"/></Style>");
                    outFile.WriteLine("<Style ss:ID=\"String\"><NumberFormat ss:Format=\"@\"/></Style>");
                    outFile.WriteLine("<Style ss:ID=\"Date\"><NumberFormat ss:Format=\"" + BrireRen.Objects.Formats.DateStringFormat + "\"/></Style>");
                    outFile.WriteLine("<Style ss:ID=\"DateTime\"><NumberFormat ss:Format=\"" + BrireRen.Objects.Formats.DateStringFormat + " " + BrireRen.Objects.Formats.TimeStringFormat + "\"/></Style>");
                    outFile.WriteLine("<Style ss:ID=\"Decimal\"><NumberFormat ss:Format=\"0.00\"/></Style>");
                    outFile.WriteLine("<Style ss:ID=\"Integer\"><NumberFormat ss:Format=\"0\"/></Style>");
                    outFile.WriteLine("</Styles>");
                    outFile.WriteLine("<Worksheet ss:Name=\"Sheet1\">");
                    outFile.WriteLine("<Table>");
                    if (rows.Count > 0) {
                        for (int i = 0; i < rows[0].Count; i++) {
                            outFile.WriteLine("<Column/>");
                        }
                        foreach (List<object> row in rows) {
                            outFile.WriteLine("<Row>");
                            foreach (object item in row) {
                                if (item != null) {
                                    // This is a reference comparison with the first list, so only
                                    // that row gets the header style, whatever its items hold.
                                    if (row == rows[0]) {
                                        outFile.WriteLine("<Cell ss:StyleID=\"Header\"><Data ss:Type=\"String\">" + System.Security.SecurityElement.Escape(item.ToString()) + "</Data></Cell>");
                                    }
                                    else if (item is DateTime) {
                                        DateTime outDate = (DateTime)item;
                                        // Spreadsheet dates start in 1900, so earlier years are
                                        // moved into 1900 with month, day and time kept. For
                                        // example, a date in 1899 gains one year.
                                        if (outDate.Year < 1900) {
                                            outDate = outDate.AddYears(1900 - outDate.Year);
                                        }
                                        // A time of exactly midnight picks the date-only style,
                                        // and any other time keeps the time part. Either way the
                                        // value is written in the invariant yyyy-MM-ddTHH:mm:ss
                                        // form.
                                        if (outDate.TimeOfDay == TimeSpan.Zero) {
                                            outFile.WriteLine("<Cell ss:StyleID=\"Date\"><Data ss:Type=\"DateTime\">" + outDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "</Data></Cell>");
                                        }
                                        else {
                                            outFile.WriteLine("<Cell ss:StyleID=\"DateTime\"><Data ss:Type=\"DateTime\">" + outDate.ToString("yyyy-MM-ddTHH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "</Data></Cell>");
                                        }
                                    }
                                    else if (item is int || item is long) {
                                        outFile.WriteLine("<Cell ss:StyleID=\"Integer\"><Data ss:Type=\"Number\">" + item.ToString() + "</Data></Cell>");
                                    }
                                    else if (item is double) {
                                        // Invariant culture keeps a dot as the decimal separator
                                        // whatever the current culture is.
                                        outFile.WriteLine("<Cell ss:StyleID=\"Decimal\"><Data ss:Type=\"Number\">" + ((double)item).ToString(System.Globalization.CultureInfo.InvariantCulture) + "</Data></Cell>");
                                    }
                                    else {
                                        // SecurityElement.Escape turns &, <, >, quotes and
                                        // apostrophes into XML entities.
                                        outFile.WriteLine("<Cell ss:StyleID=\"String\"><Data ss:Type=\"String\">" + System.Security.SecurityElement.Escape(item.ToString()) + "</Data></Cell>");
                                    }
                                }
                                else {
                                    // A null item still writes a cell, so later values stay in
                                    // their columns.
                                    outFile.WriteLine("<Cell ss:StyleID=\"String\"><Data ss:Type=\"String\"></Data></Cell>");
                                }
                            }
                            outFile.WriteLine("</Row>");
                        }
                    }
                    outFile.WriteLine("</Table></Worksheet></Workbook>");
                    outFile.Close();
                    success = true;
                }
            }
            catch {
                success = false;
            }
            finally {
                // Releases the file when an exception skips the close inside try. Closing an
                // already closed writer does nothing.
                if (outFile != null) {
                    outFile.Close();
                }
            }
            return success;
        }
        /// <summary>
        /// Produces the same XML; CorrectExtension makes the name end in .xls.
        /// </summary>
        public static bool ExportToXLS(string filename, List<List<object>> rows) {

            return ExportToXML(filename, rows);
        }
    }
}
