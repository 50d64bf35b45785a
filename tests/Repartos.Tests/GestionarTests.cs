using System;
using System.Linq;
using System.Threading.Tasks;
using Repartos.Services;
using Repartos.Utils;
using Repartos.ViewModels;
using Android;
using Repartos.Views;
using SkiaSharp;
using Xamarin.Forms;
using Xunit;

namespace Repartos.Tests
{
    // Managing a delivery online: call, SMS, GPS screen, photo, signature and each finish status.
    public class GestionarTests : Telefonos
    {
        /// <summary>
        /// Reads what the app kept under a key through the ILocalStorageProvider from
        /// DependencyService, which caches one instance per interface, so each call sees the same
        /// store.
        /// </summary>
        static string Guardado(string llave) => DependencyService.Get<ILocalStorageProvider>().Get(llave);

        /// <summary>
        /// Decodes the base64 image, asserts its encoded format and returns the larger side, so a
        /// 900 by 675 picture gives 900 whether it is portrait or landscape.
        /// </summary>
        static int LadoMayor(string base64, SKEncodedImageFormat formato)
        {
            using var codec = SKCodec.Create(new SKMemoryStream(Convert.FromBase64String(base64)));
            Assert.Equal(formato, codec.EncodedFormat);
            return Math.Max(codec.Info.Width, codec.Info.Height);
        }

        [Fact]
        public void GestionarLlamaAlClienteYAvisaQueVaEnCamino()
        {
            var gestionar = Gestionar(1);

            Tocar("tap TelefonoLlamadaCommand", "tap EnviarSmsCommand");

            Assert.True(Mostro("llamada: 5550001111"));
            // The SMS button hiding marks the send as done; only then is exactly one SMS record
            // expected on the server.
            Esperar(() => !gestionar.VisibleEnviarSms, "el SMS enviado");
            var sms = Recibido("Interfaces/ServiciosSMS/send").Single();
            Assert.Equal("Hola! Tu compra EC2026121001 en tiendanorte.example esta por llegar al domicilio, Nos vemos en un momento!", (string)sms["ContenidoSMS"]);
            Assert.Equal("5550001111", (string)sms["NumeroCelular"]);
        }

        [Fact]
        public void SinGpsPideActivarloYRegresaAlActivarse()
        {
            Listado();
            // GPS is switched off before taking the order, so the app must divert to
            // HabilitarGpsView.
            Tocar("gps off", "tap GestionarRepartoCommand 2", "tap TomarPedidoCommand");
            Esperar(() => Dispositivo.Pantalla is HabilitarGpsView, "HabilitarGpsView");
            Tocar("tap ActivarUbicacionCommand");
            // With GPS still off, the loader must clear by itself; afterwards Habilitado is
            // expected to be true.
            Esperar(() => !Modelo<HabilitarGpsViewModel>().Loader, "el fin de la espera", 40);
            Assert.True(Modelo<HabilitarGpsViewModel>().Habilitado);

            Tocar("tap CancelarCommand");
            Assert.IsType<ListadoView>(Dispositivo.Pantalla);
            EsperarListado(3);

            Tocar("tap GestionarRepartoCommand 2", "tap TomarPedidoCommand");
            Esperar(() => Dispositivo.Pantalla is HabilitarGpsView, "HabilitarGpsView otra vez");
            Tocar("tap ActivarUbicacionCommand");
            // The second attempt opens the location settings and keeps the loader on; turning GPS
            // on must then return to GestionarView with no further tap.
            Assert.True(Mostro("intent: android.settings.LOCATION_SOURCE_SETTINGS"));
            Assert.True(Modelo<HabilitarGpsViewModel>().Loader);

            Tocar("gps on");
            Esperar(() => Dispositivo.Pantalla is GestionarView, "el regreso a GestionarView");
        }

        [Fact]
        public void FotoSeEscalaA900YPintaElBoton()
        {
            var gestionar = Gestionar();
            Tocar("tap FotoViewCommand", "tap AceptarFotoCommand");
            Assert.True(Mostro("toast: " + Literals.MsgAgregarFoto));
            // With the next camera file set to Foto plus ".no", both choosing and taking a photo
            // must show error alerts and leave FotoView on screen.
            Tocar("photo " + Foto + ".no", "tap ElegirFotoCommand", "tap TomarFotoCommand");
            Assert.True(Mostro("alerta: " + Literals.MsgTituloError + " " + Literals.MsgAgregarFoto));
            Assert.True(Mostro("alerta: " + Literals.MsgTituloError + " " + Literals.MsgErrorTomarFoto));
            Assert.IsType<FotoView>(Dispositivo.Pantalla);

            Tocar("photo " + Foto, "tap TomarFotoCommand", "tap AceptarFotoCommand");

            Esperar(() => Dispositivo.Pantalla is GestionarView, "el regreso");
            Assert.Equal(Literals.FirmaFotoOkData, gestionar.FotoColorBoton);
            // The kept photo is re-encoded as JPEG with its larger side at 900.
            Assert.Equal(900, LadoMayor(Guardado(Literals.FotoBase64LocalStorage), SKEncodedImageFormat.Jpeg));
        }

        [Fact]
        public void FirmaSeDibujaLimpiaYGuardaA500()
        {
            var gestionar = Gestionar();
            Tocar("tap FirmaViewCommand", "tap CancelarFirmaCommand");
            Assert.IsType<GestionarView>(Dispositivo.Pantalla);

            Tocar("tap FirmaViewCommand", "tap CapturarFirmaCommand");
            Assert.True(Mostro("toast: " + Literals.MsgAgregarFirma));
            // Capturing with nothing drawn only shows a toast; the signature screen has turned the
            // activity to landscape.
            Assert.Equal(Android.Content.PM.ScreenOrientation.Landscape, Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation);
            // Read as the launcher's draw reads it, 10 10 50 50 is a press at (10,10), a move to
            // (50,50) and a release there; clearing must then leave FirmaGenerada false.
            Tocar("draw 10 10 50 50", "tap LimpiarFirmaCommand");
            Assert.False(Modelo<FirmaViewModel>().FirmaGenerada);

            Tocar("draw 100 100 300 200 500 150", "tap CapturarFirmaCommand");

            Esperar(() => Dispositivo.Pantalla is GestionarView, "el regreso");
            Assert.Equal(Literals.FirmaFotoOkData, gestionar.FirmaColorBoton);
            // The saved signature is a JPEG whose larger side is 500, and portrait orientation is
            // restored on leaving.
            Assert.Equal(500, LadoMayor(Guardado(Literals.FirmaBase64LocalStorage), SKEncodedImageFormat.Jpeg));
            Assert.Equal(Android.Content.PM.ScreenOrientation.Portrait, Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation);
        }

        [Fact]
        public void FinalizarEntregadoEnviaTodoYQuitaElReparto()
        {
            Gestionar(1);
            // With three words, gps sets the position instead of switching GPS, so the location
            // sent later must be 20.5, -100.25.
            Tocar("gps 20.5 -100.25", "tap FinalizarCommand");
            Assert.True(Mostro(Literals.MsgSinFoto));
            Fotografiar();
            Tocar("tap FinalizarCommand");
            Assert.True(Mostro(Literals.MsgSinFirma));
            Firmar();
            Tocar("tap FinalizarCommand", "tap EnviarComentarioCommand");
            Assert.True(Mostro("toast: " + Literals.MsgErrorComentario));

            // Read as the launcher reads set, everything after the property name is joined with
            // single spaces, so the whole comment, '&' included, must reach the server's update
            // path unchanged.
            Tocar("set Comentario Recibido por Ana & Luis", "tap EnviarComentarioCommand");

            // The finished delivery drops out because the server stops listing a salida once it is
            // updated, so the list must shrink to 2.
            EsperarListado(2);
            var actualizacion = Recibido("updateReparto").Single();
            Assert.Equal(("1001", 28, "Recibido por Ana & Luis", "CHOFER1"),
                ((string)actualizacion["salida"], (int)actualizacion["estatus"], (string)actualizacion["comentario"], (string)actualizacion["chofer"]));
            var imagenes = Recibido("agg/Tabla/Imagenes/ColocarImagen");
            Assert.Equal(new[] { "REPE", "REPF" }, imagenes.Select(i => (string)i["DireccionDestino"]));
            // Each ShippingImage notice carries the folio of an uploaded image, in the same order;
            // the server answers INSERTADO only if that image arrived first.
            Assert.Equal(imagenes.Select(i => (string)i["FolioIDR"]), Recibido("ShippingImage").Select(v => (string)v["Folade"]));
            var ubicacion = Recibido("LocationShipping").Single();
            Assert.Equal(("20.5", "-100.25"), ((string)ubicacion["Latitud"], (string)ubicacion["Longitud"]));
            Assert.Equal("Ana López", (string)Recibido("Encuestas/all").Single()["NombreCliente"]);
            Assert.Equal("Hola!, entregamos tu producto, Gracias por tu compra, sigue visitando tiendanorte.example y disfruta nuevas promociones!",
                (string)Recibido("Interfaces/ServiciosSMS/send").Single()["ContenidoSMS"]);
        }

        [Theory]
        [InlineData(1, "Estimado cliente no pudimos entregar tu producto.")]
        [InlineData(2, "Sentimos el incoveniente causado,")]
        public void FinalizarSinEntregaEnviaFotoYElSmsDelEstatus(int estatus, string sms)
        {
            Gestionar(2);
            Fotografiar();

            Tocar($"set SelectedEstatus {estatus}", "tap FinalizarCommand", "set Comentario No estaba", "tap EnviarComentarioCommand");

            EsperarListado(2);
            // Both not-delivered choices send status 29 with only the REPE image, one location and
            // no survey; only the SMS text differs.
            Assert.Equal(29, (int)Recibido("updateReparto").Single()["estatus"]);
            Assert.Equal("REPE", (string)Recibido("agg/Tabla/Imagenes/ColocarImagen").Single()["DireccionDestino"]);
            Assert.Single(Recibido("LocationShipping"));
            var contenido = (string)Recibido("Interfaces/ServiciosSMS/send").Single()["ContenidoSMS"];
            Assert.StartsWith(sms, contenido);
            Assert.Contains(Literals.SmsBodegonInfo[3], contenido);
            Assert.Empty(Recibido("Encuestas/all"));
        }

        [Fact]
        public void ActualizacionRechazadaAvisaYNoEnviaEvidencias()
        {
            Gestionar(1);
            Fotografiar();
            Firmar();

            // IdSalida 9999 is not in the server data, so the update comes back with processed
            // false; the app must warn, send no images and stay on GestionarView.
            Tocar("set IdSalida 9999", "tap FinalizarCommand", "set Comentario Listo", "tap EnviarComentarioCommand");

            Esperar(() => Mostro(Literals.MsgNotaRepartoNoUpdate), "el aviso");
            Assert.Empty(Recibido("agg/Tabla/Imagenes/ColocarImagen"));
            Assert.IsType<GestionarView>(Dispositivo.Pantalla);
        }

        [Fact]
        public async Task AndroidUtilsRespondeSobreElTelefono()
        {
            var utils = DependencyService.Get<IAndroidUtils>();
            Encender();

            // GpsHabilitado must follow Dispositivo.Gps, and the landscape request must reach the
            // activity's RequestedOrientation.
            Dispositivo.Gps = false;
            Assert.False(utils.GpsHabilitado());
            utils.MsgLargo("hola");
            Assert.True(Mostro("toast: hola"));
            utils.PantallaLandscape();
            Assert.Equal(Android.Content.PM.ScreenOrientation.Landscape, Xamarin.Essentials.Platform.CurrentActivity.RequestedOrientation);

            var sinFoto = utils.ImagenRecurso(0);
            Assert.Equal(SKEncodedImageFormat.Png, SKCodec.Create(new SKMemoryStream(sinFoto)).EncodedFormat);
            // ImagenRecurso(0) gives PNG bytes, which ImagenCreator must re-encode as JPEG.
            var jpeg = await utils.ImagenCreator(sinFoto);
            Assert.Equal(SKEncodedImageFormat.Jpeg, SKCodec.Create(new SKMemoryStream(jpeg)).EncodedFormat);
        }
    }
}
