namespace garlaVia.Servicos.AccessApi.Out
{
    /// <summary>
    /// The store's settings as the API gives them; empty values fall back to Parametrizacao.
    /// </summary>
    public class AppConfig
    {
        public string CorPrimaria { get; set; }
    }
}
