/*
 * Body for RecuperarSenha: the e-mail that asks for a reset.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class RecuperarSenhaIn
    {
        public string Email { get; set; }
    }
}
