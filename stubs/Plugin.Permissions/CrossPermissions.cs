// Stand-in for the Plugin.Permissions library (not served by NuGet here): the calls StartPage
// makes. As on a device, a permission not yet asked is Unknown; a request grants it for good.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission { Location, Camera }
}

namespace Plugin.Permissions
{
    public class LocationPermission { }

    public class CameraPermission { }

    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Dictionary<Type, PermissionStatus> Estados { get; } = new Dictionary<Type, PermissionStatus>();

        public Task<PermissionStatus> CheckPermissionStatusAsync<T>()
        {
            return Task.FromResult(Estados.TryGetValue(typeof(T), out var estado) ? estado : PermissionStatus.Unknown);
        }

        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        public Task<PermissionStatus> RequestPermissionAsync<T>()
        {
            Estados[typeof(T)] = PermissionStatus.Granted;
            return Task.FromResult(PermissionStatus.Granted);
        }
    }
}
