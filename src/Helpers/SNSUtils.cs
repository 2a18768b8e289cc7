/*
 * Ties the device's push token to a notification endpoint held by the app's backend. The endpoint
 * address is kept in Settings.Arnsns, and the newest token in Settings.ArnTokensns until a create
 * or update clears it. RegisterDevice creates an endpoint when none is stored; if one is stored,
 * it recreates or updates it when it is gone, holds another token or is disabled, then calls
 * RemoverEndpointClienteAsync. VerificaEndpointClienteAsnc links the endpoint to the client and
 * stores the returned code in Settings.ArnIdsns, which RemoverEndpointClienteAsync uses to unlink
 * and then clears. Backend errors are caught and dropped in every method.
 */
using garlaVia.Servicos.AccessApi;
using garlaVia.Servicos.AccessApi.In;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace garlaVia.Helpers
{
    public class SNSUtils
    {
        public static async Task RegisterDevice(string registrationId)
        {

            // Stored before any call so the token is kept if the calls below throw; only a create
            // or update below clears it.
            Settings.ArnTokensns = registrationId;

            // Set when an endpoint is made in this call, so the check below does not query it
            // straight away.
            bool criou = false;

            // Verifica se ja existe um endpoint
            try
            {
                if (string.IsNullOrEmpty(Settings.Arnsns))
                {
                    Settings.Arnsns = AccessApiService.CriarEndpoint(new EndpointRegisterIn
                    {
                        TokenId = registrationId,
                        Tipo = DeviceInfo.Platform == DevicePlatform.Android ? "android" : "ios"
                    }).EndpointArn;

                    criou = true;
                    Settings.ArnTokensns = string.Empty;
                }
            }
            catch (Exception ex)
            {

            }

            // If creation above threw, Arnsns is still empty and this block is skipped too.
            if (!string.IsNullOrWhiteSpace(Settings.Arnsns) && !criou)
            {
                try
                {
                    var endpoint = AccessApiService.GetEndpoint(new EndpointRegisterIn
                    {
                        EndpointArn = Settings.Arnsns
                    });

                    // A null or empty attribute map is treated as an unknown endpoint, so a new
                    // one is created and the old client link is removed.
                    if (endpoint == null || endpoint.Count == 0)
                    {
                        Settings.Arnsns = AccessApiService.CriarEndpoint(new EndpointRegisterIn
                        {
                            TokenId = registrationId,
                            Tipo = DeviceInfo.Platform == DevicePlatform.Android ? "android" : "ios"
                        }).EndpointArn;

                        Settings.ArnTokensns = string.Empty;

                        // The returned task is discarded; RemoverEndpointClienteAsync catches its
                        // own errors.
                        _ = RemoverEndpointClienteAsync(Settings.EmailToken);
                    }
                    else
                    {
                        // Example: stored token "a" and new registrationId "b" leads to an update;
                        // the same token with Enabled "false" updates as well.
                        if (endpoint["Token"] != registrationId || !Convert.ToBoolean(endpoint["Enabled"]))
                        {
                            AccessApiService.AtualizarEndpoint(new EndpointRegisterIn
                            {
                                TokenId = registrationId,
                                Tipo = DeviceInfo.Platform == DevicePlatform.Android ? "android" : "ios",
                                EndpointArn = Settings.Arnsns
                            });

                            Settings.ArnTokensns = string.Empty;

                            _ = RemoverEndpointClienteAsync(Settings.EmailToken);
                        }
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }

        /// <summary>
        /// Does nothing unless both an email token and an endpoint address are stored; the code it
        /// saves is what RemoverEndpointClienteAsync needs.
        /// </summary>
        public static async Task VerificaEndpointClienteAsnc()
        {
            try
            {
                if (!string.IsNullOrWhiteSpace(Settings.EmailToken) && !string.IsNullOrWhiteSpace(Settings.Arnsns))
                {
                    Settings.ArnIdsns = AccessApiService.RegistrarSns(new EndpointIn
                    {
                        Arn = Settings.Arnsns,
                        Tipo = DeviceInfo.Platform == DevicePlatform.Android ? "android" : "ios"
                    }).codArn;
                }
            }
            catch
            {
            }
        }

        public static async Task RemoverEndpointClienteAsync(string emailToken)
        {
            try
            {
                // Skipped when no link code is stored, for example before
                // VerificaEndpointClienteAsnc has succeeded.
                if (!string.IsNullOrWhiteSpace(emailToken) && !string.IsNullOrWhiteSpace(Settings.ArnIdsns))
                {
                    AccessApiService.RemoverSns(new EndpointRemoveIn
                    {
                        codArn = Settings.ArnIdsns
                    }, emailToken);

                    // Cleared after removal so a later call does not try to remove the same link
                    // again.
                    Settings.ArnIdsns = string.Empty;
                }
            }
            catch
            {
            }
        }
    }
}
