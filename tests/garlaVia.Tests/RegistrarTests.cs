/*
 * Covers both registration popups, reached through the login popup. Abrir<T> opens a fresh app,
 * lets a callback drive the login popup into the wanted registration page and waits until that
 * page is on top of the popup stack. Fields are typed through Aplicativo so the input masks run, a
 * form is submitted by sending Completed on an entry, and each failed submission is read as the
 * next alert.
 */
using garlaVia.Janelas;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

namespace garlaVia.Tests
{
    public class RegistrarTests
    {
        /// <summary>
        /// The callback runs against the login popup as soon as it is shown; work it starts is not
        /// awaited, only the appearance of a T popup.
        /// </summary>
        static async Task<T> Abrir<T>(Action<LoginPopup> entrar) where T : Page
        {
            var site = await Aplicativo.Abrir();
            Aplicativo.WebView(site).InvokeAction("https://loja.example/conta");
            entrar(Aplicativo.Popup<LoginPopup>());
            await Aplicativo.Esperar(() => Aplicativo.Popup<T>() != null);
            return Aplicativo.Popup<T>();
        }

        /// <summary>
        /// Completed on the named entry submits the form; the alert it raises is then awaited and
        /// dismissed.
        /// </summary>
        static async Task<string> Cadastrar(Page popup, string concluir)
        {
            Aplicativo.Concluir(popup, concluir);
            return await Aplicativo.Alerta();
        }

        /// <summary>
        /// Types the birth date and leaves the field on a device whose culture puts the month first;
        /// the masked text is returned.
        /// </summary>
        static string DeixarDataNoCelularAmericano(Page popup, string digitos)
        {
            // CurrentCulture is swapped only around typing and leaving the field, then restored,
            // so parsing on focus loss sees en-US and later steps see the old culture.
            var cultura = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            string texto = Aplicativo.Digitar(popup, "TxtDataNasci", digitos);
            Aplicativo.Deixar(popup, "TxtDataNasci");
            CultureInfo.CurrentCulture = cultura;
            return texto;
        }

        [Fact]
        public async Task CadastrarComMascaras()
        {
            string email = Servidor.NovoEmail();
            var popup = await Abrir<RegistrarPopup>(login =>
            {
                Aplicativo.Digitar(login, "TxtLogin", email);
                Aplicativo.Digitar(login, "TxtSenha", "segredo");
                Aplicativo.Concluir(login, "TxtSenha");
                // The unknown-account alert is answered true without awaiting; Abrir waits for the
                // registration popup it leads to.
                _ = Aplicativo.Alerta(true);
            });
            // Ten digits are masked as a landline with a four-digit prefix, eleven as a mobile
            // with five; the second value is the one kept.
            Assert.Equal("(11)3333-4444", Aplicativo.Digitar(popup, "TxtTelefone", "1133334444"));
            Assert.Equal("(11)98765-4321", Aplicativo.Digitar(popup, "TxtTelefone", "11987654321"));
            Assert.Equal("123.456.789-09", Aplicativo.Digitar(popup, "TxtDocumento", "12345678909"));
            Assert.Equal("Por favor informe um nome válido", await Cadastrar(popup, "TxtSenha"));
            Aplicativo.Digitar(popup, "TxtNome", "Ana Lima");
            // Two digits get no date mask, and leaving the field does not turn "99" into a date,
            // so submission stops at the birth-date message.
            Assert.Equal("99", Aplicativo.Digitar(popup, "TxtDataNasci", "99"));
            Aplicativo.Deixar(popup, "TxtDataNasci");
            Assert.Equal("Por favor informe uma data de nascimento válida (dd/mm/aaaa)", await Cadastrar(popup, "TxtSenha"));
            // Under en-US, "01022000" is still read day first, as 1 February 2000, which the saved
            // DataNasc confirms.
            Assert.Equal("01/02/2000", DeixarDataNoCelularAmericano(popup, "01022000"));

            // The account is created on the server only now, so this submission passes local
            // checks and fails as a duplicate.
            Servidor.NovoCliente(email);
            Assert.Equal("Já existe um cadastro com este e-mail.", await Cadastrar(popup, "TxtSenha"));
            email = Servidor.NovoEmail();
            Aplicativo.Digitar(popup, "TxtLogin", email);
            // Only the e-mail changes; the other fields are already valid, so the account is
            // created and logged in.
            Aplicativo.Concluir(popup, "TxtSenha");
            await Aplicativo.Esperar(() => Aplicativo.Popup<Page>() == null);
            var cliente = Servidor.Loja.PorEmail(email);
            Assert.Equal(cliente.EmailToken, Settings.EmailToken);
            // The phone and CPF are stored in their masked form.
            Assert.Equal(("(11)98765-4321", "123.456.789-09", "segredo", new DateTime(2000, 2, 1)), (cliente.Tel, cliente.CpfCnpj, cliente.Senha, cliente.DataNasc));
            Assert.Equal(Aplicativo.Login(cliente.EmailToken) + "?urlReturn=https%3a%2f%2floja.example%2fconta", Aplicativo.Endereco((Site)Aplicativo.Navegacao.CurrentPage));
        }

        [Fact]
        public async Task CadastrarDepoisDaRedeSocial()
        {
            string id = Guid.NewGuid().ToString();
            string email = Servidor.NovoEmail();
            var popup = await Abrir<RegistrarExternoPopup>(login =>
            {
                // The provider gives a name and e-mail but no phone, CPF or birth date, so the
                // external form opens needing those.
                WebAuthenticator.Conta = new Dictionary<string, string> { ["access_token"] = "a", ["provider_id"] = id, ["name"] = "Bia", ["email"] = email };
                ((ViewModel.LoginViewModel)login.BindingContext).LoginSocialCommand.Execute("Google");
            });
            Assert.Equal("preencha o telefone!", await Cadastrar(popup, "TxtEmail"));
            // The CPF mask applies even when the check digits are wrong; validity is checked only
            // on submit.
            Assert.Equal("123.456.789-00", Aplicativo.Digitar(popup, "TxtDocumento", "12345678900"));
            Assert.Equal("preencha o cpf com um número válido!", await Cadastrar(popup, "TxtEmail"));
            Aplicativo.Digitar(popup, "TxtDocumento", "12345678909");
            // Nine digits fit neither phone shape and leave an incomplete mask that fails
            // validation.
            Assert.Equal("(11)9876-543", Aplicativo.Digitar(popup, "TxtTelefone", "119876543"));
            Assert.Equal("preencha um telefone válido!", await Cadastrar(popup, "TxtEmail"));
            Aplicativo.Digitar(popup, "TxtTelefone", "11987654321");
            DeixarDataNoCelularAmericano(popup, "25121990");
            Aplicativo.Concluir(popup, "TxtEmail");
            await Aplicativo.Esperar(() => Aplicativo.Popup<Page>() == null);
            var cliente = Servidor.Loja.PorEmail(email);
            Assert.Equal(cliente.EmailToken, Settings.EmailToken);
            // Origem is stored as the enum's integer value, next to the provider id used for the
            // Google sign-in.
            Assert.Equal((id, (int)Servicos.AccessApi.TipoOrigem.google, "123.456.789-09", new DateTime(1990, 12, 25)), (cliente.ProviderId, cliente.Origem, cliente.CpfCnpj, cliente.DataNasc));
        }
    }
}
