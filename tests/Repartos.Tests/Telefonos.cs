using System;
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
        protected readonly Servidor Servidor;
        readonly WebApplication web;

        static Telefonos()
        {
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("repartos").FullName);
        }

        protected Telefonos()
        {
            web = Servidor.Crear(new[] { "--urls", "http://127.0.0.1:0" });
            web.Start();
            Servidor = web.Services.GetRequiredService<Servidor>();
            Telefono.Apuntar(web.Urls.First());
            AppDomain.CurrentDomain.Load(typeof(Repartos.Droid.MainActivity).Assembly.GetName());
            TablaDataBase.Current.LimpiarBaseDeDatos();
            TablaDataBase.Current.LimpiarNotas();
        }

        public void Dispose() => web.StopAsync().Wait();

        protected void Apagar() => web.StopAsync().Wait();

        protected static void Encender(bool red = true)
        {
            Dispositivo.Red = red;
            Dispositivo.Gps = true;
            Dispositivo.Archivo = null;
            lock (Dispositivo.Mostrado) Dispositivo.Mostrado.Clear();
            PopupNavigation.Instance.PopAllAsync();
            typeof(Literals).GetField(nameof(Literals.ActualizarRepartoEvent), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            Telefono.Encender();
        }

        protected static void Tocar(params string[] lineas)
        {
            foreach (var linea in lineas) Telefono.Ejecutar(linea);
        }

        protected static void Entrar(string usuario = "chofer1", string password = "clave1")
        {
            Encender();
            Tocar("set Usuario " + usuario, "set Password " + password, "tap IniciarSesionCommand");
        }

        // Entra en línea y espera la lista con sus notas guardadas en SQLite.
        protected static ListadoViewModel Listado(int repartos = 3)
        {
            Entrar();
            Esperar(() => Modelo<ListadoViewModel>() is ListadoViewModel l && l.ListaRepartos.Count == repartos && !l.Loader
                          && TablaDataBase.Current.GetInsertarNotaReparto().Count() == repartos, "la lista");
            return Modelo<ListadoViewModel>();
        }

        protected static T Modelo<T>() => Dispositivo.Pantalla?.BindingContext is T modelo ? modelo : default;

        protected static bool Mostro(string texto)
        {
            lock (Dispositivo.Mostrado) return Dispositivo.Mostrado.Any(l => l.Contains(texto));
        }

        protected static void Esperar(Func<bool> condicion, string que)
        {
            var reloj = Stopwatch.StartNew();
            while (!condicion())
            {
                Assert.True(reloj.Elapsed < TimeSpan.FromSeconds(20), "No llegó: " + que);
                Thread.Sleep(50);
            }
        }
    }
}
