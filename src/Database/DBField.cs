using System;

namespace BrireRen.Database
{
    /// <summary>
    /// Maps a field or property to a column. Identifiers are written quoted and upper-cased, as
    /// in Schema.sql, so that names such as DATE and VALUE are taken as names.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property, Inherited = true)]
    public class DBField : Attribute
    {
        private string name;
        private DBTable table;

        public DBField(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get { return name; }
        }

        public DBTable Table
        {
            get { return table; }
            set { table = value; }
        }

        public static string Quote(string identifier)
        {
            return "\"" + identifier.ToUpper() + "\"";
        }

        /// <summary>
        /// The column under its table's alias, e.g. "ENUM"."TYPE".
        /// </summary>
        public override string ToString()
        {
            return Quote(table.DefaultKey) + "." + Quote(name);
        }
    }
}
