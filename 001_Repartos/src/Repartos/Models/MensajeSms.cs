/*
 * Plain data object for one SMS request. SmsProvider builds it directly from a NotaReparto, or
 * copies it from a stored SmsOff row. Json.NET serializes it as the RequestModel posted to the SMS
 * service path.
 */
namespace Repartos.Models
{
    public class MensajeSms
    {
        public string IdSms { get; set; }

        public string UsuarioRegistra { get; set; }

        public string UsuarioModifica { get; set; }

        public string SistemaOrigen { get; set; }

        public string ModuloOrigen { get; set; }

        public string TipoSms { get; set; }

        public string Codigo { get; set; }

        public int Negocio { get; set; }

        public int Cuenta { get; set; }

        public int NumeroTienda { get; set; }

        public int CajaMovimiento { get; set; }

        public int TransaccionMovimiento { get; set; }

        public int ImporteMovimiento { get; set; }

        /// <summary>
        /// SmsProvider always puts the note's idOrderEcommerce here, even when that id is shorter
        /// than 10 characters and idSalida goes into ValorAdicional01 instead.
        /// </summary>
        public string Referencia { get; set; }

        public string Sender { get; set; }

        public string ContenidoSMS { get; set; }

        public string NumeroCelular { get; set; }

        public int ReenvioSms { get; set; }

        public string Respuesta { get; set; }

        public string RespuestaCliente { get; set; }

        public string EstatusCodigo { get; set; }

        /// <summary>
        /// SmsProvider stores the chosen output id here. ValorAdicional02 gets the SMS type number
        /// as text, "4" or "6".
        /// </summary>
        public string ValorAdicional01 { get; set; }

        public string ValorAdicional02 { get; set; }
    }
}
