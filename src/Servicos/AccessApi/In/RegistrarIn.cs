/*
 * Body for Registrar with a password; DataNasc is nullable, so a missing birth date is sent as
 * null.
 */
using System;

namespace garlaVia.Servicos.AccessApi.In
{
    public class RegistrarIn
    {
        public string Email { get; set; }
        public string Senha { get; set; }
        public string Nome { get; set; }
        public DateTime? DataNasc { get; set; }
        public string Tel { get; set; }
        public string CpfCnpj { get; set; }
    }
}
