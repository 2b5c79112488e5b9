/*
 * Maps attribute-tagged classes to Firebird tables and runs SQL over one lazily opened connection.
 * Open connects on first use and reopens a closed connection, and every Execute method calls it
 * first. RowList builds a WhereSQL and passes it to ReadRows. ReadRows has IncludeFields add
 * joined columns to a SelectSQL while recording their keys in fieldList, then ReadInto walks the
 * same members in the same order to copy reader columns into new objects. The constructor
 * registers the instance as DBAccess.Database, and the row-mapping methods go through that shared
 * instance. Backup, Restore and CreateNewDatabase use provider services and scripts instead.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using FirebirdSql.Data.FirebirdClient;
using FirebirdSql.Data.Isql;
using FirebirdSql.Data.Services;
using System.Data;
using BrireRen.Database.SQL;
using System.Reflection;
using System.Xml.Serialization;

namespace BrireRen.Database
{
    public class FbDatabase: DBAccess, IDatabase
    {
        public const string DefaultHost = "localhost";
        public const string DefaultUsername = "SYSDBA";
        public const string DefaultPassword = "masterkey";
        public const int DefaultPort = 3050;
        
        /// <summary>
        /// Null until Connect succeeds and reset to null when Connect fails, which is how Open
        /// knows it must connect.
        /// </summary>
        private FbConnection connection;
        private string databasePath;

        private string host;
        private string username;
        private string password;
        private int port;
        /// <summary>
        /// Per-read cursor shared by ReadRows and ReadInto: fieldList holds column keys in select
        /// order, fieldIndex is the next one to consume and fieldKey the current one; since this
        /// state lives on the instance, reads on one object must not overlap.
        /// </summary>
        private int fieldIndex;
        private List<string> fieldList;
        private string fieldKey;

        /// <summary>
        /// Creates the database file, then runs every statement of the script at scriptPath on it
        /// as one batch. The existence check only sees the local file system, and the script is
        /// loaded after creation, so a missing or unparsable script throws once the empty database
        /// already exists.
        /// </summary>
        public static void CreateNewDatabase(string newDatabasePath, string scriptPath, string username, string password, string host, int port)
        {
            FbConnectionStringBuilder csb = new FbConnectionStringBuilder();
            csb.ServerType = FbServerType.Default;
            csb.Database = newDatabasePath;
            csb.DataSource = host;
            csb.UserID = username;
            csb.Password = password;
            csb.Port = port;

            if (File.Exists(csb.Database))
            {
                throw new ApplicationException("The database file '" + newDatabasePath + "' already exists.");
            }

            FbConnection.CreateDatabase(csb.ToString());

            FbScript script = FbScript.LoadFromFile(scriptPath);
            script.Parse();

            //create and attach to the new database so we can execute our script
            using (FbConnection conn = new FbConnection(csb.ToString()))
            {
                FbBatchExecution fbe = new FbBatchExecution(conn);

                foreach (FbStatement sql in script.Results)
                {
                    fbe.Statements.Add(sql);
                }

                // The using block disposes the connection whether the batch succeeds or throws.
                fbe.Execute();
            }

        }

        /// <summary>
        /// Only stores settings; nothing connects until Connect or Open. Assigning
        /// DBAccess.Database makes this the instance RowList and ReadRows query through, so the
        /// most recently constructed one is used.
        /// </summary>
        public FbDatabase(string username, string password, string databasePath, string host, int port)
        {
            this.databasePath = databasePath;
            this.host = host;
            this.username = username;
            this.password = password;
            this.port = port;
            DBAccess.Database = this;
            
        }

        /// <summary>
        /// Gives the same result as Open, so connection failures surface as exceptions rather than
        /// a false return.
        /// </summary>
        public bool TestConnection()
        {
            try
            {
                return Open();
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// Builds a fresh connection string from the stored fields on each call. On failure the
        /// connection is cleared and the cause becomes the inner exception of the thrown one.
        /// </summary>
        public bool Connect()
        {
            try
            {
                FbConnectionStringBuilder cs = new FbConnectionStringBuilder();
                cs.ServerType = FbServerType.Default;
                cs.Database = databasePath;
                cs.UserID = username;
                cs.Password = password;
                cs.DataSource = host;
                cs.Port = port;

                connection = new FbConnection(cs.ToString());
                connection.Open();
                return true;
            }
            catch (Exception ex)
            {
                connection = null;
                throw new Exception("Could not connect to database.", ex);
            }
        }

        public bool Open()
        {
            try
            {
                if (connection == null)
                {
                    Connect();
                }
                if (connection.State != ConnectionState.Open)
                {
                    connection.Open();
                }
            }
            catch
            {
                throw;
            }

            return (connection.State == ConnectionState.Open);
        }

        /// <summary>
        /// Keeps the connection object, so a later Open reopens it with the same connection string
        /// instead of building a new one.
        /// </summary>
        public void Close()
        {
            if (connection != null && connection.State == ConnectionState.Open)
            {
                connection.Close();
            }
        }

        /// <summary>
        /// Does not call Open: the connection must already exist from a successful Open or Connect,
        /// otherwise this throws NullReferenceException.
        /// </summary>
        public FbTransaction BeginTransaction()
        {
            return connection.BeginTransaction();
        }

        /// <summary>
        /// For statements whose result is not needed; the scalar is discarded. Failures become a
        /// plain Exception whose message is the SQL text, a blank line and the original exception
        /// text, with no inner exception.
        /// </summary>
        public void ExecuteOther(string sql)
        {
            try
            {
                Open();
                FbCommand command = new FbCommand(sql, connection);
                command.ExecuteScalar();
            }
            catch (Exception ex)
            {
                throw new Exception(sql + "\n\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Each string is parsed as its own script and may hold several statements; all of them are
        /// appended in order and run as one batch.
        /// </summary>
        public void ExecuteBatch(StringCollection commandList)
        {
            try
            {
                Open();
                FbBatchExecution fbe = new FbBatchExecution(connection);

                foreach (string sql in commandList)
                {
                    FbScript script = new FbScript(sql);
                    script.Parse();
                    fbe.AppendSqlStatements(script);
                }

                fbe.Execute();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void ExecuteBatch(string sql)
        {
            ExecuteBatch(new StringCollection { sql });
        }

        /// <summary>
        /// Returns the row id. For an UpdateSQL the id comes from the statement object and the
        /// query result is ignored; any other SaveSQL must return its new id as an int. The type
        /// test is exact, so a subclass of UpdateSQL takes the insert path. An id of 0 counts as
        /// failure, and that exception is caught below and wrapped again with the SQL text.
        /// </summary>
        public int ExecuteSave(SaveSQL sql)
        {
            int? id = null;

            try
            {
                Open();
                FbCommand command = new FbCommand(sql.ToString(), connection);
                command.Parameters.AddRange(sql.Parameters);
                if (sql.GetType() == typeof(UpdateSQL))
                {
                    id = ((UpdateSQL)sql).Id;
                    command.ExecuteScalar();
                }
                else
                {
                    // Unboxing needs an int result; a null result or a value of another numeric
                    // type throws here.
                    id = (int)command.ExecuteScalar();
                }

                if (id == null || id == 0)
                {
                    throw new Exception("Update or insert failed.\n" + sql.ToString());
                }

                return id ?? 0;
            }
            catch (Exception ex)
            {
                throw new Exception(sql.ToString() + "\n\n" + ex.ToString());
            }
        }

        public IDataReader ExecuteLoad(SelectSQL sql)
        {
            return ExecuteLoad(sql.ToString());
        }

        /// <summary>
        /// Returns an open reader on the shared connection; the caller must close it, as ReadRows
        /// does in its finally block.
        /// </summary>
        public IDataReader ExecuteLoad(string sql)
        {
            try
            {
                Open();
                FbCommand command = new FbCommand(sql, connection);
                return command.ExecuteReader();
            }
            catch (Exception ex)
            {
                throw new Exception(sql + "\n\n" + ex.ToString());
            }
        }

        /// <summary>
        /// Changing Path does not touch an existing connection, and Open only connects when none
        /// exists, so the new path is used by the next direct Connect call.
        /// </summary>
        public string Path
        {
            get { return databasePath; }
            set { databasePath = value; }
        }

        public T[] RowList<T>()
        {
            return ReadRows<T>(null);
        }

        public T[] RowList<T>(int id)
        {
            // Filters on the member whose DBField name is "ID", matched case-insensitively by
            // GetField.
            WhereSQL where = new WhereSQL(DBAccess.Database.GetField<T>("ID"), OperatorSQL.Equal, id);
            return ReadRows<T>(where);
        }

        public T[] RowList<T>(string field, object value)
        {
            WhereSQL where = new WhereSQL(DBAccess.Database.GetField<T>(field), OperatorSQL.Equal, value);
            return ReadRows<T>(where);
        }

        public T[] RowList<T>(string field, OperatorSQL op, object value)
        {
            WhereSQL where = new WhereSQL(DBAccess.Database.GetField<T>(field), op, value);
            return ReadRows<T>(where);
        }

        /// <summary>
        /// With exactly one extra argument C# picks the (field, value) overload instead, so this IN
        /// filter is built for calls such as RowList&lt;T&gt;("Status", 1, 2, 3).
        /// </summary>
        public T[] RowList<T>(string field, params object[] inValues)
        {
            WhereSQL where = new WhereSQL(DBAccess.Database.GetField<T>(field), OperatorSQL.In, inValues);
            return ReadRows<T>(where);
        }

        public T[] RowList<T>(WhereSQL where)
        {
            return ReadRows<T>(where);
        }

        /// <summary>
        /// Builds the SELECT from T's DBTable attribute and DBField members, runs it through
        /// DBAccess.Database and creates one T per row with its public parameterless constructor.
        /// fieldList is rebuilt before IncludeFields fills it because ReadInto consumes those keys
        /// by position.
        /// </summary>
        private T[] ReadRows<T>(WhereSQL where)
        {
            DBTable table = GetTable(typeof(T));

            fieldList = new List<string>();
            SelectSQL sql = new SelectSQL(table, table.DefaultKey);
            IncludeFields(sql, table, typeof(T), "");

            sql.Where = where;

            IDataReader reader = DBAccess.Database.ExecuteLoad(sql);

            List<T> rows = new List<T>();

            try
            {
                while (reader.Read())
                {
                    T row = (T)typeof(T).GetConstructor(Type.EmptyTypes).Invoke(null);
                    // ReadInto advances fieldIndex across the whole row, nested objects included,
                    // so it restarts at 0 for each row.
                    fieldIndex = 0;
                    ReadInto(reader, row);

                    rows.Add(row);
                }
            }
            finally
            {
                reader.Close();
            }
            return rows.ToArray();
        }

        /// <summary>
        /// Takes the first DBTable attribute, inherited ones included; a type without one throws
        /// IndexOutOfRangeException from the [0] index.
        /// </summary>
        public DBTable GetTable(Type type)
        {
            return (DBTable)type.GetCustomAttributes(typeof(DBTable), true)[0];
        }


        /// <summary>
        /// Searches public properties before public fields and compares names case-insensitively,
        /// so "id" finds a member tagged "ID". Every attribute inspected along the way gets its
        /// Table set, not only the one returned. Throws when no member carries a matching name.
        /// </summary>
        public DBField GetField<T>(string name)
        {
            foreach (PropertyInfo pi in typeof(T).GetProperties())
            {
                foreach (DBField attr in pi.GetCustomAttributes(typeof(DBField), true))
                {
                    attr.Table = GetTable(typeof(T));
                    if (attr.Name.ToLower() == name.ToLower())
                    {
                        return attr;
                    }
                }
            }

            foreach (FieldInfo fi in typeof(T).GetFields())
            {
                foreach (DBField attr in fi.GetCustomAttributes(typeof(DBField), true))
                {
                    attr.Table = GetTable(typeof(T));
                    if (attr.Name.ToLower() == name.ToLower())
                    {
                        return attr;
                    }
                }
            }

            throw new Exception("Field not defined: " + name);
        }

        /// <summary>
        /// Fills row's mapped members from the current reader row, taking keys from fieldList in
        /// the order IncludeFields recorded them; a member with several DBField attributes takes
        /// one key per attribute.
        /// </summary>
        private void ReadInto<T>(IDataReader reader, T row)
        {
            Type type;
            object child;
            foreach (MemberInfo mi in LoadFieldsAndProperties(row.GetType()))
            {
                if (mi.MemberType == MemberTypes.Field)
                {
                    type = ((FieldInfo)mi).FieldType;
                }
                else
                {
                    type = ((PropertyInfo)mi).PropertyType;
                }
                foreach (DBField field in mi.GetCustomAttributes(typeof(DBField), true))
                {
                    fieldKey = fieldList[fieldIndex];

                    // Only types whose direct base is DBRow are read as nested rows. IncludeFields
                    // listed the child's columns before this member's own key, so the recursion
                    // consumes them and leaves fieldIndex on this member's key, which the
                    // increment below steps over.
                    if (type.BaseType == typeof(DBRow))
                    {

                        child = type.GetConstructor(Type.EmptyTypes).Invoke(null);
                        SetMember(mi, row, child);

                        ReadInto(reader, child);

                        // fieldKey holds the key last assigned, set inside the recursion when the
                        // child has mapped members; DBNull there replaces the child with null.
                        if (reader[fieldKey].GetType() == typeof(DBNull))
                        {
                            SetMember(mi, row, null);
                        }

                    }
                    else if (reader[fieldKey].GetType() == typeof(DBNull))
                    {
                        SetMember(mi, row, null);
                    }
                    else if (type == typeof(bool))
                    {
                        // A column whose text form is "0" gives false; any other non-null value,
                        // such as 1, gives true.
                        if (reader[fieldKey].ToString() == "0")
                        {
                            SetMember(mi, row, false);
                        }
                        else
                        {
                            SetMember(mi, row, true);
                        }
                    }
                    else
                    {
                        // The provider value is assigned as is, so the member type must accept it
                        // or SetValue throws.
                        SetMember(mi, row, reader[fieldKey]);

                    }

                    fieldIndex++;
                }
            }
        }

        /// <summary>
        /// Public fields first, then public properties; IncludeFields and ReadInto both enumerate
        /// through this method so their column orders stay aligned.
        /// </summary>
        internal IEnumerable<MemberInfo> LoadFieldsAndProperties(Type type)
        {
            FieldInfo[] fields = type.GetFields();
            PropertyInfo[] properties = type.GetProperties();
            MemberInfo[] members = new MemberInfo[fields.Length + properties.Length];
            fields.CopyTo(members, 0);
            properties.CopyTo(members, fields.Length);

            return members;
        }

        private void SetMember(MemberInfo info, object obj, object value)
        {
            if (info.MemberType == MemberTypes.Field)
            {
                FieldInfo fi = (FieldInfo)info;
                fi.SetValue(obj, value);
            }
            else
            {
                PropertyInfo pi = (PropertyInfo)info;
                pi.SetValue(obj, value, null);
            }
        }

        /// <summary>
        /// Adds a type's mapped columns to sql and records each returned key in fieldList. For a
        /// root table with DefaultKey "ORD" holding a member whose table key is "CUST", the root
        /// tableKey is "ORD", the join runs from "ORD_CUST" to "ORD", and the recursion adds the
        /// child's columns under tableKey "ORD_CUST". The child's columns are recorded before the
        /// member's own key, which ReadInto relies on.
        /// </summary>
        private void IncludeFields(SelectSQL sql, DBTable table, Type type, string prefix)
        {
            if (prefix != "")
            {
                prefix += "_";
            }

            string tableKey = prefix + table.DefaultKey;

            Type fieldType;
            foreach (MemberInfo mi in LoadFieldsAndProperties(type))
            {
                if (mi.MemberType == MemberTypes.Field)
                {
                    fieldType = ((FieldInfo)mi).FieldType;
                }
                else
                {
                    fieldType = ((PropertyInfo)mi).PropertyType;
                }

                foreach (DBField field in mi.GetCustomAttributes(typeof(DBField), true))
                {
                    if (fieldType.BaseType == typeof(DBRow))
                    {
                        DBTable tbl = GetTable(fieldType);
                        string keyFrom = tableKey + "_" + tbl.DefaultKey;
                        string keyTo = prefix + table.DefaultKey;
                        sql.AddJoin(tbl, keyFrom, keyTo, field);
                        IncludeFields(sql, tbl, fieldType, tableKey);
                    }

                    fieldList.Add(sql.AddField(tableKey, field));

                }
            }

        }

        /// <summary>
        /// Runs a verbose backup of databasePath into filename through the services API, not the
        /// open connection; outputHandler is attached before Execute so it receives the service's
        /// output lines.
        /// </summary>
        public void Backup(string filename, EventHandler<ServiceOutputEventArgs> outputHandler)
        {
            FbConnectionStringBuilder cs = new FbConnectionStringBuilder();
            cs.UserID = username;
            cs.Password = password;
            cs.Database = databasePath;
            cs.DataSource = host;
            cs.Port = port;
            FbBackup backupSvc = new FbBackup();

            backupSvc.ConnectionString = cs.ToString();
            backupSvc.BackupFiles.Add(new FbBackupFile(filename, 2048));
            backupSvc.Verbose = true;
            backupSvc.Options = FbBackupFlags.IgnoreLimbo;
            
            backupSvc.ServiceOutput+= outputHandler;

            backupSvc.Execute();
        }

        /// <summary>
        /// Restores backupFile into restoreFile, not into Path, with Create and Replace set so an
        /// existing restoreFile is overwritten; the stored host, port and credentials are used, and
        /// this object's path and connection are left unchanged.
        /// </summary>
        public void Restore(String backupFile, String restoreFile, EventHandler<ServiceOutputEventArgs> outputHandler)
        {
            try
            {

            FbConnectionStringBuilder cs = new FbConnectionStringBuilder();
            cs.UserID = username;
            cs.Password = password;
            cs.Database = restoreFile;
            cs.DataSource = host;
            cs.Port = port;
            FbRestore restoreSvc = new FbRestore();
            restoreSvc.ConnectionString = cs.ToString();
            restoreSvc.BackupFiles.Add(new FbBackupFile(backupFile, 2048));
            restoreSvc.Verbose = true;
            restoreSvc.PageSize = 4096;
            restoreSvc.Options = FbRestoreFlags.Replace | FbRestoreFlags.Create;
            

            restoreSvc.ServiceOutput+= outputHandler;

            restoreSvc.Execute();

            }
            catch
            {
                throw;
            }
        }


    }
}
