/*
 * SQLite row that repeats the Encuesta fields, apart from Cuenta, and adds a string primary key.
 * SmsProvider stores one while offline and rebuilds an Encuesta from it in
 * EnviarEncuestaPendiente.
 */
using SQLite;

namespace Repartos.Models
{
    public class EncuestaOff
    {
        /// <summary>
        /// GuardarEncuesta fills this with a new Guid string. It is not copied into the Encuesta
        /// that is later posted.
        /// </summary>
        [PrimaryKey]
        public string Id { get; set; }
        public string NombreTienda { get; set; }

        public string FechaMovimiento { get; set; }

        public decimal CajaMovimiento { get; set; }

        public decimal FolioMovimiento { get; set; }

        public decimal TotalMovimiento { get; set; }

        public decimal SubtotalMovimiento { get; set; }

        public decimal IvaMovimiento { get; set; }

        public decimal IepsMovimiento { get; set; }

        public decimal NumeroCredito { get; set; }

        public string TipoCuestionario { get; set; }

        public string NombreVendedor { get; set; }

        public string NombreCliente { get; set; }

        public string TelefonoCliente { get; set; }

        public string CorreoCliente { get; set; }

        public decimal Negocio { get; set; }

        public string SistemaOrigen { get; set; }

        public string FolioOrigen { get; set; }

        public decimal NumeroTienda { get; set; }

        public string EstatusEnvio { get; set; }
    }
}
