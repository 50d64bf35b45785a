/*
 * Plain data object holding folio identifiers in four string forms plus an error text.
 */
namespace Repartos.Models
{
    public class FolioIdr
    {
        public string idFolio { get; set; }
        public string folioNumero { get; set; }
        public string folioCadena { get; set; }
        public string folioUnico { get; set; }
        public string errorRutina { get; set; }
    }
}
