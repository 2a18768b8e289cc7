/*
 * Body shared by CriarEndpoint, GetEndpoint and AtualizarEndpoint in AccessApiService.
 */
namespace garlaVia.Servicos.AccessApi.In
{
    public class EndpointRegisterIn
    {
        public string TokenId { get; set; }
        public string Tipo { get; set; }
        public string EndpointArn { get; set; }
    }
}
