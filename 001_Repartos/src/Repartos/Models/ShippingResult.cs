/*
 * Plain data object pairing a salida id with a message text.
 */
namespace Repartos.Models
{
    public class ShippingResult
    {
        public string idSalida { get; set; }
        public string mensaje { get; set; }
    }
}
