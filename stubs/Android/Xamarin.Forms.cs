// Stand-in for Xamarin.Forms (with Xamarin.Forms.Xaml and Xamarin.Forms.Platform.Android): only the members
// that Repartos calls. Pages are plain objects: nothing is drawn; navigation keeps its stacks, alerts are
// printed. InitializeComponent loads the page's embedded .xaml and checks its x:Class; it builds no controls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Xml.Linq;
using Android;

namespace Xamarin.Forms
{
    public class BindableObject : INotifyPropertyChanged
    {
        public object BindingContext { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) =>
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class Element : BindableObject
    {
        protected void InitializeComponent() => Xaml.CargadorXaml.Documento(GetType());
    }

    public class View : Element { }

    public class Entry : View { }

    public class Application : Element
    {
        Page mainPage;

        // Properties live in the phone's storage, as on the device: read at start, written by SavePropertiesAsync.
        public static string Almacen => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "PropertyStore.forms");

        public Application()
        {
            Current = this;
            if (File.Exists(Almacen))
                foreach (var linea in File.ReadAllLines(Almacen))
                    Properties[linea.Substring(0, linea.IndexOf('='))] = linea.Substring(linea.IndexOf('=') + 1);
        }

        public static Application Current { get; set; }

        public Page MainPage
        {
            get => mainPage;
            set { mainPage = value; Dispositivo.MostrarPantalla(); }
        }

        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();

        public Task SavePropertiesAsync()
        {
            lock (Properties) File.WriteAllLines(Almacen, Properties.Select(p => p.Key + "=" + p.Value));
            return Task.CompletedTask;
        }

        protected virtual void OnStart() { }
        protected virtual void OnSleep() { }
        protected virtual void OnResume() { }

        internal void Iniciar() => OnStart();
    }

    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        void RemovePage(Page page);
    }

    class Navegacion : INavigation
    {
        readonly NavigationPage contenedor;
        readonly List<Page> pila = new List<Page>();

        public Navegacion(NavigationPage contenedor) { this.contenedor = contenedor; }

        public IReadOnlyList<Page> NavigationStack => pila.ToList();

        public Task PushAsync(Page page)
        {
            if (contenedor == null)
                throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            page.Contenedor = contenedor;
            pila.Add(page);
            Mostrar();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            if (pila.Count < 2) return Task.FromResult<Page>(null);
            var pagina = pila[pila.Count - 1];
            pila.Remove(pagina);
            Mostrar();
            return Task.FromResult(pagina);
        }

        public void RemovePage(Page page)
        {
            pila.Remove(page);
            Mostrar();
        }

        void Mostrar()
        {
            if (contenedor != null && contenedor == Application.Current?.MainPage) Dispositivo.MostrarPantalla();
        }
    }

    public class Page : Element
    {
        internal NavigationPage Contenedor;
        Navegacion propia;

        public INavigation Navigation => Contenedor?.Navigation ?? (propia ?? (propia = new Navegacion(this as NavigationPage)));

        public Task DisplayAlert(string title, string message, string cancel)
        {
            Dispositivo.Mostrar($"alerta: {title} {message} [{cancel}]");
            return Task.CompletedTask;
        }

        /// <summary>
        /// Always answers true, as if accept were pressed; Xamarin.Forms returns the user's choice.
        /// </summary>
        public Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            Dispositivo.Mostrar($"alerta: {title} {message} [{accept}] [{cancel}]");
            return Task.FromResult(true);
        }

        protected virtual bool OnBackButtonPressed() => false;

        public bool SendBackButtonPressed() => OnBackButtonPressed();
    }

    public class ContentPage : Page { }

    /// <summary>
    /// Unlike Xamarin.Forms, this NavigationPage does not override OnBackButtonPressed, so a back
    /// press sent to it neither reaches its current page nor pops.
    /// </summary>
    public class NavigationPage : Page
    {
        public NavigationPage(Page root) { Navigation.PushAsync(root); }

        public Page CurrentPage => Navigation.NavigationStack.LastOrDefault();
    }

    public class Command : ICommand
    {
        readonly Action<object> accion;

        public Command(Action execute) : this(_ => execute()) { }
        public Command(Action<object> execute) { accion = execute; }

        /// <summary>
        /// CanExecute is always true and CanExecuteChanged never fires; the library's Command can
        /// take a predicate and raise the event.
        /// </summary>
        public event EventHandler CanExecuteChanged { add { } remove { } }
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => accion(parameter);
    }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType) { Implementor = implementorType; }
        public Type Implementor { get; }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, object> instancias = new Dictionary<Type, object>();

        public static T Get<T>() where T : class
        {
            lock (instancias)
            {
                if (!instancias.TryGetValue(typeof(T), out var instancia))
                {
                    var tipo = AppDomain.CurrentDomain.GetAssemblies()
                        .SelectMany(a => a.GetCustomAttributes(typeof(DependencyAttribute), false))
                        .Select(d => ((DependencyAttribute)d).Implementor)
                        .FirstOrDefault(t => typeof(T).IsAssignableFrom(t));
                    instancia = tipo == null ? null : Activator.CreateInstance(tipo);
                    if (instancia != null) instancias[typeof(T)] = instancia;
                }
                return (T)instancia;
            }
        }
    }

    public static class Device
    {
        /// <summary>
        /// Runs the action at once on the calling thread, rather than on the main thread as
        /// Xamarin.Forms does.
        /// </summary>
        public static void BeginInvokeOnMainThread(Action action) => action();
    }

    public readonly struct Color : IEquatable<Color>
    {
        readonly string hex;

        Color(string hex) { this.hex = hex; }

        /// <summary>
        /// Keeps only the normalised hex text, so "#fff" and "#FFFFFF" differ here, while
        /// Xamarin.Forms parses both to the same white.
        /// </summary>
        public static Color FromHex(string hex) => new Color("#" + hex.TrimStart('#').ToUpperInvariant());

        public bool Equals(Color other) => hex == other.hex;
        public override bool Equals(object obj) => obj is Color otro && Equals(otro);
        public override int GetHashCode() => hex?.GetHashCode() ?? 0;
        public static bool operator ==(Color a, Color b) => a.Equals(b);
        public static bool operator !=(Color a, Color b) => !a.Equals(b);
        public override string ToString() => hex;
    }

    public class ImageSource
    {
        /// <summary>
        /// Ignores the stream; Xamarin.Forms wraps it in a StreamImageSource.
        /// </summary>
        public static ImageSource FromStream(Func<Stream> stream) => new ImageSource();
    }

    public static class Forms
    {
        public static void Init(Android.Content.Context activity, Android.OS.Bundle bundle) { }
    }
}

namespace Xamarin.Forms.Xaml
{
    public enum XamlCompilationOptions { Skip = 1, Compile = 2 }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
    public sealed class XamlCompilationAttribute : Attribute
    {
        public XamlCompilationAttribute(XamlCompilationOptions xamlCompilationOptions) { }
    }

    public static class CargadorXaml
    {
        const string EspacioX = "http://schemas.microsoft.com/winfx/2009/xaml";

        public static XDocument Documento(Type tipo)
        {
            foreach (var nombre in tipo.Assembly.GetManifestResourceNames().Where(n => n.EndsWith(".xaml")))
            {
                using (var lector = tipo.Assembly.GetManifestResourceStream(nombre))
                {
                    var documento = XDocument.Load(lector);
                    if ((string)documento.Root.Attribute(XName.Get("Class", EspacioX)) == tipo.FullName)
                        return documento;
                }
            }
            throw new InvalidOperationException("No hay XAML para " + tipo.FullName);
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        protected void LoadApplication(Application application) => application.Iniciar();
    }
}
