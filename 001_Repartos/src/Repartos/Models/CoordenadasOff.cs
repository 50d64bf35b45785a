/*
 * SQLite row with a string primary key plus two text fields.
 */
using SQLite;

namespace Repartos.Models
{
    public class CoordenadasOff
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string EstatusOffLine { get; set; }
        public string Parametros { get; set; }
    }
}
