/*
 * Body for RemoverSns: the codArn that RegistrarSns returned.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class EndpointRemoveIn
    {
        public string codArn { get; set; }
    }
}
