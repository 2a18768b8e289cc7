using System;

namespace garlaVia.Servicos.AccessApi
{
    /// <summary>
    /// The API answered with an error; Message is the server's own text, shown to the customer.
    /// </summary>
    public class WebApiClientException : Exception
    {
        public WebApiClientException(string mensagem) : base(mensagem)
        {

        }
    }
}
