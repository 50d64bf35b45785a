/*
 * Covers the start-up screen and the checks LoginView makes before sending anything. The launcher
 * opens LoginView with the app's version, and a missing user and then a missing password each
 * raise their own toast without leaving the page. Asking for permission 1 produces exactly one
 * permission prompt, for the camera.
 */
using Repartos.ViewModels;
using Repartos.Views;
using Xamarin.Forms;
using Xunit;

namespace Repartos.Tests
{
    public class InicioTests : Telefonos
    {
        [Fact]
        public void MainActivityMuestraLoginConSuVersion()
        {
            Encender();

            Assert.IsType<LoginView>(Application.Current.MainPage);
            Assert.Equal(Literals.VersionApp, Modelo<LoginViewModel>().VersionApp);
        }

        [Fact]
        public void LoginSinUsuarioOContrasenaAvisaConToast()
        {
            Encender();

            Tocar("tap IniciarSesionCommand");
            Assert.True(Mostro("toast: " + Literals.MsgUsuarioError));

            Tocar("set Usuario chofer1", "tap IniciarSesionCommand");
            Assert.True(Mostro("toast: " + Literals.MsgPasswordError));
            Assert.IsType<LoginView>(Application.Current.MainPage);
        }

        [Fact]
        public async System.Threading.Tasks.Task EjecutarPermisoPideSoloElPermisoIndicado()
        {
            Encender();

            await DependencyService.Get<Repartos.Utils.ITools>().EjecutarPermiso(1);

            // Only lines starting with "permiso:" are compared, so other output left by start-up
            // doesn't change the result.
            lock (Android.Dispositivo.Mostrado)
                Assert.Equal(new[] { "permiso: Camera" }, Android.Dispositivo.Mostrado.FindAll(l => l.StartsWith("permiso:")));
        }
    }
}
