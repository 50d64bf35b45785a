/*
 * Declares app-level helpers: message dialogs and a confirmation that returns a bool, page
 * navigation, photo dimensions and SkiaSharp drawing surfaces, permission requests by index, and
 * asynchronous coordinates returned as strings.
 */
using SkiaSharp;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Repartos.Utils
{
    public interface ITools
    {
        void Msg(String titulo, String cuerpo);
        Task<Boolean> MsgAsk(String titulo, String cuerpo);
        void GoTo(Page page);
        void PushTo(Page page);
        Task Pop();
        int[] GenerarNuevasDimensiones(int ancho, int alto, int limite);
        SKSurface GenerarLienzoFoto(int ancho, int alto);
        void SolicitarPermisos();
        Task<Boolean> SolicitarPermiso(int index);
        Task EjecutarPermiso(int index);
        Task<String[]> ObtenerCoordenadas();
    }
}
