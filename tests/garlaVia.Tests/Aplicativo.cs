using garlaVia.Janelas;
using Plataforma;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace garlaVia.Tests
{
    /// <summary>
    /// Starts the app as example/ does, on a device with nothing saved but the given e-mail token,
    /// and drives it as a user would.
    /// </summary>
    public static class Aplicativo
    {
        public static NavigationPage Navegacao { get; private set; }

        public static async Task<Site> Abrir(string emailToken = null, Action preparar = null)
        {
            _ = Servidor.Loja;
            Preferences.Clear();
            Launcher.Abertos.Clear();
            CrossPermissions.Current.Estados.Clear();
            PlataformaForms.Alertas.Clear();
            PlataformaForms.Prompts.Clear();
            while (PopupNavigation.Instance.PopupStack.Count > 0)
                await PopupNavigation.Instance.PopAsync();
            DeviceInfo.Platform = DevicePlatform.Android;
            WebAuthenticator.Conta = null;
            Sessao.LoginToken = null;
            Site.returnUrl = "";
            if (emailToken != null)
                Settings.EmailToken = emailToken;
            preparar?.Invoke();

            var app = PlataformaForms.Carregar(() => new App());
            app.SendStart();
            app.MainPage.SendAppearing();
            Navegacao = (NavigationPage)app.MainPage;
            await Esperar(() => Navegacao.CurrentPage is Site);
            return (Site)Navegacao.CurrentPage;
        }

        public static async Task Esperar(Func<bool> condicao)
        {
            for (int i = 0; i < 100 && !condicao(); i++)
                await Task.Delay(50);
            Assert.True(condicao());
        }

        /// <summary>
        /// Waits for the next alert, answers it and gives its message.
        /// </summary>
        public static async Task<string> Alerta(bool resposta = false)
        {
            await Esperar(() => PlataformaForms.Alertas.Count > 0);
            var alerta = PlataformaForms.Alertas[0];
            PlataformaForms.Alertas.RemoveAt(0);
            alerta.SetResult(resposta);
            return alerta.Message;
        }

        /// <summary>
        /// Waits for the next prompt, answers it and gives the text it offered.
        /// </summary>
        public static async Task<string> Prompt(string resposta)
        {
            await Esperar(() => PlataformaForms.Prompts.Count > 0);
            var prompt = PlataformaForms.Prompts[0];
            PlataformaForms.Prompts.RemoveAt(0);
            prompt.SetResult(resposta);
            return prompt.InitialValue;
        }

        public static HybridWebView WebView(Site site) => site.FindByName<HybridWebView>("webView1");

        public static string Endereco(Site site) => (WebView(site).Source as UrlWebViewSource)?.Url;

        /// <summary>
        /// Raises Navigating as the web view's renderer would; true when the page cancelled it.
        /// </summary>
        public static bool Navegar(Site site, string url)
        {
            var args = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, url);
            ((IWebViewController)WebView(site)).SendNavigating(args);
            return args.Cancel;
        }

        public static void Carregou(Site site, string url, WebNavigationResult resultado = WebNavigationResult.Success)
        {
            ((IWebViewController)WebView(site)).SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, null, url, resultado));
        }

        public static T Popup<T>() where T : Page => PopupNavigation.Instance.PopupStack.LastOrDefault() as T;

        /// <summary>
        /// Types into an entry; the page's masks run on TextChanged, and the text is returned.
        /// </summary>
        public static string Digitar(Page pagina, string entrada, string texto)
        {
            var campo = pagina.FindByName<Entry>(entrada);
            campo.Text = texto;
            return campo.Text;
        }

        /// <summary>
        /// Focuses the entry and leaves it, as the user's tap on the next field would.
        /// </summary>
        public static void Deixar(Page pagina, string entrada)
        {
            var campo = pagina.FindByName<Entry>(entrada);
            campo.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            campo.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        }

        public static void Concluir(Page pagina, string entrada) => ((IEntryController)pagina.FindByName<Entry>(entrada)).SendCompleted();

        public static string Login(string emailToken) => "https://loja.example/login/loginexternalapp/" + Servidor.Loja.TokensLogin.Last(t => t.Value.EmailToken == emailToken).Key;
    }
}
