/*
 * Gives shared code Android-specific helpers, registered through the Xamarin.Forms Dependency
 * attribute. It checks whether GPS is on and opens the location settings, shows toasts, and fixes
 * the screen orientation on the current activity. It also turns images into byte arrays. The image
 * methods return null on any failure instead of throwing.
 */
using System;
using System.Threading.Tasks;
using System.IO;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Locations;
using Android.Widget;
using Repartos.Droid.Utils;
using Repartos.Utils;
using Xamarin.Forms;

[assembly: Dependency(typeof(AndroidUtils))]
namespace Repartos.Droid.Utils
{
    public class AndroidUtils : BaseDependencyImplementation,IAndroidUtils
    {
        public bool GpsHabilitado ()
        {
            var locationManager = (LocationManager) Android.App.Application.Context.GetSystemService (Context.LocationService);
            return locationManager.IsProviderEnabled (LocationManager.GpsProvider);
        }

        public void HabilitarGps ()
        {
            var intent = new Intent (Android.Provider.Settings.ActionLocationSourceSettings);
            // NewTask is required because the activity is started from the application context
            // rather than from an activity.
            intent.SetFlags (ActivityFlags.FromBackground | ActivityFlags.NewTask | ActivityFlags.ResetTaskIfNeeded);
            try
            {
                Android.App.Application.Context.StartActivity (intent);
            }
            catch (ActivityNotFoundException)
            {                
                // If no activity handles the location settings intent, the user gets a short toast
                // instead of an exception.
                Toast.MakeText (Android.App.Application.Context, "Error: Gps Activity", ToastLength.Short).Show ();
            }            
        }

        public void MsgLargo(string mensaje)
        {
            // Any exception from building or showing the toast is swallowed, so the message is
            // silently dropped.
            try
            {
                Toast.MakeText(Android.App.Application.Context, mensaje, ToastLength.Long).Show();
            }
            catch (Exception) { }
        }

        public void MsgCorto(string mensaje)
        {
            try
            {
                Toast.MakeText(Android.App.Application.Context, mensaje, ToastLength.Short).Show();
            }
            catch(Exception) { }
        }

        public void PantallaLandscape()
        {
            GetActivity().RequestedOrientation = Android.Content.PM.ScreenOrientation.Landscape;
        }

        public void PantallaPortrait()
        {
            GetActivity().RequestedOrientation = Android.Content.PM.ScreenOrientation.Portrait;
        }

        public byte[] ImagenRecurso(int idImagen)
        {
            try
            {
                // idImagen indexes this array, so only 0 is valid; any other value throws, is
                // caught, and yields null.
                int[] ids = { Resource.Drawable.SinFoto };
                Bitmap bitmap = BitmapFactory.DecodeResource(Android.App.Application.Context.Resources, ids[idImagen]);

                var ms = new MemoryStream();
                // PNG is lossless, so Android ignores the quality value 0 here.
                bitmap.Compress(Bitmap.CompressFormat.Png, 0, ms);
                return ms.ToArray();
            }
            catch (Exception)
            {
                return null;
            }

        }

        public async Task<byte[]> ImagenCreator(byte[] imagen)
        {
            try
            {
                var bitmap = await BitmapFactory.DecodeByteArrayAsync(imagen, 0, imagen.Length);

                using (MemoryStream ms = new MemoryStream())
                {
                    // Quality 10 of 100 trades detail for a much smaller JPEG; a null or
                    // undecodable input ends in the catch and returns null.
                    bitmap.Compress(Bitmap.CompressFormat.Jpeg, 10, ms);
                    return ms.ToArray();
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
