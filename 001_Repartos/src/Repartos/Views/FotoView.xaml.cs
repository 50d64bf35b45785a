/*
 * Photo page that builds its own view model as binding context and routes the hardware back button
 * to it.
 */
namespace Repartos.Views
{
    using Repartos.ViewModels;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FotoView : ContentPage
    {
        public FotoViewModel ViewModel { get; set; }

        /// <summary>
        /// Inicializa una nueva instancia
        /// </summary>
        public FotoView()
        {
            InitializeComponent();
            this.ViewModel = new FotoViewModel();
            BindingContext = this.ViewModel;
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.CerrarFotoViewBackKey();
            // Returning true stops the default back navigation, leaving closing to the view model.
            return true;
        }
    }
}
