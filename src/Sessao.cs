/*
 * Static in-memory holders for the login token, app configuration and root NavigationPage, shared
 * across the process and not persisted.
 */
using garlaVia.Servicos.AccessApi.Out;
using Xamarin.Forms;

namespace garlaVia
{
    public static class Sessao
    {
        public static string LoginToken { get; set; }
        public static AppConfig AppConfig { get; set; }
        public static NavigationPage NavigationPage { get; set; }
    }
}
