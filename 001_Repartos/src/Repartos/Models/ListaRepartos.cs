/*
 * SQLite row with a unique string key for one listed reparto. It holds the note's numbers,
 * parties, address and status, plus business name and colour fields used for display.
 */
using SQLite;

namespace Repartos.Models
{
    public class ListaRepartos
    {
        [PrimaryKey, Unique]
        public string Id { get; set; }
        public int idReparto { get; set; }
        public decimal folioEntrega { get; set; }
        public int unidadNegocio { get; set; }
        public string chofer { get; set; }
        public string vehiculo { get; set; }
        public string salida { get; set; }
        public string fechaNota { get; set; }
        public string fechaEntrega { get; set; }
        public string tienda { get; set; }
        public string folioNota { get; set; }
        public string cliente { get; set; }
        public string domicilio { get; set; }
        public string estatus { get; set; }
        public string idOrderEcommerce { get; set; }

        public bool Mostrar { get; set; }

        /// <summary>
        /// [Ignore] keeps colorNegocios out of the SQLite table, so a row read back still holds
        /// this initializer value. nombreNegocio and colorNegocioCadena are stored columns with
        /// their own defaults.
        /// </summary>
        [Ignore]
        public string colorNegocios { get; set; } = "#186A3B";
        public string nombreNegocio { get; set; } = Literals.LaMarina;
        public string colorNegocioCadena { get; set; } = "#186A3B";
    }
}
