/*
 * Android entry activity. On creation it initialises the popup, Essentials, Forms and dialog
 * libraries with this activity, and only then loads the shared Forms App, since Forms must be
 * initialised before an application is loaded. Permission results go to Essentials first and then
 * to the base handler.
 */
using Acr.UserDialogs;
using Android.App;
using Android.Content.PM;
using Android.OS;

namespace Repartos.Droid
{
    [Activity(Label = "Repartos", Theme = "@style/MainTheme", MainLauncher = true)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Rg.Plugins.Popup.Popup.Init(this);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            UserDialogs.Init(this);
            LoadApplication(new App());
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
    }
}
