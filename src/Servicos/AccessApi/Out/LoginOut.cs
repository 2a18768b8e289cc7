/*
 * Answer of every Logar and Registrar call: whether signed in, plus tokens.
 */
namespace garlaVia.Servicos.AccessApi.Out
{
    public class LoginOut
    {
        public bool Logado { get; set; }
        public string Token { get; set; }
        public string EmailToken { get; set; }
    }
}
