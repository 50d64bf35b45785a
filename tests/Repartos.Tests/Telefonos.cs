/*
 * Base class for the test classes. It drives the phone through text script lines and reads results
 * back through Modelo, Mostro and Recibido. Encender resets the device and starts the app. Entrar,
 * Listado, Gestionar, Fotografiar and Firmar build on it to reach later screens, each waiting
 * until its screen has settled. Every wait goes through Esperar, which polls until a condition
 * holds or a timeout fails the test. Tests run one at a time because the device, the database and
 * Literals are static and shared between them.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using SkiaSharp;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Repartos;
using Repartos.DB;
using Repartos.ViewModels;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Repartos.Tests
{
    // Cada prueba: el reemplazo del back end nuevo en un puerto libre, base local vacía; Encender arranca
    // MainActivity como el lanzador, con el teléfono limpio.
    public abstract class Telefonos : IDisposable
    {
        /// <summary>
        /// The test server's own Servidor instance, taken from its services. Recibido reads the
        /// requests it records in Registros.
        /// </summary>
        protected readonly Servidor Servidor;
        readonly WebApplication web;

        static Telefonos()
        {
            // HOME points at a new temporary folder, set once per test run in the static
            // constructor.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("repartos").FullName);
            // The test photo is written once and reused by Fotografiar.
            CrearFoto();
        }

        protected Telefonos()
        {
            // Loads the Android project's assembly before the app is started.
            AppDomain.CurrentDomain.Load(typeof(Repartos.Droid.MainActivity).Assembly.GetName());
            // Clearing the tables and notes and deleting the stored app file keeps state from
            // carrying over between tests.
            TablaDataBase.Current.LimpiarBaseDeDatos();
            TablaDataBase.Current.LimpiarNotas();
            File.Delete(Application.Almacen);
            // Port 0 lets Kestrel pick a free port, and the bound address is read from Urls only
            // after Start.
            web = Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            web.Start();
            Servidor = web.Services.GetRequiredService<Servidor>();
            // The phone is pointed at that address before any test step runs.
            Telefono.Apuntar(web.Urls.First());
        }

        public void Dispose() => web.StopAsync().Wait();

        /// <summary>
        /// Stops the server in the middle of a test so that requests fail to connect; Dispose stops
        /// it the same way at the end.
        /// </summary>
        protected void Apagar() => web.StopAsync().Wait();

        protected static void Encender(bool red = true)
        {
            Dispositivo.Red = red;
            Dispositivo.Gps = true;
            // Resets the device: network as asked, GPS on, no chosen file, no shown lines and no
            // open popups.
            Dispositivo.Archivo = null;
            lock (Dispositivo.Mostrado) Dispositivo.Mostrado.Clear();
            PopupNavigation.Instance.PopAllAsync();
            // Sets the static field behind ActualizarRepartoEvent to null through reflection, so
            // handlers added by an earlier app start don't fire again.
            typeof(Literals).GetField(nameof(Literals.ActualizarRepartoEvent), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            Telefono.Encender();
        }

        protected static void Tocar(params string[] lineas)
        {
            // Lines go to Telefono.Ejecutar in the order given.
            foreach (var linea in lineas) Telefono.Ejecutar(linea);
        }

        protected static void Entrar(string usuario = "chofer1", string password = "clave1")
        {
            Encender();
            Tocar("set Usuario " + usuario, "set Password " + password, "tap IniciarSesionCommand");
        }

        // Entra en línea y espera la lista.
        protected static ListadoViewModel Listado()
        {
            Entrar();
            return EsperarListado(3);
        }

        // Espera ListadoView cargado con N repartos, y sus notas en SQLite.
        protected static ListadoViewModel EsperarListado(int repartos)
        {
            // Also waits until SQLite holds one note per delivery, so a test that goes offline
            // next finds every note already stored.
            Esperar(() => Modelo<ListadoViewModel>() is ListadoViewModel l && l.ListaRepartos.Count == repartos && !l.Loader
                          && TablaDataBase.Current.GetInsertarNotaReparto().Count() == repartos, "la lista de " + repartos);
            return Modelo<ListadoViewModel>();
        }

        // Entra, elige el reparto N y espera a GestionarView con su nota.
        protected static GestionarViewModel Gestionar(int reparto = 1)
        {
            Listado();
            Tocar("tap GestionarRepartoCommand " + reparto, "tap TomarPedidoCommand");
            Esperar(() => Modelo<GestionarViewModel>() is GestionarViewModel g && g.NotaReparto != null && !g.Loader, "GestionarView");
            return Modelo<GestionarViewModel>();
        }

        protected static void Fotografiar()
        {
            Tocar("tap FotoViewCommand", "photo " + Foto, "tap ElegirFotoCommand", "tap AceptarFotoCommand");
            // Waits on the view model's FotoAgregada flag rather than on the taps.
            Esperar(() => Modelo<GestionarViewModel>()?.FotoAgregada == true, "la foto");
        }

        protected static void Firmar()
        {
            Tocar("tap FirmaViewCommand", "draw 100 100 300 200 500 150", "tap CapturarFirmaCommand");
            Esperar(() => Modelo<GestionarViewModel>()?.FirmaAgregada == true, "la firma");
        }

        protected static readonly string Foto = Path.Combine(Path.GetTempPath(), "repartos-foto.png");

        static void CrearFoto()
        {
            // 1600 by 1200 pixels, filled with one color and saved as a PNG.
            using var imagen = new SKBitmap(1600, 1200);
            new SKCanvas(imagen).Clear(SKColors.SkyBlue);
            using var archivo = File.Create(Foto);
            imagen.Encode(archivo, SKEncodedImageFormat.Png, 100);
        }

        protected List<JsonNode> Recibido(string ruta)
        {
            // Returns the JSON bodies of requests to one exact route, in recorded order, while
            // holding the lock on the list the server adds to.
            lock (Servidor.Registros) return Servidor.Registros.Where(r => r.Ruta == ruta).Select(r => r.Datos).ToList();
        }

        /// <summary>
        /// Gives null or default when there is no screen or its binding context is of another type,
        /// so waits can poll across page changes.
        /// </summary>
        protected static T Modelo<T>() => Dispositivo.Pantalla?.BindingContext is T modelo ? modelo : default;

        protected static bool Mostro(string texto)
        {
            lock (Dispositivo.Mostrado) return Dispositivo.Mostrado.Any(l => l.Contains(texto));
        }

        protected static void Esperar(Func<bool> condicion, string que, int segundos = 20)
        {
            var reloj = Stopwatch.StartNew();
            // Polls every 50 ms. The timeout is only checked while the condition is false, so a
            // condition met late still passes. A miss fails with "No llegó:" followed by what was
            // awaited.
            while (!condicion())
            {
                Assert.True(reloj.Elapsed < TimeSpan.FromSeconds(segundos), "No llegó: " + que);
                Thread.Sleep(50);
            }
        }
    }
}
