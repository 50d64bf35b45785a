using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Android;
using Repartos;
using Repartos.DB;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Repartos.Tests
{
    // Arranca la app como el lanzador: estado del teléfono limpio, base local vacía, MainActivity.
    public abstract class Telefonos
    {
        static Telefonos()
        {
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("repartos").FullName);
        }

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

        protected static T Modelo<T>() => (T)Dispositivo.Pantalla?.BindingContext;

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
