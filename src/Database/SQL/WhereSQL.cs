/*
 * Builds the text of a SQL WHERE condition from three parallel lists of field, operator and value.
 * The constructor supplies the first condition and And appends more. ToString walks the lists by
 * index, turning each operator into its SQL symbol with ConvertOperator and each value into a
 * literal with ConvertValue, then joins the conditions with AND. The lists are only ever appended
 * together, so index i names one condition in all three.
 */
using System;
using System.Collections.Generic;

namespace BrireRen.Database.SQL
{
    public class WhereSQL
    {
        List<DBField> fieldList = new List<DBField>();
        List<OperatorSQL> operatorList = new List<OperatorSQL>();
        List<object> valueList = new List<object>();

        public WhereSQL(DBField field, OperatorSQL op, object value)
        {
            fieldList.Add(field);
            operatorList.Add(op);
            valueList.Add(value);
        }

        public override string ToString()
        {
            string returnString = "";
            for (int i = 0; i < fieldList.Count; i++)
            {
                string fieldString;
                // A DateTime value also casts the field to DATE, so both sides compare as dates
                // and the column's time of day plays no part.
                if (valueList[i] is DateTime)
                {
                    fieldString = "CAST(" + fieldList[i].ToString() + " AS DATE)";
                }
                else
                {
                    fieldString = fieldList[i].ToString();
                }
                // Each condition ends with a space, so the result has a trailing space. For IsNull
                // the value is skipped and ConvertValue is never called, which lets a null value
                // pass there.
                returnString += fieldString + " " 
                    + ConvertOperator(operatorList[i]) + " " 
                    + (operatorList[i] == OperatorSQL.IsNull ? "" : ConvertValue(valueList[i])) + " ";
                // AND goes between conditions only, never after the last one.
                if (i != fieldList.Count - 1)
                {
                    returnString += "AND ";
                }
            }
            return returnString;
        }

        public void And(DBField field, OperatorSQL op, object value)
        {
            fieldList.Add(field); 
            operatorList.Add(op);
            valueList.Add(value); 
        }

        private string ConvertOperator(OperatorSQL op)
        {
            string returnString = ""; 
            switch (op)
            {
                case OperatorSQL.NotEqual:
                    returnString = "<>";
                    break;

                case OperatorSQL.IsNull:
                    returnString = "IS NULL";
                    break;

                case OperatorSQL.Like:
                    returnString = "LIKE";
                    break;

                case OperatorSQL.Equal:
                    returnString = "=";
                    break;

                case OperatorSQL.In:
                    returnString = "IN";
                    break;

                case OperatorSQL.LessThan:
                    returnString = "<";
                    break;

                case OperatorSQL.GreaterThan:
                    returnString = ">";
                    break;

                case OperatorSQL.LessThanEqualTo:
                    returnString = "<=";
                    break;

                case OperatorSQL.GreaterThanEqualTo:
                    returnString = ">=";
                    break;

                // Any OperatorSQL value without a case here makes ToString throw.
                default:
                    //Not defined error
                    throw new Exception("Operator not defined: " + op.ToString());
            }
            return returnString;
        }

        private string ConvertValue(object value)
        {
            string returnString = "";
            // A null value throws here because GetType is called on it; only the IsNull path
            // avoids this call.
            Type type = value.GetType(); 
            // Strings are tested before IEnumerable, since a string is itself enumerable and would
            // otherwise become a list of characters. Embedded quotes are doubled, so it's becomes
            // 'it''s'.
            if (type == typeof(string))
            {
                returnString = "'" + value.ToString().Replace("'", "''") + "'";
            }
            else if(type == typeof(DateTime))
            {
                DateTime date = (DateTime)value;
                returnString = "CAST('" + date.ToString("yyyy-MM-dd") + "' AS DATE)";
            }
            else if (value is System.Collections.IEnumerable)
            {
                // Collections, as used with IN, become a parenthesised list with each item
                // converted recursively, so new[] {1, 2} gives (1, 2) and new[] {"a"} gives ('a').
                List<string> values = new List<string>();
                foreach (object item in (System.Collections.IEnumerable)value)
                {
                    values.Add(ConvertValue(item));
                }
                returnString = "(" + string.Join(", ", values.ToArray()) + ")";
            }
            else
            {
                // Numbers and other types use the invariant culture, so 1.5 is written with a dot
                // in any locale.
                returnString = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
            }
            return returnString;
        }
    }
}
