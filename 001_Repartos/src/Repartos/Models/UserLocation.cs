/*
 * Plain data object pairing a chofer and salida with text latitude and longitude and a status
 * number.
 */
namespace Repartos.Models
{
    public class UserLocation
    {
        public int Delivered_IdParameterStatus { get; set; }

        public string IdChofer { get; set; }

        public string IdSalida { get; set; }

        public string Latitud { get; set; }

        public string Longitud { get; set; }
    }
}
