/*
 * Plain data object pairing a status text with two integer status codes and a parameters string.
 */
namespace Repartos.Models
{
    public class EstatusEntrega
    {
        public string Estatus { get; set; }
        public int IdEstatusDelivery { get; set; }
        public int SubEstatus { get; set; }
        public string parametros { get; set; }

    }
}
