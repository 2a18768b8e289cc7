/*
 * Checks where the store page first points for no token, a known token and an unknown one, and
 * that startup loads the app configuration and asks for two permissions, both granted.
 */
using garlaVia.Servicos.AccessApi.Out;
using Plugin.Permissions;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xunit;

namespace garlaVia.Tests
{
    public class StartPageTests
    {
        [Fact]
        public async Task AbreSiteComOuSemTokenSalvo()
        {
            var site = await Aplicativo.Abrir();
            Assert.Equal("https://loja.example", Aplicativo.Endereco(site));
            Assert.NotNull(Sessao.AppConfig);
            await Aplicativo.Esperar(() => CrossPermissions.Current.Estados.Count == 2);
            Assert.All(CrossPermissions.Current.Estados.Values, estado => Assert.Equal(PermissionStatus.Granted, estado));

            LoginOut cliente = Servidor.NovoCliente(Servidor.NovoEmail());
            site = await Aplicativo.Abrir(cliente.EmailToken);
            // A known token opens the latest login address issued for it, not one built from the
            // token returned at registration.
            Assert.Equal(Aplicativo.Login(cliente.EmailToken), Aplicativo.Endereco(site));
            Assert.NotEqual(Aplicativo.Login(cliente.EmailToken), "https://loja.example/login/loginexternalapp/" + cliente.Token);

            // An unknown token is erased and the plain store address opens.
            site = await Aplicativo.Abrir("desconhecido");
            Assert.Equal("https://loja.example", Aplicativo.Endereco(site));
            Assert.Equal("", Settings.EmailToken);
        }
    }
}
