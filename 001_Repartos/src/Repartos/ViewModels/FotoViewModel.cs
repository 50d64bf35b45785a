/*
 * Lets the user take a photo with the camera or pick one from files, previews it, and on accept
 * shrinks and re-encodes it as JPEG to store it in local storage as Base64. Both sources first
 * reset the held bytes and show a default image, then fill the raw bytes and the bound preview
 * from the chosen file. Accepting reads only those bytes, shows a loader that disables the
 * controls, and leaves through SalirFotoView, which raises the update event with ClaveEvent 1 and
 * pops the page.
 */
using Repartos.Services;
using Repartos.Utils;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Repartos.ViewModels
{
    public class FotoViewModel : ContentPage
    {
        readonly ITools tools;
        readonly IAndroidUtils androidUtilsProvider;
        readonly ILocalStorageProvider localStorageManagement;

        /// <summary>
        /// Raw bytes of the current photo; reset to an empty array at the start of each pick or
        /// capture, so a cancelled one leaves nothing to accept.
        /// </summary>
        byte[] fotoObtenida;
        ImageSource foto;
        bool loader;

        public Command TomarFotoCommand { get; set; }
        public Command AceptarFotoCommand { get; set; }
        public Command ElegirFotoCommand { get; set; }
        public ImageSource Foto
        {
            get { return foto; }
            set
            {
                if (foto == value) return;
                foto = value;
                OnPropertyChanged(nameof(Foto));
            }
        }
        public bool Loader
        {
            get { return loader; }
            set
            {
                if (loader == value) return;
                loader = value;
                OnPropertyChanged(nameof(Loader));
                // Setting the loader also sets Habilitado to the opposite value, so controls bound
                // to it are disabled while loading.
                Habilitado = !value;
            }
        }
        public bool Habilitado { get { return habilitado; } set { if (habilitado == value) return; habilitado = value; OnPropertyChanged(nameof(Habilitado)); } }
        bool habilitado = true;
        public FotoViewModel()
        {
            tools = DependencyService.Get<ITools>();
            androidUtilsProvider = DependencyService.Get<IAndroidUtils>();
            TomarFotoCommand = new Command(TomarFotoCommandExecute);
            AceptarFotoCommand = new Command(AceptarFotoCommandExecute);
            ElegirFotoCommand = new Command(ElegirFotoCommandExecute);
            localStorageManagement = DependencyService.Get<ILocalStorageProvider>();
            // The stored photo is cleared every time the page is built, whatever the connection
            // state.
            LimpiarFotoLocalStorage();
        }

        void ElegirFotoCommandExecute()
        {
            PickFile();
        }
        void TomarFotoCommandExecute()
        {
            AbrirCamaraTomarFoto();
        }
        async void AceptarFotoCommandExecute()
        {
            try
            {
                // Both null and zero-length byte arrays count as no photo and only show a short
                // message.
                if (fotoObtenida != null && fotoObtenida.Length != 0)
                {
                    Loader = true;
                    // Awaiting the delay gives the UI a chance to show the loader before the
                    // synchronous decode and resize begin.
                    await Task.Delay(500);
                    SKImage imagenDecodificada = SKImage.FromEncodedData(fotoObtenida);
                    // Same resize pipeline as the signature but with 900 as the size argument, and
                    // the result is stored at JPEG quality 90.
                    int[] newDimentions = tools.GenerarNuevasDimensiones(imagenDecodificada.Width, imagenDecodificada.Height, 900);
                    using (imagenDecodificada)
                    using (SKSurface surface = tools.GenerarLienzoFoto(newDimentions[0], newDimentions[1]))
                    using (SKPaint painter = new SKPaint())
                    {
                        surface.Canvas.DrawImage(imagenDecodificada,
                                                 new SKRectI(0, 0, newDimentions[0], newDimentions[1]),
                                                 painter);
                        surface.Canvas.Flush();

                        using (SKImage imagenRender = surface.Snapshot())
                        {
                            using (SKData imagenLector = imagenRender.Encode(SKEncodedImageFormat.Jpeg, 90))
                            {
                                string fotoBase64 = Convert.ToBase64String(imagenLector.ToArray());
                                localStorageManagement.Update(Literals.FotoBase64LocalStorage, fotoBase64);
                                await SalirFotoView();
                            }
                        }
                    }
                }
                else
                {
                    androidUtilsProvider.MsgCorto(Literals.MsgAgregarFoto);
                }
            }
            catch (Exception)
            {
                tools.Msg(Literals.MsgTituloError, Literals.MsgErrorTomarFoto);
            }
            finally
            {
                // Runs after success, failure or the early message, so the controls are always
                // enabled again.
                Loader = false;
            }
        }
        async void PickFile()
        {
            try
            {
                // Resetting the bytes and showing the default image first means a cancelled
                // picker, which returns null, leaves the default preview and an empty photo.
                fotoObtenida = new byte[0];
                CargarImagenDefault();
                FileResult fileResult = await FilePicker.PickAsync(new PickOptions
                {
                    PickerTitle = "Selecciona una Imagen",
                    FileTypes = FilePickerFileType.Images
                });

                if (fileResult != null)
                {
                    using (Stream image = await fileResult.OpenReadAsync())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {

                            image.CopyTo(memoryStream);
                            // The bytes are copied into an array before the streams are disposed;
                            // the preview lambda wraps that array in a new MemoryStream each time
                            // it is called, so the image can be reloaded.
                            fotoObtenida = memoryStream.ToArray();
                            Foto = ImageSource.FromStream(() => new MemoryStream(fotoObtenida));
                        }
                    }
                }
            }
            catch (Exception)
            {
                tools.Msg(Literals.MsgTituloError, Literals.MsgAgregarFoto);
            }
        }
        async void AbrirCamaraTomarFoto()
        {
            try
            {
                // Follows the same reset-then-fill steps as PickFile, using the camera instead of
                // the file picker.
                fotoObtenida = new byte[0];
                CargarImagenDefault();
                FileResult fileResult = await MediaPicker.CapturePhotoAsync();
                if (fileResult != null)
                {
                    using (Stream image = await fileResult.OpenReadAsync())
                    {
                        using (MemoryStream memoryStream = new MemoryStream())
                        {
                            image.CopyTo(memoryStream);
                            fotoObtenida = memoryStream.ToArray();
                            Foto = ImageSource.FromStream(() => new MemoryStream(fotoObtenida));
                        }
                    }
                }
            }
            catch (Exception e)
            {
                tools.Msg(Literals.MsgTituloError, Literals.MsgErrorTomarFoto);
            }
        }
        void CargarImagenDefault()
        {
            // The default preview comes from ImagenRecurso(0) and is loaded the same way as a
            // chosen photo.
            byte[] imagen = androidUtilsProvider.ImagenRecurso(0);
            Foto = ImageSource.FromStream(() => new MemoryStream(imagen));
        }
        public async void CerrarFotoViewBackKey()
        {
            await SalirFotoView();
        }
        public void LimpiarFotoLocalStorage()
        {
            localStorageManagement.Update(Literals.FotoBase64LocalStorage, string.Empty);
        }

        /// <summary>
        /// Unlike the signature page, this exit does not change screen orientation.
        /// </summary>
        async Task SalirFotoView()
        {
            Literals.ClaveEvent = 1;
            Literals.ExecuteActualizarReparto();
            await App.Current.MainPage.Navigation.PopAsync();
        }
    }
}
