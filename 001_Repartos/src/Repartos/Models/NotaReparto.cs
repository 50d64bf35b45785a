/*
 * SQLite row for one note with a unique string key. Almost every field is text, so SmsProvider
 * parses unidadNegocio, tienda, terminal, transaccion and fecha itself, and any non-numeric or
 * unparsable value makes its methods fail.
 */
using SQLite;

namespace Repartos.Models
{
    public class NotaReparto
    {
        [PrimaryKey, Unique]
        public string Id { get; set; }
        public string cliente { get; set; }
        public string referenciaDomicilio { get; set; }
        public string domicilio { get; set; }
        public string observaciones { get; set; }
        public string telefono { get; set; }
        public string telefonoOficina { get; set; }
        /// <summary>
        /// SmsProvider uses this as the SMS destination number and as the Encuesta phone.
        /// </summary>
        public string celular { get; set; }
        public string fecha { get; set; }
        public string entrega { get; set; }
        public string terminal { get; set; }
        public string transaccion { get; set; }
        public string turno { get; set; }
        public string hora { get; set; }
        public string cajero { get; set; }
        public string tienda { get; set; }
        /// <summary>
        /// SmsProvider compares int.Parse of this with 1 to pick one of two business info arrays.
        /// Any other number, for example 2, picks the other array.
        /// </summary>
        public string unidadNegocio { get; set; }
        public string diasDeEntrega { get; set; }
        public string cantidad { get; set; }
        public string codigo { get; set; }
        public string descripcion { get; set; }
        public string modelo { get; set; }
        public string tipoDeReparto { get; set; }
        public string noPedidoSAP { get; set; }
        public string estatus { get; set; }
        public bool requiereArmado { get; set; }
        public string requiereArmadocadena { get; set; }
        /// <summary>
        /// At 10 or more characters, SmsProvider uses this instead of idSalida as the output id.
        /// For example, a 12-character order id is used, while an empty one is not. A null value
        /// makes the Length check throw.
        /// </summary>
        public string idOrderEcommerce { get; set; }

    }
}
