/*
 * Defines a stored report: its SQL text with placeholders, its parameters and its output fields,
 * plus running, importing, exporting and printing it. Reading SQL expands the placeholders from
 * Params. The @-functions it expands also rewrite the display format of the matching field, so
 * formats are current only once the query text has been built. ReportObjects runs that text
 * through Load and returns a table whose first row is the Fields list and whose later rows hold
 * values in the same field order; Export and Print both consume that table. Params and Fields load
 * lazily by report id and are cached, and Save writes the report before them so they can take its
 * id.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;
using System.Xml;
using BrireRen.Database;

namespace BrireRen.Objects
{
  #region Enums

  /// <summary>
  /// Grouping granularity for the date functions. Param values are cast to it, and BuildSQL writes
  /// its integer value (Day 0, Month 1, Year 2) for $-placeholders.
  /// </summary>
  public enum GroupDate
  {
    Day,
    Month,
    Year
  }
  #endregion

  [DBTable("Report")]
  public class Report : DBRow, SolveControls.Solve_iGrid.ISolve_iGridRow
  {
    #region Local Variables
    private string name;
    private string description;
    private string baseSql;
    List<ReportParam> paramList;
    List<ReportField> fieldList;
    #endregion

    public string Replace;

    #region Public Properties
    /// <summary>
    /// The unique name of the report.
    /// </summary>
    [DBField("Name")]
    public string Name
    {
      get
      {
        return name;
      }
      set
      {
        name = value;
      }
    }
    /// <summary>
    /// The description of the report.
    /// </summary>
    [DBField("Description")]
    public string Description
    {
      get
      {
        return description;
      }
      set
      {
        description = value;
      }
    }
    /// <summary>
    /// The SQL that makes up the query for the report.
    /// Note: This contains parameters.
    /// </summary>
    [DBField("SQL")]
    public string BaseSQL
    {
      get
      {
        return baseSql;
      }
      set
      {
        baseSql = value;
      }
    }
    /// <summary>
    /// Recomputed on every read, so parameter changes take effect on the next Load. When the SQL
    /// holds @-functions, each read also resets the GROUP_DATE or FORMATTED_DATE field format as a
    /// side effect.
    /// </summary>
    public string SQL
    {
      get
      {
        return BuildSQL(baseSql);
      }
    }

    /// <summary>
    /// Runs the query each time it is read. Row 0 holds the ReportField objects themselves as
    /// headers, and each later row holds one value per field in Fields order, read from the column
    /// named by the field's Key. Any exception, from the query or a cast, yields null rather than a
    /// partial table, and the reader is closed either way.
    /// </summary>
    public List<List<object>> ReportObjects
    {
      get
      {
        List<List<object>> returnValue = new List<List<object>>();
        FbDataReader reader = null;
        try
        {
          reader = Load();
          List<object> labelList = new List<object>();
          foreach (ReportField fd in Fields)
          {
            labelList.Add(fd);
          }
          returnValue.Add(labelList);
          while (reader.Read())
          {
            List<object> row = new List<object>();
            foreach (ReportField fd in Fields)
            {
              // Check for special value database column.
              if (fd.Key == "GROUP_DATE")
              {
                // The Last Day of the Month/Year is displayed.
                ReportParam groupDateParam = null;
                // The grouping param is found by its variable text, and the first match wins.
                foreach (ReportParam param in Params)
                {
                  if (param.Variable == "@group_date")
                  {
                    groupDateParam = param;
                    break;
                  }
                }
                if (groupDateParam != null)
                {
                  // The column is unboxed directly, so the query must return a date here; a null
                  // value throws and the whole result becomes null.
                  DateTime value = (DateTime)reader[fd.Key];
                  // A null param value means Day, so the date is kept as returned. For Month, a
                  // value grouped to the first of a month is shown as that month's last day; for
                  // Year, as the year's last day.
                  switch ((GroupDate)(groupDateParam.Value ?? GroupDate.Day))
                  {
                    case GroupDate.Day:
                      break;
                    case GroupDate.Month:
                      value = Utilities.Utilities.GetLastDayOfMonth(value);
                      break;
                    case GroupDate.Year:
                      value = Utilities.Utilities.GetLastDayOfYear(value);
                      break;
                  }
                  row.Add(value);
                }
                else
                {
                  row.Add(reader[fd.Key]);
                }
              }
              else
              {
                row.Add(reader[fd.Key]);
              }
            }
            returnValue.Add(row);
          }
        }

        catch (Exception)
        {
          returnValue = null;
        }
        finally
        {
          if (reader != null)
          {
            reader.Close();
          }
        }

        return returnValue;
      }
    }

    /// <summary>
    /// Loaded once from rows whose report_id equals this report's Id and then cached. An unsaved
    /// report with a null Id gets an empty list that Import and callers can add to. Later database
    /// changes are not seen by this instance.
    /// </summary>
    public List<ReportParam> Params
    {
      get
      {
        if (paramList == null)
        {
          FbDatabase database = DBAccess.Database;
          if (Id != null)
          {
            paramList = new List<ReportParam>(database.RowList<ReportParam>("report_id", Id));
          }
          else
          {
            paramList = new List<ReportParam>();
          }
        }
        return paramList;
      }
    }

    /// <summary>
    /// Loaded and cached the same way as Params, keyed on report_id.
    /// </summary>
    public List<ReportField> Fields
    {
      get
      {
        if (fieldList == null)
        {
          FbDatabase database = DBAccess.Database;
          if (Id != null)
          {
            fieldList = new List<ReportField>(database.RowList<ReportField>("report_id", Id));
          }
          else
          {
            fieldList = new List<ReportField>();
          }
        }
        return fieldList;
      }
    }
    #endregion

    public Report()
    {

    }

    /// <summary>
    /// Expands placeholders in one pass over Params, in list order. A variable containing $ is
    /// replaced as text wherever it occurs. A variable containing @ instead consumes the first @
    /// left in the SQL, so @-params pair with @-functions by position, not by name. Any other
    /// variable throws.
    /// </summary>
    private string BuildSQL(string sql)
    {
      string replaceValue;
      foreach (ReportParam param in Params)
      {
        if (param.Variable.Contains("$"))
        {
          if (param.Type == typeof(DateTime))
          {
            DateTime value;
            // A null date defaults to today, written as year-month-day with no time part.
            if (param.Value == null)
            {
              value = DateTime.Now.Date;
            }
            else
            {
              value = (DateTime)param.Value;
            }
            replaceValue = value.ToString("yyyy-MM-dd");
          }
          else
          {
            if (param.Value == null)
            {
              replaceValue = "";
            }
            else if (param.Value.GetType().IsEnum)
            {
              int value = (int)param.Value;
              replaceValue = value.ToString();
            }
            else
            {
              // Invariant culture writes a decimal as 1.5 whatever the machine's locale.
              replaceValue = Convert.ToString(param.Value, System.Globalization.CultureInfo.InvariantCulture);
            }
          }
          sql = sql.Replace(param.Variable, replaceValue);
        }
        else if (param.Variable.Contains("@"))
        {
          // If no @ is left in the SQL, the param is skipped.
          if (sql.Contains("@"))
          {
            // The function runs from the @ to the next closing parenthesis, so its argument must
            // not contain one; e.g. '@group_date(s.sold)' is cut out whole and handed to
            // ProcessFunction.
            int startPos = sql.IndexOf('@');
            int endPos = sql.IndexOf(')', startPos);
            int len = endPos - startPos + 1;
            string orgFunc = sql.Substring(startPos, len);
            string newFunc = ProcessFunction(orgFunc, param.Value);
            sql = sql.Replace(orgFunc, newFunc);
          }
        }
        else
        {
          throw new Exception("Param type not implemented: " + param.Variable);
        }
      }
      return sql;
    }

    private string ProcessFunction(string func, object value)
    {
      string returnValue = "";
      int startPos = func.IndexOf('(');
      int endPos = func.IndexOf(')');

      string funcName = func.Substring(1, startPos - 1).Trim();
      string funcValue = func.Substring(startPos + 1, endPos - startPos - 1);
      string[] values = funcValue.Split(',');
      GroupDate groupBy;
      if (value == null)
      {
        groupBy = GroupDate.Day;
      }
      else
      {
        groupBy = (GroupDate)value;
      }
      switch (funcName)
      {
        case "group_date":
          returnValue = GroupDateFunc(values[0], groupBy);
          break;
        case "formatted_date":
          returnValue = FormattedDateFunc(values[0], groupBy);
          break;
        default:
          throw new Exception("Report function not implemented: " + funcName);
      }
      return returnValue;
    }

    /// <summary>
    /// Builds a date from extracted parts joined with dots. Month forces day 1 and Year forces
    /// month and day 1, so all rows in one period get the same value and group together. For Month
    /// on column d the result is cast(extract(year from d)||'.'||extract(month from d)||'.'||1 as
    /// date) as "GROUP_DATE". The GROUP_DATE field's display format is set to match.
    /// </summary>
    private string GroupDateFunc(string dateField, GroupDate groupBy)
    {
      string year = "extract(year from " + dateField + ")";
      string month = "extract(month from " + dateField + ")";
      string day = "extract(day from " + dateField + ")";
      string concat = "||'.'||";
      string returnValue = "";
      string format = "";

      switch (groupBy)
      {
        case GroupDate.Day:
          returnValue = year + concat + month + concat + day;
          format = "{0:dd MMM yyyy}";
          break;
        case GroupDate.Month:
          returnValue = year + concat + month + concat + "1";
          format = "{0:MMM yyyy}";
          break;
        case GroupDate.Year:
          returnValue = year + concat + "1" + concat + "1";
          format = "{0:yyyy}";
          break;
      }
      ChangeFieldFormat("GROUP_DATE", format);
      return "cast(" + returnValue + " as date) as \"GROUP_DATE\"";
    }

    /// <summary>
    /// Unlike GroupDateFunc, the full date is kept, so rows are not merged; the granularity only
    /// changes how FORMATTED_DATE is displayed, e.g. Year shows just the year.
    /// </summary>
    private string FormattedDateFunc(string dateField, GroupDate groupBy)
    {
      string year = "extract(year from " + dateField + ")";
      string month = "extract(month from " + dateField + ")";
      string day = "extract(day from " + dateField + ")";
      string concat = "||'.'||";
      string returnValue = year + concat + month + concat + day;
      string format = "";

      switch (groupBy)
      {
        case GroupDate.Day:
          format = "{0:dd MMM yyyy}";
          break;
        case GroupDate.Month:
          format = "{0:MMM yyyy}";
          break;
        case GroupDate.Year:
          format = "{0:yyyy}";
          break;
      }
      ChangeFieldFormat("FORMATTED_DATE", format);
      return "cast(" + returnValue + " as date) as \"FORMATTED_DATE\"";
    }

    /// <summary>
    /// Only the first field with the key is updated; if none matches, nothing changes.
    /// </summary>
    private void ChangeFieldFormat(string key, string format)
    {
      foreach (ReportField field in Fields)
      {
        if (field.Key == key)
        {
          field.Format = format;
          return;
        }
      }
    }

    /// <summary>
    /// Serves the grid row interface: "Name" gives the name, "RowText" the description, and any
    /// other key an empty string.
    /// </summary>
    public object GetValue(string key)
    {
      switch (key)
      {
        case "Name":
          return Name;
        case "RowText":
          return Description;
        default:
          break;
      }
      return "";
    }

    #region SQL Methods
    /// <summary>
    /// Loads the query lines and returns the data reader.
    /// </summary>
    /// <returns>
    /// The FbDataReader that the data is stored in.
    /// </returns>
    public FbDataReader Load()
    {
      // The caller owns the returned reader and must close it, as ReportObjects does.
      return (FbDataReader)DBAccess.Database.ExecuteLoad(SQL);
    }
    #endregion

    /// <summary>
    /// Reads a report definition with a forward-only reader. Element names are lowercased. The
    /// report, field and param elements set the current parent, and field and param also start a
    /// new object. Each text node is assigned by the most recent element name, with name and type
    /// also depending on that parent. A field or param is added to the report when its end tag is
    /// reached.
    /// </summary>
    public static Report Import(string filename)
    {
      Report returnValue = new Report();

      XmlTextReader reader = new XmlTextReader(filename);
      // A null resolver stops the reader from fetching external DTDs or entities.
      reader.XmlResolver = null;
      ReportField field = new ReportField();
      ReportParam param = new ReportParam();
      string nodeName = "";
      string nodeValue = "";
      string parentNode = "";

      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element: // The node is an element.
            nodeName = reader.Name.ToLower();
            switch (nodeName)
            {
              case "report":
                parentNode = nodeName;
                break;
              case "field":
                field = new ReportField();
                parentNode = nodeName;
                break;
              case "param":
                param = new ReportParam();
                parentNode = nodeName;
                break;
            }
            break;
          case XmlNodeType.Text:
            nodeValue = reader.Value;
            switch (nodeName)
            {
              case "name":
                switch (parentNode)
                {
                  case "report":
                    returnValue.Name = nodeValue;
                    break;
                  case "field":
                    field.Name = nodeValue;
                    break;
                  case "param":
                    param.Name = nodeValue;
                    break;
                }
                break;
              case "description":
                returnValue.Description = nodeValue;
                break;
              case "sql_name":
                field.Key = nodeValue;
                break;
              case "format":
                field.Format = nodeValue;
                break;
              case "alignment":
                switch (nodeValue.ToLower())
                {
                  case "left":
                    field.Alignment = FieldAlignment.Left;
                    break;
                  case "right":
                    field.Alignment = FieldAlignment.Right;
                    break;
                  case "centre":
                    field.Alignment = FieldAlignment.Centre;
                    break;
                }
                break;
              case "query":
                returnValue.BaseSQL = nodeValue;
                break;
              case "variable":
                param.Variable = nodeValue;
                break;
              case "type":
                switch (parentNode)
                {
                  case "param":
                    param.TypeName = nodeValue;
                    break;
                  case "field":
                    field.TypeName = nodeValue;
                    break;
                }
                break;
              // Parsed as an enum of the param's type, so param.Type must already be an enum type
              // when this element is read.
              case "default":
                param.Value = Enum.Parse(param.Type, nodeValue);
                break;
              case "replace":
                returnValue.Replace = nodeValue;
                break;
            }
            break;
          case XmlNodeType.EndElement:
            switch (reader.Name.ToLower())
            {
              case "field":
                returnValue.Fields.Add(field);
                break;
              case "param":
                returnValue.Params.Add(param);
                break;
            }
            break;
        }
      }
      reader.Close();
      // Return the report that was imported.
      return returnValue;
    }

    /// <summary>
    /// Each format receives ReportObjects, so the query runs once per export; a null or unlisted
    /// type goes to ExportUnknown.
    /// </summary>
    public bool Export(string filename, Utilities.GenericExport.ExportType? exportType)
    {
      bool returnValue = false;
      switch (exportType)
      {
        case Utilities.GenericExport.ExportType.CSV:
          returnValue = Utilities.GenericExport.ExportToCSV(filename, ReportObjects);
          break;
        case Utilities.GenericExport.ExportType.XML:
          returnValue = Utilities.GenericExport.ExportToXML(filename, ReportObjects);
          break;
        case Utilities.GenericExport.ExportType.XLS:
          returnValue = Utilities.GenericExport.ExportToXLS(filename, ReportObjects);
          break;
        default:
          returnValue = Utilities.GenericExport.ExportUnknown(filename, ReportObjects);
          break;
      }
      return returnValue;
    }

    /// <summary>
    /// Prints the rows as a table on the default printer, a column for each field; false when the
    /// report cannot be run.
    /// </summary>
    public bool Print()
    {
      bool returnValue = false;
      List<List<object>> objects = ReportObjects;
      if (objects != null)
      {
        Utilities.Printing.SolvePrintTableBlock table = new Utilities.Printing.SolvePrintTableBlock();
        foreach (ReportField field in Fields)
        {
          Utilities.Printing.SolvePrintColumn column = new Utilities.Printing.SolvePrintColumn(field.Name);
          switch (field.Alignment)
          {
            case FieldAlignment.Right:
              column.Format.Alignment = System.Drawing.StringAlignment.Far;
              break;
            case FieldAlignment.Centre:
              column.Format.Alignment = System.Drawing.StringAlignment.Center;
              break;
          }
          table.Columns.Add(column);
        }
        // Starts at 1 to skip the header row of ReportField objects; the columns were already
        // built from Fields.
        for (int rowIndex = 1; rowIndex < objects.Count; rowIndex++)
        {
          Utilities.Printing.SolvePrintRow row = new Utilities.Printing.SolvePrintRow();
          for (int fieldIndex = 0; fieldIndex < Fields.Count; fieldIndex++)
          {
            // A field format is a composite format string such as {0:MMM yyyy}; an empty one
            // prints the value as is.
            string format = string.IsNullOrEmpty(Fields[fieldIndex].Format) ? "{0}" : Fields[fieldIndex].Format;
            row.Values.Add(string.Format(format, objects[rowIndex][fieldIndex]));
          }
          table.Rows.Add(row);
        }
        Utilities.Printing.SolvePrintEngine engine = new Utilities.Printing.SolvePrintEngine();
        engine.Blocks.Add(table);
        // The table breaks the page at MaxY, leaving room for its "Continued" line.
        System.Drawing.Printing.PageSettings page = engine.Document.DefaultPageSettings;
        table.MaxY = page.Bounds.Bottom - page.Margins.Bottom - 40;
        engine.Print();
        returnValue = true;
      }
      return returnValue;
    }

    #region Database Methods

    /// <summary>
    /// Override the save method.
    /// </summary>
    public override int? Save()
    {
      // The report is written first so that its returned id can be stamped on each field and param
      // before they are saved.
      int? returnValue = base.Save();

      // Save the fields.
      foreach (ReportField field in Fields)
      {
        field.ReportId = returnValue.Value;
        field.Save();
      }
      // Save the params.
      foreach (ReportParam param in Params)
      {
        param.ReportId = returnValue.Value;
        param.Save();
      }
      return returnValue;
    }
    #endregion
  }
}
