// Stand-in for the store's API server: the routes that garlaVia's AccessApiService calls,
// answered from memory. Start: dotnet run --project stubs/AccessApi --urls http://127.0.0.1:5080
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;

namespace AccessApi
{
    public static class ServidorAccessApi
    {
        public static void Main(string[] args) => Criar(args).Run();

        public static WebApplication Criar(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Services.AddSingleton<Loja>();
            var app = builder.Build();
            var loja = app.Services.GetRequiredService<Loja>();
            string credenciais = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(
                (app.Configuration["usuario"] ?? "YOUR_USERNAME") + ":" + (app.Configuration["senha"] ?? "YOUR_PASSWORD")));

            var trava = new SemaphoreSlim(1);
            app.Use(async (contexto, proximo) =>
            {
                if (contexto.Request.Headers.Authorization != credenciais)
                {
                    contexto.Response.StatusCode = StatusCodes.Status401Unauthorized;
                    await contexto.Response.WriteAsJsonAsync(new { Message = "Credenciais inválidas." });
                    return;
                }
                await trava.WaitAsync();
                try { await proximo(contexto); }
                finally { trava.Release(); }
            });

            IResult Erro(string mensagem) => Results.BadRequest(new { Message = mensagem });
            Cliente DoToken(HttpRequest requisicao) => loja.PorToken(requisicao.Headers["EmailToken"]);

            app.MapGet("/api/appconfig", () => new { CorPrimaria = app.Configuration["corPrimaria"] ?? "#0a0909" });

            app.MapPost("/api/login", (Requisicao r) =>
            {
                var cliente = loja.PorEmail(r.Email);
                if (cliente != null && cliente.Senha != r.Password)
                    return Erro("Senha incorreta.");
                return Results.Ok(loja.Entrar(cliente));
            });
            app.MapPost("/api/login/token", (HttpRequest requisicao) => loja.Entrar(DoToken(requisicao)));
            app.MapPost("/api/login/externo", (Requisicao r) =>
                loja.Entrar(loja.Clientes.Find(c => c.ProviderId != null && c.ProviderId == r.ProviderId && c.Origem == r.Origem)));

            IResult Registrar(Requisicao r)
            {
                if (string.IsNullOrWhiteSpace(r.Email))
                    return Erro("Informe o e-mail.");
                if (loja.PorEmail(r.Email) != null)
                    return Erro("Já existe um cadastro com este e-mail.");
                var cliente = new Cliente
                {
                    Email = r.Email, Senha = r.Senha, Nome = r.Nome, DataNasc = r.DataNasc, Tel = r.Tel, CpfCnpj = r.CpfCnpj,
                    ProviderId = r.ProviderId, Origem = r.Origem, EmailToken = Guid.NewGuid().ToString("N")
                };
                loja.Clientes.Add(cliente);
                return Results.Ok(loja.Entrar(cliente));
            }
            app.MapPost("/api/cliente", Registrar);
            app.MapPost("/api/cliente/externo", Registrar);

            app.MapPost("/api/senha/recuperar", (Requisicao r) =>
            {
                bool existe = loja.PorEmail(r.Email) != null;
                if (existe)
                    loja.PedidosSenha.Add(r.Email);
                return new { Enviado = existe };
            });

            app.MapPost("/api/endpoint", (Requisicao r) =>
            {
                string arn = $"arn:{r.Tipo}:{Guid.NewGuid():N}";
                loja.Endpoints[arn] = new Dictionary<string, string> { ["Token"] = r.TokenId, ["Enabled"] = "true" };
                return new { EndpointArn = arn };
            });
            app.MapPost("/api/endpoint/atributos", (Requisicao r) =>
                loja.Endpoints.TryGetValue(r.EndpointArn ?? "", out var atributos) ? atributos : new Dictionary<string, string>());
            app.MapPut("/api/endpoint", (Requisicao r) =>
            {
                if (!loja.Endpoints.TryGetValue(r.EndpointArn ?? "", out var atributos))
                    return Results.NotFound(new { Message = "Endpoint não encontrado." });
                atributos["Token"] = r.TokenId;
                atributos["Enabled"] = "true";
                return Results.Ok();
            });

            app.MapPost("/api/sns", (Requisicao r, HttpRequest requisicao) =>
            {
                var cliente = DoToken(requisicao);
                if (cliente == null || !loja.Endpoints.ContainsKey(r.Arn ?? ""))
                    return Erro("Cliente ou endpoint não encontrado.");
                string codArn = Guid.NewGuid().ToString("N");
                loja.Links[codArn] = (r.Arn, cliente);
                return Results.Ok(new { CodArn = codArn });
            });
            app.MapPost("/api/sns/remover", (Requisicao r, HttpRequest requisicao) =>
            {
                var cliente = DoToken(requisicao);
                if (cliente == null || !loja.Links.TryGetValue(r.CodArn ?? "", out var link) || link.Cliente != cliente)
                    return Erro("Vínculo não encontrado.");
                loja.Links.Remove(r.CodArn);
                return Results.Ok();
            });
            return app;
        }
    }
}
