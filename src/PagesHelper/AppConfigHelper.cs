using Xamarin.Forms;

namespace garlaVia.PagesHelper
{
    public static class AppConfigHelper
    {
        /// <summary>
        /// The store's primary colour from the AppConfig loaded at start, else
        /// Parametrizacao.corPrincipal. Read each time a page is built.
        /// </summary>
        public static Color corPrimariaColor => Color.FromHex(string.IsNullOrWhiteSpace(Sessao.AppConfig?.CorPrimaria) ? Parametrizacao.corPrincipal : Sessao.AppConfig.CorPrimaria);
    }
}
