/*
 * Lets the user draw a signature with touch on a SkiaSharp canvas, keeping it as vector paths and
 * re-rendering them on every paint. The touch handler builds the paths and asks for redraws, and
 * the paint handler draws them and keeps a snapshot of the surface. Capturing shrinks that
 * snapshot, re-encodes it as a low-quality JPEG and stores it in local storage as Base64. The page
 * forces landscape while it is open, and every exit (capture, cancel, back key) goes through
 * SalirFirmaView, which raises the update event with ClaveEvent 1 and restores portrait.
 */
using Repartos.Services;
using Repartos.Utils;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class FirmaViewModel : ContentPage
    {
        readonly ITools tools;
        readonly IAndroidUtils androidUtilsProvider;
        readonly ILocalStorageProvider localStorageManagement;

        /// <summary>
        /// Strokes still being drawn, keyed by touch Id so several fingers can draw at once; each
        /// moves to listaPath when its touch is released.
        /// </summary>
        readonly Dictionary<long, SKPath> temporalesPath = new Dictionary<long, SKPath>();
        readonly List<SKPath> listaPath = new List<SKPath>();
        /// <summary>
        /// Snapshot of the last painted frame; capturing encodes this image, not the paths, so it
        /// holds only what was on screen at the last paint.
        /// </summary>
        SKImage imageFirma;
        /// <summary>
        /// Null until the first touch event supplies the view, which is why clearing uses a
        /// null-conditional redraw.
        /// </summary>
        SKCanvasView canvasFirma;
        /// <summary>
        /// Becomes true on any touch event, including a cancelled one, and only clearing sets it
        /// back to false.
        /// </summary>
        bool firmaGenerada;

        public Command LimpiarFirmaCommand { get; set; }
        public Command CapturarFirmaCommand { get; set; }
        public Command CancelarFirmaCommand { get; set; }
        public bool FirmaGenerada
        {
            get { return firmaGenerada; }
            set
            {
                if (firmaGenerada == value) return;
                firmaGenerada = value;
                OnPropertyChanged(nameof(FirmaGenerada));
            }
        }

        public FirmaViewModel()
        {
            tools = DependencyService.Get<ITools>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            LimpiarFirmaCommand = new Command(LimpiarFirmaCommandExecute);
            CapturarFirmaCommand = new Command(CapturarFirmaCommandExecute);
            CancelarFirmaCommand = new Command(CancelarFirmaCommandExecute);
            // Landscape is forced here and undone only in SalirFirmaView, so leaving the page any
            // other way keeps landscape.
            androidUtilsProvider.PantallaLandscape();
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
            // The stored signature is wiped only when the IsConnect entry is exactly "true".
            LimpiarFirmaLocalStorage();
        }
        void LimpiarFirmaCommandExecute()
        {
            try
            {
                temporalesPath.Clear();
                listaPath.Clear();
                canvasFirma?.InvalidateSurface();
                imageFirma = null;
                FirmaGenerada = false;
            }
            catch (Exception)
            {
            }
        }
        async void CapturarFirmaCommandExecute()
        {
            try
            {
                if (FirmaGenerada)
                {
                    // The snapshot is encoded at JPEG quality 90 and decoded back to get an image
                    // whose width and height feed GenerarNuevasDimensiones with 500 as the size
                    // argument; element 0 is used as width and element 1 as height.
                    using (var firmaLector = imageFirma.Encode(SKEncodedImageFormat.Jpeg, 90))
                    {
                        SKImage imagenDecodificada = SKImage.FromEncodedData(firmaLector.ToArray());
                        int[] newDimentions = tools.GenerarNuevasDimensiones(imagenDecodificada.Width, imagenDecodificada.Height, 500);
                        using (imagenDecodificada)
                        using (SKSurface surface = tools.GenerarLienzoFoto(newDimentions[0], newDimentions[1]))
                        using (SKPaint painter = new SKPaint())
                        {
                            // Drawing into a destination rectangle of the new size scales the
                            // whole signature into it.
                            surface.Canvas.DrawImage(imagenDecodificada,
                                                     new SKRectI(0, 0, newDimentions[0], newDimentions[1]),
                                                     painter);
                            surface.Canvas.Flush();

                            using (SKImage imagenRender = surface.Snapshot())
                            {
                                // The stored copy is encoded at JPEG quality 10, so the Base64
                                // text kept in local storage stays small.
                                using (SKData imagenLector = imagenRender.Encode(SKEncodedImageFormat.Jpeg, 10))
                                {
                                    string firmaBase64 = Convert.ToBase64String(imagenLector.ToArray());
                                    localStorageManagement.Update(Literals.FirmaBase64LocalStorage, firmaBase64);
                                    await SalirFirmaView();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // Nothing has been drawn since the last clear, so a short message asks for a
                    // signature and the page stays open.
                    androidUtilsProvider.MsgCorto(Literals.MsgAgregarFirma);
                }
            }
            catch (Exception)
            {
                tools.Msg(Literals.MsgTituloError, Literals.MsgAgregarFirma);
            }
        }
        async void CancelarFirmaCommandExecute()
        {
            await SalirFirmaView();
        }
        /// <summary>
        /// Each paint clears to white and redraws every stroke with a 10-pixel black anti-aliased
        /// pen, then swaps in a fresh surface snapshot after disposing the previous one.
        /// </summary>
        public void OnPaintingViewModel(object sender, SKPaintSurfaceEventArgs e)
        {
            SKSurface surface = e.Surface;
            SKCanvas canvas = surface.Canvas;

            canvas.Clear(SKColors.White);

            var paint = new SKPaint
            {
                IsAntialias = true,
                Style = SKPaintStyle.Stroke,
                Color = SKColors.Black,
                StrokeWidth = 10,
            };
            foreach (var path in temporalesPath)
            {
                canvas.DrawPath(path.Value, paint);
            }
            foreach (var path in listaPath)
            {
                canvas.DrawPath(path, paint);
            }
            paint.Dispose();
            imageFirma?.Dispose();
            imageFirma = surface.Snapshot();
        }
        /// <summary>
        /// Pressed starts a new path for that touch Id, replacing any earlier one; Moved extends it
        /// only while in contact; Released moves it to the finished list; Cancelled drops it.
        /// </summary>
        public void OnTouchViewModel(object sender, SKTouchEventArgs e)
        {
            canvasFirma = (SKCanvasView)sender;
            FirmaGenerada = true;
            switch (e.ActionType)
            {
                case SKTouchAction.Pressed:
                    SKPath path = new SKPath();
                    path.MoveTo(e.Location);
                    temporalesPath[e.Id] = path;
                    break;

                case SKTouchAction.Moved:
                    if (e.InContact && temporalesPath.TryGetValue(e.Id, out path))
                    {
                        path.LineTo(e.Location);
                    }
                    break;

                case SKTouchAction.Released:
                    if (temporalesPath.TryGetValue(e.Id, out path))
                    {
                        listaPath.Add(path);
                    }
                    temporalesPath.Remove(e.Id);
                    break;

                case SKTouchAction.Cancelled:
                    temporalesPath.Remove(e.Id);
                    break;
            }
            // A redraw is requested only while the finger touches the screen; on release the
            // stroke is already on screen from its last move.
            if (e.InContact)
                canvasFirma.InvalidateSurface();
            // Marking the event handled is what makes SkiaSharp keep sending Moved and Released
            // events for this touch.
            e.Handled = true;
        }
        /// <summary>
        /// Public so the page's back-key handling leaves through the same path, restoring portrait
        /// and raising the update.
        /// </summary>
        public async void CerrarFirmaViewBackKey()
        {
            await SalirFirmaView();
        }
        public void LimpiarFirmaLocalStorage()
        {
            if (localStorageManagement.Get(Literals.IsConnectLocalStorage) == "true")
                localStorageManagement.Update(Literals.FirmaBase64LocalStorage, string.Empty);
        }

        /// <summary>
        /// Sets ClaveEvent to 1 before ExecuteActualizarReparto runs, then restores portrait before
        /// popping the page.
        /// </summary>
        async Task SalirFirmaView()
        {
            Literals.ClaveEvent = 1;
            Literals.ExecuteActualizarReparto();
            androidUtilsProvider.PantallaPortrait();
            await App.Current.MainPage.Navigation.PopAsync();
        }
    }
}
