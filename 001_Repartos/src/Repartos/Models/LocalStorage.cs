/*
 * Plain data object of string settings for a session, including credentials, two tokens and Base64
 * image text. It also holds a connection flag kept as text rather than a bool.
 */
namespace Repartos.Models
{
    public class LocalStorage
    {
        public string Username { get; set; }

        public string Password{ get; set; }

        public string IdSalida { get; set; }

        public string NombreNegocio { get; set; }

        public string ColorNegocio { get; set; }

        public string Token { get; set; }

        public string TokenSyglobal { get; set; }

        public string FirmaBase64 { get; set; }

        public string FotoBase64 { get; set; }

        public string IsConnect { get; set; }

        public string IdComunicacion { get; set; }

        public string UrlActualizada { get; set; }
    }
}
