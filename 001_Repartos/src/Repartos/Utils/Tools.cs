/*
 * Collects UI helpers that act on Application.Current.MainPage, SkiaSharp helpers for sizing
 * photos and creating canvases, and permission and location helpers from Xamarin.Essentials. The
 * alert, navigation and single-permission helpers swallow their errors or return false. The
 * sizing, canvas, SolicitarPermisos and ObtenerCoordenadas methods let exceptions through. The
 * permission helpers share one index order: 0 location, 1 camera, 2 storage read, 3 storage write,
 * 4 phone.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using SkiaSharp;
using Repartos.Utils;

[assembly: Dependency(typeof(Tools))]
namespace Repartos.Utils
{
    public class Tools : ITools
    {
        public void Msg(string titulo, string cuerpo)
        {
            try
            {
                // The alert task is not awaited, so Msg returns before the user taps the button.
                Application.Current.MainPage.DisplayAlert(titulo, cuerpo, Literals.BotonAceptar);
            }
            catch (Exception)
            {
            }
        }

        public async Task<bool> MsgAsk(string titulo, string cuerpo)
        {
            try
            {
                // True when the user picks Literals.BotonSi; false for the other button or on any
                // error.
                return await Application.Current.MainPage.DisplayAlert(titulo, cuerpo, Literals.BotonSi, Literals.BotonNo);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public void GoTo(Page page)
        {
            try
            {
                // Replaces the root page, which drops the whole current navigation stack.
                Application.Current.MainPage = new NavigationPage(page);
            }
            catch (Exception)
            {
            }
        }

        public void PushTo(Page page)
        {
            try
            {
                Application.Current.MainPage.Navigation.PushAsync(page);
            }
            catch (Exception)
            {
            }
        }

        public async Task Pop()
        {
            try
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Scales so the longer side equals limite and keeps the aspect ratio, then truncates to
        /// int. Example: 4000x3000 with limite 1000 gives razon 1.333 and returns {1000, 750};
        /// 3000x4000 gives razon 0.75 and returns {750, 1000}. A square image takes the else branch
        /// and returns {limite, limite}. The image is enlarged when limite exceeds its longer side.
        /// </summary>
        public int[] GenerarNuevasDimensiones(int ancho, int alto, int limite)
        {
            float razon = (float)ancho / alto;
            float nuevoAncho, nuevoAlto;

            if (ancho > alto)
            {
                nuevoAncho = limite;
                nuevoAlto = limite / razon;
            }
            else
            {
                nuevoAncho = limite * razon;
                nuevoAlto = limite;
            }

            return new int[] { (int)nuevoAncho, (int)nuevoAlto };
        }

        public SKSurface GenerarLienzoFoto(int ancho, int alto)
        {
            var imageInfo = new SKImageInfo(ancho, alto)
            {
                ColorType = SKImageInfo.PlatformColorType,
                AlphaType = SKAlphaType.Premul
            };
            // This method keeps no reference to the disposable surface, so disposing it is up to
            // the caller.
            return SKSurface.Create(imageInfo);
        }

        /// <summary>
        /// Checks all five statuses first, then requests each one that is not granted, one after
        /// another in the same order. Because it is async void, its caller carries on before the
        /// dialogs are answered.
        /// </summary>
        public async void SolicitarPermisos()
        {
            //Solicitar Permisos a la aplicación.
            var statusGeolocation = await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>();
            var statusCamara = await Permissions.CheckStatusAsync<Permissions.Camera>();
            var statusLeerAlmacenamiento = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
            var statusEscribirAlmacenamiento = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
            var statusTelefono = await Permissions.CheckStatusAsync<Permissions.Phone>();

            if (statusGeolocation != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.LocationWhenInUse>();

            if (statusCamara != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.Camera>();

            if (statusLeerAlmacenamiento != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageRead>();

            if (statusEscribirAlmacenamiento != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.StorageWrite>();

            if (statusTelefono != PermissionStatus.Granted)
                await Permissions.RequestAsync<Permissions.Phone>();
        }

        public async Task<bool> SolicitarPermiso(int index)
        {
            try
            {
                List<Task<PermissionStatus>> Permisos = new List<Task<PermissionStatus>>()
                {
                    Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>(),
                    Permissions.CheckStatusAsync<Permissions.Camera>(),
                    Permissions.CheckStatusAsync<Permissions.StorageRead>(),
                    Permissions.CheckStatusAsync<Permissions.StorageWrite>(),
                    Permissions.CheckStatusAsync<Permissions.Phone>()
                };

                // All five status checks start when the list is built, but only the one at index
                // is awaited; an index outside 0–4 throws and yields false.
                return (await Permisos[index]) == PermissionStatus.Granted;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task EjecutarPermiso(int index)
        {
            try
            {
                // The list holds method groups, not calls, so only the request at index runs; an
                // index outside 0–4 is silently ignored.
                List<Func<Task<PermissionStatus>>> Permisos = new List<Func<Task<PermissionStatus>>>()
                {
                    Permissions.RequestAsync<Permissions.LocationWhenInUse>,
                    Permissions.RequestAsync<Permissions.Camera>,
                    Permissions.RequestAsync<Permissions.StorageRead>,
                    Permissions.RequestAsync<Permissions.StorageWrite>,
                    Permissions.RequestAsync<Permissions.Phone>
                };

                await Permisos[index]();
            }
            catch (Exception)
            {
            }
        }

        public async Task<string[]> ObtenerCoordenadas()
        {
            List<string> coordenadas = new List<string>();
            var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best));
            // A location from a mock provider yields null and no location at all yields an empty
            // array. Otherwise the result is {longitude, latitude}, in that order, each formatted
            // with the current culture.
            if (location != null)
            {
                if (location.IsFromMockProvider)
                    return null;

                coordenadas.Add(location.Longitude.ToString());
                coordenadas.Add(location.Latitude.ToString());
            }

            return coordenadas.ToArray();
        }
    }
}
