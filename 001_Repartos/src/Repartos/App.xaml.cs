/*
 * Starts the application: it loads the XAML resources, gets the platform's local-storage service,
 * initializes it, and then shows the login page.
 */
using Repartos.Services;
using Repartos.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos
{
    public partial class App : Application
    {
        #region Campos 
        private readonly ILocalStorageProvider localStorageManagement;

        #endregion
    
        #region Clases internas
        public static class Propiedades
        {
            /// <summary>
            /// Shared across the whole app. It starts null until some code assigns it.
            /// </summary>
            public static string IdMostrar { get; set; } = null;

        }
        #endregion

        #region Constructora
        public App()
        {
            InitializeComponent();

            // Init runs before the login page is created. If no platform implementation is
            // registered, Get returns null and Init throws.
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
            localStorageManagement.Init();


            MainPage = new LoginView();
        }

        #endregion

        #region configuración del archivo.
        protected override void OnStart()
        {

        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
        #endregion
    }
}
