// Stand-in for the store's API server: what it keeps, in memory, for as long as it runs.
using System;
using System.Collections.Generic;

namespace AccessApi
{
    public class Cliente
    {
        public string Email { get; set; }
        public string Senha { get; set; }
        public string Nome { get; set; }
        public DateTime? DataNasc { get; set; }
        public string Tel { get; set; }
        public string CpfCnpj { get; set; }
        public string ProviderId { get; set; }
        public int Origem { get; set; }
        public string EmailToken { get; set; }
    }

    public class Requisicao : Cliente
    {
        public string Password { get; set; }
        public string TokenId { get; set; }
        public string Tipo { get; set; }
        public string EndpointArn { get; set; }
        public string Arn { get; set; }
        public string CodArn { get; set; }
    }

    public class Loja
    {
        public List<Cliente> Clientes { get; } = new List<Cliente>();
        /// <summary>One-time tokens that sign a customer into the store's site.</summary>
        public Dictionary<string, Cliente> TokensLogin { get; } = new Dictionary<string, Cliente>();
        /// <summary>The e-mails that asked for a password reset (the mail itself is not sent).</summary>
        public List<string> PedidosSenha { get; } = new List<string>();
        /// <summary>Push endpoints by ARN, with their attributes (Token, Enabled).</summary>
        public Dictionary<string, Dictionary<string, string>> Endpoints { get; } = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>Links of endpoints to customers, by codArn.</summary>
        public Dictionary<string, (string Arn, Cliente Cliente)> Links { get; } = new Dictionary<string, (string, Cliente)>();

        public Cliente PorEmail(string email) => Clientes.Find(c => string.Equals(c.Email, email, StringComparison.OrdinalIgnoreCase));

        public Cliente PorToken(string emailToken) => string.IsNullOrEmpty(emailToken) ? null : Clientes.Find(c => c.EmailToken == emailToken);

        public object Entrar(Cliente cliente)
        {
            if (cliente == null)
                return new { Logado = false };
            string token = Guid.NewGuid().ToString("N");
            TokensLogin[token] = cliente;
            return new { Logado = true, Token = token, cliente.EmailToken };
        }
    }
}
