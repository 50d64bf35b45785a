using Repartos.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GestionarView : ContentPage
    {
        public GestionarView()
        {
            InitializeComponent();
        }
    }
}
