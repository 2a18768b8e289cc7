using garlaVia.Janelas;
using Plataforma;
using Plugin.Permissions;
using Rg.Plugins.Popup.Services;
using System;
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

        public static async Task<Site> Abrir(string emailToken = null)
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

        public static string Endereco(Site site) => (site.FindByName<HybridWebView>("webView1").Source as UrlWebViewSource)?.Url;
    }
}
