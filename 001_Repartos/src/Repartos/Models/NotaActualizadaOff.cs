/*
 * SQLite row with a unique string key, holding a status text and a built URL.
 */
using SQLite;

namespace Repartos.Models
{
    public class NotaActualizadaOff
    {
        [PrimaryKey, Unique]
        public string Id { get; set; }
        public string EstatusOffLine { get; set; }
        public string BuilderUrl { get; set; }
    }
}
