/*
 * Backs the login screen with bound properties for user, password, a busy flag and the app
 * version, plus one command that signs the user in. With network access the credentials go to the
 * login endpoint and the returned session is stored locally. Without it they are checked against
 * the username and salted password saved by the last online login. Either success replaces the
 * main page with ListadoView. The network state is written to local storage as "true" or "false"
 * and read back from there, not from Connectivity directly.
 */
using Newtonsoft.Json;
using Repartos.Models;
using Repartos.Services;
using Repartos.Utils;
using Repartos.Views;
using System;
using System.Diagnostics;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class LoginViewModel : ContentPage
    {
        private readonly ITools tools;
        private readonly IAndroidUtils androidUtilsProvider;
        private readonly IApiProvider apiProvider;
        private readonly ILocalStorageProvider localStorageManagement;

        #region Propiedades
        public Command IniciarSesionCommand { get; set; }
        private string usuario;
        public string Usuario
        {
            get { return usuario; }
            set
            {
                if (usuario == value)
                    return;

                usuario = value;
                OnPropertyChanged(nameof(Usuario));
            }
        }
        private string password;
        public string Password
        {
            get { return password; }
            set
            {
                if (password == value)
                    return;

                password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        private bool loader;
        public bool Loader
        {
            get { return loader; }
            set
            {
                if (loader == value)
                    return;

                loader = value;
                OnPropertyChanged(nameof(Loader));

                // Loader and Habilitado are kept opposite, so controls bound to Habilitado are
                // disabled while the loader shows.
                Habilitado = !value;
            }
        }
        private bool habilitado = true;
        public bool Habilitado
        {
            get { return habilitado; }
            set
            {
                if (habilitado == value)
                    return;

                habilitado = value;
                OnPropertyChanged(nameof(Habilitado));
            }
        }
        private string versionApp = Literals.VersionApp;
        public string VersionApp
        {
            get { return versionApp; }
            set
            {
                if (versionApp == value)
                    return;

                versionApp = value;
                OnPropertyChanged(nameof(VersionApp));
            }
        }
        #endregion

        public LoginViewModel()
        {
            // Order matters: tools and the Android helpers must exist before PantallaPortrait and
            // SolicitarPermisos run, and localStorageManagement must be set before IsConnect,
            // which writes through it.
            tools = DependencyService.Get<ITools>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            androidUtilsProvider.PantallaPortrait();
            this.IniciarSesionCommand = new Command(IniciarSesionCommandExecute);
            apiProvider = DependencyService.Get<IApiProvider>();
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();

            tools.SolicitarPermisos(); //Solicitar permisos que no se hayan permitido desde el login
            IsConnect();
        }

        private async void IniciarSesionCommandExecute()
        {
            try
            {
                // Refreshes the stored connection flag first, so a network change since the page
                // opened still selects the right branch below.
                IsConnect();
                if (ValidarLoginFormulario())
                {
                    if (localStorageManagement.Get(Literals.IsConnectLocalStorage) == "true")   //Online
                    {
                        Loader = true;
                        // Serialized to JSON here and turned into form fields by Post, because its
                        // isJson flag is left false.
                        Login loginDalvanix = new Login()
                        {
                            username = Usuario.ToUpper(),
                            password = Password
                        };
                        var response = await apiProvider.Post(Literals.LoginUrl, JsonConvert.SerializeObject(loginDalvanix));

                        if (!string.IsNullOrEmpty(response))
                        {
                            UserSession userSession = JsonConvert.DeserializeObject<UserSession>(response);
                            // Attaches the typed password so Update(UserSession) can store its
                            // salted derivation for later offline logins.
                            userSession.Password = Password;

                            localStorageManagement.Update(userSession);

                            // Stored in the static token that ApiProvider sends on bearer
                            // requests.
                            Literals.TokenObrodor = userSession.access_token;

                            Application.Current.MainPage = new ListadoView();
                        }
                        else
                        {
                            tools.Msg(Literals.MsgTituloInfo, Literals.MsgLoginError);
                        }
                    }
                    else    //Offline
                    {
                        // Usernames are compared ignoring case. The password is verified by
                        // deriving it again with the stored salt, so storage never filled by an
                        // online login fails here.
                        if (string.Equals(Usuario, localStorageManagement.Get(Literals.UsernameLocalStorage), StringComparison.OrdinalIgnoreCase)
                            && LocalStorageProvider.PasswordCoincide(Password, localStorageManagement.Get(Literals.PasswordLocalStorage)))
                        {
                            Loader = true;
                            Application.Current.MainPage = new ListadoView();
                        }
                        else
                        {
                            tools.Msg(Literals.MsgTituloInfo, Literals.MsgLoginError);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine($"Error en LoginCommandExecute(): {ex.Message}");
                tools.Msg(Literals.MsgTituloError, Literals.MsgLoginError);
            }
            finally
            {
                // Runs on every path, including after navigation, so Habilitado is turned back on
                // whenever the command ends.
                Loader = false;
            }
        }

        private void IsConnect()
        {
            string isConnect = "false";
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                isConnect = "true";

            // Update writes the flag synchronously before its first await, so the Get in
            // IniciarSesionCommandExecute already reads it.
            localStorageManagement.Update(Literals.IsConnectLocalStorage, isConnect);
        }

        private bool ValidarLoginFormulario()
        {
            // Only the first missing field is reported, with the user checked before the password.
            if (string.IsNullOrEmpty(Usuario))
            {
                androidUtilsProvider.MsgCorto(Literals.MsgUsuarioError);
                return false;
            }

            if (string.IsNullOrEmpty(Password))
            {
                androidUtilsProvider.MsgCorto(Literals.MsgPasswordError);
                return false;
            }

            return true;
        }
    }
}
