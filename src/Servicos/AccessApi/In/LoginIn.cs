/*
 * Body for signing in by e-mail and password through Logar.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class LoginIn
    {
        public string Email { get; set; }
        public string Password { get; set; }
    }
}
