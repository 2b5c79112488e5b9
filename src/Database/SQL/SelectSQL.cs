using System.Collections.Generic;

namespace BrireRen.Database.SQL
{
    /// <summary>
    /// A SELECT from one table under the alias key, with LEFT JOINs for the rows it refers to.
    /// Every column is read back by the alias AddField returns.
    /// </summary>
    public class SelectSQL
    {
        private DBTable table;
        private string key;
        private List<string> fields = new List<string>();
        private List<string> joins = new List<string>();
        private WhereSQL where;

        public SelectSQL(DBTable table, string key)
        {
            this.table = table;
            this.key = key;
        }

        public WhereSQL Where
        {
            get { return where; }
            set { where = value; }
        }

        /// <summary>
        /// Adds the column under the table alias tableKey and returns its alias, tableKey_COLUMN.
        /// </summary>
        public string AddField(string tableKey, DBField field)
        {
            string alias = (tableKey + "_" + field.Name).ToUpper();
            fields.Add(DBField.Quote(tableKey) + "." + DBField.Quote(field.Name) + " AS " + DBField.Quote(alias));
            return alias;
        }

        /// <summary>
        /// Joins joinTable under the alias keyFrom to the row of alias keyTo whose column field
        /// holds its id.
        /// </summary>
        public void AddJoin(DBTable joinTable, string keyFrom, string keyTo, DBField field)
        {
            joins.Add(" LEFT JOIN " + DBField.Quote(joinTable.Name) + " " + DBField.Quote(keyFrom)
                + " ON " + DBField.Quote(keyFrom) + ".\"ID\" = " + DBField.Quote(keyTo) + "." + DBField.Quote(field.Name));
        }

        public override string ToString()
        {
            string sql = "SELECT " + string.Join(", ", fields.ToArray())
                + " FROM " + DBField.Quote(table.Name) + " " + DBField.Quote(key)
                + string.Join("", joins.ToArray());
            if (where != null)
            {
                sql += " WHERE " + where.ToString();
            }
            return sql;
        }
    }
}
