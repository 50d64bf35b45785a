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
    }
}
