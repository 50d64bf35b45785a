/*
 * Backs a screen that asks the platform to turn on GPS, polls until it is on, and then returns to
 * the previous page; cancelling opens the listing view instead. While polling, the Loader flag is
 * raised, and its setter clears Habilitado so the actions are disabled.
 */
using Repartos.Utils;
using Repartos.Views;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class HabilitarGpsViewModel : ContentPage
    {
        public Command ActivarUbicacionCommand { get; set; }
        public Command CancelarCommand { get; set; }

        private readonly ITools tools;
        private readonly IAndroidUtils androidUtilsProvider;

        public bool Loader
        {
            get => loader;
            set
            {
                if(loader == value)
                {
                    return;
                }
                loader = value;
                OnPropertyChanged("Loader");
                // Habilitado always mirrors the inverse of Loader, so lowering Loader re-enables
                // the actions.
                Habilitado = !value;
            }
        }
        private bool loader;

        public bool Habilitado
        {
            get => habilitado;
            set
            {
                if (habilitado == value)
                {
                    return;
                }
                habilitado = value;
                OnPropertyChanged("Habilitado");
            }
        }
        private bool habilitado = true;

        public HabilitarGpsViewModel()
        {
            tools = DependencyService.Get<ITools>();
            ActivarUbicacionCommand = new Command(ActivarUbicacionCommandExecute);
            CancelarCommand = new Command(CancelarCommandExecute);
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
        }

        private async void ActivarUbicacionCommandExecute()
        {
            try
            {
                androidUtilsProvider.HabilitarGps();

                Loader = true;
                var gpsHabilitado = false;
                var intentos = 0;
                // Post-increment allows at most 15 checks (intentos 0 to 14), each followed by a
                // 2-second delay, so even a success still waits one more delay before leaving.
                while (!gpsHabilitado && intentos++ < 15) //Espera hasta 30 segundos
                {
                    gpsHabilitado = androidUtilsProvider.GpsHabilitado();
                    await Task.Delay(2000);
                }

                Loader = false;
                // After 15 failed checks the page stays open with its actions enabled again.
                if (gpsHabilitado)
                    await tools.Pop();
            }
            catch(Exception)
            {
                // Clears the busy state so a failure does not leave the screen disabled.
                Loader = false;
            }
        }

        private void CancelarCommandExecute()
        {
            tools.GoTo(new ListadoView());
        }
    }
}
