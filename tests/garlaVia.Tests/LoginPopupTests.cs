/*
 * Drives the login popup as a user would: each test opens a fresh app, asks the web view to act on
 * the store's account address so the login popup appears, then types, completes fields or runs the
 * view model's commands. Answers come back through the alert and prompt queues that Aplicativo
 * reads. Success is judged by the saved e-mail token, the popup stack emptying and the web view's
 * new address. Accounts are made on the shared test server with fresh e-mails, so the tests don't
 * collide.
 */
using garlaVia.Janelas;
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using garlaVia.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace garlaVia.Tests
{
    public class LoginPopupTests
    {
        /// <summary>
        /// A fresh app each time, so any popup or saved token from an earlier step is gone before
        /// the login popup is shown.
        /// </summary>
        static async Task<LoginPopup> AbrirLogin()
        {
            var site = await Aplicativo.Abrir();
            Aplicativo.WebView(site).InvokeAction("https://loja.example/conta");
            return Aplicativo.Popup<LoginPopup>();
        }

        /// <summary>
        /// Completing the password field submits the form; the helper then waits for the one alert
        /// this submission raises and answers it with resposta.
        /// </summary>
        static async Task<string> Entrar(LoginPopup popup, string email, string senha, bool resposta = false)
        {
            Aplicativo.Digitar(popup, "TxtLogin", email);
            Aplicativo.Digitar(popup, "TxtSenha", senha);
            Aplicativo.Concluir(popup, "TxtSenha");
            return await Aplicativo.Alerta(resposta);
        }

        static LoginViewModel ViewModel(LoginPopup popup) => (LoginViewModel)popup.BindingContext;

        [Fact]
        public async Task EntrarPorEmailESenha()
        {
            var popup = await AbrirLogin();
            // The three cases show the check order: a blank e-mail, then a malformed one, then a
            // missing password, each stopping at its own message.
            Assert.Equal("preencha o e-mail!", await Entrar(popup, " ", "senha1"));
            Assert.Equal("preencha um e-mail válido!", await Entrar(popup, "ana@loja", "senha1"));
            Assert.Equal("preencha a senha!", await Entrar(popup, "ana@loja.com", ""));
            string email = Servidor.NovoEmail();
            var cliente = Servidor.NovoCliente(email);
            // The account exists with password "senha1", so "errada" gets the server's
            // wrong-password message.
            Assert.Equal("Senha incorreta.", await Entrar(popup, email, "errada"));

            string novo = Servidor.NovoEmail();
            // Answering true to the unknown-account alert accepts the offer to register, and the
            // registration popup opens with the typed e-mail and password carried over.
            Assert.StartsWith("não existe nenhum cadastro", await Entrar(popup, novo, "segredo", true));
            await Aplicativo.Esperar(() => Aplicativo.Popup<RegistrarPopup>() != null);
            var registrar = Aplicativo.Popup<RegistrarPopup>();
            Assert.Equal(novo, registrar.FindByName<Entry>("TxtLogin").Text);
            Assert.Equal("segredo", registrar.FindByName<Entry>("TxtSenha").Text);

            popup = await AbrirLogin();
            Aplicativo.Digitar(popup, "TxtLogin", email);
            Aplicativo.Digitar(popup, "TxtSenha", "senha1");
            Aplicativo.Concluir(popup, "TxtSenha");
            // A successful login closes every popup, saves the token and sends the web view to the
            // login address with the page that asked for login escaped in urlReturn.
            await Aplicativo.Esperar(() => Aplicativo.Popup<Page>() == null);
            Assert.Equal(cliente.EmailToken, Settings.EmailToken);
            Assert.Equal(Aplicativo.Login(cliente.EmailToken) + "?urlReturn=https%3a%2f%2floja.example%2fconta", Aplicativo.Endereco((Site)Aplicativo.Navegacao.CurrentPage));
        }

        [Fact]
        public async Task EntrarPorRedeSocial()
        {
            // The social account is registered straight through the API client, so the app has
            // never seen it.
            var externo = new RegistrarExternoIn { Email = Servidor.NovoEmail(), Nome = "Bia", ProviderId = Guid.NewGuid().ToString(), Origem = TipoOrigem.facebook };
            var cliente = AccessApiService.Registrar(externo);
            var popup = await AbrirLogin();
            // The Apple button stays hidden because Aplicativo.Abrir sets the platform to Android.
            Assert.False(popup.FindByName<Button>("btnAppleLogin").IsVisible);
            ViewModel(popup).LoginSocialCommand.Execute("Google");
            // WebAuthenticator.Conta is null after Abrir, so this attempt gets no account back and
            // ends in the generic failure alert.
            Assert.Equal("não foi possível realizar o login", await Aplicativo.Alerta());

            WebAuthenticator.Conta = new Dictionary<string, string> { ["access_token"] = "a", ["provider_id"] = externo.ProviderId };
            // The result carries only access_token and provider_id; matching the registered
            // ProviderId is enough to log in with no form.
            ViewModel(popup).LoginSocialCommand.Execute("Facebook");
            await Aplicativo.Esperar(() => Aplicativo.Popup<Page>() == null);
            Assert.Equal(cliente.EmailToken, Settings.EmailToken);

            popup = await AbrirLogin();
            // The same provider id under Google does not match the Facebook account, so the
            // external registration popup opens, filled from the URL-escaped name and e-mail, with
            // the e-mail locked.
            WebAuthenticator.Conta = new Dictionary<string, string> { ["id_token"] = "i", ["user_id"] = externo.ProviderId, ["name"] = "Caio%20Lima", ["email"] = "caio%40loja.com" };
            ViewModel(popup).LoginSocialCommand.Execute("Google");
            await Aplicativo.Esperar(() => Aplicativo.Popup<RegistrarExternoPopup>() != null);
            var registrar = Aplicativo.Popup<RegistrarExternoPopup>();
            Assert.Equal("Caio Lima", registrar.FindByName<Entry>("TxtNome").Text);
            Assert.Equal("caio@loja.com", registrar.FindByName<Entry>("TxtEmail").Text);
            Assert.True(registrar.FindByName<Entry>("TxtEmail").IsReadOnly);
        }

        [Fact]
        public async Task DadosAppleGuardadosPorProviderId()
        {
            var site = await Aplicativo.Abrir();
            // The platform is switched to iOS only after startup, so the Apple button shows when
            // the login popup next opens.
            DeviceInfo.Platform = DevicePlatform.iOS;
            // Pops the top popup first so the newly opened login popup is the one on top, then
            // signs in with Apple using the given account fields.
            async Task<RegistrarExternoPopup> EntrarApple(Dictionary<string, string> conta)
            {
                await Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopAsync();
                Aplicativo.WebView(site).InvokeAction("https://loja.example/conta");
                Assert.True(Aplicativo.Popup<LoginPopup>().FindByName<Button>("btnAppleLogin").IsVisible);
                WebAuthenticator.Conta = conta;
                ViewModel(Aplicativo.Popup<LoginPopup>()).LoginSocialCommand.Execute("Apple");
                await Aplicativo.Esperar(() => Aplicativo.Popup<RegistrarExternoPopup>() != null);
                return Aplicativo.Popup<RegistrarExternoPopup>();
            }
            string id = Guid.NewGuid().ToString();

            var popup = await EntrarApple(new Dictionary<string, string> { ["id_token"] = "i", ["user_id"] = id, ["name"] = "Ana", ["email"] = "ana%40icloud.com" });
            Assert.Equal("Ana", popup.FindByName<Entry>("TxtNome").Text);
            // This sign-in carries only the id, yet the name and e-mail come back, kept from the
            // first sign-in under the same user_id.
            popup = await EntrarApple(new Dictionary<string, string> { ["id_token"] = "i", ["user_id"] = id });
            Assert.Equal("Ana", popup.FindByName<Entry>("TxtNome").Text);
            Assert.Equal("ana@icloud.com", popup.FindByName<Entry>("TxtEmail").Text);

            // An id with no kept data and no name or e-mail raises an alert asking the user to
            // fill them in, and the e-mail field stays editable.
            popup = await EntrarApple(new Dictionary<string, string> { ["id_token"] = "i", ["user_id"] = "outro" });
            Assert.Equal("Não foi possível recuperar os seus dados Apple, favor preenchê-los!", await Aplicativo.Alerta());
            Assert.False(popup.FindByName<Entry>("TxtEmail").IsReadOnly);
        }

        [Fact]
        public async Task EsqueceuASenha()
        {
            string email = Servidor.NovoEmail();
            Servidor.NovoCliente(email);
            var popup = await AbrirLogin();
            Aplicativo.Digitar(popup, "TxtLogin", email);
            // The prompt offers the e-mail already typed in the login field; answering with it
            // sends the reset request, which the server records in PedidosSenha.
            ViewModel(popup).EsqueceuASenhaCommand.Execute(null);
            Assert.Equal(email, await Aplicativo.Prompt(email));
            Assert.Equal("Redefinição de senha enviada para o e-mail com sucesso!", await Aplicativo.Alerta());
            Assert.Contains(email, Servidor.Loja.PedidosSenha);

            // An e-mail with no account makes the server refuse, and the failure alert follows.
            ViewModel(popup).EsqueceuASenhaCommand.Execute(null);
            await Aplicativo.Prompt(Servidor.NovoEmail());
            Assert.Equal("Falha no envio da redefinição de senha, tente novamente.", await Aplicativo.Alerta());
        }
    }
}
