/*
 * Plain data object of four string ids; TablaFirmaOffCompleta and TablaImagenOffCompleta carry the
 * same four.
 */
namespace Repartos.Models
{
    public class ImagenInfo
    {
        public string Folade { get; set; }

        public string IdChofer { get; set; }

        public string IdDocumento { get; set; }

        public string IdSalida { get; set; }
    }
}
