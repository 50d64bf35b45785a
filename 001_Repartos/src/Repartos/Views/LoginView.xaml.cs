/*
 * Loads the login page from compiled XAML and gives it a new LoginViewModel as its binding source.
 */
using Repartos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginView : ContentPage
    {
        public LoginViewModel ViewModel { get; set; }

        public LoginView()
        {
            InitializeComponent();
            ViewModel = new LoginViewModel();
            // Assigning ViewModel again later does not change BindingContext, so the page stays
            // bound to this first instance.
            BindingContext = ViewModel;
        }
    }
}
