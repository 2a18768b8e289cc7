/*
 * RecuperarSenha's answer: whether the reset e-mail was sent.
 */
namespace garlaVia.Servicos.AccessApi.Out
{
    public class RecuperarSenhaOut
    {
        public bool Enviado { get; set; }
    }
}
