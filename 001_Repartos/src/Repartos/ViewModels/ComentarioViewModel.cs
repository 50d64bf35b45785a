/*
 * Collects a free-text comment for a delivery and, on the send command, stores it in the shared
 * Literals state, triggers ExecuteActualizarReparto and closes the page; an empty comment keeps
 * the page open and shows MsgErrorComentario instead.
 */
using Repartos.Utils;
using System;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class ComentarioViewModel : ContentPage
    {
        readonly ITools tools;
        readonly IAndroidUtils androidUtilsProvider;
        public Command EnviarComentarioCommand { get; set; }
        public string Comentario
        {
            get { return comentario; }
            set
            {
                if (comentario == value) return;
                comentario = value;
                OnPropertyChanged(nameof(Comentario));
            }
        }
        /// <summary>
        /// Starts as an empty string rather than null, so the send check sees an unset comment as
        /// empty.
        /// </summary>
        string comentario = string.Empty;
        public ComentarioViewModel()
        {
            tools = DependencyService.Get<ITools>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            EnviarComentarioCommand = new Command(EnviarComentarioCommandExecute);
        }
        async void EnviarComentarioCommandExecute()
        {
            // Null and empty text are rejected, but whitespace-only text passes and is sent.
            if (!string.IsNullOrEmpty(Comentario))
            {
                // The comment and ClaveEvent 2 are set before ExecuteActualizarReparto runs, so
                // anything it reads from Literals already holds this comment; the page is popped
                // only afterwards.
                Literals.ComentarioReparto = Comentario;
                Literals.ClaveEvent = 2;
                Literals.ExecuteActualizarReparto();
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            else
            {
                androidUtilsProvider.MsgLargo(Literals.MsgErrorComentario);
            }
        }
    }
}
