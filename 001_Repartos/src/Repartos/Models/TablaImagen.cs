/*
 * Plain data object describing one image: raw bytes, a file name, an extension that includes its
 * dot, a destination, a folio and the sending user.
 */
namespace Repartos.Models
{
    public class TablaImagen
    {
        public string DireccionDestino { get; set; }
        public string ExtensionArchivoConPunto { get; set; }
        public string FolioIDR { get; set; }
        public byte[] Imagen { get; set; }
        public string NombreIdr { get; set; }
        public string NombreImagen { get; set; }
        public string TipoIdr { get; set; }
        public string UsuarioEnvia { get; set; }
    }
}
