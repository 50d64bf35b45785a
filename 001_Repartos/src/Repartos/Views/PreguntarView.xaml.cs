/*
 * Shows a popup page that loads its compiled XAML layout, then binds it to a new view model of its
 * own.
 */
using Repartos.ViewModels;
using Repartos.Views;

using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Repartos.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PreguntarView : PopupPage
	{

		PreguntarViewModel ViewModel { get; set; }

		public PreguntarView()
		{
			InitializeComponent();
			ViewModel = new PreguntarViewModel();
			// Bindings declared in the XAML resolve against this view model once it becomes the
			// context.
			BindingContext = ViewModel;
		}
	}
}
