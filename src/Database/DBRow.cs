using System.Reflection;
using BrireRen.Database.SQL;

namespace BrireRen.Database
{
    /// <summary>
    /// Base of every mapped row. Id is null until the row has been saved.
    /// </summary>
    public class DBRow
    {
        [DBField("ID")]
        public int? Id;

        /// <summary>
        /// Inserts the row when Id is null and updates it otherwise, with every DBField member but
        /// Id, then sets Id and returns it.
        /// </summary>
        public virtual int? Save()
        {
            FbDatabase database = DBAccess.Database;
            DBTable table = database.GetTable(GetType());
            SaveSQL sql = (Id == null) ? new SaveSQL(table) : new UpdateSQL(table, Id.Value);

            foreach (MemberInfo mi in database.LoadFieldsAndProperties(GetType()))
            {
                foreach (DBField field in mi.GetCustomAttributes(typeof(DBField), true))
                {
                    if (field.Name != "ID")
                    {
                        object value = (mi.MemberType == MemberTypes.Field)
                            ? ((FieldInfo)mi).GetValue(this)
                            : ((PropertyInfo)mi).GetValue(this, null);
                        sql.AddField(field, value);
                    }
                }
            }

            Id = database.ExecuteSave(sql);
            return Id;
        }
    }
}
