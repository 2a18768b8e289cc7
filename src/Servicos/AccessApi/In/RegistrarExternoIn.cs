/*
 * Body for registering through an external provider: the customer's data plus ProviderId and
 * Origem, with no password; DataNasc may be null.
 */
using System;

namespace garlaVia.Servicos.AccessApi.In
{
    public class RegistrarExternoIn
    {
        public string Email { get; set; }
        public string Nome { get; set; }
        public DateTime? DataNasc { get; set; }
        public string Tel { get; set; }
        public string CpfCnpj { get; set; }
        public string ProviderId { get; set; }
        public TipoOrigem Origem { get; set; }
    }
}
