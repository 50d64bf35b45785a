/*
 * Plain data object for a result with event and folio numbers, a series, two messages, a processed
 * flag and an integer code.
 */
namespace Repartos.Models
{
    public class NotaRepartoRespuesta
    {
        public int id_Event { get; set; }
        public double id_Folio { get; set; }
        public string id_Serie { get; set; }
        public string message { get; set; }
        public string messageCompleted { get; set; }
        public bool processed { get; set; }
        public int result { get; set; }
    }
}
