/*
 * Base class giving dependency implementations the activity that Xamarin.Essentials reports as
 * current.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Thread = System.Threading.Thread;

namespace Repartos.Droid.Utils
{
    public class BaseDependencyImplementation
    {
        public Activity GetActivity()
        {
            return Xamarin.Essentials.Platform.CurrentActivity;
        }
    }
}
