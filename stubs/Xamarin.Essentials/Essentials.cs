// Stand-in for the device that Xamarin.Essentials reaches on a phone: the members garlaVia and the
// permissions stand-in call, with the package's public signatures. Preferences live as long as
// the process; the sign-in answers the account that the driver says the user signed in with.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus { Unknown = 0, Denied = 1, Disabled = 2, Granted = 3, Restricted = 4 }

    public static class Preferences
    {
        static readonly Dictionary<string, string> valores = new Dictionary<string, string>();

        public static bool ContainsKey(string key) => valores.ContainsKey(key);

        public static string Get(string key, string defaultValue) => valores.TryGetValue(key, out var valor) ? valor : defaultValue;

        public static void Set(string key, string value) => valores[key] = value;

        public static void Clear() => valores.Clear();
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        readonly string nome;

        DevicePlatform(string nome) => this.nome = nome;

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public bool Equals(DevicePlatform other) => nome == other.nome;

        public override bool Equals(object obj) => obj is DevicePlatform outra && Equals(outra);

        public override int GetHashCode() => nome?.GetHashCode() ?? 0;

        public override string ToString() => nome ?? string.Empty;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }

    public static class DeviceInfo
    {
        /// <summary>
        /// Settable here and Android by default; in Xamarin.Essentials it is read-only and reports
        /// the device.
        /// </summary>
        public static DevicePlatform Platform { get; set; } = DevicePlatform.Android;

        public static Version Version { get; set; } = new Version(13, 0);
    }

    public class WebAuthenticatorResult
    {
        public WebAuthenticatorResult(IDictionary<string, string> properties)
        {
            Properties = new Dictionary<string, string>(properties);
        }

        public Dictionary<string, string> Properties { get; set; }

        public string Get(string key) => Properties.TryGetValue(key, out var valor) ? valor : null;

        public string AccessToken => Get("access_token");

        public string IdToken => Get("id_token");
    }

    public static class WebAuthenticator
    {
        /// <summary>
        /// The callback's values of the account the user signs in with; null: the user cancels.
        /// </summary>
        public static IDictionary<string, string> Conta { get; set; }

        /// <summary>
        /// url and callbackUrl are ignored and no browser opens; the library shows the provider's
        /// page and waits for the callback.
        /// </summary>
        public static Task<WebAuthenticatorResult> AuthenticateAsync(Uri url, Uri callbackUrl)
        {
            if (Conta == null)
                return Task.FromCanceled<WebAuthenticatorResult>(new System.Threading.CancellationToken(true));
            return Task.FromResult(new WebAuthenticatorResult(Conta));
        }
    }

    public static class AppleSignInAuthenticator
    {
        public class Options
        {
            public bool IncludeFullNameScope { get; set; }
            public bool IncludeEmailScope { get; set; }
        }

        public static Task<WebAuthenticatorResult> AuthenticateAsync(Options options = null) => WebAuthenticator.AuthenticateAsync(null, null);
    }

    public static class Launcher
    {
        public static List<Uri> Abertos { get; } = new List<Uri>();

        public static Task OpenAsync(Uri uri)
        {
            // The URI is only recorded; on a device Launcher opens it in another app.
            Abertos.Add(uri);
            return Task.CompletedTask;
        }
    }
}
