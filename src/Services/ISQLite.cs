using SQLite;

namespace Core.Services
{
    /// <summary>
    /// Contract that opens an SQLite connection, by default to "applicationDb.db3".
    /// </summary>
    public interface ISQLite
    {
        SQLiteConnection GetConnection(string dbName = "applicationDb.db3");
    }

}
