// Stand-in for the Forms plugins Repartos calls: SkiaSharp.Views.Forms (a canvas that paints on a real
// SKSurface), Rg.Plugins.Popup (the popup stack), Acr.UserDialogs (loading dialogs, printed),
// Plugin.Connectivity (network state from Dispositivo) and Plugin.Messaging (dialled numbers, printed).
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    public class SKPaintSurfaceEventArgs : EventArgs
    {
        public SKPaintSurfaceEventArgs(SKSurface surface) { Surface = surface; }
        public SKSurface Surface { get; }
    }

    public enum SKTouchAction { Entered, Pressed, Moved, Released, Cancelled, Exited, WheelChanged }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            Id = id; ActionType = type; Location = location; InContact = inContact;
        }
        public long Id { get; }
        public SKTouchAction ActionType { get; }
        public SKPoint Location { get; }
        public bool InContact { get; }
        public bool Handled { get; set; }
    }

    public interface ISKCanvasViewController
    {
        void OnTouch(SKTouchEventArgs e);
    }

    public class SKCanvasView : Xamarin.Forms.View, ISKCanvasViewController
    {
        public bool EnableTouchEvents { get; set; }
        public SKSize CanvasSize { get; set; } = new SKSize(1000, 500);

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        /// <summary>
        /// This stub paints at once, on the calling thread, on a new surface sized from CanvasSize,
        /// which defaults to 1000 by 500. The real view only schedules a redraw and paints later at
        /// the view's own size.
        /// </summary>
        public void InvalidateSurface()
        {
            var info = new SKImageInfo((int)CanvasSize.Width, (int)CanvasSize.Height);
            PaintSurface?.Invoke(this, new SKPaintSurfaceEventArgs(SKSurface.Create(info)));
        }

        void ISKCanvasViewController.OnTouch(SKTouchEventArgs e) => Touch?.Invoke(this, e);
    }
}

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        public static void Init(global::Android.Content.Context context) { }
    }
}

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : Xamarin.Forms.ContentPage
    {
        public bool CloseWhenBackgroundIsClicked { get; set; }
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        readonly List<Pages.PopupPage> pila = new List<Pages.PopupPage>();

        public static PopupNavigation Instance { get; } = new PopupNavigation();

        public IReadOnlyList<Pages.PopupPage> PopupStack => pila.ToArray();

        public Task PushAsync(Pages.PopupPage page, bool animate = true)
        {
            pila.Add(page);
            Dispositivo.MostrarPantalla();
            return Task.CompletedTask;
        }

        public Task PopAsync(bool animate = true)
        {
            if (pila.Count > 0) pila.RemoveAt(pila.Count - 1);
            Dispositivo.MostrarPantalla();
            return Task.CompletedTask;
        }

        public Task PopAllAsync(bool animate = true)
        {
            pila.Clear();
            Dispositivo.MostrarPantalla();
            return Task.CompletedTask;
        }
    }
}

namespace Acr.UserDialogs
{
    public class UserDialogs
    {
        public static UserDialogs Instance { get; } = new UserDialogs();

        public static void Init(global::Android.App.Activity activity) { }

        public void ShowLoading(string title = null) => Dispositivo.Mostrar("cargando: " + title);

        public void HideLoading() => Dispositivo.Mostrar("cargando: fin");
    }
}

namespace Plugin.Connectivity
{
    public class ConnectivityChangedEventArgs : EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public class Conectividad
    {
        public bool IsConnected => Dispositivo.Red;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        internal void Cambiar(bool conectado) =>
            ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = conectado });
    }

    public static class CrossConnectivity
    {
        public static Conectividad Current { get; } = new Conectividad();
    }
}

namespace Plugin.Messaging
{
    public class PhoneDialer
    {
        /// <summary>
        /// This stub always answers true, while the real plugin depends on whether the device can
        /// place calls.
        /// </summary>
        public bool CanMakePhoneCall => true;

        public void MakePhoneCall(string number, string name = null) => Dispositivo.Mostrar("llamada: " + number);
    }

    public class Mensajeria
    {
        public PhoneDialer PhoneDialer { get; } = new PhoneDialer();
    }

    public static class CrossMessaging
    {
        public static Mensajeria Current { get; } = new Mensajeria();
    }
}
