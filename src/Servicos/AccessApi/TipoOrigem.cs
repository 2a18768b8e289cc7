/*
 * Origin kinds: nenhuma is 0, then google 1, facebook 2, apple 3.
 */
namespace garlaVia.Servicos.AccessApi
{
    public enum TipoOrigem
    {
        nenhuma = 0,
        google,
        facebook,
        apple
    }
}
