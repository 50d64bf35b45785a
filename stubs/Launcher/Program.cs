// Example that does the phone's part on the stand-in (stubs/Android): points the Literals URLs at the server
// given, launches MainActivity, then reads typed commands (show, set, tap, back, draw, net, gps, photo, wait).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Input;
using System.Xml.Linq;
using Android;
using Repartos;
using Repartos.Droid;
using Rg.Plugins.Popup.Services;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

public static class Telefono
{
    static readonly Dictionary<Page, SKCanvasView> lienzos = new Dictionary<Page, SKCanvasView>();

    public static void Main(string[] args)
    {
        Apuntar(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
        Encender();
        string linea;
        while ((linea = Console.ReadLine()) != null)
            Ejecutar(linea);
    }

    public static void Apuntar(string servidor)
    {
        servidor = servidor.TrimEnd('/');
        Literals.LoginUrl = servidor + "/token";
        Literals.WebApiUrl = Literals.WebApiUrl2 = Literals.EncuestaUrl = servidor + "/api/WebApi?";
    }

    public static void Encender()
    {
        var actividad = typeof(MainActivity).Assembly.GetTypes()
            .First(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
        ((Android.App.Activity)Activator.CreateInstance(actividad)).PerformCreate(null);
    }

    public static void Ejecutar(string linea)
    {
        var partes = linea.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (partes.Length == 0) return;
        var pagina = Dispositivo.Pantalla;
        var modelo = pagina?.BindingContext;
        try
        {
            switch (partes[0])
            {
                case "show": Mostrar(pagina, modelo); break;
                case "set": Asignar(modelo, partes[1], string.Join(" ", partes.Skip(2))); break;
                case "tap": ((ICommand)modelo.GetType().GetProperty(partes[1]).GetValue(modelo)).Execute(partes.Length > 2 ? partes[2] : null); break;
                case "back": Atras(pagina); break;
                case "draw": Dibujar(pagina, partes.Skip(1).Select(n => float.Parse(n, CultureInfo.InvariantCulture)).ToArray()); break;
                case "net": Dispositivo.Red = partes[1] == "on"; break;
                case "gps" when partes.Length > 2:
                    Dispositivo.Latitud = double.Parse(partes[1], CultureInfo.InvariantCulture);
                    Dispositivo.Longitud = double.Parse(partes[2], CultureInfo.InvariantCulture);
                    break;
                case "gps": Dispositivo.Gps = partes[1] == "on"; break;
                case "photo": Dispositivo.Archivo = partes[1]; break;
                case "wait": Thread.Sleep(TimeSpan.FromSeconds(double.Parse(partes[1], CultureInfo.InvariantCulture))); break;
                default: Console.WriteLine("? " + linea); break;
            }
        }
        catch (Exception e)
        {
            Console.WriteLine("? " + linea + ": " + e.Message);
        }
    }

    static void Mostrar(Page pagina, object modelo)
    {
        Console.WriteLine("[" + pagina?.GetType().Name + "]");
        if (modelo == null) return;
        var propiedades = modelo.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        Console.WriteLine("  comandos: " + string.Join(" ", propiedades.Where(p => typeof(ICommand).IsAssignableFrom(p.PropertyType)).Select(p => p.Name)));
        foreach (var propiedad in propiedades.Where(p => !typeof(ICommand).IsAssignableFrom(p.PropertyType)))
        {
            var valor = propiedad.GetValue(modelo);
            if (valor is IEnumerable lista && !(valor is string))
            {
                Console.WriteLine($"  {propiedad.Name}:");
                var i = 0;
                foreach (var elemento in lista) Console.WriteLine($"    [{i++}] {Texto(elemento)}");
            }
            else Console.WriteLine($"  {propiedad.Name}: {Texto(valor)}");
        }
    }

    static string Texto(object valor)
    {
        if (valor == null || valor is string || valor.GetType().IsPrimitive || valor is decimal || valor is Color || valor is ImageSource)
            return valor?.ToString() ?? "";
        return "{" + string.Join(", ", valor.GetType().GetProperties().Select(p => p.Name + "=" + p.GetValue(valor))) + "}";
    }

    static void Asignar(object modelo, string nombre, string valor)
    {
        var propiedad = modelo.GetType().GetProperty(nombre);
        var lista = modelo.GetType().GetProperties()
            .Where(p => typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType.IsGenericType
                        && p.PropertyType.GetGenericArguments()[0] == propiedad.PropertyType)
            .Select(p => (IList)p.GetValue(modelo)).FirstOrDefault();
        propiedad.SetValue(modelo, lista != null ? lista[int.Parse(valor)] : Convert.ChangeType(valor, propiedad.PropertyType, CultureInfo.InvariantCulture));
    }

    static void Atras(Page pagina)
    {
        if (PopupNavigation.Instance.PopupStack.Count > 0) PopupNavigation.Instance.PopAsync();
        else if (!pagina.SendBackButtonPressed()) Application.Current.MainPage.Navigation.PopAsync();
    }

    // Un trazo sobre el lienzo de la página, con los manejadores que su XAML le conecta (PaintSurface, Touch).
    static void Dibujar(Page pagina, float[] puntos)
    {
        if (!lienzos.TryGetValue(pagina, out var lienzo))
        {
            var elemento = CargadorXaml.Documento(pagina.GetType()).Descendants().First(e => e.Name.LocalName == nameof(SKCanvasView));
            lienzo = new SKCanvasView { EnableTouchEvents = (bool?)elemento.Attribute("EnableTouchEvents") ?? false };
            foreach (var evento in new[] { "PaintSurface", "Touch" })
            {
                var informacion = typeof(SKCanvasView).GetEvent(evento);
                var manejador = (string)elemento.Attribute(evento);
                if (manejador != null)
                    informacion.AddEventHandler(lienzo, Delegate.CreateDelegate(informacion.EventHandlerType, pagina, manejador));
            }
            lienzos[pagina] = lienzo;
        }
        if (!lienzo.EnableTouchEvents) return;
        ISKCanvasViewController controlador = lienzo;
        for (var i = 0; i + 1 < puntos.Length; i += 2)
        {
            var accion = i == 0 ? SKTouchAction.Pressed : SKTouchAction.Moved;
            controlador.OnTouch(new SKTouchEventArgs(1, accion, new SKPoint(puntos[i], puntos[i + 1]), true));
        }
        controlador.OnTouch(new SKTouchEventArgs(1, SKTouchAction.Released, new SKPoint(puntos[puntos.Length - 2], puntos[puntos.Length - 1]), false));
    }
}
