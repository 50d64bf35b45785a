/*
 * Supplies the platform's SQLite connection, which TablaDataBase.Current fetches once.
 */
using SQLite;

namespace Repartos
{
    public interface IRepartoDB
    {
        SQLiteConnection GetConnection();
    }
}
