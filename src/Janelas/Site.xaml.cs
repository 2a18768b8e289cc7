/*
 * Hosts the store website in a web view and manages its login handoff. When a session token is
 * present, the page loads an external-login URL built from that token plus an optional encoded
 * return address; otherwise it loads the site's home page. A static reference to the last
 * constructed page lets the static Logar, siteCarregado and siteCarregando methods reach its
 * controls, so a Site must be constructed before they run. Navigation events switch between the
 * web view and a waiting grid, send WhatsApp links to the device, block blank or off-site pages,
 * and clear stored credentials when a URL ending in "/Sair" loads.
 */
using garlaVia.Helpers;
using garlaVia.Servicos.AccessApi;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace garlaVia.Janelas
{
    [DesignTimeVisible(false)]
    public partial class Site : ContentPage
    {
        /// <summary>
        /// Set by the constructor; the static methods read their controls through it, so calling
        /// them before any Site exists throws.
        /// </summary>
        private static Site janela = null;
        public static string returnUrl = "";
        bool logout;

        /// <summary>
        /// Registered as the web view's action callback; it reuses the saved email token to get a
        /// one-time login token (or takes one already in the session), loads the external-login
        /// URL, and otherwise falls back to the login popup.
        /// </summary>
        public static void Logar(string url = "")
        {
            // Keeps the requested URL as the post-login destination unless it is empty or ends
            // with "Sair", so a logout page is never remembered as the return target.
            if (!url.EndsWith("Sair") && !string.IsNullOrEmpty(url))
            {
                returnUrl = url;
            }


            if (!string.IsNullOrEmpty(Settings.EmailToken))
            {
                try
                {

                    bool isValid = false;

                    // A token already present in the session is taken as valid without calling the
                    // API.
                    if (string.IsNullOrEmpty(Sessao.LoginToken))
                    {
                        var retorno = AccessApiService.Logar(Settings.EmailToken);
                        isValid = retorno.Logado;
                        Sessao.LoginToken = retorno.Token;
                    }
                    else
                    {
                        isValid = true;
                    }

                    if (isValid)
                    {
                        SNSUtils.VerificaEndpointClienteAsnc();

                        // Example: token "abc" and returnUrl "/carrinho" give
                        // ".../loginexternalapp/abc?urlReturn=%2fcarrinho", since
                        // HttpUtility.UrlEncode emits lowercase hex.
                        janela.webView1.Source = $"https://loja.example/login/loginexternalapp/{Sessao.LoginToken}" + (string.IsNullOrEmpty(returnUrl) ? "" : "?urlReturn=" + HttpUtility.UrlEncode(returnUrl));
                        // Cleared once placed in the URL, so the next login request goes back to
                        // the API.
                        Sessao.LoginToken = string.Empty;
                    }
                    else
                    {
                        // A rejected email token is discarded so the login popup starts fresh; the
                        // catch below does the same when anything in the attempt throws.
                        Settings.EmailToken = string.Empty;
                        PopupNavigation.Instance.PushAsync(new LoginPopup(), true).ConfigureAwait(true);
                    }
                }
                catch
                {
                    Settings.EmailToken = string.Empty;
                    PopupNavigation.Instance.PushAsync(new LoginPopup(), true).ConfigureAwait(true);
                }
            }
            else
            {
                PopupNavigation.Instance.PushAsync(new LoginPopup(), true).ConfigureAwait(true);
            }

            janela.logout = true;
        }
        /// <summary>
        /// Runs when a loaded URL ends with "/Sair": it unregisters the push endpoint, then clears
        /// both tokens and the return URL.
        /// </summary>
        public static void Sair()
        {
            // Must run before the email token is cleared, because that token is what it receives.
            SNSUtils.RemoverEndpointClienteAsync(Settings.EmailToken);
            Settings.EmailToken = string.Empty;
            Sessao.LoginToken = string.Empty;
            returnUrl = "";
        }

        public static void GoToMain()
        {
            PopupNavigation.Instance.PushAsync(new LoginPopup(), true).ConfigureAwait(true);
        }

        public Site()
        {
            InitializeComponent();
            janela = this;

            this.webView1.Navigating += WebView1_Navigating;
            this.webView1.Navigated += WebView1_Navigated;

            try
            {
                // Removes stacked pages other than the root, leaving the topmost entry in place
                // because Take(Count - 1) skips it.
                foreach (Page paginaAtual in Sessao.NavigationPage.Navigation.NavigationStack.ToList().Take(Sessao.NavigationPage.Navigation.NavigationStack.Count - 1))
                {
                    if (paginaAtual != Sessao.NavigationPage.RootPage)
                        Sessao.NavigationPage.Navigation.RemovePage(paginaAtual);
                }

                SNSUtils.VerificaEndpointClienteAsnc();

                if (!string.IsNullOrEmpty(Sessao.LoginToken))
                {
                    // Unlike Logar, a returnUrl starting with "http" is left out of the query
                    // here, so only relative return paths are forwarded.
                    webView1.Source = $"https://loja.example/login/loginexternalapp/{Sessao.LoginToken}" + (string.IsNullOrEmpty(returnUrl) || returnUrl.StartsWith("http") ? "" : "?urlReturn=" + HttpUtility.UrlEncode(returnUrl));
                    Sessao.LoginToken = string.Empty;
                }
                else
                {
                    webView1.Source = "https://loja.example";
                }

                // Requests from the page reach Logar on the UI thread, which it needs because it
                // sets the web view source and pushes popups.
                webView1.RegisterAction((u) => this.Dispatcher.BeginInvokeOnMainThread(() => Logar(u)));
                janela.webView1.IsVisible = true;
                janela.gridAguarde.IsVisible = false;
            }
            catch
            {
                DisplayAlert("hey", "Não foi carregar a aplicação, verifique sua conexão e tente novamente!", "ok");
            }
        }

        /// <summary>
        /// On success, shows the web view again, runs logout for "/Sair" pages and sends the iOS
        /// version to the page; on failure, offers a retry screen.
        /// </summary>
        private async void WebView1_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                if (e.Result == WebNavigationResult.Success)
                {
                    siteCarregado();
                    // The URL is decoded first, so an encoded ending such as "%2fSair" also
                    // triggers logout.
                    if (HttpUtility.UrlDecode(e.Url).EndsWith("/Sair"))
                    {
                        Sair();
                    }

                    if (DeviceInfo.Platform == DevicePlatform.iOS)
                    {
                        // Calls the page's $.postIOsVersion function with the configured iOS
                        // version string.
                        janela.webView1.Eval(string.Format("$.postIOsVersion('{0}');", Parametrizacao.versaoIos));
                    }
                }
                else
                {
                    // When the no-connection page closes, the view is sent back to the home page
                    // and the waiting grid shows again.
                    SemConexao aviso = new SemConexao();
                    aviso.Disappearing += (object sender2, EventArgs e2) =>
                    {
                        webView1.Source = "https://loja.example";
                        janela.webView1.Reload();
                        siteCarregando();
                    };
                    this.Navigation.PushModalAsync(aviso);
                }
            }
            catch
            {
                await DisplayAlert("hey", "Não foi carregar a aplicação, verifique sua conexão e tente novamente!", "ok");
            }
        }

        /// <summary>
        /// Hides the web view for every navigation, then cancels the ones that must not load inside
        /// it.
        /// </summary>
        private void WebView1_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                siteCarregando();

                string url = e.Url;

                // WhatsApp links go to the device launcher and are never loaded in the view.
                if (url.StartsWith("whatsapp://", StringComparison.InvariantCultureIgnoreCase) ||
                    url.StartsWith("https://wa.me/", StringComparison.InvariantCultureIgnoreCase))
                {
                    try
                    {
                        Launcher.OpenAsync(new Uri(e.Url));
                    }
                    catch (Exception ex) when (ex.Message.StartsWith("No Activity found to handle Intent", StringComparison.InvariantCulture))
                    {

                    }

                    e.Cancel = true;
                    siteCarregado();
                }

                // A cancelled navigation must call siteCarregado, because siteCarregando above has
                // already hidden the web view.
                if (url == "about:blank" || !PertenceAoSite(url))
                {
                    e.Cancel = true;
                    siteCarregado();
                }
            }
            catch
            {
                DisplayAlert("hey", "Não foi carregar a aplicação, verifique sua conexão e tente novamente!", "ok");
            }
        }
        private static bool PertenceAoSite(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri destino) ||
                !Uri.TryCreate("https://loja.example", UriKind.Absolute, out Uri site))
                return false;

            return destino.Scheme == Uri.UriSchemeHttps &&
                (string.Equals(destino.Host, site.Host, StringComparison.OrdinalIgnoreCase) ||
                 destino.Host.EndsWith("." + site.Host, StringComparison.OrdinalIgnoreCase));
        }

        public static void siteCarregado()
        {
            janela.webView1.IsVisible = true;
            janela.gridAguarde.IsVisible = false;
        }

        public static void siteCarregando()
        {
            janela.webView1.IsVisible = false;
            janela.gridAguarde.IsVisible = true;
        }

        /// <summary>
        /// Returning false leaves back-button handling to the platform's default behaviour.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }
    }
}
