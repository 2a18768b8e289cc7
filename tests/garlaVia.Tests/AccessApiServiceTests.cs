/*
 * Exercises AccessApiService end to end against the in-memory store server: sign-in by password,
 * by e-mail token and by provider, registration, password recovery, and the push endpoint and link
 * routes. Assertions read both what comes back through Enviar and the server's Loja directly, so
 * they check what the server kept as well as what the client parsed. Server refusals are checked
 * as WebApiClientException carrying the server's own message.
 */
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using System;
using Xamarin.Essentials;
using Xunit;

namespace garlaVia.Tests
{
    public class AccessApiServiceTests
    {
        [Fact]
        public void LoginPorSenhaEmailTokenEProvedor()
        {
            string email = Servidor.NovoEmail();
            var registro = Servidor.NovoCliente(email);

            // The upper-case e-mail still signs in because the server compares e-mails ignoring
            // case.
            var login = AccessApiService.Logar(new LoginIn { Email = email.ToUpper(), Password = "senha1" });
            Assert.True(login.Logado);
            Assert.Equal(registro.EmailToken, login.EmailToken);
            // Each sign-in issues a new Token, while EmailToken stays the customer's own.
            Assert.NotEqual(registro.Token, login.Token);
            // An unknown e-mail is not an error: the answer is simply Logado false.
            Assert.False(AccessApiService.Logar(new LoginIn { Email = Servidor.NovoEmail(), Password = "senha1" }).Logado);
            // A wrong password comes back as a 400 whose Message text Mensagem passes into the
            // exception.
            var erro = Assert.Throws<WebApiClientException>(() => AccessApiService.Logar(new LoginIn { Email = email, Password = "outra" }));
            Assert.Equal("Senha incorreta.", erro.Message);

            Assert.True(AccessApiService.Logar(registro.EmailToken).Logado);
            // An unknown e-mail token also gives Logado false rather than an error.
            Assert.False(AccessApiService.Logar("desconhecido").Logado);

            var externo = new RegistrarExternoIn { Email = Servidor.NovoEmail(), Nome = "Bia", ProviderId = Guid.NewGuid().ToString(), Origem = TipoOrigem.google };
            Assert.True(AccessApiService.Registrar(externo).Logado);
            Assert.True(AccessApiService.Logar(new LoginExternoIn { ProviderId = externo.ProviderId, Origem = TipoOrigem.google }).Logado);
            // The same ProviderId under another Origem finds no customer.
            Assert.False(AccessApiService.Logar(new LoginExternoIn { ProviderId = externo.ProviderId, Origem = TipoOrigem.facebook }).Logado);
        }

        [Fact]
        public void RegistroRecusaEmailTomadoERecuperaSenha()
        {
            string email = Servidor.NovoEmail();
            var registro = Servidor.NovoCliente(email);
            Assert.True(registro.Logado);
            Assert.False(string.IsNullOrEmpty(registro.Token) || string.IsNullOrEmpty(registro.EmailToken));
            Assert.Equal("Já existe um cadastro com este e-mail.", Assert.Throws<WebApiClientException>(() => Servidor.NovoCliente(email)).Message);

            Assert.True(AccessApiService.RecuperarSenha(new RecuperarSenhaIn { Email = email }).Enviado);
            Assert.Contains(email, Servidor.Loja.PedidosSenha);
            // With no customer for the e-mail nothing is recorded and Enviado is false.
            Assert.False(AccessApiService.RecuperarSenha(new RecuperarSenhaIn { Email = Servidor.NovoEmail() }).Enviado);
        }

        [Fact]
        public void EndpointVinculadoAoClienteERemovido()
        {
            var ana = Servidor.NovoCliente(Servidor.NovoEmail());
            var bia = Servidor.NovoCliente(Servidor.NovoEmail());
            string arn = AccessApiService.CriarEndpoint(new EndpointRegisterIn { TokenId = "t1", Tipo = "android" }).EndpointArn;

            var atributos = AccessApiService.GetEndpoint(new EndpointRegisterIn { EndpointArn = arn });
            Assert.Equal("t1", atributos["Token"]);
            Assert.Equal("true", atributos["Enabled"]);
            // An unknown ARN gives an empty dictionary, not an error.
            Assert.Empty(AccessApiService.GetEndpoint(new EndpointRegisterIn { EndpointArn = "arn:nenhum" }));
            // Disabling the endpoint in the store first lets the asserts below show that
            // AtualizarEndpoint turns it back on as well as replacing the token.
            Servidor.Loja.Endpoints[arn]["Enabled"] = "false";
            AccessApiService.AtualizarEndpoint(new EndpointRegisterIn { EndpointArn = arn, TokenId = "t2" });
            Assert.Equal("t2", Servidor.Loja.Endpoints[arn]["Token"]);
            Assert.Equal("true", Servidor.Loja.Endpoints[arn]["Enabled"]);

            // RegistrarSns takes no token argument and sends Settings.EmailToken, so ana's token
            // is stored under that preference first.
            Preferences.Set("EmailToken", ana.EmailToken);
            string codArn = AccessApiService.RegistrarSns(new EndpointIn { Arn = arn, Tipo = "android" }).codArn;
            Assert.Equal(arn, Servidor.Loja.Links[codArn].Arn);
            // The link belongs to ana, so removing it with bia's token is refused.
            Assert.Throws<WebApiClientException>(() => AccessApiService.RemoverSns(new EndpointRemoveIn { codArn = codArn }, bia.EmailToken));
            AccessApiService.RemoverSns(new EndpointRemoveIn { codArn = codArn }, ana.EmailToken);
            Assert.False(Servidor.Loja.Links.ContainsKey(codArn));
        }
    }
}
