/*
 * Hosts a signature page that hands its canvas painting, touch input and hardware back key to one
 * view model, which the constructor creates and binds.
 */
using Repartos.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using SkiaSharp;
using SkiaSharp.Views.Forms;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FirmaView : ContentPage
    {
        public FirmaViewModel ViewModel { get; set; }
        public FirmaView()
        {
            InitializeComponent();

            ViewModel = new FirmaViewModel();

            BindingContext = ViewModel;
        }

        private void OnPainting(object sender, SKPaintSurfaceEventArgs e)
        {
            ViewModel.OnPaintingViewModel(sender, e);
        }

        private void OnTouch(object sender, SKTouchEventArgs e)
        {
            ViewModel.OnTouchViewModel(sender, e);
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.CerrarFirmaViewBackKey();
            // Returning true marks the back press as handled, so Xamarin.Forms does not pop the
            // page by itself.
            return true;
        }
    }
}
