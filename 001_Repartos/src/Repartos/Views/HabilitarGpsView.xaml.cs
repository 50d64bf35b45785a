/*
 * Page code-behind that creates its own view model, makes it the binding source for the XAML, and
 * blocks leaving the page with the hardware back button.
 */
using Repartos.Models;
using Repartos.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HabilitarGpsView : ContentPage
    {
        public HabilitarGpsViewModel ViewModel { get; set; }
        public HabilitarGpsView()
        {
            InitializeComponent();
            ViewModel = new HabilitarGpsViewModel();
            BindingContext = ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop this
            // page.
            return true;
        }
    }
}
