/*
 * Backs a confirmation popup that shows Literals.CuerpoPreguntaModal and offers two commands,
 * taking the order or cancelling. Both first close every open Rg.Plugins.Popup page.
 */
using Repartos.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class PreguntarViewModel : ContentPage
    {
        #region Propiedades
        public Command TomarPedidoCommand { get; set; }
        public Command CancelarCommand { get; set; }

        private string descripcionPedido = string.Empty;
        public string DescripcionPedido
        {
            get { return descripcionPedido; }
            set
            {
                if (descripcionPedido == value)
                    return;

                descripcionPedido = value;
                OnPropertyChanged(nameof(DescripcionPedido));
            }
        }
        #endregion

        public PreguntarViewModel()
        {
            DescripcionPedido = Literals.CuerpoPreguntaModal;
            TomarPedidoCommand = new Command(TomarPedidoCommandExecute);
            CancelarCommand = new Command(CancelarCommandExecute);
        }

        private async void TomarPedidoCommandExecute()
        {
            // Popups are closed before the new root is set so that none stays above GestionarView;
            // the new NavigationPage discards the previous navigation stack.
            await PopupNavigation.Instance.PopAllAsync();
            Application.Current.MainPage = new NavigationPage(new GestionarView());
        }

        private async void CancelarCommandExecute()
        {
            await PopupNavigation.Instance.PopAllAsync();
        }
    }
}
