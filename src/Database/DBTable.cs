using System;

namespace BrireRen.Database
{
    /// <summary>
    /// Names the table a row class maps to. DefaultKey is the table's alias in a SELECT; it is the
    /// upper-cased name unless set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class DBTable : Attribute
    {
        private string name;
        private string defaultKey;

        public DBTable(string name)
        {
            this.name = name;
            this.defaultKey = name.ToUpper();
        }

        public string Name
        {
            get { return name; }
        }

        public string DefaultKey
        {
            get { return defaultKey; }
            set { defaultKey = value; }
        }
    }
}
