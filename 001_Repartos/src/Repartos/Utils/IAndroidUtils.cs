/*
 * Declares the platform services that shared code calls: GPS checks, long or short messages,
 * screen orientation, and image bytes from a resource id or from asynchronous processing.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Repartos.Utils
{
    public interface IAndroidUtils
    {
        Boolean GpsHabilitado();
        void HabilitarGps();
        void MsgLargo(String mensaje);
        void MsgCorto(String mensaje);
        void PantallaLandscape();
        void PantallaPortrait();
        byte[] ImagenRecurso(int idImagen);
        Task<byte[]> ImagenCreator(byte[] imagen);
    }
}
