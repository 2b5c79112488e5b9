/*
 * Describes one column of a report as a row of the Report_Fields table, tied to its report by
 * ReportId. Each DBField attribute maps a member to a column, and Key is read from SQL_Name. The
 * column's type is stored as a type-name string but held as a System.Type, and TypeName converts
 * between the two.
 */
using BrireRen.Database;
using System;

namespace BrireRen.Objects
{
    [DBTable("Report_Fields")]
    public class ReportField : DBRow
    {
        [DBField("Report_Id")]
        public int ReportId;
        private string key;
        [DBField("SQL_Name")]
        public string Key
        {
            get
            {
                return key;
            }
            set
            {
                key = value;
            }
        }

        private string name;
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

        private string format;
        [DBField("Format")]
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        private FieldAlignment alignment;
        [DBField("Alignment")]
        public FieldAlignment Alignment
        {
            get
            {
                return alignment;
            }
            set
            {
                alignment = value;
            }
        }

        /// <summary>
        /// Backs both TypeName and Type. TypeName reads back type.FullName, or an empty string
        /// while no type is set.
        /// </summary>
        private Type type;
        [DBField("Type")]
        public string TypeName
        {
            get
            {
                if (type != null)
                {
                    return type.FullName;
                }
                return "";
            }
            set
            {
                // A null value keeps the current type. A name that Type.GetType cannot resolve
                // leaves type null, so TypeName then reads as an empty string.
                if (value != null)
                    type = Type.GetType(value);
            }
        }
        public Type Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        public ReportField() { }
        /// <summary>
        /// Sets only the key and name backing fields; the other columns keep their defaults until
        /// assigned.
        /// </summary>
        public ReportField(string key, string name)
        {
            this.key = key;
            this.name = name;
        }

        /// <summary>
        /// Returns Name, so a list that displays the object shows the field's Name.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
