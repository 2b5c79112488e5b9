/*
 * Produces SQL fragments that bucket a date column by day, month or year, one for a select list
 * and a matching one for GROUP BY. The Type setting decides how many date parts each fragment
 * holds. Both methods read the same column name given at construction.
 */
using System; 
using System.Xml.Serialization;

namespace BrireRen.Objects.Date
{
    public class DateGroup
    {
        #region Variable

        GroupDate type;
        string fieldName;

        #endregion Variable

        #region Constructor

        /// <summary>
        /// Defaults to monthly grouping. The column name stays null here, and C# concatenation
        /// turns null into an empty string in the generated SQL.
        /// </summary>
        public DateGroup()
        {
            this.type = GroupDate.Month; 
        }

        public DateGroup(GroupDate type, string fieldName)
        {
            this.type = type;
            this.fieldName = fieldName;
        } 

        #endregion Constructor

        #region Properties

        public GroupDate Type
        {
            get { return this.type; }
            set { this.type = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Builds a readable label joined with the SQL || operator. Day gives the day number, a
        /// three-letter month and the year; Year gives only the year; any other Type gives month
        /// and year.
        /// </summary>
        public string SelectString()
        {
            string returnString = "";

            if (this.Type == GroupDate.Day)
            {
                returnString += "EXTRACT(DAY FROM " + this.fieldName + ")";
                returnString += "||'-'||";
            }

            if (this.Type != GroupDate.Year)
            {
                returnString += "(CASE "; 
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 1 THEN 'JAN' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 2 THEN 'FEB' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 3 THEN 'MAR' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 4 THEN 'APR' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 5 THEN 'MAY' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 6 THEN 'JUN' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 7 THEN 'JUL' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 8 THEN 'AUG' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 9 THEN 'SEP' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 10 THEN 'OCT' ";
                returnString += "WHEN EXTRACT(MONTH FROM " + this.fieldName + ") = 11 THEN 'NOV' ";
                // Months 1 to 11 are matched explicitly, so 12, or any other value, falls through
                // to DEC.
                returnString += "ELSE 'DEC' ";
                returnString += "END)";
                returnString += "||'-'||";
            }

            returnString += "EXTRACT(YEAR FROM " + this.fieldName + ")";
            return returnString;
        }

        /// <summary>
        /// Builds the comma-separated GROUP BY parts by prefixing, so they come out year first. Day
        /// gives EXTRACT(YEAR ...), EXTRACT(MONTH ...), EXTRACT(DAY ...), and Year gives only the
        /// year part. It groups on the numeric month, which splits rows into the same buckets as
        /// SelectString's month label.
        /// </summary>
        public string GroupString()
        {
            string returnString = ""; 
            if (this.Type == GroupDate.Day)
            {
                returnString = "EXTRACT(DAY FROM " + this.fieldName + ")" + returnString;
                returnString = ", " + returnString;
            }

            if (this.Type != GroupDate.Year)
            {
                returnString = "EXTRACT(MONTH FROM " + this.fieldName + ")" + returnString;
                returnString = ", " + returnString;
            }

            returnString = "EXTRACT(YEAR FROM " + this.fieldName + ")" + returnString;
            return returnString;
        }

        /// <summary>
        /// Returns the numeric value of the GroupDate enum as text, not its name.
        /// </summary>
        public override string ToString()
        {
            string returnString = "";
            returnString += (int)this.Type;
            return returnString;
        }

        #endregion Methods
    }
}
