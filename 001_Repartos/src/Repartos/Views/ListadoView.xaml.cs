/*
 * Builds a Xamarin.Forms page from its compiled XAML and binds it to a new ListadoViewModel, so
 * the page's bindings read from that view model.
 */
using System;

using Repartos.ViewModels;

using Repartos.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using DateTime = System.DateTime;

namespace Repartos.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListadoView : ContentPage
    {
        /// <summary>
        /// Starts as the same instance as BindingContext, but assigning this property later does
        /// not change BindingContext.
        /// </summary>
        public ListadoViewModel ViewModel { get; set; }


        public ListadoView()
        {
            InitializeComponent();
            ViewModel = new ListadoViewModel();
            BindingContext = ViewModel;
        }

        private void ImageButton_SizeChanged(object sender, EventArgs e)
        {

        }
    }
}
