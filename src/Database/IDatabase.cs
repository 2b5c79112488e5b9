/*
 * A database's operations: open, close, run plain SQL, run a save giving an id, read rows.
 */
using System.Data;
using BrireRen.Database.SQL;

namespace BrireRen.Database
{
    public interface IDatabase
    {
        bool Open();
        void Close();
        void ExecuteOther(string sql);
        int ExecuteSave(SaveSQL sql);
        IDataReader ExecuteLoad(string sql);
    }
}
