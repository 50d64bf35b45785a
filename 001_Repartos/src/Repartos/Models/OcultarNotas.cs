/*
 * SQLite row with an auto-incrementing integer key initialised to 1, and a salida id.
 */
using SQLite;

namespace Repartos.Models
{
    public class OcultarNotas
    {
        [PrimaryKey, AutoIncrement, Unique]
        public int Id { get; set; } = 1;
        public string IdSalida { get; set; }
    }
}
