/*
 * CriarEndpoint's answer: the ARN that names the new endpoint.
 */
namespace garlaVia.Servicos.AccessApi.Out
{
    public class EndpointOut
    {
        public string EndpointArn { get; set; }
    }
}
