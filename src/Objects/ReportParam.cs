/*
 * Holds one report parameter: a display name, a variable name, a type stored by its type name, and
 * a value stored as the default value. The DBTable and DBField attributes name the table and
 * columns it maps to. Value converts the stored object into the parameter's type on read and
 * write. Type or TypeName must therefore be set before Value is used, because with a null type,
 * type.IsEnum throws.
 */
using System;
using BrireRen.Database;
using TenTec.Windows.iGridLib;

namespace BrireRen.Objects {
    [DBTable("Parameters")]
    public class ReportParam : DBRow {
        string variable;
        string name;

        object value;
        Type type;

        [DBField("Report_Id")]
        public int ReportId;
        [DBField("Name")]
        public string Name {
            get {
                return name;
            }
            set {
                name = value;
            }
        }

        [DBField("Variable_Name")]
        public string Variable {
            get {
                return variable;
            }
            set {
                variable = value;
            }
        }
        
        /// <summary>
        /// Type.GetType yields null for a name it cannot resolve, and this getter throws whenever
        /// type is null.
        /// </summary>
        [DBField("Type")]
        public string TypeName {
            get {
                return type.FullName;
            }
            set {
                type = Type.GetType(value);
            }
        }

        public Type Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        }

        /// <summary>
        /// Shares its field with Value, so setting Value also changes what is saved as the default.
        /// </summary>
        [DBField("Default_Value")]
        public object DefaultValue {
            get {
                return this.value;
            }
            set {
                this.value = value;
            }
        }

        /// <summary>
        /// With no stored value, a DateTime parameter reads as today's date at midnight and an enum
        /// reads as the first entry of Enum.GetValues. Stored values go through ToString and are
        /// parsed back, so a member name and its numeric text such as "2" both return the enum
        /// member. Other types return the stored object unchanged, including null.
        /// </summary>
        public object Value {
            get {
                object value = DefaultValue;
                if (value == null) {
                    if (type == typeof(DateTime)) {
                        value = DateTime.Now.Date;
                    }
                    if (type.IsEnum) {
                        value = Enum.GetValues(type).GetValue(0);
                    }
                }
                if (type == typeof(DateTime)) {
                    return DateTime.Parse(value.ToString());
                }
                else if (type.IsEnum) {
                    return Enum.Parse(type, value.ToString());
                }
                else {
                    return value;
                }
            }
            set {
                // Enum.Parse accepts a member name or its numeric text. A null is stored as is, so
                // the getter falls back to its default again.
                if (type.IsEnum && value != null) {
                    this.value = Enum.Parse(type, value.ToString());
                }
                else {
                    this.value = value;
                }
            }
        }

        public ReportParam() { }
        /// <summary>
        /// Sets no type, so Type or TypeName must be assigned before Value is read.
        /// </summary>
        public ReportParam(string name, object value) {
            this.name = name;
            this.value = value;
        }
    }
}
