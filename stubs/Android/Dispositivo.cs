// Stand-in for the phone itself: the device state that the launcher and the tests set (network, GPS and
// position, the file that the camera or the file picker returns next) and what its screen shows, in one place.
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Android
{
    public static class Dispositivo
    {
        static bool red = true;

        public static bool Red
        {
            get => red;
            set { red = value; Plugin.Connectivity.CrossConnectivity.Current.Cambiar(value); }
        }

        public static bool Gps { get; set; } = true;
        public static double Latitud { get; set; } = 19.4326;
        public static double Longitud { get; set; } = -99.1332;
        public static string Archivo { get; set; }

        public static readonly List<string> Mostrado = new List<string>();

        public static void Mostrar(string linea)
        {
            lock (Mostrado) Mostrado.Add(linea);
            Console.WriteLine(linea);
        }

        public static Page Pantalla
        {
            get
            {
                var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null) return popup;
                var principal = Xamarin.Forms.Application.Current?.MainPage;
                return principal is NavigationPage navegacion ? navegacion.CurrentPage : principal;
            }
        }

        internal static void MostrarPantalla() => Mostrar("pantalla: " + Pantalla?.GetType().Name);
    }
}
