/*
 * Xamarin.Forms page that binds to a new GestionarViewModel, gets a SQLite connection from a
 * platform service, and passes the hardware back button to the view model.
 */
using SQLite;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Repartos.Models;
using Repartos.ViewModels;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionarView : ContentPage
    {

        private SQLiteConnection _conn;

        public GestionarViewModel ViewModel { get; set; }

        public GestionarView()
        {
            InitializeComponent();
            ViewModel = new GestionarViewModel();
            BindingContext = ViewModel;
            _conn = DependencyService.Get<IRepartoDB>().GetConnection();
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.CerrarGestionarViewBackKey();
            // Returning true marks the back press as handled, so the page is not popped
            // automatically and any navigation is left to the view model.
            return true;
        }


    }



}
