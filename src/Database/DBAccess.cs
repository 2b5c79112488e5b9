namespace BrireRen.Database
{
    /// <summary>
    /// Holds the database every row lookup and save goes through: the FbDatabase built last.
    /// </summary>
    public abstract class DBAccess
    {
        private static FbDatabase database;
        public static FbDatabase Database
        {
            get { return database; }
            set { database = value; }
        }
    }
}
