/*
 * SQLite row with a string key. It combines the TablaImagen fields, including the raw image bytes,
 * with the four ImagenInfo identifiers, so one stored row carries both the image and the ids it
 * belongs to.
 */
using SQLite;

namespace Repartos.Models
{
    public class TablaFirmaOffCompleta
    {
        [PrimaryKey]
        public string Id { get; set; }
        public string DireccionDestino { get; set; }
        public string ExtensionArchivoConPunto { get; set; }
        public string FolioIDR { get; set; }
        public byte[] Imagen { get; set; }
        public string NombreIdr { get; set; }
        public string NombreImagen { get; set; }
        public string TipoIdr { get; set; }
        public string UsuarioEnvia { get; set; }

        public string Folade { get; set; }

        public string IdChofer { get; set; }

        public string IdDocumento { get; set; }

        public string IdSalida { get; set; }
    }
}
