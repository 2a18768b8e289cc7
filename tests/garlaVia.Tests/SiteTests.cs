/*
 * Exercises the store page: which addresses the web view may follow, what a failed load does, and
 * how store actions and logout reach the login popup and saved state. Navigation events are raised
 * by hand through the web view controller, and InvokeAction plays a request coming from the page's
 * script.
 */
using garlaVia.Janelas;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace garlaVia.Tests
{
    public class SiteTests
    {
        [Fact]
        public async Task FicaNaLojaAbreWhatsAppForaERecarregaSemConexao()
        {
            var site = await Aplicativo.Abrir();
            // Only https addresses on the store's host or its subdomains are followed; plain http,
            // a look-alike host and about:blank are cancelled.
            Assert.False(Aplicativo.Navegar(site, "https://loja.example/produto/1"));
            Assert.False(Aplicativo.Navegar(site, "https://img.loja.example/a.png"));
            Assert.True(Aplicativo.Navegar(site, "http://loja.example/produto/1"));
            Assert.True(Aplicativo.Navegar(site, "https://xloja.example"));
            Assert.True(Aplicativo.Navegar(site, "about:blank"));
            // An outside link is cancelled in the web view and handed to the launcher instead.
            Assert.True(Aplicativo.Navegar(site, "https://wa.me/5511987654321"));
            Assert.Equal("https://wa.me/5511987654321", Assert.Single(Launcher.Abertos).ToString());
            Assert.True(Aplicativo.WebView(site).IsVisible);

            Aplicativo.WebView(site).Source = "https://loja.example/produto/1";
            // A failed load shows the no-connection modal; its reload button closes it and points
            // the web view back at the store's home, with the web view hidden.
            Aplicativo.Carregou(site, "https://loja.example/produto/1", WebNavigationResult.Failure);
            var aviso = Assert.IsType<SemConexao>(Assert.Single(site.Navigation.ModalStack));
            ((IButtonController)aviso.FindByName<Button>("btnRecarregar")).SendClicked();
            await Aplicativo.Esperar(() => site.Navigation.ModalStack.Count == 0);
            Assert.Equal("https://loja.example", Aplicativo.Endereco(site));
            Assert.False(Aplicativo.WebView(site).IsVisible);
        }

        [Fact]
        public async Task LoginPedidoPelaLoja()
        {
            var site = await Aplicativo.Abrir();
            Aplicativo.WebView(site).InvokeAction("https://loja.example/carrinho");
            Assert.IsType<LoginPopup>(Aplicativo.Popup<Page>());

            var cliente = Servidor.NovoCliente(Servidor.NovoEmail());
            site = await Aplicativo.Abrir(cliente.EmailToken);
            // After the store's logout action, a cart request with a saved token shows no popup
            // and instead loads the latest login address, with the cart as urlReturn.
            Aplicativo.WebView(site).InvokeAction("https://loja.example/Sair");
            Aplicativo.WebView(site).InvokeAction("https://loja.example/carrinho");
            Assert.Null(Aplicativo.Popup<Page>());
            Assert.EndsWith("?urlReturn=https%3a%2f%2floja.example%2fcarrinho", Aplicativo.Endereco(site));
            Assert.StartsWith(Aplicativo.Login(cliente.EmailToken) + "?", Aplicativo.Endereco(site));

            site = await Aplicativo.Abrir();
            // A saved token the server doesn't know is erased, and the login popup shows as if no
            // one were signed in.
            Settings.EmailToken = "desconhecido";
            Aplicativo.WebView(site).InvokeAction("https://loja.example/carrinho");
            Assert.Equal("", Settings.EmailToken);
            Assert.IsType<LoginPopup>(Aplicativo.Popup<Page>());
        }

        [Fact]
        public async Task SairNaLojaDesvinculaOClienteEEsqueceOToken()
        {
            var cliente = Servidor.NovoCliente(Servidor.NovoEmail());
            var site = await Aplicativo.Abrir(cliente.EmailToken, () => Helpers.SNSUtils.RegisterDevice("push1"));
            string codArn = Settings.ArnIdsns;
            Assert.Equal(cliente.EmailToken, Servidor.Loja.Links[codArn].Cliente.EmailToken);

            // Loading the escaped logout address clears the saved token, the push link id, the
            // server's link and the return URL.
            Aplicativo.Carregou(site, "https://loja.example/conta%2FSair");
            Assert.Equal("", Settings.EmailToken);
            Assert.Equal("", Settings.ArnIdsns);
            Assert.False(Servidor.Loja.Links.ContainsKey(codArn));
            Assert.Equal("", Site.returnUrl);
        }
    }
}
