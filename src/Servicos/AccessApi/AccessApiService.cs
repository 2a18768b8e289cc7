/*
 * Wraps each store API route in one static call that builds a request, sends it synchronously and
 * turns the JSON reply into a result object. All routes go through Enviar, which resolves the
 * route against UrlBase, adds the Basic header built from the Parametrizacao credentials and an
 * optional EmailToken header, and serialises any body as JSON. A reply with a failure status
 * becomes a WebApiClientException whose text comes from Mensagem, or else from the reason phrase.
 * UrlBase is read on every call, so changing it redirects every later call.
 */
using garlaVia.Servicos.AccessApi.In;
using garlaVia.Servicos.AccessApi.Out;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace garlaVia.Servicos.AccessApi
{
    /// <summary>
    /// The store's API: JSON over HTTP, synchronous as its callers use it. Every request carries
    /// the app's Basic credentials; calls for a signed-in customer carry the e-mail token.
    /// </summary>
    public static class AccessApiService
    {
        /// <summary>
        /// One client shared by all calls; every header is set on each request, so nothing on the
        /// client itself changes between calls.
        /// </summary>
        private static readonly HttpClient cliente = new HttpClient();

        /// <summary>
        /// Parametrizacao.url unless the host points it elsewhere.
        /// </summary>
        public static string UrlBase { get; set; } = Parametrizacao.url;

        public static AppConfig AppConfigs() => Enviar<AppConfig>(HttpMethod.Get, "api/appconfig", null);

        public static LoginOut Logar(string emailToken) => Enviar<LoginOut>(HttpMethod.Post, "api/login/token", null, emailToken);

        public static LoginOut Logar(LoginIn login) => Enviar<LoginOut>(HttpMethod.Post, "api/login", login);

        public static LoginOut Logar(LoginExternoIn login) => Enviar<LoginOut>(HttpMethod.Post, "api/login/externo", login);

        public static LoginOut Registrar(RegistrarIn registro) => Enviar<LoginOut>(HttpMethod.Post, "api/cliente", registro);

        public static LoginOut Registrar(RegistrarExternoIn registro) => Enviar<LoginOut>(HttpMethod.Post, "api/cliente/externo", registro);

        public static RecuperarSenhaOut RecuperarSenha(RecuperarSenhaIn recuperar) => Enviar<RecuperarSenhaOut>(HttpMethod.Post, "api/senha/recuperar", recuperar);

        public static EndpointOut CriarEndpoint(EndpointRegisterIn endpoint) => Enviar<EndpointOut>(HttpMethod.Post, "api/endpoint", endpoint);

        /// <summary>
        /// The endpoint's attributes by name ("Token", "Enabled"); none for an unknown endpoint.
        /// </summary>
        public static Dictionary<string, string> GetEndpoint(EndpointRegisterIn endpoint) => Enviar<Dictionary<string, string>>(HttpMethod.Post, "api/endpoint/atributos", endpoint);

        /// <summary>
        /// The reply is deserialised as object and dropped; only a failure status matters here, and
        /// it surfaces as WebApiClientException.
        /// </summary>
        public static void AtualizarEndpoint(EndpointRegisterIn endpoint) => Enviar<object>(HttpMethod.Put, "api/endpoint", endpoint);

        /// <summary>
        /// Unlike RemoverSns, the token is not taken from the caller but read from
        /// Settings.EmailToken at the moment of the call.
        /// </summary>
        public static EndpointClienteOut RegistrarSns(EndpointIn endpoint) => Enviar<EndpointClienteOut>(HttpMethod.Post, "api/sns", endpoint, Settings.EmailToken);

        public static void RemoverSns(EndpointRemoveIn endpoint, string emailToken) => Enviar<object>(HttpMethod.Post, "api/sns/remover", endpoint, emailToken);

        private static T Enviar<T>(HttpMethod metodo, string rota, object corpo, string emailToken = null)
        {
            var requisicao = new HttpRequestMessage(metodo, new Uri(new Uri(UrlBase.TrimEnd('/') + "/"), rota));
            requisicao.Headers.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes(Parametrizacao.username + ":" + Parametrizacao.password)));
            // Null means no header at all; an empty string is still sent as an empty header.
            if (emailToken != null)
                requisicao.Headers.Add("EmailToken", emailToken);
            // Routes that pass null, such as the GET for appconfig, send no body and no content
            // type.
            if (corpo != null)
                requisicao.Content = new StringContent(JsonConvert.SerializeObject(corpo), Encoding.UTF8, "application/json");

            // Send blocks the calling thread until the reply arrives; network failures throw from
            // here as HttpClient's own exceptions, not as WebApiClientException.
            using (var resposta = cliente.Send(requisicao))
            {
                // The body is read before the status is checked, so an error reply can still
                // supply the message.
                string texto = resposta.Content.ReadAsStringAsync().Result;
                if (!resposta.IsSuccessStatusCode)
                    throw new WebApiClientException(Mensagem(texto) ?? resposta.ReasonPhrase);
                // An empty successful body, as from a bare 200, deserialises to null.
                return JsonConvert.DeserializeObject<T>(texto);
            }
        }

        /// <summary>
        /// The server sends its error as {"message": "..."}; other bodies are shown as they are.
        /// </summary>
        private static string Mensagem(string texto)
        {
            try
            {
                // The key is matched in any case, so both message and Message are found; a JSON
                // object without it gives null and the caller falls back to ReasonPhrase.
                return JObject.Parse(texto).GetValue("message", StringComparison.OrdinalIgnoreCase)?.ToString();
            }
            catch (JsonException)
            {
                // Text that is not a JSON object, such as an HTML error page or a JSON array, is
                // returned whole; empty or blank text gives null.
                return string.IsNullOrWhiteSpace(texto) ? null : texto;
            }
        }
    }
}
