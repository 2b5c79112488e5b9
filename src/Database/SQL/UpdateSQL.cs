/*
 * Reuses SaveSQL's columns and parameters to build an UPDATE of one row by id instead of an
 * INSERT.
 */
using FirebirdSql.Data.FirebirdClient;

namespace BrireRen.Database.SQL
{
    /// <summary>
    /// An UPDATE of the row whose "ID" is Id.
    /// </summary>
    public class UpdateSQL : SaveSQL
    {
        private int id;

        public UpdateSQL(DBTable table, int id)
            : base(table)
        {
            this.id = id;
            // @id goes in before any AddField, so the parameter for column i is at index i + 1.
            // With fields NAME and TYPE this gives SET "NAME" = @p1, "TYPE" = @p2.
            parameters.Add(new FbParameter("@id", id));
        }

        public int Id
        {
            get { return id; }
        }

        public override string ToString()
        {
            string sql = "UPDATE " + DBField.Quote(table.Name) + " SET ";
            for (int i = 0; i < columns.Count; i++)
            {
                sql += (i > 0 ? ", " : "") + columns[i] + " = " + parameters[i + 1].ParameterName;
            }
            return sql + " WHERE \"ID\" = @id";
        }
    }
}
