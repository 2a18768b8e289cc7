/*
 * Checks how RegisterDevice keeps one push endpoint per device in step with the server. The
 * endpoint address, its link id and any push token still waiting to be sent live in Settings, and
 * the server's Endpoints and Links tables show the result of each call.
 */
using garlaVia.Helpers;
using garlaVia.Servicos.AccessApi;
using System.Threading.Tasks;
using Xunit;

namespace garlaVia.Tests
{
    public class SNSUtilsTests
    {
        [Fact]
        public async Task EndpointCriadoVinculadoEAtualizado()
        {
            var cliente = Servidor.NovoCliente(Servidor.NovoEmail());
            // Registering before the app starts, with a saved e-mail token, creates the endpoint
            // and links it to that customer.
            await Aplicativo.Abrir(cliente.EmailToken, () => SNSUtils.RegisterDevice("push1"));
            string arn = Settings.Arnsns;
            string codArn = Settings.ArnIdsns;
            Assert.Equal("push1", Servidor.Loja.Endpoints[arn]["Token"]);
            // An empty ArnTokensns means no token is left waiting.
            Assert.Equal("", Settings.ArnTokensns);
            Assert.Equal((arn, cliente.EmailToken), (Servidor.Loja.Links[codArn].Arn, Servidor.Loja.Links[codArn].Cliente.EmailToken));

            await SNSUtils.RegisterDevice("push1");
            Assert.True(Servidor.Loja.Links.ContainsKey(codArn));
            // A disabled endpoint is enabled again on the next registration, and its link to the
            // customer is dropped.
            Servidor.Loja.Endpoints[arn]["Enabled"] = "false";
            await SNSUtils.RegisterDevice("push1");
            Assert.Equal("true", Servidor.Loja.Endpoints[arn]["Enabled"]);
            Assert.False(Servidor.Loja.Links.ContainsKey(codArn));
            await SNSUtils.RegisterDevice("push2");
            Assert.Equal("push2", Servidor.Loja.Endpoints[arn]["Token"]);

            // Once the server forgets the endpoint, the next registration creates one at a new
            // address.
            Servidor.Loja.Endpoints.Remove(arn);
            await SNSUtils.RegisterDevice("push3");
            Assert.NotEqual(arn, Settings.Arnsns);
            Assert.Equal("push3", Servidor.Loja.Endpoints[Settings.Arnsns]["Token"]);
        }

        [Fact]
        public async Task CriacaoQueFalhouRepetidaAoIniciar()
        {
            _ = Servidor.Loja;
            string url = AccessApiService.UrlBase;
            await Aplicativo.Abrir(null, () =>
            {
                // The unreachable port makes creation fail; the token is kept in ArnTokensns, sent
                // when the app starts, and then cleared.
                AccessApiService.UrlBase = "http://127.0.0.1:1";
                SNSUtils.RegisterDevice("push9");
                AccessApiService.UrlBase = url;
                Assert.Equal(("", "push9"), (Settings.Arnsns, Settings.ArnTokensns));
            });
            Assert.Equal("push9", Servidor.Loja.Endpoints[Settings.Arnsns]["Token"]);
            Assert.Equal("", Settings.ArnTokensns);
        }
    }
}
