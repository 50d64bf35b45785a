/*
 * Tests what the app keeps in SQLite while offline, and how Sincronizar later sends it.
 * FinalizarSinRed takes delivery 1 through a photo, an optional signature, a status and a comment
 * with the phone offline, so its note, photo, time, coordinates and SMS wait in the offline
 * tables. Sincronizar turns the network back on and waits for the sync to end. Tests then read
 * what the test server recorded through Recibido, and what is left in the tables through Base. The
 * cases include rejected updates, images that already have a folio and services that are down. The
 * last two tests call the database directly to pin down the upsert by Id and what
 * LimpiarBaseDeDatos keeps.
 */
using System.Collections.Generic;
using System.Linq;
using Android;
using Repartos.DB;
using Repartos.Models;
using Repartos.ViewModels;
using Repartos.Views;
using Xamarin.Forms;
using Xunit;

namespace Repartos.Tests
{
    // Offline login, offline finish and sync, and the SQLite rules they rest on.
    public class SinRedTests : Telefonos
    {
        /// <summary>
        /// This is the shared database instance, which the Telefonos constructor clears before each
        /// test.
        /// </summary>
        static TablaDataBase Base => TablaDataBase.Current;

        // Entra en línea, corta la red y finaliza el reparto 1 con foto, firma (ENTREGADO) y comentario.
        static ListadoViewModel FinalizarSinRed(int estatus)
        {
            Gestionar(1);
            // GPS is fixed before finishing, so the stored coordinates can be checked exactly.
            Tocar("net off", "gps 21.5 -101.25");
            Fotografiar();
            // Only status 0 gets a signature. With status 1, no signature row is stored.
            if (estatus == 0) Firmar();
            Tocar($"set SelectedEstatus {estatus}", "tap FinalizarCommand", "set Comentario Sin red", "tap EnviarComentarioCommand");
            // Finishing removes delivery 1 from the list, so the wait is for a list of 2.
            return EsperarListado(2);
        }

        static void Sincronizar()
        {
            // Earlier loads have already left "cargando: fin" lines, so the count is compared with
            // the one taken before instead of just looking for the text.
            var antes = Cuenta("cargando: fin");
            Tocar("net on", "tap SincronizarCommand");
            Esperar(() => Cuenta("cargando: fin") > antes, "el fin de la sincronización");
        }

        [Fact]
        public void LoginSinRedMuestraLosRepartosDeUnaSesionAnterior()
        {
            Listado();

            // Encender doesn't clear SQLite or the stored app file, so the offline login is
            // checked against the earlier session. A wrong password is refused, and the right one
            // opens the saved list.
            Encender(red: false);
            Tocar("set Usuario chofer1", "set Password mala", "tap IniciarSesionCommand");
            Assert.True(Mostro("alerta: " + Literals.MsgTituloInfo + " " + Literals.MsgLoginError));
            Assert.IsType<LoginView>(Application.Current.MainPage);
            Tocar("set Password clave1", "tap IniciarSesionCommand");

            var listado = Assert.IsType<ListadoView>(Application.Current.MainPage).ViewModel;
            Esperar(() => listado.ListaRepartos.Count == 3, "la lista de SQLite");
            Assert.Equal("offline.png", listado.Conn);
            Assert.Equal("Chofer: CHOFER1", listado.NombreChofer);
            Assert.Equal("Tienda Sur", listado.ListaRepartos[1].nombreNegocio);
        }

        [Fact]
        public void FinalizarSinRedGuardaTodoEnSqliteYNoEnviaNada()
        {
            var listado = FinalizarSinRed(estatus: 1);

            Assert.Equal("Repartos por sincronizar: 1", listado.RepartoPendientes);
            Assert.DoesNotContain(listado.ListaRepartos, r => r.salida == "1001");
            // Nothing reaches the server while offline; all of it waits in SQLite.
            Assert.Empty(Servidor.Registros);
            Assert.Contains("updateReparto/IdOutput/1001/IdStatusDelivery/29/Comments/Sin%20red/DeliveredBy/CHOFER1", Base.GetInsertarNota().Single().BuilderUrl);
            var foto = Base.GetInsertarTablaImagen().Single();
            // The photo is stored with an empty folio; the sync tests below show folios being
            // issued only while syncing.
            Assert.Equal(("", "REPE"), (foto.FolioIDR, foto.IdDocumento));
            Assert.Empty(Base.GetInsertarTablaFirma());
            Assert.Equal("1001", Base.GetInsertarFechayHora().Single().Folio_Output);
            Assert.Contains("\"Latitud\":\"21.5\",\"Longitud\":\"-101.25\"", Base.GetInsertarCoordenadas().Single().Parametros);
            Assert.Equal("5550001111", Base.GetInsertarSmS().Single().NumeroCelular);
            // Status 1 stores no survey row.
            Assert.Empty(Base.GetInsertarEncuesta());
        }

        [Fact]
        public void SincronizarEnviaLoGuardadoConFoliosYLimpiaLasTablas()
        {
            Listado();
            Tocar("tap SincronizarCommand");
            // A sync with nothing pending still finishes its reload, but it sends no request.
            Esperar(() => Mostro("cargando: fin"), "la recarga");
            Assert.Empty(Servidor.Registros);

            FinalizarSinRed(estatus: 0);
            // Status 0 adds the signature as a second image, REPF, next to the photo's REPE.
            Assert.Equal("REPF", Base.GetInsertarTablaFirma().Single().IdDocumento);
            Sincronizar();

            // The synced update carries status 28 for status 0, where the offline URL for status 1
            // carried 29.
            Assert.Equal(28, (int)Recibido("updateReparto").Single()["estatus"]);
            var vinculos = Recibido("ShippingImage").Select(v => ((string)v["IdDocumento"], (string)v["Folade"]));
            var imagenes = Recibido("agg/Tabla/Imagenes/ColocarImagen").Select(i => ((string)i["DireccionDestino"], (string)i["FolioIDR"]));
            Assert.Equal(new[] { "REPE", "REPF" }, imagenes.Select(i => i.Item1));
            // Each image upload must match a ShippingImage link with the same document and folio,
            // in the same order. Every folio is newly issued with an IDR prefix.
            Assert.Equal(imagenes, vinculos);
            Assert.All(imagenes, i => Assert.StartsWith("IDR", i.Item2));
            Assert.Equal("1001", (string)Recibido("OfflineReparto").Single()["Folio_Output"]);
            Assert.Equal("1001", (string)Recibido("LocationShipping").Single()["IdSalida"]);
            Assert.Single(Recibido("Encuestas/all"));
            Assert.StartsWith("Hola!, entregamos tu producto", (string)Recibido("Interfaces/ServiciosSMS/send").Single()["ContenidoSMS"]);
            // After a successful sync, the offline tables are emptied and the reloaded list shows
            // nothing pending.
            Assert.Empty(Base.GetInsertarNota());
            Assert.Empty(Base.GetInsertarTablaImagen());
            Assert.Empty(Base.GetInsertarEncuesta());
            Esperar(() => Modelo<ListadoViewModel>().RepartoPendientes == "Repartos por sincronizar: 0", "la lista recargada");
            // The finished delivery doesn't come back, so 2 rows remain.
            Assert.Equal(2, Modelo<ListadoViewModel>().ListaRepartos.Count);
        }

        [Fact]
        public void SincronizarSoloDaFolioALasImagenesSinFolio()
        {
            FinalizarSinRed(estatus: 1);
            // Image 503 already has a folio. Sync must keep that folio and issue a new one only
            // for the photo that has none.
            Base.AddTablaImagen(new TablaImagenOffCompleta { Id = "503", FolioIDR = "IDR900000", Folade = "IDR900000", DireccionDestino = "REPE", IdDocumento = "REPE", Imagen = new byte[] { 1 } });

            Sincronizar();

            var folios = Recibido("agg/Tabla/Imagenes/ColocarImagen").Select(i => (string)i["FolioIDR"]).ToList();
            Assert.Contains("IDR900000", folios);
            // Exactly one folio starts with IDR0000: the one issued for the photo.
            Assert.Single(folios, f => f.StartsWith("IDR0000"));
            // Status 1 sends the SMS starting "Estimado cliente", which is 16 characters and hence
            // the Substring. Status 0 sends the "Hola!" text instead.
            Assert.Equal(new[] { "Estimado cliente" }, Recibido("Interfaces/ServiciosSMS/send").Select(s => ((string)s["ContenidoSMS"]).Substring(0, 16)));
        }

        [Fact]
        public void ActualizacionRechazadaDejaElTrabajoGuardado()
        {
            FinalizarSinRed(estatus: 1);
            var nota = Base.GetInsertarNota().Single();
            var url = nota.BuilderUrl;
            // The stored note is rewritten to output 9999 and saved under its own Id, which
            // replaces it. A second note for 1002 is then added, so the sync sends a failing
            // update before a valid one.
            nota.BuilderUrl = url.Replace("IdOutput/1001", "IdOutput/9999");
            Base.AddNotaActualizar(nota);
            Base.AddNotaActualizar(new NotaActualizadaOff { Id = "502", BuilderUrl = url.Replace("IdOutput/1001", "IdOutput/1002") });

            Sincronizar();

            // The server marks the first update as not processed. With one update rejected, no
            // image is uploaded, and the notes, photo and SMS all stay in SQLite.
            Assert.Equal(new[] { false, true }, Recibido("updateReparto").Select(u => (bool)u["processed"]));
            Assert.Empty(Recibido("agg/Tabla/Imagenes/ColocarImagen"));
            Assert.Equal(2, Base.GetInsertarNota().Count());
            Assert.Single(Base.GetInsertarTablaImagen());
            Assert.Single(Base.GetInsertarSmS());

            // La lista recargada tras sincronizar no vuelve a sincronizar.
            Esperar(() => !Modelo<ListadoViewModel>().Loader, "la lista recargada");
            Assert.Equal(1, Cuenta("cargando: Sincronizando"));
        }

        [Fact]
        public void SincronizarConUnServicioCaidoConservaLasEvidencias()
        {
            FinalizarSinRed(estatus: 1);
            var servidor = Literals.WebApiUrl;

            // First only WebApiUrl points at a dead path. The images aren't uploaded, the photo
            // keeps its empty folio and the evidence notice is shown.
            Literals.WebApiUrl = servidor.Replace("/api/WebApi?", "/caido?");
            Sincronizar();
            Assert.Empty(Recibido("agg/Tabla/Imagenes/ColocarImagen"));
            Assert.Equal("", Base.GetInsertarTablaImagen().Single().FolioIDR);
            Assert.True(Mostro(Literals.MsgNotaErrorEvidencias));

            Literals.WebApiUrl = servidor;
            // Then only WebApiUrl2 is down, and the image and the coordinates must still stay
            // queued.
            Literals.WebApiUrl2 = servidor.Replace("/api/WebApi?", "/caido?");
            Sincronizar();
            Assert.Single(Base.GetInsertarTablaImagen());
            Assert.Single(Base.GetInsertarCoordenadas());

            Literals.WebApiUrl2 = servidor;
            // With both restored, the queued evidence goes out once. Single over every recorded
            // request also proves that the failed rounds sent nothing on these routes.
            Sincronizar();
            Assert.StartsWith("IDR", (string)Recibido("agg/Tabla/Imagenes/ColocarImagen").Single()["FolioIDR"]);
            Assert.Single(Recibido("LocationShipping"));
            Assert.Empty(Base.GetInsertarTablaImagen());
        }

        /// <summary>
        /// Counts the shown lines that start with the prefix, taking the same lock the other
        /// helpers take on the shared list.
        /// </summary>
        static int Cuenta(string linea)
        {
            lock (Dispositivo.Mostrado) return Dispositivo.Mostrado.Count(l => l.StartsWith(linea));
        }

        [Fact]
        public void TablasSinRedAgreganOActualizanPorId()
        {
            Base.AddTablaImagen(new TablaImagenOffCompleta { Id = "1", FolioIDR = "" });
            Base.AddTablaImagen(new TablaImagenOffCompleta { Id = "1", FolioIDR = "IDR1" });
            Base.AddTablaFirma(new TablaFirmaOffCompleta { Id = "1", FolioIDR = "" });
            Base.AddTablaFirma(new TablaFirmaOffCompleta { Id = "1", FolioIDR = "IDR2" });
            Base.AddNotaActualizar(new NotaActualizadaOff { Id = "1", BuilderUrl = "a" });
            Base.AddNotaActualizar(new NotaActualizadaOff { Id = "1", BuilderUrl = "b" });
            Base.AddCoordenadas(new CoordenadasOff { Id = "1", Parametros = "a" });
            Base.AddCoordenadas(new CoordenadasOff { Id = "1", Parametros = "b" });
            Base.AddFechayHora(new FechayHoraOffline { Id = "1", Folio_Output = "a" });
            Base.AddFechayHora(new FechayHoraOffline { Id = "1", Folio_Output = "b" });
            Base.AddSms(new SmsOff { Id = "1", ContenidoSMS = "a" });
            Base.AddSms(new SmsOff { Id = "1", ContenidoSMS = "b" });
            Base.AddEncuesta(new EncuestaOff { Id = "1", NombreCliente = "a" });
            Base.AddEncuesta(new EncuestaOff { Id = "1", NombreCliente = "b" });

            Assert.Equal("IDR1", Base.GetInsertarTablaImagen().Single().FolioIDR);
            Assert.Equal("IDR2", Base.GetInsertarTablaFirma().Single().FolioIDR);
            Assert.Equal("b", Base.GetInsertarNota().Single().BuilderUrl);
            Assert.Equal("b", Base.GetInsertarCoordenadas().Single().Parametros);
            Assert.Equal("b", Base.GetInsertarFechayHora().Single().Folio_Output);
            Assert.Equal("b", Base.GetInsertarSmS().Single().ContenidoSMS);
            Assert.Equal("b", Base.GetInsertarEncuesta().Single().NombreCliente);
        }

        [Fact]
        public void LimpiarBaseDeDatosConservaLosRepartos()
        {
            Base.AddListaRepartos(new ListaRepartos { Id = "7", salida = "7007" });
            Base.AddNotasReparto(new NotaReparto { Id = "7" });
            Base.AddTablaImagen(new TablaImagenOffCompleta { Id = "7" });
            Base.AddSms(new SmsOff { Id = "7" });

            // LimpiarBaseDeDatos empties the offline tables but keeps the delivery list and its
            // notes.
            Base.LimpiarBaseDeDatos();

            Assert.Empty(Base.GetInsertarTablaImagen());
            Assert.Empty(Base.GetInsertarSmS());
            Assert.Single(Base.GetInsertarLista());
            Assert.Single(Base.GetInsertarNotaReparto());
        }
    }
}
