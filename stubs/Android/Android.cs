// Stand-in for the Android API (Mono.Android) that the Android head calls: activities, context, intents,
// toasts, the location manager and bitmaps. Bitmaps are decoded and encoded with SkiaSharp; a drawable is
// read from Resources/drawable beside the program, found by its id in the app's Resource class.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using SkiaSharp;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Activity : Content.Context
    {
        Content.PM.ScreenOrientation orientacion = Content.PM.ScreenOrientation.Unspecified;

        public Content.PM.ScreenOrientation RequestedOrientation
        {
            get => orientacion;
            set { orientacion = value; Dispositivo.Mostrar("orientación: " + value); }
        }

        protected virtual void OnCreate(OS.Bundle savedInstanceState) { }

        public void PerformCreate(OS.Bundle savedInstanceState) => OnCreate(savedInstanceState);

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Content.PM.Permission[] grantResults) { }
    }

    public static class Application
    {
        public static Content.Context Context { get; } = new Content.Context();
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string LocationService = "location";

        public Res.Resources Resources { get; } = new Res.Resources();

        /// <summary>
        /// Only "location" gives a service in this stub. Any other name gives null, unlike Android,
        /// which also returns services for other names.
        /// </summary>
        public object GetSystemService(string name) => name == LocationService ? new Locations.LocationManager() : null;

        /// <summary>
        /// This stub only prints the action and never throws ActivityNotFoundException. Android
        /// throws it when no activity can handle the intent.
        /// </summary>
        public void StartActivity(Intent intent) => Dispositivo.Mostrar("intent: " + intent.Action);
    }

    [Flags]
    public enum ActivityFlags
    {
        FromBackground = 0x4,
        ResetTaskIfNeeded = 0x200000,
        NewTask = 0x10000000
    }

    public class Intent
    {
        public Intent(string action) { Action = action; }
        public string Action { get; }
        /// <summary>
        /// The flags are ignored in this stub and it returns the same intent unchanged. Android
        /// stores the flags on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;
    }

    public class ActivityNotFoundException : Exception { }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }

    public enum Permission { Denied = -1, Granted = 0 }
}

namespace Android.Content.Res
{
    public class Resources { }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";
    }
}

namespace Android.Locations
{
    public class LocationManager
    {
        public const string GpsProvider = "gps";

        /// <summary>
        /// This stub reports false for every provider except gps, and for gps it reports the
        /// Dispositivo switch. Android checks the named provider's real state.
        /// </summary>
        public bool IsProviderEnabled(string provider) => provider == GpsProvider && Dispositivo.Gps;
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast
    {
        string texto;

        public static Toast MakeText(Content.Context context, string text, ToastLength duration) => new Toast { texto = text };

        public void Show() => Dispositivo.Mostrar("toast: " + texto);
    }
}

namespace Android.Graphics
{
    public class Bitmap
    {
        public enum CompressFormat { Jpeg, Png, Webp }

        internal SKBitmap Imagen;

        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            var formato = format == CompressFormat.Png ? SKEncodedImageFormat.Png
                        : format == CompressFormat.Jpeg ? SKEncodedImageFormat.Jpeg : SKEncodedImageFormat.Webp;
            return Imagen.Encode(stream, formato, quality);
        }
    }

    public static class BitmapFactory
    {
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length)
        {
            var imagen = SKBitmap.Decode(new MemoryStream(data, offset, length));
            return imagen == null ? null : new Bitmap { Imagen = imagen };
        }

        public static Task<Bitmap> DecodeByteArrayAsync(byte[] data, int offset, int length) =>
            Task.Run(() => DecodeByteArray(data, offset, length));

        public static Bitmap DecodeResource(Content.Res.Resources res, int id)
        {
            var nombre = AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException) { return new Type[0]; } })
                .Where(t => t.Name == "Drawable" && t.DeclaringType?.Name == "Resource")
                .SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(f => f.IsLiteral && (int)f.GetRawConstantValue() == id)?.Name;
            var ruta = Path.Combine(AppContext.BaseDirectory, "Resources", "drawable", nombre + ".png");
            if (nombre == null || !File.Exists(ruta)) return null;
            var datos = File.ReadAllBytes(ruta);
            return DecodeByteArray(datos, 0, datos.Length);
        }
    }
}
