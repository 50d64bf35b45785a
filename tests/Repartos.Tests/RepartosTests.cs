/*
 * Drives the app through login and the deliveries list, with the test server answering in place of
 * the back end. Each test signs in or loads the list through the Telefonos helpers, then checks
 * the view models, the lines the device showed and what SQLite kept. Losing the connection is
 * simulated two ways. "net off" cuts the phone's network, and the list must then come from SQLite.
 * Apagar stops the server, and the app must then show a notice.
 */
using System.Linq;
using Repartos.DB;
using Repartos.ViewModels;
using Repartos.Views;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

namespace Repartos.Tests
{
    // Log in, the deliveries list and picking a delivery, against the back-end replacement.
    public class RepartosTests : Telefonos
    {
        [Fact]
        public void LoginEnLineaAbreElListadoConLaSesion()
        {
            Entrar();

            Esperar(() => Application.Current.MainPage is ListadoView, "ListadoView");
            Assert.False(string.IsNullOrEmpty(Literals.TokenObrodor));
            // The session is stored in the LocalStorage property, but the plain password must not
            // appear in it.
            Assert.DoesNotContain("clave1", (string)Application.Current.Properties["LocalStorage"]);
        }

        [Fact]
        public void LoginConContrasenaErroneaAvisaYSeQuedaEnLogin()
        {
            Entrar(password: "mala");

            Esperar(() => Mostro("alerta: " + Literals.MsgTituloInfo + " " + Literals.MsgLoginError), "la alerta");
            Assert.IsType<LoginView>(Application.Current.MainPage);
        }

        [Fact]
        public void ListadoEnLineaGuardaEnSqliteYSinRedLoLeeDeAhi()
        {
            var listado = Listado();

            Assert.Equal("Número de Repartos: 3", listado.NumeroRepartos);
            Assert.Equal("Repartos por sincronizar: 0", listado.RepartoPendientes);
            Assert.Equal("Chofer: CHOFER1", listado.NombreChofer);
            Assert.Equal(new[] { Literals.LaMarina, Literals.ElBodegon, Literals.LaMarina }, listado.ListaRepartos.Select(r => r.nombreNegocio));
            // Colors follow the business, so both La Marina rows share one color.
            Assert.Equal(new[] { "#186A3B", "#B03A2E", "#186A3B" }, listado.ListaRepartos.Select(r => r.colorNegocios));
            Assert.Equal("online.png", listado.Conn);

            // With the phone's network off, a refresh must switch to the offline icon and rebuild
            // the same list from SQLite.
            Tocar("net off", "tap RefreshListaRepartosCommand");

            Esperar(() => listado.Conn == "offline.png" && listado.Connect == "false", "la imagen sin conexión");
            // The wait also needs RefreshListaRepartos to be false, so it can't pass on a list
            // caught in the middle of a refresh.
            Esperar(() => listado.ListaRepartos.Select(r => r.salida).SequenceEqual(new[] { "1001", "1002", "1003" }) && !listado.RefreshListaRepartos, "la lista de SQLite");
            Assert.Equal(new[] { Literals.LaMarina, Literals.ElBodegon, Literals.LaMarina }, listado.ListaRepartos.Select(r => r.nombreNegocio));
        }

        [Fact]
        public void ListadoQueNoSePuedeConsultarAvisa()
        {
            Listado();
            Literals.WebApiUrl += "customPath=" + Literals.FolIdrUri + "&otro="; // responde un folio, no una lista

            // This refresh reaches the server but gets back a body that isn't a list, and it must
            // show the list notice.
            Tocar("tap RefreshListaRepartosCommand");
            Esperar(() => Mostro(Literals.MsgCargarListaRepartos), "el aviso de la respuesta no válida");

            // Clearing the shown lines means the next wait can only pass on a new notice. Once
            // Apagar stops the server, the second refresh can't connect and must show the same
            // notice.
            lock (Android.Dispositivo.Mostrado) Android.Dispositivo.Mostrado.Clear();
            Apagar();
            Tocar("tap RefreshListaRepartosCommand");
            Esperar(() => Mostro(Literals.MsgCargarListaRepartos), "el aviso");
        }

        [Fact]
        public void ElegirRepartoPreguntaYAbreGestionarConSuNota()
        {
            Listado();

            // Delivery 2 is the row for order 1002. Tapping it opens exactly one question popup
            // describing that order.
            Tocar("tap GestionarRepartoCommand 2");
            var pregunta = Assert.IsType<PreguntarViewModel>(PopupNavigation.Instance.PopupStack.Single().BindingContext);
            Assert.Contains("No. Pedido: 1002", pregunta.DescripcionPedido);
            Assert.Contains("Cliente: Luis Pérez", pregunta.DescripcionPedido);
            Assert.Contains("Domicilio: Calle Pino 25, Las Flores", pregunta.DescripcionPedido);

            // Cancel must leave the popup stack empty.
            Tocar("tap CancelarCommand");
            Assert.Empty(PopupNavigation.Instance.PopupStack);

            // Taking delivery 1 replaces the main page with a NavigationPage showing
            // GestionarView. Its note loads asynchronously, hence the wait on NotaReparto and
            // Loader.
            Tocar("tap GestionarRepartoCommand 1", "tap TomarPedidoCommand");
            var navegacion = Assert.IsType<NavigationPage>(Application.Current.MainPage);
            var gestionar = Assert.IsType<GestionarView>(navegacion.CurrentPage).ViewModel;
            Esperar(() => gestionar.NotaReparto != null && !gestionar.Loader, "la nota");
            Assert.Equal("Ana López", gestionar.NotaReparto.cliente);
            Assert.Equal("NO", gestionar.NotaReparto.requiereArmadocadena);
            Assert.Equal(Literals.LaMarina, gestionar.NombreNegocio);
        }
    }
}
