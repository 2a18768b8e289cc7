/*
 * Body for RegistrarSns: the endpoint ARN and its type.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class EndpointIn
    {
        public string Arn { get; set; }
        public string Tipo { get; set; }
    }
}
