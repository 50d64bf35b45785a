// Stand-in for Xamarin.Essentials: platform init, connectivity, permissions (always Granted, each request
// printed as its prompt), geolocation, the file picker and the camera, all answered from the device state
// in Dispositivo.
using System;
using System.IO;
using System.Threading.Tasks;
using Android;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static global::Android.App.Activity CurrentActivity { get; private set; }

        public static void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) => CurrentActivity = activity;

        /// <summary>
        /// Empty here; in Xamarin.Essentials it passes the system's answer on to pending permission
        /// requests.
        /// </summary>
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    public enum NetworkAccess { Unknown, None, Local, ConstrainedInternet, Internet }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => Dispositivo.Red ? NetworkAccess.Internet : NetworkAccess.None;
    }

    public enum PermissionStatus { Unknown, Denied, Disabled, Granted, Restricted }

    public static class Permissions
    {
        public abstract class BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class Camera : BasePermission { }
        public class StorageRead : BasePermission { }
        public class StorageWrite : BasePermission { }
        public class Phone : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<T>() where T : BasePermission, new() => Task.FromResult(PermissionStatus.Granted);

        public static Task<PermissionStatus> RequestAsync<T>() where T : BasePermission, new()
        {
            Dispositivo.Mostrar("permiso: " + typeof(T).Name);
            return Task.FromResult(PermissionStatus.Granted);
        }
    }

    public enum GeolocationAccuracy { Default, Lowest, Low, Medium, High, Best }

    public class GeolocationRequest
    {
        /// <summary>
        /// Accuracy is ignored here; the library keeps it as DesiredAccuracy.
        /// </summary>
        public GeolocationRequest(GeolocationAccuracy accuracy) { }
    }

    public class Location
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public bool IsFromMockProvider { get; set; }
    }

    public class FeatureNotEnabledException : InvalidOperationException
    {
        public FeatureNotEnabledException(string message) : base(message) { }
    }

    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (!Dispositivo.Gps) throw new FeatureNotEnabledException("Location services are not enabled on device.");
            return Task.FromResult(new Location { Latitude = Dispositivo.Latitud, Longitude = Dispositivo.Longitud });
        }
    }

    public class FileResult
    {
        readonly string ruta;

        public FileResult(string fullPath) { ruta = fullPath; }

        public Task<Stream> OpenReadAsync() => Task.FromResult<Stream>(File.OpenRead(ruta));
    }

    public class FilePickerFileType
    {
        public static FilePickerFileType Images { get; } = new FilePickerFileType();
    }

    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }

    public static class FilePicker
    {
        /// <summary>
        /// Ignores the options and shows no picker, returning the camera's file, unlike the
        /// library, where the user chooses a file.
        /// </summary>
        public static Task<FileResult> PickAsync(PickOptions options = null) => MediaPicker.CapturePhotoAsync();
    }

    public static class MediaPicker
    {
        public static Task<FileResult> CapturePhotoAsync() =>
            Task.FromResult(Dispositivo.Archivo == null ? null : new FileResult(Dispositivo.Archivo));
    }
}
