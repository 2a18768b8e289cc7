/*
 * Body for Logar with an external provider's account instead of a password.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class LoginExternoIn
    {
        public string Email { get; set; }
        public string ProviderId { get; set; }
        public string Nome { get; set; }
        public TipoOrigem Origem { get; set; }
    }
}
