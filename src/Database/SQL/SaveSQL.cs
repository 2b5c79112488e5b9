using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace BrireRen.Database.SQL
{
    /// <summary>
    /// An INSERT whose scalar is the new row's "ID". Values go in as parameters: a row as its Id,
    /// an enum as its number, null as NULL.
    /// </summary>
    public class SaveSQL
    {
        protected DBTable table;
        protected List<string> columns = new List<string>();
        protected List<FbParameter> parameters = new List<FbParameter>();

        public SaveSQL(DBTable table)
        {
            this.table = table;
        }

        public FbParameter[] Parameters
        {
            get { return parameters.ToArray(); }
        }

        public void AddField(DBField field, object value)
        {
            if (value is DBRow)
            {
                value = ((DBRow)value).Id;
            }
            else if (value is Enum)
            {
                value = Convert.ToInt32(value);
            }
            columns.Add(DBField.Quote(field.Name));
            parameters.Add(new FbParameter("@p" + parameters.Count, value ?? DBNull.Value));
        }

        public override string ToString()
        {
            List<string> names = new List<string>();
            foreach (FbParameter parameter in parameters)
            {
                names.Add(parameter.ParameterName);
            }
            return "INSERT INTO " + DBField.Quote(table.Name) + " (" + string.Join(", ", columns.ToArray())
                + ") VALUES (" + string.Join(", ", names.ToArray()) + ") RETURNING \"ID\"";
        }
    }
}
