namespace garlaVia.Servicos.AccessApi.Out
{
    /// <summary>
    /// The link between a push endpoint and a customer; codArn is what RemoverSns takes back.
    /// </summary>
    public class EndpointClienteOut
    {
        public string codArn { get; set; }
    }
}
