using AccessApi;
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using garlaVia.Servicos.AccessApi.Out;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace garlaVia.Tests
{
    /// <summary>
    /// The store API stand-in, started once for the test run on a free 127.0.0.1 port, with the
    /// app's client pointed at it.
    /// </summary>
    public static class Servidor
    {
        static readonly Lazy<Loja> loja = new Lazy<Loja>(() =>
        {
            var app = ServidorAccessApi.Criar(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            app.StartAsync().Wait();
            AccessApiService.UrlBase = app.Urls.First();
            return app.Services.GetRequiredService<Loja>();
        });

        public static Loja Loja => loja.Value;

        public static string NovoEmail() => $"c{Guid.NewGuid():N}@loja.com";

        public static LoginOut NovoCliente(string email, string senha = "senha1")
        {
            _ = Loja;
            return AccessApiService.Registrar(new RegistrarIn { Email = email, Senha = senha, Nome = "Ana" });
        }
    }
}
