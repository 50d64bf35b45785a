/*
 * Code-behind for a XAML page that creates its own ComentarioViewModel and uses it as the page's
 * binding context.
 */
using Repartos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ComentarioView : ContentPage
    {
        public ComentarioViewModel ViewModel { get; set; }

        public ComentarioView()
        {
            InitializeComponent();
            ViewModel = new ComentarioViewModel();
            // Child elements built by InitializeComponent inherit this context, so their XAML
            // bindings resolve against ViewModel.
            BindingContext = ViewModel;
        }
    }
}
